/*
 * Turns platform-specific GameObjects on or off once in Awake. FetchPlatform returns SWITCH, so
 * ObjectsSwitch are activated and ObjectsPS4 are deactivated, while AdjustPlatform swaps those two
 * states for PS4.
 */
using UnityEngine;

namespace Game
{
public class CUGuiObjectPlatformSwitcher : MonoBehaviour
{
    public enum PLATFORMS
    {
        SWITCH = 0,
        PS4,
    }

    public PLATFORMS	m_TestPlatform; // Only for Editor Usage

    /// <summary>
    /// Empty arrays by default, so an unassigned list just means nothing is switched.
    /// </summary>
    public GameObject[] ObjectsSwitch = new GameObject[0];
    public GameObject[] ObjectsPS4 = new GameObject[0];

    public void Awake()
    {
        AdjustPlatform(FetchPlatform());
    }

    private PLATFORMS FetchPlatform()
    {
        return PLATFORMS.SWITCH;
    }

    private void AdjustPlatform(PLATFORMS _platform)
    {
        switch(_platform)
        {
            case PLATFORMS.SWITCH:
                {
                    HandleListEnabled(ref ObjectsSwitch, true);
                    HandleListEnabled(ref ObjectsPS4, false);
                }
                break;
            case PLATFORMS.PS4:
                {
                    HandleListEnabled(ref ObjectsSwitch, false);
                    HandleListEnabled(ref ObjectsPS4, true);
                }
                break;
        }
    }

    private void HandleListEnabled(ref GameObject[] _list, bool _bEnabled)
    {
        if(_list == null)
        {
            return;
        }

        for(int i=0; i<_list.Length; ++i)
        {
            // Null slots are skipped so that one empty entry does not stop the rest.
            if(_list[i] == null)
            {
                continue;
            }

            _list[i].SetActive(_bEnabled);
        }
    }
}
}
