// Stand-in for UnityEngine.Renderer (Unity engine): keeps materials, bounds and sorting; draws nothing.
using System.Linq;
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials = new Material[0]; // serialized as in Unity, so a prefab can give its materials
		bool m_Instanced;
		Bounds? m_Bounds;
		public bool enabled { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = new[] { value }; m_Instanced = false; } }
		// reading material(s) gives this renderer its own copies, as Unity does
		public Material[] materials
		{
			get { if (!m_Instanced) { m_Materials = m_Materials.Select(m => m == null ? null : new Material(m)).ToArray(); m_Instanced = true; } return (Material[])m_Materials.Clone(); }
			set { m_Materials = value ?? new Material[0]; m_Instanced = true; }
		}
		public Material material { get { Material[] m = materials; return m.Length > 0 ? m[0] : null; } set { m_Materials = new[] { value }; m_Instanced = true; } }
		protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
		public Bounds bounds
		{
			get
			{
				if (m_Bounds.HasValue) return m_Bounds.Value;
				Bounds l = LocalBounds;
				Bounds w = new Bounds(transform.TransformPoint(l.center), Vector3.zero);
				Vector3 e = l.extents;
				for (int i = 0; i < 8; i++) w.Encapsulate(transform.TransformPoint(l.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return w;
			}
			set { m_Bounds = value; }
		}
	}
}
