/*
 * Declares a listener receiving a source, an integer event id and untyped data.
 */
using UnityEngine;

public interface IDralaviaEventListener
{
	void OnDralaviaEvent(object aSource, int aEventId, object aEventData);
}
