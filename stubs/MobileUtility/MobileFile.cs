// Stand-in for MobileUtility.MobileFile of the author's outside utility library (no source here):
// writing a text file.
using System;
using System.IO;
using System.Text;

namespace MobileUtility
{
    public static class MobileFile
    {
        /// <summary>
        /// Writes or overwrites a text file in UTF-8 with a byte order mark: the readers open it with
        /// Encoding.Default, and their StreamReader follows the mark whatever the machine's code page is.
        /// </summary>
        public static void SaveFile(string path, string content)
        {
            File.WriteAllText(path, content, new UTF8Encoding(true));
        }
    }
}
