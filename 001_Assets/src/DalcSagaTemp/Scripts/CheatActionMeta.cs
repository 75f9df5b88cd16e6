/*
 * Base cheat action with a keyboard shortcut; the base Invoke does nothing.
 */
using Data.Arena;
using Game.Data;
using UnityEngine;

namespace Game
{
   public class CheatActionMeta
   {
      public KeyCode m_shortCut;

      public virtual void Invoke()
      {
      }
   }
}
