/*
 * Achievement identifiers TROP000 to TROP027 take the values 0 to 27, and ACHIEVEMENT_MAX equals
 * 28, their count. A static notification entry point takes a player id and an array of
 * achievements.
 */
namespace Game.Trophy
{
	public static class CAchievement
	{
		public enum EType
		{
			TROP000,
			TROP001,
			TROP002,
			TROP003,
			TROP004,
			TROP005,
			TROP006,
			TROP007,
			TROP008,
			TROP009,
			TROP010,
			TROP011,
			TROP012,
			TROP013,
			TROP014,
			TROP015,
			TROP016,
			TROP017,
			TROP018,
			TROP019,
			TROP020,
			TROP021,
			TROP022,
			TROP023,
			TROP024,
			TROP025,
			TROP026,
			TROP027,
			ACHIEVEMENT_MAX
		}

		public static void NotifyAchievementsGained(int _playerId, EType[] _achievements)
		{
		}
	}
}
