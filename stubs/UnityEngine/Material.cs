// Stand-in for UnityEngine.Material (Unity engine): keeps its shader and named properties.
using System.Collections.Generic;
namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Shader shader { get; set; }
		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; m_Props = new Dictionary<string, object>(source.m_Props); }
		/// <summary>
		/// GetColor on a name set by SetVector gives the white default here; Unity keeps vectors
		/// and colors as one value, so it returns the vector.
		/// </summary>
		T Get<T>(string n, T def) => m_Props.TryGetValue(n, out object v) && v is T t ? t : def;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetFloat(string n, float v) { m_Props[n] = v; }
		public float GetFloat(string n) => Get(n, 0f);
		public void SetInt(string n, int v) { m_Props[n] = (float)v; }
		public void SetColor(string n, Color v) { m_Props[n] = v; }
		public Color GetColor(string n) => Get(n, Color.white);
		public void SetVector(string n, Vector4 v) { m_Props[n] = v; }
	}
}
