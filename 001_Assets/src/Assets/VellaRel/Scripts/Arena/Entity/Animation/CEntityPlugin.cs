/*
 * Exposes Unity's lifecycle messages as empty virtual methods, so subclasses can override them and
 * call base.
 */
using UnityEngine;

namespace Game.Arena
{
	public abstract class CEntityPlugin : MonoBehaviour
	{
		protected virtual void Reset()
		{

		}

		protected virtual void Awake()
		{
			
		}

		protected virtual void OnDestroy()
		{
			
		}

		protected virtual void OnEnable()
		{

		}

		protected virtual void OnDisable()
		{

		}
	}

}
