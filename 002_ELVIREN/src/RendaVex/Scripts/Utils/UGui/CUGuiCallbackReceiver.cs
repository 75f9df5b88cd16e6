/*
 * Passes each UI event and its control on to the assigned IUGuiCallbackReceiver, dropping events
 * while none is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Reflection;

[Obfuscation(Exclude=true)]
public class CUGuiCallbackReceiver : MonoBehaviour
{
	private IUGuiCallbackReceiver m_CallbackReceiver;

	public void OnUGuiEvent(EventTriggerType _EventType, Selectable _Selectable)
	{
    if (m_CallbackReceiver != null)
    {
      m_CallbackReceiver.OnUGuiEvent(_EventType, _Selectable);
    }
  }

  public IUGuiCallbackReceiver GuiCallbackReceiver {
    get { return m_CallbackReceiver; }
    set { m_CallbackReceiver = value; }
  }
}
