/*
 * Receives animation action events by id and raises OnActionTriggered. It then calls each
 * registered listener whose id matches and drops one-shot listeners after their first call.
 * Listeners are keyed by their callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Arena
{

	public class CPluginAnimationActionListener : CEntityPlugin
	{

		public struct ActionListener
		{
			public Action CallBack;
			public string ActionId;
			public bool Once;

			public ActionListener(Action listener, string actionId, bool once)
			{
				CallBack = listener;
				ActionId = actionId;
				Once = once;
			}
		}

		public event Action<string> OnActionTriggered;

		private List<ActionListener> m_listeners = new List<ActionListener>();

		public void Action(string _actionId)
		{
			OnActionTriggered?.InvokeIfNotNull(_actionId);

			// Iterates backwards so that removing a one-shot listener does not skip the next
			// entry.
			for (int i = m_listeners.Count - 1; i >= 0; i--)
			{
				ActionListener listener = m_listeners[i];

				if (listener.ActionId == _actionId)
				{
					listener.CallBack.Invoke();

					if (listener.Once)
						RemoveActionListener(listener.CallBack);
				}
			}
		}

		public void AddActionListener(ActionListener _listener)
		{
			foreach (ActionListener listener in m_listeners)
			{
				// A callback that is already registered is rejected, even under a different action
				// id.
				if (listener.CallBack == _listener.CallBack)
					return;
			}
			
			m_listeners.Add(_listener);
		}

		public void RemoveActionListener(Action _listener)
		{
			for (int i = 0; i < m_listeners.Count; i++)
			{
				if (m_listeners[i].CallBack == _listener)
				{
					m_listeners.RemoveAt(i);
					return;
				}
			}
		}
	}

}
