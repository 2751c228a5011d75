using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using Fluid.Controls;
using GeoFramework;
using NearbySearch;

namespace Next2Me.Classes {
    /// <summary>
    /// Builds the lists the pages show: the main menu from the POI resources, the results of the
    /// nearby search and the blocks of an article summary.
    /// </summary>
    static class ListBuilder {
        /// <summary>
        /// Radius of the nearby search in meters.
        /// </summary>
        public const double SEARCH_RADIUS = 5000;

        /// <summary>
        /// Longest block of a summary row; longer summaries are split between sentences.
        /// </summary>
        private const int SUMMARY_BLOCK_LENGTH = 300;

        /// <summary>
        /// The search row first, then per group (POI_A_ ... POI_S_) its header and its categories,
        /// each read from the POI_&lt;group&gt;_&lt;name&gt;_NAME, _ICON and _SEARCHSTRING resources.
        /// </summary>
        public static NotifyList GetMainMenuList() {
            SortedDictionary<string, List<string>> groups = new SortedDictionary<string, List<string>>();
            foreach (DictionaryEntry entry in Properties.Resources.ResourceManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true)) {
                string key = (string)entry.Key;
                if (!key.StartsWith("POI_") || !key.EndsWith("_NAME")) continue;
                string group = key.Substring(0, 6);
                if (!groups.ContainsKey(group)) groups[group] = new List<string>();
                groups[group].Add(key.Substring(0, key.Length - "_NAME".Length));
            }

            NotifyList list = new NotifyList();
            list.Add(new SearchItem());
            foreach (KeyValuePair<string, List<string>> group in groups) {
                list.Add(new GroupHeader(Properties.Resources.ResourceManager.GetString(group.Key)));
                group.Value.Sort(StringComparer.Ordinal);
                foreach (string poi in group.Value) {
                    list.Add(new MainMenuItem(
                        Properties.Resources.ResourceManager.GetString(poi + "_NAME"),
                        Properties.Resources.ResourceManager.GetString(poi + "_SEARCHSTRING"),
                        Properties.Resources.ResourceManager.GetObject(poi + "_ICON") as Image));
                }
            }
            return list;
        }

        /// <summary>
        /// Asks the nearby search at the position: articles for the Wikipedia search string,
        /// businesses otherwise, nearest first. Shows ERROR_RECEIVE_BUSINESSLIST and returns null
        /// when the search fails.
        /// </summary>
        public static NotifyList GetLocalBusinessList(Position position, string searchString) {
            NotifyList list = new NotifyList();
            try {
                NearbySearchService service = new NearbySearchService();
                double lat = position.Latitude.DecimalDegrees, lon = position.Longitude.DecimalDegrees;
                if (searchString == Properties.Resources.POI_A_WIKIPEDIA_SEARCHSTRING) {
                    foreach (Article a in service.FindArticles(lat, lon, SEARCH_RADIUS)) {
                        WikipediaDetailItem item = new WikipediaDetailItem();
                        item.Name = a.Title;
                        item.Summary = a.Summary ?? "";
                        item.Url = a.Url;
                        item.Position = new Position(a.Latitude, a.Longitude);
                        item.Distance = a.Distance;
                        list.Add(item);
                    }
                }
                else {
                    foreach (Business b in service.FindBusinesses(lat, lon, searchString, SEARCH_RADIUS)) {
                        BusinessDetailItem item = new BusinessDetailItem();
                        item.Name = b.Name;
                        item.Street = b.Street;
                        item.City = b.City;
                        item.Region = b.Region;
                        item.Country = b.Country;
                        item.PhoneNumber = b.PhoneNumber;
                        item.EMail = b.EMail;
                        item.Position = new Position(b.Latitude, b.Longitude);
                        item.Distance = b.Distance;
                        list.Add(item);
                    }
                }
            }
            catch (Exception) {
                MessageDialog.Show(Properties.Resources.ERROR_RECEIVE_BUSINESSLIST, Properties.Resources.ERROR_CLOSE, null);
                return null;
            }
            return list;
        }

        /// <summary>
        /// The article summary in blocks of whole sentences, each at most SUMMARY_BLOCK_LENGTH
        /// characters unless one sentence is longer.
        /// </summary>
        public static NotifyList GetSummary(WikipediaDetailItem item) {
            NotifyList list = new NotifyList();
            StringBuilder block = new StringBuilder();
            foreach (string sentence in (item.Summary ?? "").Split(new string[] { ". " }, StringSplitOptions.RemoveEmptyEntries)) {
                string text = sentence.EndsWith(".") ? sentence : sentence + ".";
                if (block.Length > 0 && block.Length + 1 + text.Length > SUMMARY_BLOCK_LENGTH) {
                    list.Add(new WikipediaSummaryItem(block.ToString()));
                    block.Length = 0;
                }
                if (block.Length > 0) block.Append(' ');
                block.Append(text);
            }
            if (block.Length > 0) list.Add(new WikipediaSummaryItem(block.ToString()));
            return list;
        }
    }
}
