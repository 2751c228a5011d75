// Replaces the gone remote services of Next2Me: the local business search and the search for
// geo-tagged encyclopedia articles near a position. It does the servers' work on the small data
// file nearby.txt shipped beside it (a few businesses and articles in and around Heidelberg):
// every answer is computed from the request, matches within the radius, nearest first.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace NearbySearch
{
    public class Business
    {
        public string Name, Street, City, Region, Country, PhoneNumber, EMail;
        public double Latitude, Longitude;
        /// <summary>Distance from the searched position in meters.</summary>
        public double Distance;
        internal string[] Keywords;
    }

    public class Article
    {
        public string Title, Url, Summary;
        public double Latitude, Longitude;
        /// <summary>Distance from the searched position in meters.</summary>
        public double Distance;
    }

    public class NearbySearchService
    {
        private readonly string m_DataFile;

        /// <summary>
        /// Uses nearby.txt in the program's folder.
        /// </summary>
        public NearbySearchService() : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "nearby.txt"))
        {
        }

        public NearbySearchService(string dataFile)
        {
            m_DataFile = dataFile;
        }

        /// <summary>
        /// Businesses within radiusMeters whose name or one of whose keywords contains the search
        /// text (case ignored), nearest first. Throws IOException when the data can't be read.
        /// </summary>
        public List<Business> FindBusinesses(double latitude, double longitude, string searchText, double radiusMeters)
        {
            List<Business> result = new List<Business>();
            string what = (searchText ?? "").Trim();
            foreach (string[] f in ReadRecords("B", 11))
            {
                Business b = new Business();
                b.Name = f[1]; b.Street = f[2]; b.City = f[3]; b.Region = f[4]; b.Country = f[5];
                b.PhoneNumber = f[6]; b.EMail = f[7];
                b.Latitude = ParseDouble(f[8]); b.Longitude = ParseDouble(f[9]);
                b.Keywords = f[10].Split(',');
                if (what.Length == 0 || !Matches(b, what)) continue;
                b.Distance = DistanceMeters(latitude, longitude, b.Latitude, b.Longitude);
                if (b.Distance <= radiusMeters) result.Add(b);
            }
            result.Sort((x, y) => x.Distance.CompareTo(y.Distance));
            return result;
        }

        /// <summary>
        /// Articles whose place lies within radiusMeters, nearest first.
        /// </summary>
        public List<Article> FindArticles(double latitude, double longitude, double radiusMeters)
        {
            List<Article> result = new List<Article>();
            foreach (string[] f in ReadRecords("W", 6))
            {
                Article a = new Article();
                a.Title = f[1];
                a.Latitude = ParseDouble(f[2]); a.Longitude = ParseDouble(f[3]);
                a.Url = f[4]; a.Summary = f[5];
                a.Distance = DistanceMeters(latitude, longitude, a.Latitude, a.Longitude);
                if (a.Distance <= radiusMeters) result.Add(a);
            }
            result.Sort((x, y) => x.Distance.CompareTo(y.Distance));
            return result;
        }

        private static bool Matches(Business b, string what)
        {
            if (b.Name.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0) return true;
            foreach (string k in b.Keywords)
            {
                if (k.Trim().IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0) return true;
            }
            return false;
        }

        private IEnumerable<string[]> ReadRecords(string kind, int fieldCount)
        {
            foreach (string line in File.ReadAllLines(m_DataFile))
            {
                string[] f = line.Split('\t');
                if (f.Length >= fieldCount && f[0] == kind) yield return f;
            }
        }

        private static double ParseDouble(string s)
        {
            return double.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Great-circle distance (haversine) on a sphere of the earth's mean radius.
        /// </summary>
        public static double DistanceMeters(double lat1, double lon1, double lat2, double lon2)
        {
            const double R = 6371000.0;
            double dLat = (lat2 - lat1) * Math.PI / 180, dLon = (lon2 - lon1) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * R * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }
    }
}
