// Replaces the outside GeoFramework library's Position, Latitude and Longitude: a point on the
// earth in decimal degrees, with an invalid value for "no fix".
using System;
using System.Globalization;

namespace GeoFramework
{
    public struct Latitude
    {
        private readonly double m_DecimalDegrees;

        public Latitude(double decimalDegrees)
        {
            m_DecimalDegrees = decimalDegrees;
        }

        public double DecimalDegrees { get { return m_DecimalDegrees; } }

        public override string ToString()
        {
            return Math.Abs(m_DecimalDegrees).ToString("0.00000", CultureInfo.InvariantCulture) + "°" + (m_DecimalDegrees < 0 ? "S" : "N");
        }
    }

    public struct Longitude
    {
        private readonly double m_DecimalDegrees;

        public Longitude(double decimalDegrees)
        {
            m_DecimalDegrees = decimalDegrees;
        }

        public double DecimalDegrees { get { return m_DecimalDegrees; } }

        public override string ToString()
        {
            return Math.Abs(m_DecimalDegrees).ToString("0.00000", CultureInfo.InvariantCulture) + "°" + (m_DecimalDegrees < 0 ? "W" : "E");
        }
    }

    public struct Position
    {
        /// <summary>
        /// The position of "no fix": not a number in both coordinates.
        /// </summary>
        public static readonly Position Invalid = new Position(double.NaN, double.NaN);

        private readonly Latitude m_Latitude;
        private readonly Longitude m_Longitude;

        public Position(double latitude, double longitude)
        {
            m_Latitude = new Latitude(latitude);
            m_Longitude = new Longitude(longitude);
        }

        public Latitude Latitude { get { return m_Latitude; } }
        public Longitude Longitude { get { return m_Longitude; } }

        /// <summary>
        /// True for Invalid and for coordinates outside -90..90 / -180..180.
        /// </summary>
        public bool IsInvalid
        {
            get
            {
                double lat = m_Latitude.DecimalDegrees, lon = m_Longitude.DecimalDegrees;
                return double.IsNaN(lat) || double.IsNaN(lon) || Math.Abs(lat) > 90 || Math.Abs(lon) > 180;
            }
        }
    }
}
