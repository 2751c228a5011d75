// Stand-in for MobileUtility.MobileImage of the author's outside utility library (no source here):
// loading images from files and turning an image grey in place.
using System;
using System.Drawing;

namespace MobileUtility
{
    public static class MobileImage
    {
        /// <summary>Loads a GIF, PNG, BMP or JPG file.</summary>
        public static Image FromFile(string path)
        {
            using (Bitmap file = new Bitmap(path))
            {
                // a 32 bpp copy: GIFs load indexed, and InvertGrey sets pixels
                return new Bitmap(file);
            }
        }

        /// <summary>Turns the bitmap into grey tones in place; a null bitmap is left alone.</summary>
        public static void InvertGrey(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return;
            }
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    int grey = (c.R * 30 + c.G * 59 + c.B * 11) / 100;
                    bitmap.SetPixel(x, y, Color.FromArgb(c.A, grey, grey, grey));
                }
            }
        }
    }
}
