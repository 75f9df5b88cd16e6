/*
 * Lazily created singleton that keeps player input locks as a bitmask of reasons. While any bit is
 * set the Gameplay input map is disabled, and each change is broadcast as INPUT_LOCK_CHANGED on
 * the event bus.
 */
namespace Game
{
  /// <summary>
  /// Singleton that manages all player input source conditions, e.g., lock/unlock.
  /// </summary>
  public class CArenaInputManager
  {
    /// <summary>
    /// Access to the singleton instance.
    /// </summary>
    public static CArenaInputManager Instance
    {
      get
      {
        if (s_Instance != null)
          return s_Instance;
        s_Instance = new CArenaInputManager();
        return s_Instance;
      }
    }

    public void Clear()
    {
      // Zeroes every lock and dispatches with 0, but leaves the Gameplay map's enabled state as it
      // is.
      this.m_InputLockMask = 0;
      EventBusExtensions.Dispatch(INGAME_EVENT.INPUT_LOCK_CHANGED, 0);
    }

    public bool IsLockSet(EArenaInputLockReason _reason)
    {
      return ((this.m_InputLockMask & (int)_reason) > 0);
    }

    public bool IsAnyLockSet()
    {
      return this.m_InputLockMask > 0;
    }

    /// <summary>
    /// Example: locking A and B and then unlocking A leaves B set, so gameplay input stays off. The
    /// map call and the event run on every call, and the event carries the reason, not the mask.
    /// </summary>
    public void SetMoveInputEnabled(bool _enabled, EArenaInputLockReason _reason)
    {
      if (_enabled)
      {
        this.m_InputLockMask &= ~(int)_reason;
      }
      else
      {
        this.m_InputLockMask |= (int)_reason;
      }

      if (this.m_InputLockMask > 0)
      {
        Game.Input.InputHandler.Instance.SetMapEnabeldByCategoryId(Game.Input.GameInputCategories.Gameplay, false);
      }
      else
      {
        Game.Input.InputHandler.Instance.SetMapEnabeldByCategoryId(Game.Input.GameInputCategories.Gameplay, true);
      }

      EventBusExtensions.Dispatch(INGAME_EVENT.INPUT_LOCK_CHANGED, (int)_reason);
    }

    public bool CursorControlsCam
    {
      get
      {
        // True when the fetched input type includes the Joystick flag.
        return UnityEngine.UI.SwitchingOptionsDRALAVIA.FetchInputType().
          HasFlag(UnityEngine.UI.SwitchingOptionsDRALAVIAInputType.Joystick);
      }
    }

    private int m_InputLockMask = 0;

    private static CArenaInputManager s_Instance;
  }
}
