/*
 * Uses the main form's Windows Forms menu after starting with the Heidelberg fix: it switches the
 * distance unit between meters and miles and checks that the result rows and the map page follow,
 * then checks that Exit tears the app down. Item looks up a top-level menu item by its resource
 * text.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Fluid.Controls;
using Next2Me.Classes;
using Xunit;
using R = Next2Me.Properties.Resources;

namespace Next2Me.Tests
{
    /// <summary>
    /// The main form's menu: the distance unit and exit.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Only the top-level items are searched, and Single fails if the text is missing or
        /// appears twice.
        /// </summary>
        static MenuItem Item(App app, string text)
        {
            return app.Form.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == text);
        }

        [Fact]
        public void DistanceUnit_MilesAndBackToMeters_ResultRowsFollow()
        {
            using (App app = new App(App.Heidelberg))
            {
                Assert.True(app.WaitForFix());
                app.TapRow(o => o is MainMenuItem && ((MainMenuItem)o).Title == R.POI_C_RESTAURANT_NAME);
                FluidListBox list = app.PageList;
                // Meters is the unit checked at start.
                Assert.True(Item(app, R.MENU_METERS).Checked);

                Item(app, R.MENU_MILES).PerformClick();
                // The nearest restaurant, 155 m away, shows as 0.1 mi: 155 / 1609.344 ≈ 0.096,
                // rounded to one decimal.
                Assert.Contains("0.1 mi", list.GetTemplate(0).Controls.OfType<FluidLabel>().Select(l => l.Text));
                Assert.True(Item(app, R.MENU_MILES).Checked);
                Assert.False(Item(app, R.MENU_METERS).Checked);

                Item(app, R.MENU_METERS).PerformClick();
                // Switching back shows the exact meter value again, and the miles item is no
                // longer checked.
                Assert.Contains("155 m", list.GetTemplate(0).Controls.OfType<FluidLabel>().Select(l => l.Text));
                Assert.False(Item(app, R.MENU_MILES).Checked);

                // The map page's distance follows at once, without opening the place again.
                app.TapRow(o => o is BusinessDetailItem);
                // The map shows its distance as one label holding the distance caption, a space
                // and the value, inside one of its panels.
                Func<string, bool> mapShows = text => ((ControlContainer)app.Pages.SelectedPage.Control).Controls.OfType<FluidPanel>()
                    .Any(p => p.Controls.OfType<FluidLabel>().Any(l => l.Text == R.DETAIL_FIELD_DISTANCE + " " + text));
                // Pump is used because the map label may change only after more window messages
                // have run.
                Assert.True(App.Pump(() => mapShows("155 m")));
                Item(app, R.MENU_MILES).PerformClick();
                Assert.True(App.Pump(() => mapShows("0.1 mi")));
                Item(app, R.MENU_METERS).PerformClick();
                Assert.True(App.Pump(() => mapShows("155 m")));
            }
        }

        [Fact]
        public void Exit_ClosesTheFormAndDisposesPagesAndThePositionDetector()
        {
            // No using: the form is gone after the exit, so App.Dispose has nothing left to close.
            App app = new App(App.Heidelberg);
            Pages pages = app.Pages;
            // The instance is kept from before the exit so it can be compared with the one handed
            // out afterwards.
            PositionDetection detection = PositionDetection.Instance;

            Item(app, R.MENU_EXIT).PerformClick();
            App.Pump(() => app.Form.IsDisposed);
            Assert.True(app.Form.IsDisposed);
            Assert.True(pages.IsDisposed);
            PositionDetection next = PositionDetection.Instance;
            // After the exit Instance hands out a new object. The test disposes that one itself,
            // because no App.Dispose runs here.
            Assert.NotSame(detection, next);
            next.Dispose();
        }
    }
}
