// Stand-in for MobileUtility.MobileConfiguration of the author's outside utility library (no source here):
// the program's appSettings and appSettings-style XML files.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Xml;

namespace MobileUtility
{
    public static class MobileConfiguration
    {
        private static NameValueCollection settings;

        /// <summary>The appSettings of the running program's config file (&lt;exe&gt;.config), read once.</summary>
        public static NameValueCollection Settings
        {
            get
            {
                if (settings == null)
                {
                    settings = new NameValueCollection(ConfigurationManager.AppSettings);
                }
                return settings;
            }
        }

        /// <summary>Reads the /configuration/appSettings/add key/value pairs of an XML file.</summary>
        public static NameValueCollection GetConfigFile(string path)
        {
            NameValueCollection settings = new NameValueCollection();
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlElement add in doc.SelectNodes("/configuration/appSettings/add"))
            {
                settings[add.GetAttribute("key")] = add.GetAttribute("value");
            }
            return settings;
        }
    }
}
