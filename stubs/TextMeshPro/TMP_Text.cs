// Stand-in for TMPro.TMP_Text (TextMesh Pro): a UI graphic holding its text; nothing is laid out or drawn.
namespace TMPro
{
	public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
	{
		[UnityEngine.SerializeField] protected string m_text = "";
		public virtual string text { get { return m_text; } set { m_text = value; } }
	}
}
