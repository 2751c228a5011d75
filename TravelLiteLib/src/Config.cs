/*
 * Reads application settings through MobileConfiguration and exposes them as static properties,
 * normalising case and falling back to fixed defaults when numeric values do not parse.
 * DefaultThemeSettings loads Skin/DefaultTheme.xml beside the executing assembly once and caches
 * it in a static field. SqlitConn builds the SQLite connection string for a file under the
 * assembly's Data folder. When that file is missing, SqlitConn first creates it and runs the
 * Data/TravelLite.sql script against it.
 */
using System;
using MobileUtility;
using System.Web;
using System.IO;
using System.Reflection;

namespace TravelLiteLib
{
    public class Config
    {
        /// <summary>
        /// app.config的設定值
        /// </summary>

        /// <summary>
        /// 軟體版本
        /// </summary>
        public static string SoftVer
        {
            // Upper-cases the raw setting, so "v1.0" in app.config reads as "V1.0" to callers.
            get { return MobileConfiguration.Settings["SoftVer"].ToString().ToUpper(); }
        }

        /// <summary>
        /// 發行市場
        /// </summary>
        public static string PubMarket
        {
            get { return MobileConfiguration.Settings["Market"].ToString().ToUpper(); }
        }

        /// <summary>
        /// Null until DefaultThemeSettings is first read; after that it holds the loaded collection
        /// for the rest of the process.
        /// </summary>
        private static System.Collections.Specialized.NameValueCollection _defaultThemeConfig;

        /// <summary>
        /// Skin/DefaultTheme.xml路徑的設定檔
        /// </summary>
        public static System.Collections.Specialized.NameValueCollection DefaultThemeSettings
        {
            get
            {
                // The theme file is read only on the first access, so edits to the XML after that
                // point are not seen until restart.
                if (_defaultThemeConfig == null)
                {
                    // Location gives the assembly file, so the Skin folder is resolved next to
                    // the executing assembly rather than the working directory.
                    string appEntry = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    // Example: with the assembly in "/opt/App" this resolves to
                    // "/opt/App/Skin/DefaultTheme.xml".
                    string setPath = System.IO.Path.Combine(System.IO.Path.Combine(appEntry, "Skin"), "DefaultTheme.xml");
                    _defaultThemeConfig = MobileConfiguration.GetConfigFile(setPath);
                }
                return _defaultThemeConfig;
            }
        }

        /// <summary>
        /// 虛擬鍵盤震動(Y/N)
        /// </summary>
        public static bool NumberPadVibrate
        {
            get
            {
                // Only the text "true", in any casing, enables vibration; values such as "Y", "1"
                // or "yes" all read as false.
                return MobileConfiguration.Settings["NumberPadVibrate"].ToString().ToLower() == "true";
            }
        }

        /// <summary>
        /// 震動時間
        /// </summary>
        public static int VibrateTime
        {
            get
            {
                // Fallback vibration time used whenever the setting cannot be parsed as an int.
                int iDefault = 20;
                try
                {
                    // "35" gives 35; "abc", "" or any other text int.Parse rejects lands in the
                    // catch and yields 20. A negative number parses and is returned as is.
                    return int.Parse(MobileConfiguration.Settings["VibrateTime"].ToString());
                }
                catch
                {
                    return iDefault;
                }
            }
        }

        /// <summary>
        /// 歷史查詢記錄保留筆數
        /// </summary>
        public static int HistoryItemCount
        {
            get
            {
                // Fallback history count, used the same way as the vibration default: "15" gives
                // 15, unparsable text gives 10.
                int iDefault = 10;
                try
                {
                    return int.Parse(MobileConfiguration.Settings["HistoryItemCount"].ToString());
                }
                catch
                {
                    return iDefault;
                }
            }
        }

        /// <summary>
        /// 服務網址
        /// </summary>
        public static string WSURL
        {
            // Returned exactly as configured, with no case change, unlike SoftVer and PubMarket.
            get { return MobileConfiguration.Settings["WSURL"].ToString(); }
        }

        /// <summary>
        /// 資料庫位置
        /// </summary>
        public static string SqlitConn
        {
            get {

                // Directory of the executing assembly's first module; the database file is looked
                // up in its Data subfolder.
                string appEntry = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

                // Only the file name comes from configuration; the folder is always derived from
                // the assembly location.
                string dbFileName = MobileConfiguration.Settings["SqlitConn"];
                // Example: a setting of "rail.db" with the assembly in "/opt/App" gives
                // "URI=file:/opt/App/Data/rail.db".
                string dbFile = System.IO.Path.Combine(System.IO.Path.Combine(appEntry, "Data"), dbFileName);
                string connectionString = "URI=file:" + dbFile;

                // 第一次開啟: 資料庫檔不存在時依 Data/TravelLite.sql 建立資料表
                if (!System.IO.File.Exists(dbFile))
                {
                    // Creates the Data folder if needed, so that opening the connection can create
                    // the database file there; it does nothing when the folder already exists.
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(dbFile));
                    // Opening this connection creates the empty database file, and the whole
                    // TravelLite.sql script is passed as a single command text.
                    using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(connectionString))
                    using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand(System.IO.File.ReadAllText(System.IO.Path.Combine(System.IO.Path.Combine(appEntry, "Data"), "TravelLite.sql")), conn))
                    {
                        conn.Open();
                        // Runs every statement in the script in one call to build the schema. The
                        // existence check runs on every read of this property, so deleting the
                        // file brings back an empty schema on the next access.
                        cmd.ExecuteNonQuery();
                    }
                }
                // The same string is returned whether or not the file had to be created.
                return connectionString;
            }
        }
    }
}
