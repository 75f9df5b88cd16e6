/*
 * Publication stages ordered as Closed = 0, Beta = 1 and Open = 2.
 */
namespace Assets.LevelManager.EditorSharedClasses
{
    public enum PublishState
    {
        Closed,
        Beta,
        Open,
    }
}
