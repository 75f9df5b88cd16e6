/*
 * Request states for a VIP passenger, with Invalid as the zero default.
 */
namespace Assets.LevelManager.EditorSharedClasses
{
    public enum VipPassengerState
    {
        Invalid, 
        Online, 
        InProgress, 
        DeniedInvalidName, 
        Denied
    }

}
