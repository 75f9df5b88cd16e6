/*
 * Jump target kinds for editor flow control, with None as zero.
 */
namespace Assets.LevelManager.EditorSharedClasses
{
    public enum GotoType
    {
        None,       
        CustomFrame,
        PrevFrame,
        Resume,
        GlobalAnchor,
        MessageToEntity
    }
}
