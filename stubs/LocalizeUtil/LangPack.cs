// Replaces the outside localization library LocalizeUtil (LangPack): one language read from a
// UTF-8 text file "<ShortName>.lang" holding "key=value" lines ('#' starts a comment). The key
// "LanguageName" gives the name shown to the user.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace LocalizeUtil
{
    public class LangPack
    {
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        private string shortName;

        public string ShortName
        {
            get { return shortName; }
        }

        public string Name
        {
            get { return GetString("LanguageName") ?? shortName; }
        }

        public static LangPack Load(string file)
        {
            LangPack pack = new LangPack();
            pack.shortName = Path.GetFileNameWithoutExtension(file);
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                if (line.TrimStart().StartsWith("#"))
                    continue;
                int eq = line.IndexOf('=');
                if (eq <= 0)
                    continue;
                pack.strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return pack;
        }

        /// <summary>
        /// The text for key, or null when this pack has none.
        /// </summary>
        public string GetString(string key)
        {
            string text;
            return key != null && strings.TryGetValue(key, out text) ? text : null;
        }

        public void Localize(MenuItem item, string key)
        {
            string text = GetString(key);
            if (text != null)
                item.Text = text;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
