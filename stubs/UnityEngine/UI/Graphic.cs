// Stand-in for UnityEngine.UI.Graphic (Unity engine): a UI element's color and material (the default UI material when none is set); nothing is drawn.
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;
		[SerializeField] protected Material m_Material;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		static Material s_DefaultMaterial;
		public virtual Material material { get { return m_Material != null ? m_Material : s_DefaultMaterial ??= new Material((Shader)null) { name = "Default UI Material" }; } set { m_Material = value; } }
		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentInParent<Canvas>();
		public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
		/// <summary>
		/// Fixed at -1 here. Unity reports the renderer's depth, which is -1 only for a graphic
		/// that is not drawn.
		/// </summary>
		public int depth => -1;
		/// <summary>
		/// The color is set at once, with duration, time scale and useAlpha ignored. Unity tweens
		/// over the duration and keeps the alpha when useAlpha is false.
		/// </summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { canvasRenderer.SetColor(targetColor); }
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			if (!isActiveAndEnabled) return false;
			bool groups = true;
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (ICanvasRaycastFilter f in t.GetComponents<ICanvasRaycastFilter>())
					if (!(f is Behaviour b && !b.enabled) && !f.IsRaycastLocationValid(sp, eventCamera)) return false;
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (groups && g != null && g.enabled) { if (!g.blocksRaycasts) return false; groups = !g.ignoreParentGroups; }
				Canvas c = t.GetComponent<Canvas>();
				if (c != null && c.overrideSorting) break;
			}
			return true;
		}
	}
}
