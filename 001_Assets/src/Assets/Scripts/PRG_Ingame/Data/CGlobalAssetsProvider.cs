/*
 * On Awake, publishes the serialized asset as the static Instance; code reading Instance before
 * that sees null.
 */
using UnityEngine;

namespace Game
{
    public class CGlobalAssetsProvider : MonoBehaviour
    {
        [SerializeField]
        private CGlobalAssets m_assets;

        public static CGlobalAssets Instance { get; private set; }

        private void Awake()
        {
            Instance = m_assets;
        }
    }
}
