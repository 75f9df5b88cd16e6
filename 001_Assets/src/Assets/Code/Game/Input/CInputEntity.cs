/*
 * 
 * CInputEntity is responsible to process the input
 * It decides on what should happen if an input is given
 * 
 */

using UnityEngine;

namespace Game.Input
{
	public abstract class CInputEntity : MonoBehaviour 
	{
		protected abstract void ProcessInput();

		// Activates this Input Entity , an inactive component must not parse Input
		public virtual void Activate( bool _enable )
		{
			enabled = _enable;
		}

		public virtual bool IsActive()
		{
			return enabled;
		}

		protected virtual void OnEnable()
		{
		}
		protected virtual void OnDisable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void Awake()
		{
		}

		/// <summary>
		/// Unity calls Update only while the component is enabled, so Activate(false) stops
		/// ProcessInput until the entity is reactivated.
		/// </summary>
		protected virtual void Update()
		{
			ProcessInput();
		}

		private void FixedUpdate()
		{
		}
	}
}
