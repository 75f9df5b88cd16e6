/*
 * Message kinds sent to entities; DoTrigger is the only member.
 */
namespace Assets.LevelManager.EditorSharedClasses
{

    public enum EntityMessageType
    {
        DoTrigger
    }

}
