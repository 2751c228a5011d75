// Stand-in for IconReader, the shell file-icon reader FileDialog uses (outside code, not in the
// repository; Windows Mobile read the icons from the shell). Here: a drawn stock folder or file icon.
using System;
using System.Drawing;
using System.IO;

public static class IconReader
{
    public enum IconSize
    {
        Small,
        Large
    }

    /// <summary>A folder icon for a folder, a page icon for anything else; 16 or 32 pixels.</summary>
    public static Icon GetFileIcon(string path, IconSize size, bool linkOverlay)
    {
        int s = size == IconSize.Small ? 16 : 32;
        using (Bitmap bitmap = new Bitmap(s, s))
        {
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                if (Directory.Exists(path))
                {
                    g.FillRectangle(Brushes.Goldenrod, 1, s / 8, s / 2, s / 4);
                    g.FillRectangle(Brushes.Gold, 1, s / 4, s - 2, s * 5 / 8);
                    g.DrawRectangle(Pens.DarkGoldenrod, 1, s / 4, s - 3, s * 5 / 8);
                }
                else
                {
                    g.FillRectangle(Brushes.White, s / 8, 1, s * 3 / 4, s - 2);
                    g.DrawRectangle(Pens.Gray, s / 8, 1, s * 3 / 4 - 1, s - 3);
                    for (int y = s / 4; y < s - 3; y += s / 8)
                        g.DrawLine(Pens.SteelBlue, s / 4, y, s * 3 / 4, y);
                }
                if (linkOverlay)
                    g.DrawLine(Pens.Black, 1, s - 2, s / 3, s - 2 - s / 3);
            }
            return Icon.FromHandle(bitmap.GetHicon());
        }
    }
}
