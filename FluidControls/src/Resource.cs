using System;
using System.Drawing;

namespace Fluid.Controls
{
    /// <summary>
    /// Fluid's own images (blank bitmaps).
    /// </summary>
    internal static class Resource
    {
        private static Image searchImage;

        /// <summary>
        /// The 'search' icon of the progress dialog.
        /// </summary>
        public static Image search
        {
            get
            {
                if (searchImage == null)
                    searchImage = new Bitmap(24, 24);
                return searchImage;
            }
        }
    }
}
