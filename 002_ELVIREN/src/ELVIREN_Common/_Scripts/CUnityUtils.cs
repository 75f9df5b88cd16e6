using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public static class CUnityUtils
{
    /// <summary>
    /// Unity Shuffle function - wrapper the Fisher-Yates shuffle for easyer usege
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="_List"></param>
    public static void ShuffleUnity<T>(this IList<T> _List)
    {
        //relies on UnityEngine.Random, returns integers
        int iCount = _List.Count;

        while (iCount > 1)
        {
            iCount--;
            // Range(int,int) excludes the maximum, so iCount + 1 lets an element stay in place.
            // With 3 items, index 2 is swapped with 0–2, then index 1 with 0–1, which gives all 6
            // orders equally often.
            int iIndex = UnityEngine.Random.Range(0, iCount + 1);

            T tValue = _List[iIndex];
            _List[iIndex] = _List[iCount];
            _List[iCount] = tValue;
        }//while (n > 1)
    }//ShuffleUnity<T>()

    public static List<GameObject> RemoveScripts<N>(GameObject _parent) where N : Component
    {
        List<GameObject> result = new List<GameObject>();
        if (_parent != null)
        {
            // Includes _parent itself but skips inactive children. An object holding several N is
            // added once per component.
            Component[] scripts = _parent.GetComponentsInChildren<N>();
            for (int i = 0; i < scripts.Length; ++i)
            {
                result.Add(scripts[i].gameObject);
                // Destroy is deferred to the end of the frame, so the components still exist when
                // this returns.
                GameObject.Destroy(scripts[i]);
            }
        }

        return result;
    }

    public static M[] GetScripts<M>(GameObject _parent) where M : Component
    {
        M[] result = null;
        if (_parent != null)
        {
            // Returns null, not an empty array, for a null parent. Inactive children are skipped.
            result = _parent.GetComponentsInChildren<M>();
        }

        return result;
    }

    public static List<U_> GetScripts<U_>(Transform _parent, string _ignoreObjectName) where U_ : Component, new()
    {
        List<string> _ignoreObjectNames = new List<string>();
        _ignoreObjectNames.Add(_ignoreObjectName);

        return GetScripts<U_>(_parent, _ignoreObjectNames, new List<U_>());
    }//GetScripts()

    public static List<U_> GetScripts<U_>(Transform _parent, List<string> _ignoreObjectName) where U_ : Component, new()
    {
        return GetScripts<U_>(_parent, _ignoreObjectName, new List<U_>());
    }//GetScripts()

    public static List<U> GetScripts<U>(Transform _parent, List<string> _ignoreObjectName, List<U> _List) where U : Component, new()
    {
        // Depth-first pre-order: the object's own component comes before its children's. Only the
        // first U per object is taken, and the root is never checked against the ignore list.
        U _script = _parent.GetComponent<U>();
        if (null != _script)
        {
            _List.Add(_script);
        }//if ()

        for (int i = 0; i < _parent.transform.childCount; i++)
        {

            // An ignored child is skipped together with its whole subtree.
            if (_ignoreObjectName != null && _ignoreObjectName.Contains(_parent.transform.GetChild(i).name))
            {
                continue;
            }//if()

            GetScripts(_parent.transform.GetChild(i), _ignoreObjectName, _List);
        }//for()

        return _List;
    }//GetScripts()

    public static void DeactivateScripts<V>(GameObject _object) where V : MonoBehaviour
    {
        // The V[] is assigned through array covariance, so it needs no copy.
        MonoBehaviour[] _scripts = GetScripts<V>(_object);

        if (null != _scripts)
        {
            foreach (MonoBehaviour script in _scripts)
            {
                script.enabled = false;
            }//foreach ()
        }//if ()
    }//DeactivateScripts

    /// <summary>
    /// Checks if a array contains a specific element
    /// </summary>
    /// <param name="_array">Array to search in</param>
    /// <param name="_Object">Element which should be searched for in the array</param>
    /// <returns>True when found else false</returns>
    public static bool ContainsArrayElement<X>(ref X[] _array, X _Object) where X : MonoBehaviour
    {
        if (null == _array)
        {
            return false;
        }//if()

        for (int i = 0; i < _array.Length; i++)
        {
            // != is UnityEngine.Object's operator, so a destroyed entry matches a null _Object.
            if (_array[i] != _Object)
            {
                continue;
            }//if()

            //Object found
            return true;

        }//for()

        return false;
    }//ContainsArrayElement() 

    /// <summary>
    /// Returns an unsorted array of GameObjects which were found in the defined resources folder with a specific component
    /// </summary>
    /// <typeparam name="A"></typeparam>
    /// <param name="_Path"></param>
    /// <returns>Empty array when no gameobject found</returns>
    public static GameObject[] GetResourcesGameObjects<A>(string _Path) where A : MonoBehaviour
    {
        UnityEngine.Object[] objects = Resources.LoadAll(_Path, typeof(GameObject));
        int length = objects.Length;

        for (int i = 0; i < objects.Length; i++)
        {


            //Does the GameObject have the "MonoBehaviour"? 
            MonoBehaviour foundObject = ((GameObject)objects[i]).GetComponent<A>();


            //If not remove it from the array because its not a valid gameobject
            if (null == foundObject)
            {
                // Non-matching entries are nulled and counted out, so the second pass can size the
                // result exactly.
                objects[i] = null;
                length--;
            }//if ()

        }//for()

        //Put all valid gameobjects into a new array
        GameObject[] _gameObjects = new GameObject[length];
        int k = 0;
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i] == null)
            {
                continue;
            }//if()

            // The cast holds because LoadAll was filtered to GameObject.
            _gameObjects[k] = (GameObject)objects[i];
            k++;

        }//for() 

        CDralaviaDebug.Log("GetResourcesGameObjects: " + _gameObjects.Length);
        return _gameObjects;
    }//GetResourcesGameObjects<A>()

    public static string GetUnityProjectName()
    {
        string unityProjectName = "";
        string[] _strDataPath = (Application.dataPath).Split('/');
        if (_strDataPath != null && _strDataPath.Length >= 2)
        {
            // In the editor dataPath ends in "/Assets", so the second-to-last part is the project
            // folder. For example, "C:/Work/MyGame/Assets" gives "MyGame".
            unityProjectName = _strDataPath[_strDataPath.Length - 2];
        }
        return unityProjectName;
    }

    /// <summary>
    /// Performes a raycast hit test with colliders or raycast down on ui elements (canvas space) on the defined _camera
    /// </summary>
    /// <param name="_object">Which object in the scene should be compared if there was a hit</param>
    /// <param name="_position">Scene position as diffrent object placements in the scene possible</param>
    /// <param name="_camera">Which camera shoud be used for the raycast, camera where the ui element are placed</param>
    /// <returns>True if hit else false</returns>
    public static bool HitTest(Transform _object, Vector3 _position, Camera _camera)
    {
        return HitTest(_object, _position, "", _camera);
    }//HitTest()

    public static bool HitTest(Transform _object, Vector3 _position, string _ignoreObjectName, Camera _camera)
    {
        if (null == _camera)
        {
            CDralaviaDebug.LogError("HitTest: Camera null");
            return false;
        }//if()

        // The fallback below runs only when the physics ray hits nothing. If it hits some other
        // collider first, the result is false without the per-collider test.
        if (PhysicsRaycastTest(_position, out RaycastHit _hit, _camera))
        {
            if (_hit.transform == _object || ContainsChild(_object, _hit.transform, _ignoreObjectName))
            {
                return true;
            }//if()
        }//if(PhysicsRaycastTest(_position, out _hit))
        else
        {
            Ray ray = _camera.ScreenPointToRay(ClampCameraViewRect(_camera, _position));
            // Moves the ray origin to z -200 so colliders at z 0 and in front of the camera plane
            // are in reach of the per-collider test.
            ray.origin = new Vector3(ray.origin.x, ray.origin.y, -200);

            // With the two-argument overload the ignore name is "", so children whose name is ""
            // are also skipped.
            List<Collider> _colliders = GetScripts<Collider>(_object.transform, _ignoreObjectName);
            if (_colliders != null && _colliders.Count > 0)
            {
                foreach (Collider collider in _colliders)
                {
                    if (collider != null && collider.Raycast(ray, out RaycastHit objectHit, float.MaxValue))
                    {
                        return true;
                    }
                }//foreach ()
            }//if ()
        }//else

        return false;
    }//HitTest()


    private static bool PhysicsRaycastTest(Vector3 _position, out RaycastHit _hit, Camera _camera)
    {
        //Check for physics
        if (null == _camera)
        {
            _hit = new RaycastHit();
            return false;
        }//if()

        Ray ray = _camera.ScreenPointToRay(ClampCameraViewRect(_camera, _position));
        return Physics.Raycast(ray, out _hit);
    }//PhysicsRaycastTest()

    public static bool ContainsChild(Transform _parent, Transform _child, string _ignoreObjectName)
    {
        //Check for null
        if (_parent != null && _child != null)
        {
            //Check all childs
            for (int i = 0; i < _parent.childCount; i++)
            {
                Transform _childTransform = _parent.GetChild(i);

                //To ignore some defined childs, e.g. weapons, transforms
                if (_ignoreObjectName == "" || _ignoreObjectName == null || _childTransform.name != _ignoreObjectName)
                {
                    if (_childTransform == _child || ContainsChild(_childTransform, _child, _ignoreObjectName))
                    {
                        return true;
                    }//if()
                }//if()

            }//for()

        }//if()

        return false;
    }//ContainsChild()

    public static bool SetAllColliderTriggerFlag(GameObject _object, bool _isTrigger)
    {
        if (_object == null)
        {
            return false;
        }//if()

        Collider[] _colliders = _object.GetComponentsInChildren<Collider>();
        // GetComponentsInChildren returns an empty array rather than null, so any non-null object
        // yields true, even with no colliders.
        if (_colliders != null)
        {
            foreach (Collider collider in _colliders)
            {
                collider.isTrigger = _isTrigger;
            }//foreach()

            return true;
        }//if()

        return false;
    }//SetAllColliderTriggerFlag()

    public static void SetVertexColor(GameObject _obj, Color _color)
    {
        if (_obj != null)
        {
            Renderer render = _obj.GetComponent<Renderer>();
            if (render != null)
            {
                // .material gives the renderer its own material instance, so shared materials are
                // left untouched.
                render.material.color = _color;
            }
            if (_obj.transform.childCount > 0)
            {
                for (int i = 0; i < _obj.transform.childCount; i++)
                {
                    SetVertexColor(_obj.transform.GetChild(i).gameObject, _color);
                }
            }
        }
    }

    public static GameObject GetChildGameObjectWithTag(GameObject _gameobject, string _tag)
    {
        // The root itself is not tested, and the first match in depth-first order wins.
        if (_gameobject.transform.childCount > 0)
        {
            for (int i = 0; i < _gameobject.transform.childCount; ++i)
            {
                GameObject child = _gameobject.transform.GetChild(i).gameObject;
                if (child.tag == _tag)
                {
                    return child;
                }
                else
                {
                    GameObject found = GetChildGameObjectWithTag(child, _tag);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
        }
        return null;
    }

    public static void GetGameObjectsWithTag(GameObject _obj, string _tag, ref List<GameObject> _listGameobjects)
    {
        if (_obj != null)
        {
            // The root is included, and results are appended without clearing the list.
            if (_obj.tag == _tag)
            {
                _listGameobjects.Add(_obj);
            }
            for (int i = 0; i < _obj.transform.childCount; ++i)
            {
                GetGameObjectsWithTag(_obj.transform.GetChild(i).gameObject, _tag, ref _listGameobjects);
            }
        }
    }

    public static Bounds GetObjectBoundsWithChildrenWorldSpace(GameObject Obj)
    {
        // Starting from a zero-size box at the pivot means the result always contains every
        // object's pivot, even without meshes.
        Bounds bounds = new Bounds(Obj.transform.position, Vector3.zero);
        MeshFilter[] mfs = Obj.GetComponents<MeshFilter>();

        if (mfs.Length > 0)
        {
            // Reading .mesh gives each MeshFilter its own mesh instance. The size goes through
            // MultiplyVector, so it carries the transform's rotation and scale.
            bounds = new Bounds(Obj.transform.localToWorldMatrix.MultiplyPoint(mfs[0].mesh.bounds.center),
                                    Obj.transform.localToWorldMatrix.MultiplyVector(mfs[0].mesh.bounds.size));
            for (int m = 1; m < mfs.Length; m++)
            {

                Bounds meshBounds = new Bounds(   Obj.transform.localToWorldMatrix.MultiplyPoint(mfs[m].mesh.bounds.center),
                                                Obj.transform.localToWorldMatrix.MultiplyVector(mfs[m].mesh.bounds.size));
                bounds.Encapsulate(meshBounds);
            }
        }

        for (int i = 0; i < Obj.transform.childCount; i++)
        {
            Bounds childBounds = GetObjectBoundsWithChildrenWorldSpace(Obj.transform.GetChild(i).gameObject);
            bounds.Encapsulate(childBounds);
        }
        return bounds;
    }

    public static bool GetObjectBoundsWorldSpaceByFirstBoxCollider(GameObject Obj, ref Bounds _bounds)
    {
        // Searches the object first, then active children. collider.bounds is already a
        // world-space box. On false, _bounds is left unchanged.
        BoxCollider _boxCollider = Obj.GetComponentInChildren<BoxCollider>();
        if (_boxCollider == null)
            return false;
        _bounds = new Bounds(_boxCollider.bounds.center, _boxCollider.bounds.size);
        return true;
    }

    public static void AddChild(Transform _parent, Transform _child)
    {
        // Setting parent keeps the world transform, so only the position is reset to the new local
        // value, while rotation and scale keep their world values.
        _child.parent = _parent;
        _child.localPosition = Vector3.zero;
    }//AddChild()

    public static void AddChild(Transform _parent, Transform _child, Vector3 _localPosition)
    {
        _child.parent = _parent;
        _child.localPosition = _localPosition;
    }//AddChild()
    /// <summary>
    /// Sucht ein bestimmtes Componenten im gegebenen Gameobject oder dessen Parents
    /// </summary>
    /// <typeparam name="T">Typ des Componenten.</typeparam>
    /// <param name="_go">Start GameObject</param>
    /// <returns>Klasseninstanz oder NULL, falls nicht gefunden.</returns>
    public static T FindScriptInParent<T>(GameObject _go) where T : Component
    {
        // Starts at _go itself, so the nearest component up the chain wins.
        for (Transform t = _go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
                return comp;
        }

        return default(T);
    }


    /// <summary>
    /// Sucht ein bestimmtes Componenten in der gegebenen Gameobject
    /// </summary>
    /// <typeparam name="T">Typ des Componenten.</typeparam>
    /// <param name="_Parent">Parent GameObject</param>
    /// <param name="_ObjectName">Zu suchendes Componenten.</param>
    /// <returns>Klasseninstanz oder NULL, falls nicht gefunden.</returns>
    public static T FindScript<T>(GameObject _Parent, string _ObjectName) where T : Component
    {
        // Only the first object named _ObjectName in depth-first order is used. If it lacks T,
        // null is returned even when a later object with the same name has one.
        GameObject foundGO = FindGameObject(_Parent, _ObjectName);

        if (null != foundGO)
        {
            return foundGO.GetComponent<T>();
        }//if()

        return default(T);
    }//FindScript() 

    public static T FindScriptRelaxed<T>(GameObject _Parent, string _ObjectName) where T : Component
    {
        GameObject foundGO = FindGameObjectRelaxed(_Parent, _ObjectName);

        if (null != foundGO)
        {
            return foundGO.GetComponent<T>();
        }//if()

        return default(T);
    }//FindScriptRelaxed()

    /// <summary>
    /// Sucht ein bestimmtes Componenten in der gegebenen Gameobject
    /// </summary>
    /// <typeparam name="T">Typ des Componenten.</typeparam>
    /// <param name="_Parent">Parent GameObject</param>
    /// <param name="_ObjectName">Zu suchendes Componenten.</param>
    /// <param name="_bCheck">Debug-Kontrollparameter - elementes sollte nicht NULL sein</param>
    /// <returns>Klasseninstanz oder NULL, falls nicht gefunden.</returns>
    public static T FindScript<T>(GameObject _Parent, string _ObjectName, bool _bCheck) where T : Component
    {
        T _tScript = FindScript<T>(_Parent, _ObjectName);
        // The message is built before Assert runs, so _Parent must not be null even when _bCheck
        // is false.
        CDralaviaDebug.Assert(!_bCheck || (null != _tScript), "GameObject '" + _ObjectName + "' with parent '" + _Parent.name + "' is missing or is missing a component of type " + typeof(T));

        return _tScript;
    }

    /// <summary>
    /// Finds the specified scripts.
    /// </summary>
    /// <typeparam name="T">Type of component.</typeparam>
    /// <param name="_Parent">Root element of search.</param>
    /// <param name="_ObjectName">Component to search for.</param>
    /// <returns>Instances, empty if not found.</returns>
    public static List<T> FindScripts<T>(GameObject _Parent, string _ObjectName)
    {
        // Capacity 16 only saves early growth. T has no Component constraint, so interfaces can be
        // searched for.
        List<T> _Ret = new List<T>(16);
        FindScripts(_Parent, _ObjectName, _Ret);
        return _Ret;
    }

    public static void ForEachComponent<T>(GameObject _Parent, System.Action<T> _Action, string _ObjectName = null) where T : Component
    {
        if (null != _Parent && null != _Parent.transform)
        {
            // A null name visits every object. Only the first T per object is passed to the
            // action.
            if (_ObjectName == null || _Parent.name == _ObjectName)
            {
                T _tScript = _Parent.GetComponent<T>();
                if (null != _tScript)
                {
                    _Action(_tScript);
                }//if ()
            }//if()

            for (int i = 0; i < _Parent.transform.childCount; i++)
            {
                Transform _childTransform = _Parent.transform.GetChild(i);
                if (null != _childTransform && null != _childTransform.gameObject)
                {
                    ForEachComponent<T>(_childTransform.gameObject, _Action, _ObjectName);
                }
            }
        }
    }//ForEachComponent()

    public static void ForEachComponentWParam<T, P>(GameObject _Parent, System.Action<T, P> _Action, P _Param) where T : Component
    {
        if (null != _Parent && null != _Parent.transform)
        {
            T _tScript = _Parent.GetComponent<T>();
            if (null != _tScript)
            {
                _Action(_tScript, _Param);
            }

            for (int i = 0; i < _Parent.transform.childCount; i++)
            {
                Transform _childTransform = _Parent.transform.GetChild(i);
                if (null != _childTransform && null != _childTransform.gameObject)
                {
                    ForEachComponentWParam<T, P>(_childTransform.gameObject, _Action, _Param);
                }
            }
        }
    }//ForEachComponentWParam()
    public static void ForEachComponentWParam<T, P, P2>(GameObject _Parent, System.Action<T, P, P2> _Action, P _Param, P2 _Param2) where T : Component
    {
        if (null != _Parent && null != _Parent.transform)
        {
            T _tScript = _Parent.GetComponent<T>();
            if (null != _tScript)
            {
                _Action(_tScript, _Param, _Param2);
            }

            for (int i = 0; i < _Parent.transform.childCount; i++)
            {
                Transform _childTransform = _Parent.transform.GetChild(i);
                if (null != _childTransform && null != _childTransform.gameObject)
                {
                    ForEachComponentWParam<T, P, P2>(_childTransform.gameObject, _Action, _Param, _Param2);
                }
            }
        }
    }//ForEachComponentWParam()
    /// <summary>
    /// Finds the specified scripts.
    /// </summary>
    /// <typeparam name="T">Type of component.</typeparam>
    /// <param name="_Parent">Root element of search.</param>
    /// <param name="_ObjectName">Component to search for.</param>
    /// <param name="_Objects">List of instances.</param>
    public static void FindScripts<T>(GameObject _Parent, string _ObjectName, List<T> _Objects)
    {
        if (null != _Parent && null != _Parent.transform)
        {
            if (_ObjectName == null || _Parent.name == _ObjectName)
            {
                // Unlike ForEachComponent, every T on a matching object is collected.
                T[] s = _Parent.GetComponents<T>();
                if (null != s && s.Length > 0)
                {
                    _Objects.AddRange(s);
                }
            }

            for (int i = 0; i < _Parent.transform.childCount; i++)
            {
                Transform _childTransform = _Parent.transform.GetChild(i);
                if (null != _childTransform && null != _childTransform.gameObject)
                {
                    FindScripts<T>(_childTransform.gameObject, _ObjectName, _Objects);
                }
            }
        }
    }

    public static GameObject FindGameObject(GameObject _Parent, string _ObjectName)
    {
        if (null != _Parent && null != _Parent.transform)
        {
            // A null name never matches, so the whole tree is walked and null is returned.
            if (_Parent.name == _ObjectName)
            {
                return _Parent;
            }//if()

            for (int i = 0; i < _Parent.transform.childCount; i++)
            {
                Transform _childTransform = _Parent.transform.GetChild(i);
                if (null != _childTransform && null != _childTransform.gameObject)
                {
                    GameObject _GameObject = FindGameObject(_childTransform.gameObject, _ObjectName);

                    if (null != _GameObject)
                    {
                        return _GameObject;
                    }//if()
                }//if()

            }//for()
        }//if()

        return null;
    }//FindGameObject()

    public static GameObject FindGameObjectRelaxed(GameObject _Parent, string _ObjectName)
    {
        if (null != _Parent && null != _Parent.transform)
        {
            // Contains("") is true, so an empty name returns _Parent at once, and a null name
            // throws.
            if (_Parent.name.Contains(_ObjectName))
            {
                return _Parent;
            }//if()

            for (int i = 0; i < _Parent.transform.childCount; i++)
            {
                Transform _childTransform = _Parent.transform.GetChild(i);
                if (null != _childTransform && null != _childTransform.gameObject)
                {
                    GameObject _GameObject = FindGameObjectRelaxed(_childTransform.gameObject, _ObjectName);

                    if (null != _GameObject)
                    {
                        return _GameObject;
                    }//if()
                }//if()
            }//for()
        }//if()

        return null;
    }//FindGameObjectRelaxed()
    public static GameObject FindGameObjectRelaxedMustActive(GameObject _Parent, string _ObjectName)
    {
        if (null != _Parent && null != _Parent.transform)
        {
            // Descendants of an inactive object are also inactive in the hierarchy, so the search
            // still walks them but can never return them.
            if (_Parent.name.Contains(_ObjectName) && _Parent.activeInHierarchy)
            {
                return _Parent;
            }//if()

            for (int i = 0; i < _Parent.transform.childCount; i++)
            {
                Transform _childTransform = _Parent.transform.GetChild(i);
                if (null != _childTransform && null != _childTransform.gameObject)
                {
                    GameObject _GameObject = FindGameObjectRelaxedMustActive(_childTransform.gameObject, _ObjectName);

                    if (null != _GameObject)
                    {
                        return _GameObject;
                    }//if()
                }//if()
            }//for()
        }//if()

        return null;
    }//FindGameObjectRelaxedMustActive()
    public static Transform FindTransform(Transform _Parent, string _ObjectName)
    {
        if (null != _Parent)
        {
            if (_Parent.name == _ObjectName)
            {
                return _Parent;
            }//if()

            for (int i = 0; i < _Parent.transform.childCount; i++)
            {
                Transform _childTransform = _Parent.transform.GetChild(i);
                if (null != _childTransform && null != _childTransform.gameObject)
                {
                    Transform _Transform = FindTransform(_childTransform, _ObjectName);

                    if (null != _Transform)
                    {
                        return _Transform;
                    }//if()
                }//if()
            }//for()
        }//if()

        return null;
    }

    public static Transform FindTransformRelaxed(Transform _Parent, string _ObjectName)
    {
        if (null != _Parent)
        {
            if (_Parent.name.Contains(_ObjectName))
            {
                return _Parent;
            }//if()

            for (int i = 0; i < _Parent.transform.childCount; i++)
            {
                Transform _childTransform = _Parent.transform.GetChild(i);
                if (null != _childTransform && null != _childTransform.gameObject)
                {
                    Transform _Transform = FindTransformRelaxed(_childTransform, _ObjectName);

                    if (null != _Transform)
                    {
                        return _Transform;
                    }//if()
                }//if()
            }//for()
        }//if()

        return null;
    }

    public static void SetLayerRecursive(GameObject _Parent, int _Layer)
    {
        if (null == _Parent)
        {
            return;
        }//if()

        _Parent.layer = _Layer;

        if (null != _Parent && null != _Parent.transform)
        {
            for (int i = 0; i < _Parent.transform.childCount; i++)
            {
                Transform _childTransform = _Parent.transform.GetChild(i);
                if (null != _childTransform && null != _childTransform.gameObject)
                {
                    SetLayerRecursive(_childTransform.gameObject, _Layer);
                }//if()
            }//for()
        }//if()
    }//SetLayerRecursive()

    /// <summary>
    /// Converts an input position to a viewport position with the center of the camera at zero
    /// </summary>
    /// <param name="_inputPosition">Unclamped input position</param>
    /// <param name="_camera">Camera to convert with</param>
    /// <returns>Position clamped to the camera pixel rect, in viewport</returns>
    public static Vector2 InputPositionToCustomViewPortPosition(Vector3 _inputPosition, Camera _camera)
    {
        _inputPosition = ClampCameraViewRect(_camera, _inputPosition);
        // Shifts the viewport so the camera centre is (0,0) and the edges are ±0.5. On a
        // full-screen 1920×1080 camera, (960,540) gives (0,0).
        return _camera.ScreenToViewportPoint(_inputPosition) + new Vector3(-0.5f, -0.5f, 0f);
    }//InputPositionToViewPortPosition()

    /// <summary>
    /// Warning: No clamp to window size
    /// </summary>
    /// <param name="_position">Unclamped worldspace position</param>
    /// <param name="_camera">Camera to focus on</param>
    /// <returns>Position in viewport</returns>
    public static Vector2 WorldspacePositionToCustomViewPortPosition(Vector3 _position, Camera _camera)
    {
        // A point on the camera axis gives (0,0). Points off-screen lie beyond ±0.5.
        return _camera.WorldToViewportPoint(_position) + new Vector3(-0.5f, -0.5f, 0f);
    }//WorldspacePositionToCustomViewPortPosition()

    /// <summary>
    /// Unity Angle always returns positive value with dif 0 to 180
    /// So if you have a angle from v1 270 and to v2 90 the angle between v1 and v2 with this function should return 180 but the Unity function return 0
    /// http://wiki.unity3d.com/index.php?title=3d_Math_functions
    /// Used to calc a proper height angle to a specific target
    /// </summary>
    /// <param name="v1">Start of angle with direction evtl (0, 1)</param>
    /// <param name="v2">End of angle</param>
    /// <returns>Angle between -180 till 180</returns>
    public static float AngleSigned(Vector2 v1, Vector2 v2)
    {
        //Rotation of horizontal v1 oder v2 in degrees
        Quaternion rotationV1 = Quaternion.FromToRotation(Vector3.right, v1.normalized);
        // Rotating up by each rotation gives the perpendicular of v1 and v2, whose cross z carries
        // the turn direction. For example, (1,0) to (0,1) gives +90 and (1,0) to (0,-1) gives -90.
        // Mathf.Sign(0) is 1, so parallel or opposite vectors come out positive.
        Quaternion rotationV2 = Quaternion.FromToRotation(Vector3.right, v2.normalized);

        //Cross multipliciation of the to angles
        Vector3 cross = Vector3.Cross(rotationV1 * Vector3.up, rotationV2 * Vector3.up);

        //Vector v1 and v2 angle * sign of the calculated cross product, 1 up to 180 degree, -1 up to -180 degree
        return Vector3.Angle(v1, v2) * Mathf.Sign(cross.z);
    }//AngleSigned()

    /// <summary>
    /// Returns a normalized direction from the given angle with a angle of 0 degree pointing right
    /// so the direction will be 1, 0, 0 if you give 0 and 0, 1, 0 if you give a angle of 90
    /// </summary>
    /// <param name="_angle"></param>
    /// <returns></returns>
    public static Vector3 GetDirectionFromAngle(float _angle)
    {
        return GetDirectionFromAngle(_angle, false);
    }//GetDirectionFromAngle()

    /// <summary>
    /// Returns a normalized direction from the given angle with a angle of 0 degree pointing right if false,
    /// left if flipped is true, so the direction will be -1, 0, 0 when angle is 0 and flipped is true
    /// </summary>
    /// <param name="_angle"></param>
    /// <param name="_flipped"></param>
    /// <returns></returns>
    public static Vector3 GetDirectionFromAngle(float _angle, bool _flipped)
    {
        //Actually there might be some rounding errors like 0.999998509883881 when calculation
        //sin(0) and cos(90) but it should be finde for the both cases
        float rad = Mathf.Deg2Rad * _angle;
        // For example, 30° gives (0.866,0.5,0), and with _flipped (-0.866,0.5,0).
        Vector3 _direction = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f).normalized;
        if (_flipped)
        {
            _direction.x *= (-1f);
        }//if()

        return _direction;
    }//GetDirectionFromAngle()

    /// <summary>
    /// Calculates the length of a direction by the y value,
    /// Position + direction * length is equal to the yValue
    /// e.g. direction (0.707, 0.707, 0) and position (0,0,0) with yValue 10 would result in 14.142
    /// </summary>
    /// <param name="_begin"></param>
    /// <param name="_direction"></param>
    /// <param name="yValue"></param>
    /// <returns></returns>
    public static float GetLengthOfDirectionVectorToYValue(Vector3 _begin, Vector3 _direction, float yValue)
    {
        // A zero direction.y gives ±Infinity, or NaN when yValue equals _begin.y. A negative
        // length means the y value lies behind _begin.
        return ((yValue - _begin.y) / _direction.y);
    }//GetLengthOfDirectionVectorToYValue()

    /// <summary>
    /// Returns the angle of a given direction, so when direction is right (1, 0 ,0) the angle is 0
    /// when up (0, 1, 0) angle is 90, when left (-1, 0, 0) angle is 180
    /// </summary>
    /// <param name="_direction"></param>
    /// <returns></returns>
    public static float GetAngleFromDirection(Vector3 _direction)
    {
        return GetAngleFromDirection(_direction, false);
    }//GetAngleFromDirection()

    /// <summary>
    /// Returns the angle of a given direction, if flipped is false the angle zero will be given when
    /// the direction is right (1, 0 ,0), when flipped the angle zero will be given when direction is left and
    /// for example the angle given when direction is up (0, 1, 0) will be  90 or 270 if flipped
    /// </summary>
    /// <param name="_direction"></param>
    /// <returns></returns>
    public static float GetAngleFromDirection(Vector3 _direction, bool _flipped)
    {
        return GetAngleFromDirection(_direction, _flipped, false);
    }//GetAngleFromDirection()

    /// <summary>
    /// Returns the angle of a given direction, if flipped is false the angle zero will be given when
    /// the direction is right (1, 0 ,0), when flipped the angle zero will be given when direction is left and
    /// for example the angle given when direction is up (0, 1, 0) will be  90 or 270 if flipped
    /// </summary>
    /// <param name="_direction"></param>
    /// <returns></returns>
    public static float GetAngleFromDirection(Vector3 _direction, bool _flipped, bool _negativeValues)
    {
        //Default is 1
        float sign = 1f;
        // Vector3.Angle is 0..180, so the sign alone carries "below". (0,-1,0) gives -90 here and
        // 90 without _negativeValues.
        if (_negativeValues && _direction.y < 0)
        {
            sign = -1f;
        }//if()

        if (_flipped)
        {
            return Vector3.Angle(Vector3.left, _direction) * sign;
        }//if()

        return Vector3.Angle(Vector3.right, _direction) * sign;
    }//GetAngleFromDirection()

    public static bool IsPointInGUIElement(Vector2 point, Vector2 guiCenter, Vector2 guiSize)
    {
        float guiXOffset = guiSize.x / 2;
        float guiYOffset = guiSize.y / 2;

        // The edges are inclusive. Centre (100,100) and size (50,20) accept x 75..125 and y
        // 90..110.
        return point.x >= (guiCenter.x - guiXOffset) && point.x <= (guiCenter.x + guiXOffset) &&
               point.y >= (guiCenter.y - guiYOffset) && point.y <= (guiCenter.y + guiYOffset);
    }//IsPointInGUIElement()

    public static float CalcGuiXPositionStep(float _pixel)
    {
        // A fraction of the screen width, so 192 px on a 1920 px screen gives 0.1.
        return _pixel / Screen.width;
    }//CalcGuiXPositionStep()

    public static float CalcGuiYPositionStep(float _pixel)
    {
        return _pixel / Screen.height;
    }//CalcGuiYPositionStep()

    /// <summary>
    /// Calulcates the gameplay touch offset from the player fingers to the target on the screen
    /// </summary>
    /// <param name="_zoomFactor">Current zoom factor of the gameplay camera</param>
    /// <param name="_factorInch">How far the offset should be from the finger to the target</param>
    /// <returns>The offset from the touch to the target in world space</returns>
    public static float CalcTargetTouchYOffset(float _zoomFactor, float _factorInch)
    {
        // 300 dpi and 0.5 inch give 150 pixels, which are divided by pixelPerUnit and scaled by
        // zoom. Screen.dpi is 0 when unknown, which makes the offset 0.
        return Screen.dpi * _factorInch / CGameGlobals.pixelPerUnit * _zoomFactor;
    }//CalcTargetTouchYOffset()

    /// <summary>
    /// Returns each char as a * for secret input e.g. password
    /// </summary>
    /// <param name="rawInput">Char sequence to obfuscate</param>
    /// <returns></returns>
    public static string GetVisibleInput(string rawInput)
    {
        if (rawInput == null)
        {
            return "";
        }

        // One asterisk per character, so the length of the input stays visible.
        string cloakedText = "";
        for (int i = 0; i < rawInput.Length; i++)
        {
            cloakedText += "*";
        }//for()

        return cloakedText;
    }//GetVisibleInput()

    /// <summary>
    /// Static function that can be used to check is a Vector3 or Vector2 position is in bound of a level it checks
    /// for objPos if it is in bounds of arenaSizeX, arenaSizeY and arenaDistanceMinus plus the defined safety distance
    /// </summary>
    /// <param name="objPos"></param>
    /// <param name="safetyDistance"></param>
    /// <param name="ArenaSize"></param>
    /// <param name="ArenaPos"></param>
    /// <returns></returns>
    public static bool CheckValidLevelPosition(Vector3 objPos, float safetyDistance, Vector2 ArenaSize, Vector2 ArenaPos)
    {
        // The arena is centred on ArenaPos, so position (0,0) and size (100,50) span x -50..50 and
        // y -25..25 before the safety margin. z is ignored, and a point exactly on a widened edge
        // counts as outside.
        Vector2 minPos = ArenaPos - ArenaSize * 0.5f;
        Vector2 maxPos = ArenaPos + ArenaSize * 0.5f;

        if (objPos.x <= minPos.x - safetyDistance || objPos.x >= maxPos.x + safetyDistance || objPos.y <= minPos.y - safetyDistance || objPos.y >= maxPos.y + 1000.0f)
        {
            return false;
        }
        return true;
    }//CheckValidLevelPosition()

    public static void ApplicationQuit()
    {
        Application.Quit();
    }

    /*
   * Statische funktion für jeden punkt auf einer Kurve vom Trajectory updaten
   */
    public static Vector3 GetTrajectoryPosition(Vector3 _StartPos, Vector3 _StartVelocity, float _fSec, float _fGravity, float _fSpeedFactor, Vector2 _windAcc)
    {
        Vector3 _endPosofCurve = _StartPos;

        _fSec *= _fSpeedFactor;

        // The speed factor scales time, not velocity. x = x0 + vx·t + ½·wx·t² and y = y0 + vy·t −
        // ½·(g + wy)·t², so a positive wind y adds to gravity. For example, start (0,0), velocity
        // (10,10), g 10, no wind and t 1 give (10,5).
        _endPosofCurve.x += _windAcc.x / 2f * _fSec * _fSec + _StartVelocity.x * _fSec;
        _endPosofCurve.y += _StartVelocity.y * _fSec - (_fGravity + _windAcc.y) * 0.5f * (_fSec * _fSec);

        _endPosofCurve = ClampWorldspaceVector(_endPosofCurve);

        return _endPosofCurve;
    }//GetTrajectoryPosition()

    public static Vector3 GetTrajectoryVelocity(Vector3 _StartVelocity, float _fSec, float _fGravity, float _fSpeedFactor, Vector2 _windAcc)
    {
        _fSec *= _fSpeedFactor;

        Vector3 _velocity = _StartVelocity;
        // This is the time derivative of GetTrajectoryPosition. Velocity (10,10), g 10 and t 1
        // give (10,0), the apex.
        _velocity.x += _fSec * _windAcc.x;
        _velocity.y -= _fSec * (_fGravity + _windAcc.y);
        return _velocity;
    }

    public static Vector2 ClampWorldspaceVector(Vector2 _position)
    {
        //Worldspace clamp to avoid infinity or nan behaviour
        if (_position.x > 5000f)    _position.x = 5000f;
        if (_position.x < (-5000)) _position.x = (-5000);

        if (_position.y > 5000f)    _position.y = 5000f;
        if (_position.y < (-5000)) _position.y = (-5000);

        return _position;
    }

    public static Vector3 ClampCameraViewRect(Camera _camera, Vector3 _position)
    {
        if (null == _camera)
        {
            return _position;
        }//if()

        // Truncates toward zero to whole pixels before clamping, so a fractional near plane set
        // below survives. For example, (12.7,-3.2,0.4) becomes (12,-3,0) and then (12,0,near).
        _position.x = (int)_position.x;
        _position.y = (int)_position.y;
        _position.z = (int)_position.z;

        //Clamp to Screen Rect
        if (_position.x < 0)
        {
            _position.x = 0f;
        }
        else if (_position.x > _camera.pixelWidth)
        {
            _position.x = _camera.pixelWidth;
        }

        if (_position.y < 0)
        {
            _position.y = 0f;
        }
        else if (_position.y > _camera.pixelHeight)
        {
            _position.y = _camera.pixelHeight;
        }

        //Additionaly clamp the Z-Axis for ScreenspaceCamera to near if the z-position is lower
        if (_position.z < _camera.nearClipPlane)
        {
            _position.z = _camera.nearClipPlane;
        }
        else if (_position.z > _camera.farClipPlane)
        {
            _position.z = _camera.farClipPlane;
        }

        return _position;
    }//ClampCameraViewRect()

    public static Vector3 ClampCameraViewPortRect(Camera _camera, Vector3 _position)
    {
        // The camera is only checked for null. A null camera returns the position unclamped, while
        // any camera clamps x, y and z to 0..1.
        if (_camera == null)
            return _position;

        //Clamp to Screen Rect
        if (_position.x < 0)
        {
            _position.x = 0f;
        }
        else if (_position.x > 1)
        {
            _position.x = 1;
        }

        if (_position.y < 0)
        {
            _position.y = 0f;
        }
        else if (_position.y > 1)
        {
            _position.y = 1;
        }

        //Additionaly clamp the Z-Axis for ScreenspaceCamera to near if the z-position is lower
        if (_position.z < 0)
        {
            _position.z = 0;
        }
        else if (_position.z > 1)
        {
            _position.z = 1;
        }
        return _position;
    }//ClampCameraViewPortRect()

    /*
     * Statische funktion für jeden punkt auf einer Kurve vom Trajectory linie updaten Light effect
     */
    public static Vector3 GetTrajectoryLinePosition(Vector3 _StartPos, Vector3 _StartVelocity, float _fSec, float _fGravity, float _fSpeedFactor)
    {
        Vector3 _endPosofCurve = _StartPos;

        _fSec *= _fSpeedFactor;

        // A straight line from the start velocity, without gravity or wind.
        _endPosofCurve.x += _StartVelocity.x * _fSec;
        _endPosofCurve.y += _StartVelocity.y * _fSec;

        return _endPosofCurve;
    }//GetTrajectoryLinePosition()

    /// <summary>
    /// Berechnungsfunktion für das höchste Trja_fectorypunkt
    /// </summary>
    /// <param name="_StartPos"></param>
    /// <param name="_StartVelocity"></param>
    /// <param name="_fAngle"></param>
    /// <param name="_fGravity"></param>
    /// <param name="_fSpeedFactor"></param>
    /// <param name="_windAcc"></param>
    /// <returns></returns>
    public static float GetTrajectoryYMax(Vector3 _StartPos, Vector3 _StartVelocity, float _fAngle, float _fGravity, float _fSpeedFactor, Vector2 _windAcc)
    {
        // A return of -1 marks zero gravity and cannot be told apart from a real height of -1.
        if (_fGravity == 0f)
            return -1f;

        float _fVelocity = Vector3.Magnitude(_StartVelocity);
        // Apex height is v²·sin²θ / (2·(g + wind y)). _fAngle must be the launch angle of
        // _StartVelocity in degrees, since only its magnitude is used. For example, v 20, 30° and
        // g 10 give 0.25·0.5·400 / 10 = 5.
        return _StartPos.y + ((Mathf.Pow(Mathf.Sin(_fAngle * Mathf.Deg2Rad), 2) * 0.5f) * ((_fVelocity * _fVelocity) / (_fGravity + _windAcc.y)));
    }//GetTrajectoryYMax()

    /// <summary>
    /// Holt x für das höchste Trajectorypunkt
    /// </summary>
    /// <param name="_StartPos"></param>
    /// <param name="_StartVelocity"></param>
    /// <param name="_fAngle"></param>
    /// <param name="_fGravity"></param>
    /// <param name="_fSpeedFactor"></param>
    /// <returns></returns>
    public static float GetTrajectoryXForMaxY(Vector3 _StartPos, Vector3 _StartVelocity, float _fAngle, float _fGravity, float _fSpeedFactor)
    {

        if (_fGravity == 0f)
            return -1f;

        float _fVelocity = Vector3.Magnitude(_StartVelocity);
        // Apex x is v²·sin2θ / (2g), with no wind term. For example, v 20, 45° and g 10 give
        // 1·0.5·400 / 10 = 20.
        return _StartPos.x + ((Mathf.Sin(2 * (_fAngle * Mathf.Deg2Rad)) * 0.5f) * ((_fVelocity * _fVelocity) / _fGravity));
    }//GetTrajectoryXForMaxY()

    /// <summary>
    /// Returns for a given x position the y position of the trajectory in words space. (Can be used for y == 0, e.g. the ground)
    /// </summary>
    /// <param name="_xPos"></param>
    /// <param name="_StartPos"></param>
    /// <param name="_StartVelocity"></param>
    /// <param name="_fGravity"></param>
    /// <param name="_fSpeedFactor"></param>
    /// <param name="_windAcc"></param>
    /// <returns></returns>
    public static float GetTrajectoryYPosition(float _xPos, Vector3 _StartPos, Vector3 _StartVelocity, float _fGravity, float _fSpeedFactor, Vector2 _windAcc)
    {
        if (_StartVelocity.x == 0 || _fSpeedFactor == 0)
            return -1;

        // The time is divided by the speed factor here and multiplied by it again inside
        // GetTrajectoryPosition, so the factor cancels. For example, distance 20, vx 10 and factor
        // 2 give t 1, which becomes 2 = 20 / 10 inside. Abs makes the side of _xPos irrelevant,
        // and wind x is not part of the time.
        float _fSecXPos = Mathf.Abs(_StartPos.x - _xPos) / Mathf.Abs((_StartVelocity.x * _fSpeedFactor));
        return GetTrajectoryPosition(_StartPos, _StartVelocity, _fSecXPos, _fGravity, _fSpeedFactor, _windAcc).y;
    }//GetTrajectoryYPosition()

    /// <summary>
    /// Copied from
    /// https://stackoverflow.com/questions/13821985/projectile-motion-solving-quadratic
    /// Finds values of power and angle that satisfy a known delta, that would be applied by a known consistent acceleration
    /// Good for games where the player selects target and then a projectile counteracts gravity to land on it
    /// </summary>
    /// <param name="delta">here 'delta' is the y-intercept, measured rather than derived initially</param>
    /// <param name="angle">angle to be calculated to satisfy the above and given variables</param>
    /// <param name="power">guess where I'm going with this?</param>
    /// <returns></returns>
    public static bool GetSpeedAndAngle(Vector2 delta, float angleMin, float angleMax, float angleStepSize, float additionalPower, float powerMax, float powerMultiplicator, Vector2 acceleration, out float angle, out float power)
    {
        //find rotation for vector of current acceleration to vector (0, 1, 0) (straight up)
        Vector2 newYAxis = acceleration.normalized * -1;

        float EPSILON = 0.0001f;
        float angleOffset = 0;
        // angleOffset is the angle of that rotation, in radians until it is converted below. The
        // branches pick the Asin solution whose cosine matches newYAxis.y, because Asin alone
        // cannot tell the two halves of the circle apart.
        if ((float)Math.Asin(-1 * newYAxis.x) < 0)
        {
            if ((float)Math.Cos(Math.Asin(-1 * newYAxis.x) + (2 * Math.PI)) - newYAxis.y < EPSILON)
                angleOffset = (float)Math.Asin(-1 * newYAxis.x) + (2 * (float)Math.PI);
            else
                angleOffset = (float)Math.PI - (float)Math.Asin(-1 * newYAxis.x);
        }
        else
        {
            if ((float)Math.Cos(Math.Asin(-1 * newYAxis.x)) - newYAxis.y < EPSILON)
                angleOffset = (float)Math.Asin(-1 * newYAxis.x);
            else
                angleOffset = (float)Math.PI - (float)Math.Asin(-1 * newYAxis.x);
        }
        angleOffset *= Mathf.Rad2Deg; //degree

        //apply the rotation to new delta
        delta = new Func<Vector2, Vector2>(old =>
        {
            return new Vector2((old.x * newYAxis.y + old.y * newYAxis.x), (-old.x * newYAxis.x + old.y * newYAxis.y));
        })(delta);

        angleMin += angleOffset;
        bool preventInversion = false;
        // Angles are kept in -180..180 for the scan. preventInversion remembers a wrap of
        // angleMin, so 360 can be added back before the offset is removed.
        if(angleMin > 180)
        {
            angleMin -= 360;
            preventInversion = true;
        }
        angleMax += angleOffset;
        if(angleMax > 180)
        {
            angleMax -= 360;
        }
        
        //cycle all valid trajectory angles in angleStepSize increments while speed is valid, and higher than 0

         
        power = 0;
        // The scan stops below 90° because tan and 1/cos² blow up there. angleStepSize must be
        // positive, or a failing scan never ends.
        for (; angleMin <= angleMax && angleMin < 90; angleMin += angleStepSize)
        {
            // Power is the launch speed that reaches delta at this angle, v = sqrt(a·x² /
            // (2·cos²θ·(x·tanθ − y))), then divided by powerMultiplicator and reduced by
            // additionalPower. For example, acceleration (0,-10), delta (10,0) and 45° give
            // sqrt(0.5·10·100 / (0.5·10)) = 10 before those two adjustments.
            power = Mathf.Sqrt(((0.5f * acceleration.magnitude * delta.x * delta.x) / (Mathf.Pow(Mathf.Cos(angleMin * Mathf.Deg2Rad), 2) * (delta.x * Mathf.Tan(angleMin * Mathf.Deg2Rad) - delta.y)))) / powerMultiplicator - additionalPower;
            if (power <= powerMax && power >= 0f && power != float.NegativeInfinity && power != float.PositiveInfinity && !float.IsNaN(power))
            {
                break;
            }
            else
            {
                // A failed candidate resets power to 0 unless it was too strong. After the loop, 0
                // or a value above powerMax therefore means no angle worked. A valid result of
                // exactly 0 is also treated as failure.
                if(!(power > powerMax))
                {
                    power = 0;
                }
            }
            
        }
        if (power == 0 || power > powerMax)
        {
            angle = 0;
            return false;
        }
        if (preventInversion) angleMin += 360;

        //remove angle offset to convert angle to original frame of reference (of where projectile travels)
        angle = (angleMin - angleOffset) % 360;


        return true;
    }

    /// <summary>
    /// Gibt die Zeit die ein Körper braucht um ein bestimmtes X-Wert zu erreichen
    /// </summary>
    /// <param name="_xPos"></param>
    /// <param name="_StartPos"></param>
    /// <param name="_StartVelocity"></param>
    /// <param name="_fGravity"></param>
    /// <param name="_fSpeedFactor"></param>
    /// <returns></returns>
    public static float GetTrajectoryTime(float _xPos, Vector3 _StartPos, Vector3 _StartVelocity, float _fGravity, float _fSpeedFactor)
    {
        if (_StartVelocity.x == 0 || _fSpeedFactor == 0)
            return -1;

        // The speed factor shortens the time. Distance 20, vx 10 and factor 2 give 1.
        return (Mathf.Abs(_StartPos.x - _xPos) / Mathf.Abs((_StartVelocity.x * _fSpeedFactor)));
    }//GetTrajectoryTime()

    /// <summary>
    /// Berechnungsfunktion um den Wert x beim angebenene y wert zu bekommen
    /// </summary>
    /// <param name="_yPos"></param>
    /// <param name="_StartPos"></param>
    /// <param name="_StartVelocity"></param>
    /// <param name="_fGravity"></param>
    /// <param name="_fSpeedFactor"></param>
    /// <param name="_windAcc"></param>
    /// <returns></returns>
    public static float GetTrajectoryXPosition(float _yPos, Vector3 _StartPos, Vector3 _StartVelocity, float _fGravity, float _fSpeedFactor, Vector2 _windAcc)
    {
        if (_fGravity == 0.0f)
        {
            return -1;
        }//if()

        // Solves y0 + vy·t − ½·G·t² = yPos as t² − 2p·t + q = 0, with G = gravity + wind y. For
        // example, start (0,0), velocity (10,10), G 10 and yPos 0 give p 1 and q 0, so times 2 and
        // 0, and x 20.
        float p = _StartVelocity.y / (_fGravity + _windAcc.y);
        float q = (_yPos - _StartPos.y) / ((_fGravity + _windAcc.y) * 0.5f);

        float time1 = p + Mathf.Sqrt((p * p) - q);
        float time2 = p - Mathf.Sqrt((p * p) - q);

        // The later root is preferred, so the descending side of the arc is used when both times
        // are positive. If yPos is above the apex, p² − q is negative, Sqrt gives NaN, both tests
        // fail and 0 is returned.
        if (time1 > 0)
        {
            // Speed factor 1 is passed because time1 is already in unscaled seconds.
            return GetTrajectoryPosition(_StartPos, _StartVelocity, time1, _fGravity, 1f, _windAcc).x;
        }//if()      
        else if (time2 > 0)
        {
            return GetTrajectoryPosition(_StartPos, _StartVelocity, time2, _fGravity, 1f, _windAcc).x;
        }//else

        return 0.0f;
    }//GetTrajectoryXPosition()

    public static int CheckForTrajectoryCollision(MeshCollider[] collider, Vector2[] trajectory)
    {
        int result = 0;
        if(trajectory == null || trajectory.Length == 0 || collider == null)
        {
            return result;
        }

        float distanceBetweenPoints = 8; //distance in px
        int rayOffsetSteps = 3;

        Vector2 lastPoint = trajectory[0];
        for (int i = 1; i < trajectory.Length; ++i)
        {
            Vector2 currentPoint = trajectory[i];
            // Duplicate consecutive points would give a zero-length ray, so they are skipped.
            if (currentPoint == lastPoint)
            {
                continue;
            }

            //normalized direction and orthodirection
            Vector2 dirNorm = currentPoint - lastPoint; //not actually normalized, because the return vector should be as long as the distance from last point to current point
            Vector2 orthoDirNorm = new Vector2(dirNorm.y, -dirNorm.x);
            orthoDirNorm.Normalize();

            

            Ray direction = new Ray(lastPoint, dirNorm.normalized);

            // Side rays are cast on segments 1, 4, 7, … and only while three more points follow.
            // They run parallel to the path from lastPoint to point i+2, shifted
            // distanceBetweenPoints to each side.
            bool shouldProcessRayOffset = (i-1) % rayOffsetSteps == 0 && (i + rayOffsetSteps) < trajectory.Length;
            Ray rayLeft = new Ray();
            Ray rayRight = new Ray();
            float offsetRayLength = 0;
            if (shouldProcessRayOffset)
            {
                Vector2 movedDirNorm = trajectory[i + rayOffsetSteps-1] - lastPoint;
                offsetRayLength = movedDirNorm.magnitude;
                rayLeft = new Ray(lastPoint + orthoDirNorm * distanceBetweenPoints, movedDirNorm);
                rayRight = new Ray(lastPoint - orthoDirNorm * distanceBetweenPoints, movedDirNorm);
                
                //visualize
                Debug.DrawRay(rayLeft.origin, rayLeft.direction * offsetRayLength, Color.gray, 1f, false);
                Debug.DrawRay(rayRight.origin, rayRight.direction * offsetRayLength, Color.gray, 1f, false);
            }

            Debug.DrawRay(lastPoint, dirNorm, Color.red, 0.5f);
            Debug.DrawRay(lastPoint, dirNorm, Color.red, 1f, false);
            foreach (var coll in collider)
            {
                if (coll == null)
                {
                    continue;
                }

                RaycastHit hit;
                // Result codes: 3 means the left side ray hit, 2 the right side ray and 1 the
                // centre segment. Colliders are checked in array order, left before right before
                // centre, and the first hit returns at once.
                if (shouldProcessRayOffset && coll.Raycast(rayLeft, out hit, offsetRayLength))
                {
                    return 3;
                }
                if (shouldProcessRayOffset && coll.Raycast(rayRight, out hit, offsetRayLength))
                {
                    return 2;
                }
                if (coll.Raycast(direction, out hit, dirNorm.magnitude))
                {
                    return 1;
                }
            }
            lastPoint = currentPoint;
        }
        return result;
    }//CheckForTrajectoryCollision()

    /// <summary>
    /// Returns the string part right of the char e.g. "Wheel_0" with _splitChar '_' would return value "0"
    /// </summary>
    /// <param name="_string"></param>
    /// <param name="_splitChar"></param>
    /// <returns></returns>
    public static string GetPostfix(string _string, char _splitChar)
    {
        string postfix = "";
        string[] split = _string.Split(_splitChar);
        if (split != null && split.Length > 0)
        {
            // Split always yields at least one part, so a string without _splitChar is returned
            // whole. A null string throws.
            postfix = split[split.Length - 1];
        }

        return postfix;
    }

    public enum AnchorPoint { TopLeft, TopHalf, TopRight, RightHalf, BottomRight, BottomHalf, BottomLeft, LeftHalf, Center }
    public enum Orientation { Horizontal, Vertical }

    public static Mesh CreateMesh(float _Width, float _Height)
    {
        return CreateMesh(_Width, _Height, 1, 1, 1, 1);
    }//CreateMesh()

    public static Mesh CreateMesh(float _Width, float _Height, int _WidthSegments, int _HeightSegments, float _UvScaleU, float _UvScaleV)
    {
        return CreateMesh(_Width, _Height, _WidthSegments, _HeightSegments, _UvScaleU, _UvScaleV, AnchorPoint.Center, Orientation.Vertical);
    }//CreateMesh()

    public static Mesh CreateMeshUVScale(float _Width, float _Height, float _UvScaleU, float _UvScaleV)
    {
        return CreateMesh(_Width, _Height, 1, 1, _UvScaleU, _UvScaleV, AnchorPoint.Center, Orientation.Vertical);
    }//CreateMesh()

    public static Mesh CreateMesh(float _Width, float _Height, int _WidthSegments, int _HeightSegments, float _UvScaleU, float _UvScaleV, AnchorPoint _Anchor,
                                     Orientation _Orientation)
    {
        Mesh _Mesh = new Mesh();

        Vector2 _AnchorOffset;
        switch (_Anchor)
        {
            case AnchorPoint.TopLeft:
                // Vertices are shifted by minus this offset, so the chosen anchor lands on the
                // origin. TopLeft with width 2 and height 1 spans x 0..2 and y -1..0.
                _AnchorOffset = new Vector2(- _Width / 2, + _Height / 2);
                break;
            case AnchorPoint.TopHalf:
                _AnchorOffset = new Vector2(0, + _Height / 2);
                break;
            case AnchorPoint.TopRight:
                _AnchorOffset = new Vector2(+ _Width / 2, + _Height / 2);
                break;
            case AnchorPoint.RightHalf:
                _AnchorOffset = new Vector2(+ _Width / 2, 0);
                break;
            case AnchorPoint.BottomRight:
                _AnchorOffset = new Vector2(+ _Width / 2, - _Height / 2);
                break;
            case AnchorPoint.BottomHalf:
                _AnchorOffset = new Vector2(0, -_Height / 2);
                break;
            case AnchorPoint.BottomLeft:
                _AnchorOffset = new Vector2(- _Width / 2, -_Height / 2);
                break;
            case AnchorPoint.LeftHalf:
                _AnchorOffset = new Vector2(- _Width / 2, 0);
                break;
            default:
            case AnchorPoint.Center:
                _AnchorOffset = new Vector2(0, 0);
                break;
        }//switch()

        int _WidthVertices = _WidthSegments + 1;
        int _DepthVertices = _HeightSegments + 1;

        int _IndexCount = _WidthSegments * _HeightSegments * 6;
        int _VertexArrayCount = _WidthVertices * _DepthVertices;

        Vector3[] _VertexArray = new Vector3[_VertexArrayCount];
        Vector2[] _UvArray = new Vector2[_VertexArrayCount];
        int[] _IndexArray = new int[_IndexCount];

        // Arrays füllen
        int index = 0;

        // Segment counts must be at least 1, or these divisions produce infinities.
        float invertedNumSegmentsW = 1.0f / _WidthSegments;
        float invertedNumSegmentsH = 1.0f / _HeightSegments;
        float dx = _Width / _WidthSegments;
        float dy = _Height / _HeightSegments;
        for (float z = 0; z < _DepthVertices; z++)
        {
            for (float x = 0; x < _WidthVertices; x++)
            {
                if (_Orientation == Orientation.Horizontal)
                    _VertexArray[index] = new Vector3(x * dx - _Width / 2 - _AnchorOffset.x, 0, z * dy - _Height / 2 - _AnchorOffset.y);
                else
                    _VertexArray[index] = new Vector3(x * dx - _Width / 2 - _AnchorOffset.x, z * dy - _Height / 2 - _AnchorOffset.y, 0);

                // UVs run from 0 to _UvScaleU/_UvScaleV, so a scale above 1 tiles a repeating
                // texture.
                _UvArray[index++] = new Vector2(x * invertedNumSegmentsW * _UvScaleU, z * invertedNumSegmentsH * _UvScaleV);
            }
        }//for()

        index = 0;
        for (int z = 0; z < _HeightSegments; z++)
        {
            for (int x = 0; x < _WidthSegments; x++)
            {
                // Two triangles per cell, wound clockwise. Under Unity's front-face rule the
                // Vertical mesh faces -z and the Horizontal one faces +y.
                _IndexArray[index] = z * _WidthVertices + x;
                _IndexArray[index+1] = (z + 1) * _WidthVertices + x;
                _IndexArray[index+2] = z * _WidthVertices + x + 1;

                _IndexArray[index+3] = (z + 1) * _WidthVertices + x;
                _IndexArray[index+4] = (z + 1) * _WidthVertices + x + 1;
                _IndexArray[index+5] = z * _WidthVertices + x + 1;

                index += 6;
            }
        }//for()

        _Mesh.vertices = _VertexArray;
        _Mesh.uv = _UvArray;
        _Mesh.triangles = _IndexArray;
        _Mesh.RecalculateNormals();

        return _Mesh;
    }//CreateMesh()

    public static bool getNetworkAvailable()
    {
        // This reports only that a network route type exists, not that any host answers.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            return true;
        }

        return false;
    }//getNetworkAvailable()

    public static Vector3 GetMousePosNormalized()
    {
        Vector3 _vPos = Input.mousePosition;
        // Outside the window the values fall below 0 or above 1. z stays as Input supplies it.
        _vPos.x /= Screen.width;
        _vPos.y /= Screen.height;

        return _vPos;
    }//GetMousePosNormalized()               

    /* 
     * Serialize/Deserialize Vectors
     */
    public static void WriteToStream(Stream _Stream, Vector2 _Value)
    {
        CUtils.WriteToStream(_Stream, _Value.x);
        CUtils.WriteToStream(_Stream, _Value.y);
    }//WriteToStream

    public static void WriteToStream(Stream _Stream, Vector3 _Value)
    {
        CUtils.WriteToStream(_Stream, _Value.x);
        CUtils.WriteToStream(_Stream, _Value.y);
        CUtils.WriteToStream(_Stream, _Value.z);
    }//WriteToStream

    public static void WriteToStream(Stream _Stream, Vector4 _Value)
    {
        CUtils.WriteToStream(_Stream, _Value.x);
        CUtils.WriteToStream(_Stream, _Value.y);
        CUtils.WriteToStream(_Stream, _Value.z);
        CUtils.WriteToStream(_Stream, _Value.w);
    }//WriteToStream()

    public static void WriteToStream(Stream _Stream, Color _Value)
    {
        CUtils.WriteToStream(_Stream, _Value.r);
        CUtils.WriteToStream(_Stream, _Value.g);
        CUtils.WriteToStream(_Stream, _Value.b);
        CUtils.WriteToStream(_Stream, _Value.a);
    }//WriteToStream() 

    public static void WriteToStream(Stream _Stream, Vector2[] _Value)
    {
        // A null array is written as length 0, so it reads back as an empty array, not null.
        if (null != _Value)
        {
            // Layout: an int count, then each element's floats. The readers below must keep the
            // same order.
            CUtils.WriteToStream(_Stream, _Value.Length);
            for (int i = 0; i < _Value.Length; i++)
            {
                CUnityUtils.WriteToStream(_Stream, _Value[i]);
            }//for()
        }//if()          
        else
        {
            CUtils.WriteToStream(_Stream, 0);
        }
    }//WriteToStream() 

    public static void WriteToStream(Stream _Stream, Vector3[] _Value)
    {
        if (null != _Value)
        {
            CUtils.WriteToStream(_Stream, _Value.Length);
            for (int i = 0; i < _Value.Length; i++)
            {
                CUnityUtils.WriteToStream(_Stream, _Value[i]);
            }//for()
        }//if()          
        else
        {
            CUtils.WriteToStream(_Stream, 0);
        }
    }//WriteToStream() 

    public static void WriteToStream(Stream _Stream, Vector4[] _Value)
    {
        if (null != _Value)
        {
            CUtils.WriteToStream(_Stream, _Value.Length);
            for (int i = 0; i < _Value.Length; i++)
            {
                CUnityUtils.WriteToStream(_Stream, _Value[i]);
            }//for()
        }//if()          
        else
        {
            CUtils.WriteToStream(_Stream, 0);
        }
    }//WriteToStream()

    public static void WriteToStream(Stream _Stream, Color[] _Value)
    {
        if (null != _Value)
        {
            CUtils.WriteToStream(_Stream, _Value.Length);
            for (int i = 0; i < _Value.Length; i++)
            {
                CUnityUtils.WriteToStream(_Stream, _Value[i]);
            }//for()
        }//if()          
        else
        {
            CUtils.WriteToStream(_Stream, 0);
        }
    }//WriteToStream()       

    public static Vector2 ReadFromStreamVector2(Stream _Stream)
    {
        Vector2 _Value = new Vector2();

        _Value.x = CUtils.ReadFromStreamFloat(_Stream);
        _Value.y = CUtils.ReadFromStreamFloat(_Stream);

        return _Value;
    }//ReadFromStreamVector2

    public static Vector3 ReadFromStreamVector3(Stream _Stream)
    {
        // The Vector4 converts implicitly to Vector3 and drops w.
        Vector4 _Value = new Vector4();

        _Value.x = CUtils.ReadFromStreamFloat(_Stream);
        _Value.y = CUtils.ReadFromStreamFloat(_Stream);
        _Value.z = CUtils.ReadFromStreamFloat(_Stream);

        return _Value;
    }//ReadFromStreamVector3()

    public static Vector4 ReadFromStreamVector4(Stream _Stream)
    {
        Vector4 _Value = new Vector4();

        _Value.x = CUtils.ReadFromStreamFloat(_Stream);
        _Value.y = CUtils.ReadFromStreamFloat(_Stream);
        _Value.z = CUtils.ReadFromStreamFloat(_Stream);
        _Value.w = CUtils.ReadFromStreamFloat(_Stream);

        return _Value;
    }//ReadFromStreamVector4()

    public static Color ReadFromStreamColor(Stream _Stream)
    {
        Color _Value = new Color();

        _Value.r = CUtils.ReadFromStreamFloat(_Stream);
        _Value.g = CUtils.ReadFromStreamFloat(_Stream);
        _Value.b = CUtils.ReadFromStreamFloat(_Stream);
        _Value.a = CUtils.ReadFromStreamFloat(_Stream);

        return _Value;
    }//ReadFromStreamColor()

    public static Vector2[] ReadFromStreamVector2Array(Stream _Stream)
    {
        // A negative count makes the array allocation throw.
        int size = CUtils.ReadFromStreamInt(_Stream);
        Vector2[] _Value = new Vector2[size];
        for (int i = 0; i < size; i++)
        {
            _Value[i] = CUnityUtils.ReadFromStreamVector2(_Stream);
        }//for()

        return _Value;
    }//ReadFromStreamVector2Array()     

    public static Vector3[] ReadFromStreamVector3Array(Stream _Stream)
    {
        int size = CUtils.ReadFromStreamInt(_Stream);
        Vector3[] _Value = new Vector3[size];
        for (int i = 0; i < size; i++)
        {
            _Value[i] = CUnityUtils.ReadFromStreamVector3(_Stream);
        }//for()

        return _Value;
    }//ReadFromStreamVector3Array()  

    public static Vector4[] ReadFromStreamVector4Array(Stream _Stream)
    {
        int size = CUtils.ReadFromStreamInt(_Stream);
        Vector4[] _Value = new Vector4[size];
        for (int i = 0; i < size; i++)
        {
            _Value[i] = CUnityUtils.ReadFromStreamVector4(_Stream);
        }//for()

        return _Value;
    }//ReadFromStreamVector4Array() 	

    public static Color[] ReadFromStreamColorArray(Stream _Stream)
    {
        int size = CUtils.ReadFromStreamInt(_Stream);
        Color[] _Value = new Color[size];
        for (int i = 0; i < size; i++)
        {
            _Value[i] = CUnityUtils.ReadFromStreamColor(_Stream);
        }//for()

        return _Value;
    }//ReadFromStreamColorArray()

    public static Vector2 GetRandomPoint(Vector2 _StartPos, float _Distance)
    {
        Vector2 _direction = new Vector2(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f));
        // A zero random direction normalizes to zero and returns _StartPos unchanged.
        return _StartPos + (_Distance * _direction.normalized);
    }//GetRandomPoint()

    public static void InsertionSort<T>(IList<T> _List, Comparison<T> _Comparer)
    {
        if (_List == null)
            throw new ArgumentNullException("list");
        if (_Comparer == null)
            throw new ArgumentNullException("comparison");

        int count = _List.Count;
        for (int j = 1; j < count; j++)
        {
            T key = _List[j];

            int i = j - 1;
            // Shifting only while the comparison is > 0 keeps equal elements in their order, so
            // the sort is stable.
            for (; i >= 0 && _Comparer(_List[i], key) > 0; i--)
            {
                _List[i + 1] = _List[i];
            }
            _List[i + 1] = key;
        }//for()
    }//InsertionSort()
}//CUnityUtils class
