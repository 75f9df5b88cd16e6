/*
 * SArenaId names an arena by its package, given either as a string id or as an index, plus its
 * index inside that package and a faction theme that defaults to LAVA.
 */
using Assets;
using Assets.LevelManager.EditorSharedClasses;
using static Game.CTypes;
using UnityEngine;
using UnityEngine.Assertions;


namespace Data.Arena
{
    public class SArenaId
    {
        public SArenaId(string _packageId, int _arenaIdx, EFaction _theme = EFaction.LAVA)
        {
            m_packageId = _packageId;
            m_arenaIdx = _arenaIdx;
            m_theme = _theme;
        }

        /// <summary>
        /// Each constructor sets only one of package id or package index; the other keeps its
        /// default, null or 0.
        /// </summary>
        public SArenaId(int _packageIdx, int _arenaIdx, EFaction _theme = EFaction.LAVA)
        {
            m_packageIdx = _packageIdx;
            m_arenaIdx = _arenaIdx;
            m_theme = _theme;
        }

        public string m_packageId;
        public int m_packageIdx;
        public int m_arenaIdx;
        public EFaction m_theme;

        /// <summary>
        /// Sentinel with an empty package id and arena index -1.
        /// </summary>
        public static SArenaId Invalid = new SArenaId("", -1, EFaction.LAVA);
    }
}
