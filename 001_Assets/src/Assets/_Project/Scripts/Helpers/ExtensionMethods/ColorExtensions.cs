/*
 * Turns a Unity color into its RGB hex string for HTML, without alpha and without a leading #.
 */
using UnityEngine;

namespace Assets.GameScripts.Helpers.ExtensionMethods
{
    public static class ColorExtensions
    {
        public static string ToHTMLHexColor(this Color _color)
        {
            return ColorUtility.ToHtmlStringRGB(_color);
        }
    }
}
