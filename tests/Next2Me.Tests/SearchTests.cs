/*
 * Checks start-up and searching. The menu waits for a fix read from the GpsFix setting, the
 * indicator tells its source, and categories or typed words list the nearby places nearest first.
 * Wikipedia rows carry a summary, and a missing position or missing data gives an error dialog.
 * Most tests go through App and the shown list. Two call ListBuilder.GetLocalBusinessList directly
 * with a Position, and the last one hides the nearby.txt data file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Fluid.Controls;
using GeoFramework;
using Next2Me.Classes;
using Xunit;
using R = Next2Me.Properties.Resources;

namespace Next2Me.Tests
{
    /// <summary>
    /// Start, position, category menu and nearby search.
    /// </summary>
    public class SearchTests
    {
        /// <summary>
        /// Valid only while the results page is shown: the cast throws for any other list.
        /// </summary>
        static List<BusinessDetailItem> Results(App app)
        {
            return ((Next2Me.ListBoxes.BusinessListBox)app.PageList).Items.Cast<BusinessDetailItem>().ToList();
        }

        static void TapCategory(App app, string title)
        {
            app.TapRow(o => o is MainMenuItem && ((MainMenuItem)o).Title == title);
        }

        /// <summary>
        /// The setting reads latitude;longitude;source. Both cases share the coordinates and differ
        /// only in the source that the indicator reports.
        /// </summary>
        [Theory]
        [InlineData("49.40940;8.69370;GPS", "POSITION_GPS")]
        [InlineData("49.40940;8.69370;GSM", "POSITION_GSM")]
        public void Start_MenuWaitsForTheFix_IndicatorTellsItsSource(string fix, string message)
        {
            using (App app = new App(fix))
            {
                // Right after start the menu page is still disabled, until the fix comes in.
                Assert.False(app.Pages.Pages[0].Control.Enabled);
                Assert.True(app.WaitForFix());

                // Buttons[0] of the menu page is the position indicator, and tapping it shows the
                // source in a dialog.
                App.Tap(app.Pages.SelectedPage.Buttons[0]);
                // InlineData carries a plain string, and the test maps it to the resource text
                // here.
                string expected = message == "POSITION_GPS" ? R.MESSAGE_POSITION_GPS : R.MESSAGE_POSITION_GSM;
                Assert.Equal(expected, App.Dialog.Message);
            }
        }

        [Fact]
        public void Category_ListsTheNearbyMatchesNearestFirst_NoMatchGivesAnEmptyList()
        {
            using (App app = new App(App.Heidelberg))
            {
                Assert.True(app.WaitForFix());
                // The menu: the search row, then the seven groups with their categories.
                NotifyList menu = ((Next2Me.ListBoxes.CommonListBox)app.PageList).Items;
                // Row 0 is the search row, and the menu has seven group headers.
                Assert.IsType<SearchItem>(menu[0]);
                Assert.Equal(7, menu.OfType<GroupHeader>().Count());

                TapCategory(app, R.POI_C_RESTAURANT_NAME);
                Assert.Equal(1, app.Pages.SelectedIndex);
                Assert.Equal(R.POI_C_RESTAURANT_NAME, app.Pages.SelectedPage.Title);
                // Nearest first: Ristorante Da Marco at 155 m leads.
                Assert.Equal(new[] { "Ristorante Da Marco", "Pizzeria Napoli", "Gasthaus Zum Neckar" }, Results(app).Select(b => b.Name));
                Assert.Equal("Hauptstraße 12", Results(app)[0].Street);
                Assert.Equal("155 m", Results(app)[0].GetFormattedDistance());

                // GoBack returns to the menu, so the next category row can be tapped.
                app.Pages.GoBack();
                TapCategory(app, R.POI_H_PHARMACY_NAME);
                Assert.Equal(R.POI_H_PHARMACY_NAME, app.Pages.SelectedPage.Title);
                Assert.Equal(new[] { "Bismarck-Apotheke", "Neckar-Apotheke" }, Results(app).Select(b => b.Name));

                app.Pages.GoBack();
                TapCategory(app, R.POI_I_MOSQUE_NAME);
                Assert.Equal(R.POI_I_MOSQUE_NAME, app.Pages.SelectedPage.Title);
                // With no mosque nearby the page still opens, and it shows an empty list.
                Assert.Empty(Results(app));
            }
        }

        [Fact]
        public void SearchNearby_SearchesForTheTypedWord()
        {
            using (App app = new App(App.Heidelberg))
            {
                Assert.True(app.WaitForFix());
                // Tapping the search row focuses it, so Type and the Enter key reach it through
                // the focus chain. The page title is then the typed word.
                app.TapRow(o => o is SearchItem);
                App.Type("Pizza");
                App.Key(Keys.Enter);

                Assert.Equal(1, app.Pages.SelectedIndex);
                Assert.Equal("Pizza", app.Pages.SelectedPage.Title);
                Assert.Equal(new[] { "Ristorante Da Marco", "Pizzeria Napoli" }, Results(app).Select(b => b.Name));
            }
        }

        [Fact]
        public void WikipediaEntry_ListsNearbyArticlesWithASummary()
        {
            using (App app = new App(App.Heidelberg))
            {
                Assert.True(app.WaitForFix());
                TapCategory(app, R.POI_A_WIKIPEDIA_NAME);
                List<BusinessDetailItem> items = Results(app);
                // Mannheim Water Tower lies outside the search radius from here, while the
                // Mannheim search below does find it.
                Assert.Equal("Bismarckplatz", items[0].Name);
                Assert.All(items, i => Assert.False(string.IsNullOrEmpty(Assert.IsType<WikipediaDetailItem>(i).Summary)));
                Assert.DoesNotContain(items, i => i.Name == "Mannheim Water Tower");
            }
        }

        [Fact]
        public void NoPositionInTheSetting_SearchIsRefused()
        {
            using (App app = new App(""))
            {
                Assert.False(app.WaitForFix());
                // There is no fix, so the search is refused with a dialog and the menu page stays
                // selected.
                app.Pages.PerformSearch(R.POI_C_RESTAURANT_NAME, R.POI_C_RESTAURANT_SEARCHSTRING);
                Assert.Equal(R.ERROR_INVALID_POSITION, App.Dialog.Message);
                Assert.Equal(0, app.Pages.SelectedIndex);
            }
        }

        [Fact]
        public void LocalBusinessList_WithinTheRadiusNearestFirst_WikipediaSwitch()
        {
            Position mannheim = new Position(49.4840, 8.4760);
            // From Mannheim only one restaurant lies within the radius, and the plain search
            // string gives no article rows.
            NotifyList restaurants = ListBuilder.GetLocalBusinessList(mannheim, "Restaurant");
            Assert.Equal(new[] { "Restaurant Wasserturm" }, restaurants.Cast<BusinessDetailItem>().Select(b => b.Name));
            Assert.IsNotType<WikipediaDetailItem>(restaurants[0]);

            Position heidelberg = new Position(49.4094, 8.6937);
            // A search for "a" matches many places. They must come back sorted by Distance, each
            // within 0 to SEARCH_RADIUS inclusive.
            List<BusinessDetailItem> all = ListBuilder.GetLocalBusinessList(heidelberg, "a").Cast<BusinessDetailItem>().ToList();
            Assert.True(all.Count > 10);
            Assert.Equal(all.OrderBy(b => b.Distance).Select(b => b.Name), all.Select(b => b.Name));
            Assert.All(all, b => Assert.InRange(b.Distance, 0, ListBuilder.SEARCH_RADIUS));

            // The Wikipedia search string switches the rows to WikipediaDetailItem.
            NotifyList articles = ListBuilder.GetLocalBusinessList(mannheim, R.POI_A_WIKIPEDIA_SEARCHSTRING);
            Assert.Equal("Mannheim Water Tower", Assert.IsType<WikipediaDetailItem>(Assert.Single(articles)).Name);
        }

        [Fact]
        public void SearchServiceFails_ErrorShownAndNoList()
        {
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "nearby.txt");
            using (App app = new App(App.Heidelberg))
            {
                // The file is moved away inside the using, so App.Dispose can answer the error
                // dialog. The finally puts the file back even when an assert fails, so later tests
                // find it.
                File.Move(data, data + ".away");
                try
                {
                    // When the data fails, the method returns null rather than an empty list, and
                    // it shows the error dialog.
                    Assert.Null(ListBuilder.GetLocalBusinessList(new Position(49.4094, 8.6937), "Restaurant"));
                    Assert.Equal(R.ERROR_RECEIVE_BUSINESSLIST, App.Dialog.Message);
                }
                finally
                {
                    File.Move(data + ".away", data);
                }
            }
        }
    }
}
