/*
 * Copies world position, local scale and world rotation from m_Transform onto this object in
 * LateUpdate, each part only when its flag is set. Thanks to ExecuteInEditMode this also runs in
 * the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CTransformSyncer : MonoBehaviour
{
    [SerializeField]
    private bool m_Position = true;

    [SerializeField]
    private bool m_LocalScale;

    [SerializeField]
    private bool m_Rotation;

    [SerializeField]
    private Transform m_Transform;

    #region unityCallbacks

    void Awake()
    {
        CDralaviaDebug.Assert(m_Transform != null, "CTransformSyncer needs a transform!");
    }

    #endregion

    #region methods

    public void ModifyTransform(Transform _trans)
    {
        // A null argument is ignored, so the current source transform is kept.
        if (_trans != null)
            m_Transform = _trans;
    }

    /// <summary>
    /// Runs in LateUpdate so it copies the source after other Update calls have moved it this
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        if (m_Transform == null)
        {
            return;
        }

        if (m_Position)
        {
            transform.position = m_Transform.position;
        }

        if (m_LocalScale)
        {
            transform.localScale = m_Transform.localScale;
        }

        if (m_Rotation)
        {
            transform.rotation = m_Transform.rotation;
        }
    }

    #endregion
}
