/*
 * Holds one package's runtime state: the listing entry it was built from, an array of LevelData
 * slots sized by that entry's level count, the parsed package info and quiz, and optional texture
 * and music overrides. Levels are filled slot by slot through AddLevel. The array is resized when
 * a new listing entry changes the level count.
 */
using System;

using DG.Tweening;
using UnityEngine;


using Assets.LevelManager.EditorSharedClasses;

using Data.Arena;
using Data;


namespace Assets.LevelManager.LevelDataModel
{
    public class PackageData
    {
        private LevelPackages.PackageInfo m_packageRawData;

        private LevelData[] m_levels;


        private SinglePackageInfo m_singlePackageInfo;
        public string m_packageId;
        private PackageQuiz m_quiz;

        public Texture AlternativeBackground { get; set; }
        public Texture AlternativeBorderAtlas { get; set; }
        public AudioClip AlternativeMusic { get; set; }

        /// <summary>
        /// LevelDataModel sets this to true only after every level slot of the package has been
        /// added.
        /// </summary>
        public bool Loaded { get; set; }

        public PackageData(LevelPackages.PackageInfo _packageInfo)
        {
            m_packageId = _packageInfo.m_id;
            m_packageRawData = _packageInfo;

            // Slots start as null, and GetLevelData returns null for any slot not yet filled.
            m_levels = new LevelData[_packageInfo.m_levelCount];
            Loaded = false;
        }

        public void ApplyQuiz(string _jsonQuiz)
        {
            m_quiz = PackageQuiz.FromJSON(_jsonQuiz);
        }

        public void ApplySinglePackageInfo(string _jsonSinglePackageInfo)
        {
            m_singlePackageInfo = SinglePackageInfo.ReadContents(_jsonSinglePackageInfo);
        }

        public LevelPackages.PackageInfo PackageRawData
        {
            get { return m_packageRawData; }
        }

        public PackageQuiz Quiz
        {
            get { return m_quiz; }
        }

        public SinglePackageInfo SinglePackageInfo
        {
            get { return m_singlePackageInfo; }
        }

        public void AddLevel(String _jsonData, int _index)
        {
            LevelData levelData = new LevelData(_jsonData, _index, m_packageId);
            // Overwrites any level already in that slot. An index at or above the level count
            // throws IndexOutOfRangeException.
            m_levels[_index] = levelData;
        }

        public LevelData GetLevelData(int _index)
        {
            return m_levels[_index];
        }

        /// <summary>
        /// If Level Count changes, the level array gets recreated (levels beyond the new count get lost)
        /// </summary>
        public void ApplyNewPackageInfo(LevelPackages.PackageInfo _packageInfo)
        {
            m_packageRawData = _packageInfo;

            // Keeps the first min(old, new) levels. Going from 5 to 3 keeps slots 0 to 2. Going
            // from 3 to 5 keeps all three and leaves slots 3 and 4 null.
            if (m_packageRawData.m_levelCount != m_levels.Length)
            {
                LevelData[] levels = new LevelData[_packageInfo.m_levelCount];
                for (int i = 0; i < m_levels.Length; ++i)
                {
                    if (i < levels.Length)
                    {
                        levels[i] = m_levels[i];
                    }
                }

                m_levels = levels;
            }
        }

        /// <summary>
        /// Always recreates LevelData-array and therefore looses any previously contained Level-Data
        /// </summary>
        public void RecreateLevelsArray(int _count)
        {
            m_levels = new LevelData[_count];
        }

        public bool HasQuiz()
        {
            return m_quiz != null;
        }
    }
}
