// Stand-in for UnityEngine.UI.Text (Unity engine): a UI label holding its text; nothing is laid out or drawn.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}
