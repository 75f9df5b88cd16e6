using DG.Tweening;
using System;
using UnityEngine;


using TMPro;
using UnityEngine.UI;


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
