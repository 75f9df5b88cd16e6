/*
 * Base class for plugins that drive or watch an Animator, which is held in m_animator for
 * subclasses.
 */
using UnityEngine;

namespace Game.Arena
{
	public class CAnimatorBasedEntityPlugin : CEntityPlugin
	{
		public Animator m_animator;



	}

}
