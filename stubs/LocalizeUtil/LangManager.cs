// Replaces the outside localization library LocalizeUtil (LangManager): finds the language packs
// beside the program, keeps the chosen one and looks strings up in it, falling back to the
// program's own default strings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;

namespace LocalizeUtil
{
    public class LangManager
    {
        private static LangManager instance;
        private readonly ResourceManager defaults;
        private readonly List<LangPack> langPacks = new List<LangPack>();
        private LangPack current;

        public event EventHandler CurrentLanguageChanged;

        /// <summary>
        /// Loads every "*.lang" file beside the program and makes the pack whose ShortName is
        /// currentShortName the current one (none for null or an unknown name).
        /// </summary>
        public LangManager(ResourceManager defaults, string currentShortName)
        {
            this.defaults = defaults;
            instance = this;
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.lang") : new string[0];
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                LangPack pack = LangPack.Load(file);
                langPacks.Add(pack);
                if (!String.IsNullOrEmpty(currentShortName) && String.Equals(pack.ShortName, currentShortName, StringComparison.OrdinalIgnoreCase))
                    current = pack;
            }
        }

        public static LangManager Instance
        {
            get { return instance; }
        }

        public List<LangPack> LangPacks
        {
            get { return langPacks; }
        }

        /// <summary>
        /// The pack in use; null means the program's default strings.
        /// </summary>
        public LangPack Current
        {
            get { return current; }
            set
            {
                current = value;
                if (CurrentLanguageChanged != null)
                    CurrentLanguageChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The current pack's text for key, else the default text, else the key itself.
        /// </summary>
        public static string GetString(string key)
        {
            return GetString(key, key);
        }

        /// <summary>
        /// The current pack's text for key, else the default text, else fallback.
        /// </summary>
        public static string GetString(string key, string fallback)
        {
            if (instance == null)
                return fallback;
            string text = instance.current != null ? instance.current.GetString(key) : null;
            if (text == null && instance.defaults != null)
                text = instance.defaults.GetString(key);
            return text ?? fallback;
        }
    }
}
