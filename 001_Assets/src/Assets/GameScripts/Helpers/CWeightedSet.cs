/*
 * Keeps parallel lists of values and weights plus their sum, filled by ParseEntries from a derived
 * Parse. GetRandomValue picks a value with probability proportional to its weight.
 */
using System;
using System.Collections.Generic;

namespace Dralavia.Utils
{
    /// values with weights, written "value:weight,value:weight" (or separated by ';'); a value without weight weighs 1
    public abstract class CWeightedSet<T> : IRandomProvider<T>
    {
        private List<T> m_values = new List<T>();
        private List<float> m_weights = new List<float>();
        private float m_totalWeight;

        protected void ParseEntries(string _str, Func<string, T> _parseValue)
        {
            // ';' is used only when the text has no comma, so with commas present any semicolons
            // stay inside the entries.
            string[] entries = _str.Split(',');
            if (entries.Length <= 1)
                entries = _str.Split(';');

            for (int i = 0; i < entries.Length; i++)
            {
                string[] parts = entries[i].Split(':');
                float weight = parts.Length > 1 ? CNumberParser.ParseFloat(parts[1]) : 1f;
                m_values.Add(_parseValue(parts[0].Trim()));
                m_weights.Add(weight);
                m_totalWeight += weight;
            }
        }

        public T GetRandomValue()
        {
            // Example: weights 1 and 3 give a total of 4. A pick of 0.5 drops to -0.5 and returns
            // the first value; a pick of 2.0 drops to 1.0 and falls through to the last value. The
            // last value is the fallback, so float rounding cannot run past the end.
            float pick = UnityEngine.Random.value * m_totalWeight;
            for (int i = 0; i < m_values.Count - 1; i++)
            {
                pick -= m_weights[i];
                if (pick < 0f)
                    return m_values[i];
            }
            return m_values[m_values.Count - 1];
        }
    }
}
