// Stand-in for UnityEngine.EventSystems.BaseInputModule (Unity engine): the input module that its EventSystem processes each frame.
namespace UnityEngine.EventSystems
{
	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem => GetComponent<EventSystem>();
		public abstract void Process();
		public virtual void UpdateModule() { }
		public virtual bool IsModuleSupported() => true;
		public virtual void ActivateModule() { }
		public virtual void DeactivateModule() { }
		public virtual bool ShouldActivateModule() => enabled && gameObject.activeInHierarchy;
	}
}
