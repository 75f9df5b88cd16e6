/*
 * Extension helpers for Unity objects: instantiation and destruction, component lookup, transform
 * search and positioning, and animator callbacks. The animator callbacks poll once per update
 * through CTimerManager until the target state has played.
 */
using System;
using UnityEngine;

namespace Game
{
    public static class GameObjectExtensions
    {
        public static T Instantiate<T>(this T _prefab, Transform _parent = null) where T : UnityEngine.Object
        {
            return UnityEngine.Object.Instantiate(_prefab, _parent);
        }

        public static void Destroy(this GameObject _gameObject)
        {
            UnityEngine.Object.Destroy(_gameObject);
        }

        public static void Destroy(this Component _component)
        {
            // Destroys the component's whole GameObject, not only the component.
            UnityEngine.Object.Destroy(_component.gameObject);
        }

        public static void DestroyAllChildren(this Transform _transform)
        {
            // Unity defers Destroy until the end of the frame, so childCount and the indices stay
            // valid during the loop.
            for (int i = _transform.childCount - 1; i >= 0; i--)
                UnityEngine.Object.Destroy(_transform.GetChild(i).gameObject);
        }

        public static T GetOrAddComponent<T>(this GameObject _gameObject) where T : Component
        {
            T component = _gameObject.GetComponent<T>();
            // A new component is added only when GetComponent finds none.
            return component != null ? component : _gameObject.AddComponent<T>();
        }

        public static T GetComponentInRootOrChildren<T>(this GameObject _gameObject) where T : Component
        {
            T component = _gameObject.GetComponent<T>();
            // The root's own component wins over any component in its children.
            return component != null ? component : _gameObject.GetComponentInChildren<T>();
        }

        public static T GetComponentInRootOrChildren<T>(this Component _component) where T : Component
        {
            return _component.gameObject.GetComponentInRootOrChildren<T>();
        }

        /// depth-first search for a descendant of that name
        public static Transform FindDeep(this Transform _transform, string _name)
        {
            for (int i = 0; i < _transform.childCount; i++)
            {
                Transform child = _transform.GetChild(i);
                // Depth-first search: a child's whole subtree is searched before its next sibling.
                // The starting transform itself is never compared by name.
                Transform found = child.name == _name ? child : child.FindDeep(_name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static void SetY(this Transform _transform, float _y, bool _local)
        {
            Vector3 pos = _local ? _transform.localPosition : _transform.position;
            pos.y = _y;
            if (_local)
                _transform.localPosition = pos;
            else
                _transform.position = pos;
        }

        /// the highest top (world y) of the renderers' bounds
        public static float GetHighestRenderer(this Renderer[] _renderers)
        {
            // Starts at 0, so an empty array, an array of only null entries, or tops that all lie
            // below zero (e.g. -2 and -1) give 0.
            float highest = 0f;
            for (int i = 0; i < _renderers.Length; i++)
            {
                if (_renderers[i] != null)
                    highest = Mathf.Max(highest, _renderers[i].bounds.max.y);
            }
            return highest;
        }

        public static void SetTriggerWithCallback(this Animator _animator, string _trigger, string _targetState, Action _callback)
        {
            _animator.SetTrigger(_trigger);
            // A normalized time of 1 waits until the target state has played through once.
            CallOnStateReached(_animator, _targetState, 1f, _callback);
        }

        public static void SetBoolWithCallback(this Animator _animator, string _param, bool _value, string _targetState, Action _callback, float _normalizedTime = 1f)
        {
            _animator.SetBool(_param, _value);
            CallOnStateReached(_animator, _targetState, _normalizedTime, _callback);
        }

        /// calls back once the animator's state _state has played up to _normalizedTime (1: through), or was left again
        private static void CallOnStateReached(Animator _animator, string _state, float _normalizedTime, Action _callback)
        {
            bool entered = false;
            // The first check runs one update later and repeats every update until the callback
            // fires.
            CTimerManager.Instance.AddWaitForUpdates(_state, 1, _t =>
            {
                // Once the animator is destroyed, polling stops and the callback is never called.
                if (!_animator)
                    return;
                AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
                bool inState = info.IsName(_state);
                // entered latches true once the state has been seen and stays true after it is
                // left.
                entered |= inState;
                // Polling continues while the state plays below _normalizedTime, or while the
                // state has not yet been entered. After the state has been left, the callback
                // fires even if the target time was never reached. Looping states count
                // normalizedTime past 1.
                if (inState ? info.normalizedTime < _normalizedTime : !entered)
                {
                    _t.RepeatAfterUpdates(1);
                    return;
                }
                _callback.InvokeIfNotNull();
            });
        }
    }
}
