// Stand-in for Rewired.Integration.UnityUI.RewiredStandaloneInputModule (Rewired): the UI input module; holds its player mice.
using System.Collections.Generic;
using Rewired.Components;
using UnityEngine;

namespace Rewired.Integration.UnityUI
{
	public class RewiredStandaloneInputModule : MonoBehaviour
	{
		[SerializeField] List<PlayerMouse> m_PlayerMice = new List<PlayerMouse>();
		public IList<PlayerMouse> PlayerMice { get { return m_PlayerMice; } }
	}
}
