using System;
using System.Drawing;

namespace Fluid.Drawing.GdiPlus
{
    /// <summary>
    /// Colour functions.
    /// </summary>
    public static class ColorConverter
    {
        /// <summary>
        /// Blends color1 over color2: alpha 255 gives color1, 0 gives color2.
        /// </summary>
        public static Color AlphaBlendColor(Color color1, Color color2, int alpha)
        {
            alpha = Math.Max(0, Math.Min(255, alpha));
            int r = (color1.R * alpha + color2.R * (255 - alpha)) / 255;
            int g = (color1.G * alpha + color2.G * (255 - alpha)) / 255;
            int b = (color1.B * alpha + color2.B * (255 - alpha)) / 255;
            return Color.FromArgb(r, g, b);
        }
    }
}
