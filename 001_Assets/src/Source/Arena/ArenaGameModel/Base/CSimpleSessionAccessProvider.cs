/*
 * Extension methods that let any ISimpleSessionAccess implementer reach the arena session and its
 * controllers, for example with this.GridController(). The accessor argument is ignored, and every
 * method reads the CArenaSession.Instance singleton. Session returns that instance as it is, while
 * the others dereference it and so need a session to exist.
 */
using Data;
using Game.Arena;
using UnityEngine;

namespace Game.Arena
{
  public static class CSimpleSessionAccessProvider
  {
    public static CArenaSession Session(this ISimpleSessionAccess _accessor)
    {
      return CArenaSession.Instance;
    }

    public static CGridController GridController(this ISimpleSessionAccess _accessor)
    {
      return CArenaSession.Instance.GridController;
    }

    public static CUnitController UnitController(this ISimpleSessionAccess _accessor)
    {
      return CArenaSession.Instance.UnitController;
    }

    public static CPhaseController PhaseController(this ISimpleSessionAccess _accessor)
    {
      return CArenaSession.Instance.PhaseController;
    }

    public static CUserInterfaceController UIController(this ISimpleSessionAccess _accessor)
    {
      return CArenaSession.Instance.UIController;
    }

    public static CActionController ActionController(this ISimpleSessionAccess _accessor)
    {
      return CArenaSession.Instance.ActionController;
    }

    public static CEntityController EntityController(this ISimpleSessionAccess _accessor)
    {
      return CArenaSession.Instance.EntityController;
    }

    public static CEventController EventController(this ISimpleSessionAccess _accessor)
    {
      return CArenaSession.Instance.EventController;
    }
  }
}
