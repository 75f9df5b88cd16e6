/*
 * Static gameplay helpers: a vertical contact test between two colliders, two rotation coroutines
 * that step once per frame under StartCoroutine, and a particle spawner that attaches and starts a
 * destroyParticle component.
 */
using UnityEngine;
using System.Collections;

namespace Game
{
public static class CAdvHelper
{
  /// <summary>
  /// Returns true when the bottom of _collider is within 0.2 units of the top of _collided, above
  /// or below it. For example, min.y 1.1 against max.y 1.0 gives 0.1. Horizontal overlap is not
  /// checked.
  /// </summary>
  public static bool IsTouchingFromAbove(Collider _collider, Collider _collided)
  {
    float checkDist = 0.2f;
    return ( Mathf.Abs(_collider.bounds.min.y - _collided.bounds.max.y) < checkDist );
  }

  public static IEnumerator RotateTowards(Transform _transform, GameObject _target, float _speed)
  {
    Vector3 targetPosition = _target.transform.position - _transform.position;
    targetPosition.y = 0;

    if (targetPosition == Vector3.zero) { yield break; }
    Quaternion targetRot = Quaternion.LookRotation(targetPosition);
    while (Mathf.Abs(Quaternion.Dot(_transform.rotation, targetRot)) < 0.99f)
    {
      _transform.rotation = Quaternion.RotateTowards(_transform.rotation, targetRot, _speed * Time.deltaTime);
      yield return null;
    }
  }

  public static IEnumerator LocalRotate(Transform _transform, Quaternion _to, float _speed)
  {
    float t = 0f;
    Quaternion from = _transform.localRotation;
    while (t <= 1f)
    {
      _transform.localRotation = Quaternion.Lerp(from, _to, t);
      t += _speed * Time.deltaTime;
      yield return null;
    }
    _transform.localRotation = _to;
  }

  public static GameObject PlayParticle(GameObject _effect, Transform _parent, Vector3 _position, Quaternion _rotation)
  {
    GameObject obj = GameObject.Instantiate(_effect, _position, _rotation);
    if(obj != null)
    {
      if (_parent)
      {
        obj.transform.parent = _parent;
      }

      destroyParticle destroyer = obj.GetComponent<destroyParticle>();
      if (!destroyer)
      {
        destroyer = obj.AddComponent<destroyParticle>();
      }

      destroyer.enabled = true;
      destroyer.PPlay();
      return obj;
    }

    return null;    
  }
}
}
