/*
 * Hosts a small model (a "mini") on a robot and plays robot actions through handlers keyed by
 * modifier type. InsertMini attaches the mini to a tagged root or a fallback bone, zeroes its
 * local pose and rebuilds the handler map from all child handlers, so handlers brought by the mini
 * become available. DoAction looks up the handler for a modifier type and runs it. Start links the
 * animator's event delegate and forwards animation events to child listeners, and OnDestroy
 * unsubscribes from it.
 */
using System;
using System.Collections.Generic;
using Data.Arena;
using Game.Arena;
using Game.Data;
using Game;
using UnityEngine;

namespace Assets.GameScripts.Game.ArenaGame.View.MiniRobot
{
    public class CMiniRobot : MonoBehaviour
    {
        private Dictionary<EMiniModifierType, CActionHandlerRobot> m_actionHandlers = new Dictionary<EMiniModifierType, CActionHandlerRobot>();
        private Animator m_animator;
        private CActionHandlerRobot m_actionHandlerRobot;
        private CAnimationActionEventDelegate m_animationActionDelegate;
        private CPluginAnimationEventListener[] m_animationActionListeners;

        /// <summary>
        /// If no root is found, the mini goes directly under the robot itself.
        /// </summary>
        internal void InsertMini(GameObject _mini)
        {
            var root = GetMiniRoot();

            if (root)
            {
                _mini.transform.SetParent(root);
            }
            else
            {
                _mini.transform.SetParent(this.transform);
            }

            _mini.transform.localPosition = Vector3.zero;
            _mini.transform.localRotation = Quaternion.identity;

            // Rebuilt after each insert; a later handler of the same type replaces an earlier one.
            var handlers = GetComponentsInChildren<CActionHandlerRobot>();
            foreach (CActionHandlerRobot _handler in handlers)
            {
                m_actionHandlers[_handler.m_actionType] = _handler;
            }
        }

        private void Start()
        {
            m_animator = GetComponentInChildren<Animator>();

            m_animationActionListeners = GetComponentsInChildren<CPluginAnimationEventListener>();
            // Start requires an Animator in the children, since the delegate is added to its
            // GameObject.
            m_animationActionDelegate = m_animator.gameObject.GetOrAddComponent<CAnimationActionEventDelegate>();
            m_animationActionDelegate.OnAnimationActionReceived += OnAnimationActionReceived;
        }

        private void OnDestroy()
        {
            m_animationActionDelegate.OnAnimationActionReceived -= OnAnimationActionReceived;
        }

        /// <summary>
        /// Skips listeners that sit on the animator's own GameObject.
        /// </summary>
        private void OnAnimationActionReceived(string _actionId)
        {
            foreach (var listener in m_animationActionListeners)
            {
                if (m_animator.gameObject != listener.gameObject)
                {
                    listener.Action(_actionId);
                }
            }
        }


        /// <summary>
        /// An unknown modifier type is logged and its callback runs at once, so the action chain
        /// continues.
        /// </summary>
        private void InvokeActionHandler(EMiniModifierType _action, Action _callBack, STargetDesc _targetData)
        {
            if (!m_actionHandlers.ContainsKey(_action))
            {
                "No action handler defined for {0}. Fallback: instant complete".ReplaceTag(_action).LogError();
                _callBack.Invoke();
                return;
            }

            m_actionHandlers[_action].Invoke(_callBack, _targetData);
        }

        /// <summary>
        /// Prefers a child tagged "RobotMiniRoot", then a deep search for the "DEF-spine.003" bone;
        /// it returns null if both are missing.
        /// </summary>
        private Transform GetMiniRoot()
        {
            var root = Array.Find(GetComponentsInChildren<Transform>(), _t => _t.CompareTag("RobotMiniRoot"));
            if (root)
            {
                return root.transform;
            }
            else
            {
                "no GameObject with tag RobotMiniRoot found".LogWarning();
                var fallback = this.transform.FindDeep("DEF-spine.003");
                if (!fallback)
                {
                    "no GameObject with name DEF-spine.003 as fallback found".LogError();
                }
                return fallback;
            }
        }

        internal void DoAction(EMiniModifierType _miniModifier, STargetDesc _target, Action onComplete)
        {
            InvokeActionHandler(_miniModifier, onComplete, _target);
        }
    }
}
