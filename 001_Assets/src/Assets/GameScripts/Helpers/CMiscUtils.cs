using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Game
{
    public static class CMiscUtils
    {
        public static void Shuffle<T>(List<T> _list)
        {
            for (int i = _list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T tmp = _list[i];
                _list[i] = _list[j];
                _list[j] = tmp;
            }
        }

        /// parses a JSON file that lies below a Resources folder (the path may hold "Resources/" and the extension)
        public static JSONNode LoadJSONFromFile(string _path)
        {
            TextAsset textAsset = CDralaviaFileLoader.GetInstance().LoadFile<TextAsset>(CDralaviaFileLoader.LoadMode.Resources, _path, typeof(TextAsset));
            return JSON.Parse(textAsset.text);
        }
    }
}
