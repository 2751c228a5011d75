using System.Globalization;
using GeoFramework;

namespace Next2Me.Classes {
    /// <summary>
    /// One business found near the searched position.
    /// </summary>
    public class BusinessDetailItem : NotifyItemBase {
        /// <summary>
        /// Distance unit chosen in the menu; false shows meters and kilometers.
        /// </summary>
        public static bool UseMiles;

        public string Name { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string Country { get; set; }
        public string PhoneNumber { get; set; }
        public string EMail { get; set; }
        public Position Position { get; set; }
        /// <summary>
        /// Distance from the searched position in meters.
        /// </summary>
        public double Distance { get; set; }

        public string GetFormattedDistance() {
            if (UseMiles)
                return (Distance / 1609.344).ToString("0.0", CultureInfo.InvariantCulture) + " mi";
            if (Distance < 1000)
                return ((int)System.Math.Round(Distance)).ToString(CultureInfo.InvariantCulture) + " m";
            return (Distance / 1000).ToString("0.0", CultureInfo.InvariantCulture) + " km";
        }
    }

    /// <summary>
    /// Encyclopedia article tied to a place near the searched position.
    /// </summary>
    public class WikipediaDetailItem : BusinessDetailItem {
        public string Summary { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// One block of an article summary on the summary page.
    /// </summary>
    public class WikipediaSummaryItem : NotifyItemBase {
        public WikipediaSummaryItem(string infoValue) {
            InfoValue = infoValue;
        }

        public string InfoValue { get; private set; }
    }
}
