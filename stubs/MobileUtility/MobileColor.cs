// Stand-in for MobileUtility.MobileColor of the author's outside utility library (no source here):
// colours from "#RRGGBB" strings.
using System;
using System.Drawing;

namespace MobileUtility
{
    public static class MobileColor
    {
        /// <summary>Color from an HTML "#RRGGBB" string.</summary>
        public static Color GetColor(string html)
        {
            return ColorTranslator.FromHtml(html.Trim());
        }
    }
}
