using UnityEngine;

namespace UnityExtensions
{
    /// an inspector label drawn above a field (OffsetPre: space before it, in pixels)
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class DecoLabelAttribute : PropertyAttribute
    {
        public string Label;
        public float OffsetPre;
    }
}
