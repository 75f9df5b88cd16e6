/*
 * Builds one base plane for the whole arena instead of per-tile content. Rebuilding first destroys
 * the existing children, then instantiates the arena's own "plane" prefab from Resources, falling
 * back to the serialized default.
 */
using Assets.LevelManager.EditorSharedClasses;
using UnityEngine;

namespace Game.Arena
{
    public class CGridBaseLayerPlaneParser : CGridLayerParser
    {
        [SerializeField]
        private GameObject m_planeDefaultPrefab;

        protected override void ProcessBuild(GridData gridData)
        {
            GameObjectExtensions.DestroyAllChildren(transform);
            // The arena plane is looked up under the baseplanes folder of the current arena's
            // package and index; a missing resource yields null.
            GameObject plane = LoadResource<GameObject>(GetFolder(true), "plane");
            (plane == null ? m_planeDefaultPrefab : plane).Instantiate(null).transform.SetParent(transform);
        }

        private T LoadResource<T>(string _resourceBasedPath, string _fileName) where T : Object
        {
            return Resources.Load<T>(_resourceBasedPath + _fileName);
        }

        /// <summary>
        /// Per-tile parsing is intentionally empty; the plane is created in ProcessBuild.
        /// </summary>
        protected override void ParseTileContent(string _content, int _row, int _column)
        {
        }

        public override void Clear()
        {
            base.Clear();
        }

        private string GetFolder(bool _resourcesAsRoot)
        {
            string packageId = CArenaBuilder.Instance.CurrentArenaId.m_packageId;
            int arenaIdx = CArenaBuilder.Instance.CurrentArenaId.m_arenaIdx;
            string rootPath = _resourcesAsRoot ? "Data/LevelData/" : "Assets/Data/Resources/Data/LevelData/";
            return string.Format("{0}{1}/assets/baseplanes/{2}/", rootPath, packageId, arenaIdx);
        }
    }
}
