/*
 * Player roles from None upward, plus bit flag options that each use a separate bit starting at 1.
 */
namespace Assets.LevelManager.EditorSharedClasses
{
    public enum PlayerRole
    {
        None,
        Dev,
        Tester,
        Player
    }

    [System.Flags]
    public enum PlayerOption
    {
        ShowReporter = 1,
        DisableVips = 1 << 1,
        DisableHTTP = 1 << 2,
    }


}
