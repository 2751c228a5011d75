// Stand-in for MobileUtility.MobileColor of the author's outside utility library (no source here):
// colours from "#RRGGBB" strings and alpha blending of two colours.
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

        /// <summary>Blends src over dst; alpha 0 gives dst, 255 gives src.</summary>
        public static Color AlphaBlendColor(Color src, Color dst, int alpha)
        {
            return Color.FromArgb((src.R * alpha + dst.R * (255 - alpha)) / 255,
                                  (src.G * alpha + dst.G * (255 - alpha)) / 255,
                                  (src.B * alpha + dst.B * (255 - alpha)) / 255);
        }
    }
}
