// Replaces the GPS device (and the GSM cell-ID positioning of the phone radio): a stand-in
// receiver that reads its fix from the appSettings key "GpsFix" of the program's .config file,
// "latitude;longitude;GPS" or "latitude;longitude;GSM", and reports it once from a worker thread
// as a device driver would. An empty or unreadable setting means no fix is ever reported. The
// file is read anew at every Start, so an edited setting counts from the next start.
using System;
using System.Configuration;
using System.Globalization;
using System.Threading;

namespace GeoFramework
{
    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position, bool isCellFix)
        {
            Position = position;
            IsCellFix = isCellFix;
        }

        public Position Position { get; private set; }

        /// <summary>
        /// True when the fix comes from the GSM cell rather than from satellites.
        /// </summary>
        public bool IsCellFix { get; private set; }
    }

    public class GpsReceiver : IDisposable
    {
        public const string SettingKey = "GpsFix";

        private Timer m_Timer;

        public event EventHandler<PositionEventArgs> PositionReceived;

        /// <summary>
        /// Reads the setting and reports its fix after a short start-up delay.
        /// </summary>
        public void Start()
        {
            string setting = null;
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            KeyValueConfigurationElement element = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).AppSettings.Settings[SettingKey];
            if (element != null) setting = element.Value;
            PositionEventArgs fix = Parse(setting);
            Console.WriteLine("GPS receiver: setting {0}=\"{1}\", {2}", SettingKey, setting, fix == null ? "no fix" : (fix.IsCellFix ? "GSM cell fix" : "GPS fix"));
            if (fix == null)
            {
                return;
            }
            m_Timer = new Timer(delegate
            {
                EventHandler<PositionEventArgs> handler = PositionReceived;
                if (handler != null) handler(this, fix);
            }, null, 200, Timeout.Infinite);
        }

        private static PositionEventArgs Parse(string setting)
        {
            if (string.IsNullOrEmpty(setting)) return null;
            string[] parts = setting.Split(';');
            double lat, lon;
            if (parts.Length < 2
                || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
            {
                return null;
            }
            Position position = new Position(lat, lon);
            if (position.IsInvalid) return null;
            bool cell = parts.Length > 2 && parts[2].Trim().Equals("GSM", StringComparison.OrdinalIgnoreCase);
            return new PositionEventArgs(position, cell);
        }

        public void Dispose()
        {
            if (m_Timer != null)
            {
                m_Timer.Dispose();
                m_Timer = null;
            }
        }
    }
}
