/*
 * Keeps the program's settings as key/value strings, loaded once by the static constructor from
 * Settings.xml into one NameValueCollection that every member shares. Getters read that collection
 * and fall back either to a default from the caller or, for the one-argument GetValue, to the
 * ResourceManager set through DefaultValues. Setters change only the in-memory collection, so a
 * value reaches the file only when Save is called. Save rewrites the whole file from the
 * collection in the same /configuration/appSettings/add shape the constructor reads. A missing or
 * unreadable file leaves the collection empty, so every getter returns its fallback.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Xml;
using System.Reflection;
using System.Resources;

namespace PocketShopping
{
    /// <summary>
    /// Class to handle the application settings
    /// </summary>
    class AppSettings
    {
        protected static NameValueCollection m_settings;
        protected static string m_settingsPath;

        /// <summary>
        /// resource file that contains default values
        /// </summary>
        protected static ResourceManager m_resourceMgr;

        /// <summary>
        /// Initialize the settings class
        /// </summary>
        static AppSettings()
        {
            //get the path of the settingsFile
            m_settingsPath = AppDomain.CurrentDomain.BaseDirectory;
            // The file sits beside the executable: the program folder plus Settings.xml.
            m_settingsPath = Path.Combine(m_settingsPath, "Settings.xml");

            // Created before the try so the collection exists even when the file can't be opened
            // or parsed.
            m_settings = new NameValueCollection();
            
            FileStream fileStream = null;

            try
            {
                //open it in the filestream
                fileStream = new FileStream(m_settingsPath, FileMode.Open, FileAccess.Read);

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(fileStream);
                // The stream is closed again after the try for the case where Load throws; a
                // second Close on a FileStream has no effect.
                fileStream.Close();

                // Only add elements directly under the root configuration/appSettings path are
                // read; elements anywhere else are ignored.
                XmlNodeList settings = xmlDoc.SelectNodes("/configuration/appSettings/add");
                string key;
                string value;

                if (settings != null)
                {
                    foreach (XmlNode node in settings)
                    {
                        try
                        {
                            // A node without a key or value attribute gets null from Attributes,
                            // and the exception is caught so only that node is skipped. Duplicate
                            // keys overwrite: two entries with key Lang and values en then de
                            // leave de.
                            key = node.Attributes["key"].Value;
                            value = node.Attributes["value"].Value;
                            m_settings[key] = value;
                        }
                        catch (System.Exception ex)
                        {
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
            if (fileStream != null)
            {
                fileStream.Close();
            }
        }
        
        /// <summary>
        /// Must be assigned before the one-argument GetValue can use resource defaults; while it is
        /// null that overload returns null for unknown keys.
        /// </summary>
        public static ResourceManager DefaultValues
        {
            set
            {
                m_resourceMgr = value;
            }
            get
            {
                return m_resourceMgr;
            }
        }

        public static void Save()
        {
            FileStream fileStream = null;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                //add a xml version element
                xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));

                //create the configuration element
                XmlNode configurationElement = xmlDoc.CreateElement("configuration");
                xmlDoc.AppendChild(configurationElement);

                //create the <appSettings> elem
                XmlNode appSettingsElement = xmlDoc.CreateElement("appSettings");
                configurationElement.AppendChild(appSettingsElement);


                //create the add elements
                for (int i = 0; i < m_settings.Count; i++)
                {
                    // Elements are written in the collection's index order, so keys keep the order
                    // in which they were first added.
                    XmlNode addElement = xmlDoc.CreateElement("add");

                    //add the key attribute
                    XmlAttribute attrib = xmlDoc.CreateAttribute("key");
                    attrib.Value = m_settings.GetKey(i);
                    addElement.Attributes.Append(attrib);

                    //add the value
                    attrib = xmlDoc.CreateAttribute("value");
                    attrib.Value = m_settings.Get(i);
                    addElement.Attributes.Append(attrib);

                    appSettingsElement.AppendChild(addElement);
                }
                // The file is opened, and truncated by FileMode.Create, only after the whole
                // document is built, so an exception while building leaves the old file untouched.
                fileStream = new FileStream(m_settingsPath, FileMode.Create, FileAccess.Write);
                xmlDoc.Save(fileStream);
            }
            catch (System.Exception ex)
            {
            }
            if (fileStream != null)
            {
                fileStream.Close();
            }
        }

        /// <summary>
        /// Returns a single value from the collection
        /// </summary>
        /// <param name="key">the key of the value</param>
        /// <returns>a value corresponding to the key</returns>
        public static string GetValue(string key)
        {
            string value = null;
            
            // A stored empty string is returned as is; only a missing key falls through to the
            // resource string of the same name, and null comes back when both are missing.
            value = m_settings[key];
            if (value == null && m_resourceMgr != null)
            {
                value = m_resourceMgr.GetString(key);
            }
            return value;
        }

        public static string GetValue(string key, string defaultValue)
        {
            string value = null;

            // Unlike the one-argument overload, this never consults the resource manager.
            value = m_settings[key];
            if (value == null)
            {
                value = defaultValue;
            }
            return value;
        }

        public static int GetValue(string key, int defaultValue)
        {
            string value = null;

            value = m_settings[key];
            if (value == null)
            {
                return defaultValue;
            }
            else
            {
                // Text such as 42 becomes 42; text that isn't a whole number makes Convert.ToInt32
                // throw to the caller.
                return System.Convert.ToInt32(value);
            }
        }

        public static bool GetValue(string key, bool defaultValue)
        {
            string value = null;

            value = m_settings[key];
            if (value == null)
            {
                return defaultValue;
            }
            else
            {
                // Convert.ToBoolean accepts true or false in any letter case, so the True and
                // False written by SetValue read back correctly.
                return System.Convert.ToBoolean(value);
            }
        }

        public static void SetValue(string key, string value)
        {
            // Changes memory only; Save must be called for the value to survive a restart.
            m_settings[key] = value;
        }

        public static void SetValue(string key, int value)
        {
            m_settings[key] = System.Convert.ToString(value);
        }

        public static void SetValue(string key, bool value)
        {
            m_settings[key] = System.Convert.ToString(value);
        }
    } //class
} //namespace
