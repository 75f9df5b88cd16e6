using DG.Tweening;
using PRG.Core;
using System;
using PRG_BaseScript_Unity;
using PRG_Common;
using UnityEngine;

using Game.Common;

using TMPro;
using UnityEngine.UI;

using Game.Terrain;

#pragma warning disable 618 // Disable "this call is obsolete" warning

namespace Game.Menu {
    [Obsolete]
	public class CMenuSaveSlotRenderer : MonoBehaviour {
        private bool m_bIsStarted = false;

        // --------------------------------------
		private void Start() {
			m_bIsStarted = true;
		}
	}
}
