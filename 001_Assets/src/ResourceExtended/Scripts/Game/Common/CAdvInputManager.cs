/*
 * Lazily created singleton that holds input locks as a bitmask of reasons. It disables the
 * Gameplay input map while any bit is set, and dispatches no events.
 */
using UnityEngine;
using Game.Input;

namespace Game
{
  /// <summary>
  /// Singleton that manages all player input source conditions, e.g., lock/unlock.
  /// </summary>
  public class CAdvInputManager
  {
    /// <summary>
    /// Access to the singleton instance.
    /// </summary>
    public static CAdvInputManager Instance
    {
      get
      {
        if (s_Instance != null)
          return s_Instance;
        s_Instance = new CAdvInputManager();
        return s_Instance;
      }
    }

    public void Clear()
    {
      // Only zeroes the mask. The map keeps its state until the next SetMoveInputEnabled call.
      this.m_InputLockMask = 0;
    }

    public bool IsLockSet(EAdvInputLockReason _reason)
    {
      return ((this.m_InputLockMask & (int)_reason) > 0);
    }

    /// <summary>
    /// Reasons combine: with two set, unlocking one keeps gameplay input off until the other is
    /// also lifted. The map is set on every call, even when the mask did not change.
    /// </summary>
    public void SetMoveInputEnabled(bool _enabled, EAdvInputLockReason _reason)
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
        InputHandler.Instance.SetMapEnabeldByCategoryId(GameInputCategories.Gameplay, false);
      }
      else
      {
        InputHandler.Instance.SetMapEnabeldByCategoryId(GameInputCategories.Gameplay, true);
      }
    }

    private int m_InputLockMask = 0;

    private static CAdvInputManager s_Instance;
  }
}
