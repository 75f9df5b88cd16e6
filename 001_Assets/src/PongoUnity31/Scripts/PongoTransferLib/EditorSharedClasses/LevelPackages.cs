/*
 * Describes the set of level packages: a version, a global asset bundle CRC, one PackageInfo per
 * package, and a cached array of package ids. Save writes each PackageInfo to its own JSON string
 * in PackageInfoJSONs before serializing the whole object. FromJson reverses this, rebuilding
 * m_packages and the id array from those strings. AddPackage and RemovePackage edit the list and
 * keep the id array in step with it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Game;

namespace Assets.LevelManager.EditorSharedClasses
{
    public class LevelPackages
    {
        /// <summary>
        /// Serialized fields
        /// </summary>

        public class PackageInfo
        {
            public static string LEVEL_NAME_PREFIX = "level_";

            public string m_id;
            [SerializeField]
            private string m_displayName;
            public uint m_version;
            public uint m_crc;
            public int m_levelCount;
            public bool m_available = true;
            public int m_sortIdx = 100;
            public float m_colorR = 1f;
            public float m_colorG = 1f;
            public float m_colorB = 1f;
            public int m_costs = 100;

            public string[] m_supportedQuizzes;
            public PublishState m_pubState;
            public int m_reqV;
            public string m_videoURL;

            private Color m_tintColor;

            public Sprite PackageButtonSprite
            {
                get;
                set;
            }

            public Color TintColor
            {
                get
                {
                    // The color is rebuilt from the three stored components on every read, with
                    // alpha forced to 1, so any alpha passed to the setter is not kept.
                    m_tintColor.r = m_colorR;
                    m_tintColor.g = m_colorG;
                    m_tintColor.b = m_colorB;
                    m_tintColor.a = 1f;

                    return m_tintColor;
                }

                set
                {
                    m_tintColor = value;
                    m_colorR = m_tintColor.r;
                    m_colorG = m_tintColor.g;
                    m_colorB = m_tintColor.b;
                }
            }

            public string DisplayName
            {
                get
                {
                    // An unset or empty display name falls back to the package id.
                    if (String.IsNullOrEmpty(m_displayName))
                        return m_id;
                    else
                        return m_displayName;
                }
                set
                {
                    m_displayName = value;
                }
            }
        }

        public uint m_version;
        public uint m_globalAssetBundleCRC;           

        public string[] PackageInfoJSONs;               //(de) serialize with
        public List<PackageInfo> m_packages = new List<PackageInfo>();


        /// <summary>
        /// Starts as an empty array, so GetIds and AddPackage work before any load.
        /// </summary>
        private string[] m_ids = new string[0];



        public string[] GetIds()
        {
            // Returns the cached array itself, not a copy.
            return m_ids;
        }

        public void Save(string _target)
        {
            // PackageInfoJSONs is refreshed from m_packages on each save, so changes made to the
            // list since the last save are written.
            List<string> packageInfos = new List<string>(m_packages.Count);
            foreach (var package in m_packages)
            {
                packageInfos.Add(JsonUtility.ToJson(package));
            }
            PackageInfoJSONs = packageInfos.ToArray();

            Helper.SaveToFile(JsonUtility.ToJson(this), _target);
        }

        public static LevelPackages Load(string _file, bool _createIfNotExisting)
        {
            String target = Helper.ReadFile(_file);
            // Null or empty content yields null or a fresh empty set, depending on
            // _createIfNotExisting.
            if (target.NullOrEmpty())
            {
                if (!_createIfNotExisting)
                {
                    return null;
                }

                return new LevelPackages();
            }

            return FromJson(target);
        }

        public static LevelPackages FromJson(string _json)
        {
            LevelPackages levelPackages;

            try
            {
                levelPackages = JsonUtility.FromJson<LevelPackages>(_json);
            }
            catch (System.Exception)
            {
                levelPackages = JsonUtility.FromJson<LevelPackages>(_json);
                if (levelPackages == null)
                {
                    throw;
                }
            }

            List<string> ids = new List<string>();
            // Packages are appended to m_packages in array order, and m_ids is replaced to match.
            foreach (string packageInfoJSON in levelPackages.PackageInfoJSONs)
            {
                PackageInfo packageInfo = JsonUtility.FromJson<PackageInfo>(packageInfoJSON);
                levelPackages.m_packages.Add(packageInfo);

                ids.Add(packageInfo.m_id);
            }
            levelPackages.m_ids = ids.ToArray();

            return levelPackages;
        }


        public void AddPackage(string _newPackageName)
        {
            // A new entry takes the field defaults: available, sort index 100, white tint and cost
            // 100. The id array grows by one, and a name that already exists is added again.
            PackageInfo newLevelPackage = new PackageInfo();
            newLevelPackage.m_id = _newPackageName;
            m_packages.Add(newLevelPackage);

            String[] newIds = new String[m_ids.Length + 1];
            m_ids.CopyTo(newIds, 0);
            newIds[m_ids.Length] = newLevelPackage.m_id;
            m_ids = newIds;
        }

        public void RemovePackage(string _packageName)
        {
            for (int i = 0; i < m_packages.Count; ++i)
            {
                // Removes only the first entry with that id and rebuilds m_ids from the entries
                // that remain. An unknown name leaves both unchanged.
                if (m_packages[i].m_id == _packageName)
                {
                    m_packages.Remove(m_packages[i]);

                    List<String> l = new List<string>();
                    foreach (var package in m_packages)
                    {
                        l.Add(package.m_id);
                    }
                    m_ids = l.ToArray();

                    break;
                }
            }
        }

        public PackageInfo GetPackageInfoById(string _packageId)
        {
            // A linear search that returns the first match, or null if there is none.
            foreach (var package in m_packages)
            {
                if (package.m_id == _packageId)
                {
                    return package;
                }
            }

            return null;
        }
    }
}
