// Stand-in for UnityEngine.TextAsset (Unity engine): a text or binary file loaded through Resources.
using System.Text;
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
		public string text { get { int bom = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(m_Bytes, bom, m_Bytes.Length - bom); } }
		public byte[] bytes { get { return m_Bytes; } }
	}
}
