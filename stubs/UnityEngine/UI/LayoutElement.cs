// Stand-in for UnityEngine.UI.LayoutElement (Unity engine): the sizes a layout group would give an element; nothing is laid out.
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		public virtual float preferredWidth { get; set; } = -1f;
	}
}
