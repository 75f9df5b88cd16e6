/*
 * Serializable pair of a location Id and its star count.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class CWorldLocationProgressData
    {
        public int Id;
        public int Stars;
    }
}
