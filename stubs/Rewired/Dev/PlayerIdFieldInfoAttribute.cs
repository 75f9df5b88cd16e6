// Stand-in for Rewired.Dev.PlayerIdFieldInfoAttribute (Rewired): marks a generated player-id constant with its name.
namespace Rewired.Dev
{
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class PlayerIdFieldInfoAttribute : System.Attribute
	{
		public string friendlyName;
	}
}
