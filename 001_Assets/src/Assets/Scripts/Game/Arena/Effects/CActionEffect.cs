/*
 * Base for chainable effect components: Play runs this effect's OnPlay and then plays NextEffect,
 * and Remove is passed down the same chain. Subclasses raise OnCompleted through NotifyComplete.
 */
using Data.Arena;

namespace Game.Arena
{
	public abstract class CActionEffect : UnityEngine.MonoBehaviour
	{
		public event System.Action OnCompleted;

		public CActionEffect NextEffect;

		public STargetDesc TargetData { get; internal set; }

		public void Play()
		{
			this.OnPlay();

			if (NextEffect)
			{
				NextEffect.Play();
			}
		}

		protected abstract void OnPlay();

		protected virtual void NotifyComplete()
		{
			this.OnCompleted.InvokeIfNotNull();
		}

		public virtual void Remove()
		{
			if (NextEffect)
			{
				NextEffect.Remove();
			}
		}
	}
}
