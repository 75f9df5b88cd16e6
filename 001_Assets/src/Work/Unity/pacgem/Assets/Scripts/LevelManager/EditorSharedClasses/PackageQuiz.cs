/*
 * Holds a package's quiz questions and their answer options, and converts the quiz to and from
 * JSON with Unity's JsonUtility. The answers travel as one flattened string. ToJSON writes
 * m_serializedAnsweres before serializing. FromJSON splits that string back into the two answer
 * lists after deserializing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Assets.LevelManager.EditorSharedClasses
{

    public class PackageQuiz
    {

        public string m_packageId;
        public List<string> m_questions;
        public List<List<string>> m_answeres;
        public List<List<string>> m_trimmedAnsweres;
        public string m_serializedAnsweres;


        public string ToJSON()
        {
            this.m_serializedAnsweres = "";
            for (int i = 0; i < this.m_answeres.Count; i++)
            {
                List<string> answeres = this.m_answeres[i];
                for (int j = 0; j < answeres.Count; j++)
                {
                    this.m_serializedAnsweres += answeres[j];
                    // A pipe is added only when a later answer in the same set is non-blank, so
                    // trailing empty slots leave no separator: [["a","b","",""],["c","","",""]]
                    // becomes "a|b;c".
                    if (j < answeres.Count - 1 && answeres.Skip(j + 1).Any(a => !string.Equals(a.Trim(), string.Empty)))
                    {
                        this.m_serializedAnsweres += "|";
                    }
                }
                if (i < this.m_answeres.Count - 1)
                {
                    this.m_serializedAnsweres += ";";
                }
            }
            return JsonUtility.ToJson(this);
        }

        public static PackageQuiz FromJSON(string _json)
        {
            PackageQuiz _package = JsonUtility.FromJson<PackageQuiz>(_json);

            if (_package == null)
            {
                return null;
            }

            List<List<string>> _answeres = new List<List<string>>();
            List<List<string>> _trimmedAnsweres = new List<List<string>>();

            // An empty serialized string still yields one question whose four answers are all
            // empty.
            foreach (string _questionsSet in _package.m_serializedAnsweres.Split(';'))
            {
                string[] _questionAnsweres = _questionsSet.Split('|');
                List<string> _answereSet = new List<string>(4);

                // Each answer set is padded or cut to exactly four entries, while
                // m_trimmedAnsweres keeps the raw split. For example, "a|b;c" gives
                // [["a","b","",""],["c","","",""]] and [["a","b"],["c"]].
                for (int i = 0; i < 4; i++)
                {
                    if (i < _questionAnsweres.Length)
                    {
                        _answereSet.Add(_questionAnsweres[i]);
                    }
                    else
                    {
                        _answereSet.Add(string.Empty);
                    }
                }

                _answeres.Add(_answereSet);
                _trimmedAnsweres.Add(_questionAnsweres.ToList());
            }
            _package.m_answeres = _answeres;
            _package.m_trimmedAnsweres = _trimmedAnsweres;
            return _package;
        }
    }
}
