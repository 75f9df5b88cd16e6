/*
 * Keeps every level package that is loaded, in a singleton created lazily: the first access loads
 * the packages listed under Resources. Packages are held twice, in a dictionary by id and in a
 * list in insertion order. Every add goes to both, so id and index lookups stay consistent.
 * Loading reads the package list, then for each package its info file, optional art and music
 * overrides, and every level JSON, each of which becomes a LevelData. GetArenaData resolves an
 * arena id to its level by package id first and by package index second.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Data.Arena;
using Assets.LevelManager.EditorSharedClasses;
using Game;
using static Game.CTypes;
using Data;
using DG.Tweening;

namespace Assets.LevelManager.LevelDataModel
{
    public class LevelDataModel
    {
        private static LevelDataModel m_instance;
        /// <summary>
        /// Resources.Load paths are relative to a Resources folder and take no file extension.
        /// </summary>
        private const string LEVELDESCS_RESOURCES_PATH = "Data/LevelData/";
        private const string LEVELDESCS_RESOURCES_PATH_REMOTE = "Assets/RemoteLevelDescs/";

        private uint m_remotePackagesDescriptorVersion;

        private Dictionary<string, PackageData> m_levelPackages = new Dictionary<string, PackageData>();
        private List<PackageData> m_sortedPackages = new List<PackageData>();

        private LevelPackages m_lastPackageInfo;
        private uint m_mostActualGlobalAssetCrc = 0;

        public event Action OnLevelDataChanged;
        public event Action OnVipDataChanged;
        public event Action OnRemoteVipDataReceived;
        public event Action OnGlobalAssetsChanged;

        public static event Action OnAfterInitialized;

        public static LevelDataModel Instance
        {
            get
            {
                // m_instance is assigned before Initialize runs, so code reached during loading
                // that reads Instance gets the partly filled object instead of creating another
                // one.
                if (m_instance == null)
                {
                    m_instance = new LevelDataModel();
                    m_instance.Initialize();

                    // The static event fires once, after the first instance has finished loading.
                    // Handlers added later never see it.
                    if (OnAfterInitialized != null)
                    {
                        OnAfterInitialized.Invoke();
                    }
                }
                return m_instance;
            }
        }

        public static bool IsInitialized
        {
            get { return m_instance != null; }
        }

        public uint GetCurrentGlobalAssetsCRC()
        {
            // HandleLocalPackages never sets m_lastPackageInfo, so after Initialize alone this
            // returns 0. The value changes only after UpdateByRemotePackageInfo runs.
            if (m_lastPackageInfo != null)
            {
                return m_lastPackageInfo.m_globalAssetBundleCRC;
            }
            else
            {
                return 0;
            }
        }

        public bool RemoteVipDataReceived { get; set; }
        public LevelData LvlToStart { get; set; }

        public LevelDataModel()
        {
        }

        public void Reset()
        {
            // Both collections are cleared together to keep them in step. The descriptor version
            // and m_mostActualGlobalAssetCrc survive a reset.
            m_levelPackages.Clear();
            m_sortedPackages.Clear();
            m_lastPackageInfo = null;
        }

        public void Initialize()
        {
            // Reset must come first, because HandleLocalPackages uses Dictionary.Add and would
            // throw on ids already present.
            Reset();

            HandleLocalPackages(LEVELDESCS_RESOURCES_PATH);
        }

        /// <summary>
        /// Merges a package listing into the current state. A known id gets its info replaced
        /// through ApplyNewPackageInfo, which keeps the loaded levels that still fit. A new id gets
        /// an empty PackageData appended to both collections.
        /// </summary>
        private LevelPackages UpdateByRemotePackageInfo(string _json, bool _fromRemote = false)
        {
            m_lastPackageInfo = LevelPackages.FromJson(_json);
            m_remotePackagesDescriptorVersion = m_lastPackageInfo.m_version;

            for (int i = 0; i < m_lastPackageInfo.m_packages.Count; ++i)
            {
                string id = m_lastPackageInfo.m_packages[i].m_id;

                if (m_levelPackages.ContainsKey(id))
                {
                    m_levelPackages[id].ApplyNewPackageInfo(m_lastPackageInfo.m_packages[i]);
                }
                else
                {
                    PackageData newData = new PackageData(m_lastPackageInfo.m_packages[i]);
                    m_levelPackages.Add(newData.m_packageId, newData);
                    m_sortedPackages.Add(newData);
                }
            }

            if (_fromRemote)
            {
                m_mostActualGlobalAssetCrc = m_lastPackageInfo.m_globalAssetBundleCRC;
            }

            return m_lastPackageInfo;
        }

        private T LoadAsset<T>(string _path, bool _localRemotePath = false) where T : UnityEngine.Object
        {
            // Resources.Load returns null when nothing of type T exists at the path.
            return Resources.Load<T>(_path);
        }

        private void HandleLocalPackages(string _path = LEVELDESCS_RESOURCES_PATH)
        {
            // Extensions are added only when _path equals the remote constant. The default
            // resources path loads names without extensions.
            bool isRemote = LEVELDESCS_RESOURCES_PATH_REMOTE == _path;

            string fileEnding = isRemote ? ".json" : string.Empty;
            string imageFileEnding = isRemote ? ".png" : string.Empty;
            string atlasImageEnding = isRemote ? ".png" : string.Empty;
            string audioFileEnding = isRemote ? ".mp3" : string.Empty;

            // For package id P with the default path, the files read are Data/LevelData/packages,
            // then under Data/LevelData/P: package_info, background, borderatlas, music_loop,
            // package_button/packagebutton, and levels/level_0 up to level_(count-1).
            LevelPackages packagesFile = LevelPackages.FromJson(LoadAsset<TextAsset>(_path + "packages" + fileEnding, isRemote).text);
            foreach (var info in packagesFile.m_packages)
            {
                PackageData newPackage = new PackageData(info);

                // A missing text asset makes .text throw NullReferenceException, which aborts the
                // whole load. The texture, music and sprite loads below are optional and only set
                // their property when found.
                string packageInfo = LoadAsset<TextAsset>(_path + newPackage.m_packageId + "/package_info" + fileEnding, isRemote).text;
                newPackage.ApplySinglePackageInfo(packageInfo);

                Texture overrideBackground = LoadAsset<Texture>(_path + newPackage.m_packageId + "/background" + imageFileEnding, isRemote);
                if (overrideBackground != null)
                {
                    newPackage.AlternativeBackground = overrideBackground;
                }

                Texture overrideBorder = LoadAsset<Texture>(_path + newPackage.m_packageId + "/borderatlas" + atlasImageEnding, isRemote);
                if (overrideBorder != null)
                {
                    newPackage.AlternativeBorderAtlas = overrideBorder;
                }

                AudioClip overrideMusic = LoadAsset<AudioClip>(_path + newPackage.m_packageId + "/music_loop" + audioFileEnding, isRemote);
                if (overrideMusic != null)
                {
                    newPackage.AlternativeMusic = overrideMusic;
                }

                Sprite packageButtonSprite = LoadAsset<Sprite>(_path + newPackage.m_packageId + "/package_button/packagebutton" + imageFileEnding, isRemote);
                if (packageButtonSprite != null)
                {
                    newPackage.PackageRawData.PackageButtonSprite = packageButtonSprite;
                }

                // The level count comes from the package listing, and each level is parsed as it
                // is added.
                for (int j = 0; j < newPackage.PackageRawData.m_levelCount; ++j)
                {
                    string path = _path + newPackage.m_packageId + "/levels/level_" + j + fileEnding;
                    var asset = LoadAsset<TextAsset>(path, isRemote);
                    newPackage.AddLevel(asset.text, j);
                }
                newPackage.Loaded = true;

                m_levelPackages.Add(newPackage.m_packageId, newPackage);
                m_sortedPackages.Add(newPackage);
            }
        }

        public PackageData GetPackageData(int _index)
        {
            return m_sortedPackages[_index];
        }

        public PackageData GetPackageData(string _packageId)
        {
            return m_levelPackages.GetValueOrNull(_packageId);
        }

        public LevelData GetArenaData(SArenaId _arenaId)
        {
            PackageData package = GetPackageData(_arenaId.m_packageId);
            // When no package matches the id, falls back to the package index carried in the arena
            // id.
            if (package == null)
            {
                package = GetPackageData(_arenaId.m_packageIdx);
            }
            return package.GetLevelData(_arenaId.m_arenaIdx);
        }

        public int PackageCount
        {
            get { return m_sortedPackages.Count; }
        }
    }
}
