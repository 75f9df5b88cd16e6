using UnityEngine;

/// <summary>
/// The visuals of a CEntity.
/// If you create the shot in a second scene that has only a single connected GO
/// with the CEntityShot script attached, you could use another script on a child object
/// of the CEntityShot that looks for a potentially changing target GO in your main scene
/// in order to copy the changing position and rotation of the target object to the shots space
/// (having the CEntityShot's pivot at 0 / infront of the camera).
/// This script is attached to the scene prefab that you add as 3d graphics to the scene shots.
/// </summary>
public class CEntityShotChild : MonoBehaviour
{
    #region properties

    #endregion properties

    #region methods

    /// <summary>
    /// Unity still calls these empty methods, and Update runs once per frame while enabled.
    /// </summary>
    private void Start()
    {
        	
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update()
    {
        	
    }
    #endregion methods
}
