/*
 * Keeps the password database as one file in the user's Personal folder. Reads return the whole
 * file as bytes, or null when it does not exist. Each write first moves the current file to a
 * backup beside it, then writes the new bytes. CreateDatabase fills the file with the Categories
 * resource text.
 */
using System;
using System.IO;

using PasswordSafe.Xml;

namespace PasswordSafe.Classes
{
    public static class DataReader
    {
        private static string FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "passwords.pws");

        public static bool DatabaseExists()
        {
            return File.Exists(FileName);
        }

        public static byte[] ReadData()
        {
            var filename = FileName;
            if (File.Exists(filename))
            {
                using (var fs = new FileStream(filename, FileMode.Open))
                {
                    var br = new BinaryReader(fs);
                    // The whole file is read in one call, sized from the stream length.
                    return br.ReadBytes((int) fs.Length);
                }
            }
            else
            {
                // Callers get null instead of an exception when nothing has been saved yet.
                return null;
            }
        }

        private static void Move(string sourceName, string destName)
        {
            // File.Move throws if the destination exists, so any older backup is deleted first.
            if (File.Exists(destName))
                File.Delete(destName);

            File.Move(sourceName, destName);
        }

        public static void WriteData(byte[] data)
        {
            var filename = FileName;
            var bakName = GetAltName(filename);
            // The existing file is moved aside before writing; the first save has none.
            if (File.Exists(filename))
                Move(filename, bakName);

            using (var fs = new FileStream(FileName, FileMode.Create))
            {
                var bw = new BinaryWriter(fs);
                bw.Write(data);
            }
        }

        private static string GetAltName(string filename)
        {
            // For example, passwords.pws becomes passwords.bak in the same folder, so only one
            // backup is kept.
            return Path.ChangeExtension(filename, ".bak");
        }

        public static void CreateDatabase()
        {
            var categories = PasswordSafe.Properties.Resources.Categories;
            // CreateText overwrites any existing database without making a backup.
            using (var writer = File.CreateText(FileName))
            {
                writer.WriteLine(categories);
            }
        }
    }
}
