/*
 * Replaces the child meshes with combined meshes drawn every frame. When marked dirty, it disables
 * each child's MeshRenderer and groups the meshes by a category read from an optional component of
 * the type given to UpdateMeshes. Each group is baked into one world-space mesh that uses the
 * first member's material, and LateUpdate draws every group with Graphics.DrawMesh on this
 * object's layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class CMeshCombiner : MonoBehaviour
{
    private bool m_MeshesDirty;


    private class CRenderInfo
    {
        internal Mesh m_Mesh;
        internal Material m_Material;
    }

    private class CCombineInfo
    {
        internal List<CombineInstance> m_CombinerList;
        internal Material m_Material;
    }

    private System.Type m_ParamHolderType;
    private Dictionary<int, CRenderInfo> m_GroupedMeshs = new Dictionary<int, CRenderInfo>(128);

    public void Awake()
    {
    }

    public void Start()
    {
        m_MeshesDirty = true;
    }

    /// <summary>
    /// Only records the type and sets the flag; the rebuild happens in the next LateUpdate.
    /// </summary>
    public void UpdateMeshes(System.Type _ParamHolder)
    {
        m_MeshesDirty = true;
        m_ParamHolderType = _ParamHolder;
    }
    
    public void Update()
    {
    }

    private void _UpdateMeshes()
    {
        MeshFilter[] lMeshFilters = GetComponentsInChildren<MeshFilter>();

        m_CombineInfoGroups.Clear();

        // Negative categories get unique keys -1, -2, ..., so each such mesh stays in a group of
        // its own.
        int iUnusedCount = -1;

        int iChecksum = 0;

        for (int i = 0; i < lMeshFilters.Length; ++i)
        {
            Mesh lSharedMesh = lMeshFilters[i].mesh;
            MeshRenderer lRenderer = lMeshFilters[i].GetComponent<MeshRenderer>();

            // disable render for every mesh in the group
            lRenderer.enabled = false;

            // Meshes without a params component, or built without a param type, all share category
            // 0.
            int lCategory = 0;
            if (m_ParamHolderType != null)
            {
                var lCombinerParams = (IMeshCombinerParams)lMeshFilters[i].GetComponent(m_ParamHolderType);
                if (lCombinerParams != null)
                {
                    lCategory = lCombinerParams.GetCombinerGroup();
                    if (lCategory < 0)
                    {
                        lCategory = iUnusedCount--;
                    }
                }
            }
            // Mixes category and index, e.g. i 2 in category 1 adds 2000000 + 2. A result equal to
            // m_LastChecksum keeps the previous combined meshes.
            iChecksum += lCategory * ((i * 1000) * 1000) + i;

            CCombineInfo lCombinerInfo;
            if (!m_CombineInfoGroups.TryGetValue(lCategory, out lCombinerInfo))
            {
                lCombinerInfo = new CCombineInfo();
                lCombinerInfo.m_CombinerList = new List<CombineInstance>(32);
                // The group's material comes from its first mesh; later members are drawn with it
                // whatever their own material is.
                lCombinerInfo.m_Material = lRenderer.sharedMaterial;

                m_CombineInfoGroups.Add(lCategory, lCombinerInfo);
            }

            var lCombiner = new CombineInstance();
            lCombiner.mesh = lSharedMesh;
            // Bakes the world matrix into the vertices, which is why LateUpdate draws with the
            // identity matrix.
            lCombiner.transform = lMeshFilters[i].transform.localToWorldMatrix;

            lCombinerInfo.m_CombinerList.Add(lCombiner);
        }

        if (iChecksum == m_LastChecksum)
        {
            return;
        }

        m_GroupedMeshs.Clear();

        foreach (int lRenderKey in m_CombineInfoGroups.Keys)
        {
            var lCombineInfo = m_CombineInfoGroups[lRenderKey];

            var lRenderMesh = new Mesh();

            var lRenderInfo = new CRenderInfo();
            lRenderInfo.m_Mesh = lRenderMesh;
            lRenderInfo.m_Material = lCombineInfo.m_Material;

            m_GroupedMeshs[lRenderKey] = lRenderInfo;

            lRenderMesh.CombineMeshes(lCombineInfo.m_CombinerList.ToArray(), true, true);
        }
    }

    public void LateUpdate()
    {
        if (m_MeshesDirty)
        {
            _UpdateMeshes();
            m_MeshesDirty = false;
        }

        if (m_GroupedMeshs != null)
        {
            int iCount = 0;
            foreach (var lMeshInfo in m_GroupedMeshs.Values)
            {
                // Draws each combined mesh every frame, because DrawMesh renders for one frame
                // only.
                Graphics.DrawMesh(lMeshInfo.m_Mesh, Matrix4x4.identity, lMeshInfo.m_Material, gameObject.layer);
                iCount++;
            }
        }
    }

    private Dictionary<int, CCombineInfo> m_CombineInfoGroups = new Dictionary<int, CCombineInfo>(128);
    private int m_LastChecksum = int.MinValue;
}
