using UnityEngine;

/// <summary>
/// Unity specific Helper class.
/// </summary>
public class CDralaviaHelper
{
    //=================================================================================
    /// <summary>
    /// Get the maximum supported texture size
    /// </summary>
    /// <returns>Size in pixel.</returns>
    public static int GetMaxSupportedTextureSize()
    {
        // A fixed size. The graphics device's actual limit is not queried here.
        return 4096;
    }



    //=================================================================================
    public static void ShowLoadingScreen(bool _Show)
    {
    }

    public static void SetLoadingIndicatorPos(float _PosX, float _PosY)
    {
    }
}
