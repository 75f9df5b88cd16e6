/*
 * Makes a unique temporary folder with an Assets folder inside, writes the given files into it and
 * points the engine's data path at it, so code that reads Application.dataPath sees these files.
 */
using System;
using System.IO;

namespace Game.Tests.ObviLio
{
    /// <summary>
    /// a throw-away Unity project folder: files are written below its Assets folder, which becomes Application.dataPath
    /// </summary>
    static class TempProject
    {
        public static string Create(params string[] _PathsAndContents)
        {
            string root = Path.Combine(Path.GetTempPath(), "obvilio_" + Guid.NewGuid().ToString("N"));
            string assets = Path.Combine(root, "Assets");
            Directory.CreateDirectory(assets);
            // Arguments come in path and content pairs; a trailing path with no content is
            // skipped.
            for (int i = 0; i + 1 < _PathsAndContents.Length; i += 2)
                Write(assets, _PathsAndContents[i], _PathsAndContents[i + 1]);
            UnityEngine.EnginePlayer.DataPath = assets;
            return assets;
        }

        public static string Write(string _Assets, string _RelativePath, string _Content)
        {
            string path = Path.Combine(_Assets, _RelativePath);
            // Creates the parent folders first, because WriteAllText does not create them.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, _Content);
            return path;
        }
    }
}
