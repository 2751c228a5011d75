/*
 * Opens the map page of a searched place and checks its toolbar, the details page, the Wikipedia
 * summary page and the way back. Each test gets an App started with the Heidelberg fix, taps a
 * category row and then a result row, so the pages go menu (0), results (1), map (2), details (3)
 * and summary (4). The helpers walk the control tree of the selected page, so every check reads
 * what is shown right now. Printed swaps Console.Out around an action to catch the lines the app
 * prints for a call, e-mail, SMS, contact or browser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fluid.Controls;
using Next2Me.Classes;
using Xunit;
using R = Next2Me.Properties.Resources;

namespace Next2Me.Tests
{
    /// <summary>
    /// The map page with its toolbar, the details and the summary pages.
    /// </summary>
    public class MapTests
    {
        /// <summary>
        /// Yields the control itself, then all of its descendants depth first. A control that is
        /// not a ControlContainer is a leaf and ends the walk there.
        /// </summary>
        static IEnumerable<FluidControl> All(FluidControl c)
        {
            yield return c;
            ControlContainer container = c as ControlContainer;
            if (container == null) yield break;
            foreach (FluidControl child in container.Controls)
                foreach (FluidControl d in All(child)) yield return d;
        }

        /// <summary>
        /// Single throws when the page has no button with that command, or more than one, so a
        /// missing or doubled button fails the test.
        /// </summary>
        static FluidButton Button(App app, string command)
        {
            return All(app.Pages.SelectedPage.Control).OfType<FluidButton>().Single(b => b.Command == command);
        }

        /// <summary>
        /// Buttons with no command are left out. The commands are sorted so the tests can compare
        /// against a fixed alphabetical array whatever the layout order is.
        /// </summary>
        static string[] Visible(App app)
        {
            return All(app.Pages.SelectedPage.Control).OfType<FluidButton>().Where(b => b.Command != null && b.Visible).Select(b => b.Command).OrderBy(s => s).ToArray();
        }

        /// <summary>
        /// The header must hold exactly one label, and its text is the name of the place.
        /// </summary>
        static string Header(App app)
        {
            return All(app.Pages.SelectedPage.Control).OfType<MapViewHeader>().Single().Controls.OfType<FluidLabel>().Single().Text;
        }

        /// <summary>
        /// Searches the category and taps the result of that name: the map page.
        /// </summary>
        static App OpenMap(string category, string name)
        {
            // Until the fix arrives the menu page is disabled, and WaitForFix polls that Enabled
            // flag.
            App app = new App(App.Heidelberg);
            Assert.True(app.WaitForFix());
            // The menu also holds rows that are not a MainMenuItem (the search row and the group
            // headers), so the type is checked first. The results page holds only
            // BusinessDetailItem rows, so the second match casts directly.
            app.TapRow(o => o is MainMenuItem && ((MainMenuItem)o).Tag == category);
            app.TapRow(o => ((BusinessDetailItem)o).Name == name);
            Assert.Equal(2, app.Pages.SelectedIndex);
            return app;
        }

        /// <summary>
        /// The old writer is put back in finally, so a failing action leaves no later output
        /// redirected into this StringWriter.
        /// </summary>
        static string Printed(Action action)
        {
            TextWriter old = Console.Out;
            StringWriter text = new StringWriter();
            Console.SetOut(text);
            try { action(); } finally { Console.SetOut(old); }
            return text.ToString();
        }

        [Fact]
        public void TapResult_MapShowsNameMarksAndToolbar()
        {
            using (App app = OpenMap("Restaurant", "Gasthaus Zum Neckar"))
            {
                Assert.Equal("Gasthaus Zum Neckar", Header(app));
                // No e-mail address: no e-mail button.
                Assert.Equal(new[] { "ADD_CONTACT", "PHONE_CALL", "SEND_SMS", "SHOW_INFO" }, Visible(app));
                // The inn lies north-east of the position: its mark right of and above the own one.
                FluidButton[] marks = All(app.Pages.SelectedPage.Control).OfType<FluidButton>().Where(b => b.Shape == ButtonShape.Ellipse).ToArray();
                // The ellipse buttons are the marks, with [0] taken as the own position and [1] as
                // the place. Screen Y grows downward, so a place to the north has the smaller Top.
                Assert.True(marks[1].Left > marks[0].Left && marks[1].Top < marks[0].Top);
            }
            // The toolbar depends on the fields of the place: the café gets no PHONE_CALL, and the
            // article shows only info and website.
            using (App app = OpenMap("Cafe", "Café am Markt"))
                Assert.Equal(new[] { "ADD_CONTACT", "SEND_SMS", "SHOW_INFO" }, Visible(app));
            using (App app = OpenMap("Wikipedia", "Heidelberg Castle"))
                Assert.Equal(new[] { "SHOW_INFO", "SHOW_WEBSITE" }, Visible(app));
        }

        [Fact]
        public void Toolbar_CallAddContactEMailSms_EachConfirmedAndSent()
        {
            using (App app = OpenMap("Restaurant", "Ristorante Da Marco"))
            {
                // Tapping call only asks the question. Nothing is printed until the answer.
                string printed = Printed(() => App.Tap(Button(app, "PHONE_CALL")));
                Assert.Equal("Do you want to call Ristorante Da Marco now?", App.Dialog.Message);
                Assert.Equal("", printed);
                // Answer(true) sends Enter to the dialog, and only then is the number dialled.
                Assert.Contains("Phone: dialling +49 6221 1234001", Printed(() => App.Answer(true)));

                // Adding a contact asks nothing: it prints at once, and the dialog that follows
                // only reports the result.
                Assert.Contains("Contacts: added \"Ristorante Da Marco\", Hauptstraße 12, Heidelberg", Printed(() => App.Tap(Button(app, "ADD_CONTACT"))));
                Assert.Equal(R.CONTACT_ADDED, App.Dialog.Message);
                App.Answer(true);

                App.Tap(Button(app, "SEND_EMAIL"));
                Assert.Equal("Do you want to email Ristorante Da Marco summary to info@damarco.example?", App.Dialog.Message);
                Assert.Contains("E-mail: sent to info@damarco.example, subject \"Ristorante Da Marco\"", Printed(() => App.Answer(true)));

                // An SMS is sent at once on the tap, and the dialog then shows the resource text
                // followed by the number.
                Assert.Contains("SMS: sent to +49 6221 1234001", Printed(() => App.Tap(Button(app, "SEND_SMS"))));
                Assert.Equal(R.SMS_SENT + " +49 6221 1234001", App.Dialog.Message);
                App.Answer(true);

                // No on the question sends nothing.
                App.Tap(Button(app, "PHONE_CALL"));
                // Answer(false) sends Escape, so the call is not made and nothing is printed.
                Assert.Equal("", Printed(() => App.Answer(false)));
            }
        }

        [Fact]
        public void Info_DetailsShowEveryFieldOfTheBusiness()
        {
            using (App app = OpenMap("Pharmacy", "Bismarck-Apotheke"))
            {
                App.Tap(Button(app, "SHOW_INFO"));
                Assert.Equal(3, app.Pages.SelectedIndex);
                string[] texts = All(app.Pages.SelectedPage.Control).OfType<FluidLabel>().Where(l => l.Visible).Select(l => l.Text).ToArray();
                // The coordinates show five decimals with a hemisphere letter, and the distance
                // uses the default meters unit.
                foreach (string s in new[] { R.DETAIL_FIELD_STREET, "Bismarckplatz 3", R.DETAIL_FIELD_CITY, "Heidelberg", "Baden-Württemberg",
                    "Germany", R.DETAIL_FIELD_PHONENUMBER, "+49 6221 1234005", "49.40925°N", "8.69300°E", R.DETAIL_FIELD_DISTANCE, "53 m" })
                    Assert.Contains(s, texts);
                // This place is not an article, so the details page shows no summary button.
                Assert.DoesNotContain(All(app.Pages.SelectedPage.Control).OfType<FluidButton>(), b => b.Visible && b.Text == R.BUTTON_SHOW_SUMMARY);
            }
        }

        [Fact]
        public void Article_WebsiteOpensItsUrl_SummaryListsItsTextInBlocks_BackReturnsPageByPage()
        {
            using (App app = OpenMap("Wikipedia", "Heidelberg Castle"))
            {
                // Equal rather than Contains: the tap must print exactly this one line and nothing
                // else.
                Assert.Equal("Browser: opened https://en.wikipedia.org/wiki/Heidelberg_Castle" + Environment.NewLine,
                    Printed(() => App.Tap(Button(app, "SHOW_WEBSITE"))));

                App.Tap(Button(app, "SHOW_INFO"));
                App.Tap(All(app.Pages.SelectedPage.Control).OfType<FluidButton>().Single(b => b.Text == R.BUTTON_SHOW_SUMMARY));
                Assert.Equal(4, app.Pages.SelectedIndex);
                Assert.Equal("Heidelberg Castle", Header(app));
                // The article is read back from the results page, whose selected item is still the
                // row that was tapped.
                WikipediaDetailItem castle = (WikipediaDetailItem)((Next2Me.ListBoxes.BusinessListBox)app.Pages.Pages[1].Control).SelectedItem;
                List<string> blocks = ((Next2Me.ListBoxes.WikipediaSummaryListBox)All(app.Pages.SelectedPage.Control).OfType<Next2Me.ListBoxes.WikipediaSummaryListBox>().Single())
                    .Items.Cast<WikipediaSummaryItem>().Select(b => b.InfoValue).ToList();
                Assert.True(blocks.Count > 1);
                // The summary is split into more than one block, and joining the blocks with
                // single spaces gives back the whole text, so no words are lost at the splits.
                Assert.Equal(castle.Summary, string.Join(" ", blocks));

                // Back goes one page at a time, 4 to 3, 2, 1 and 0. The Pump waits for each change
                // to land before it is checked.
                for (int page = 3; page >= 0; page--)
                {
                    App.Tap(app.Pages.BackButton);
                    App.Pump(() => app.Pages.SelectedIndex == page);
                    Assert.Equal(page, app.Pages.SelectedIndex);
                }
            }
        }
    }
}
