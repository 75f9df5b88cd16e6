namespace Game.Input
{
	// Rewired map categories that the game switches on and off (see InputHandler.CID_CATEGORY_*)
	public static class GameInputCategories
	{
		public const int Gameplay = InputHandler.CID_CATEGORY_INGAME;
	}
}
