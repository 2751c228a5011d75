/*
 * Tests the SenseSDK helper layer without the app, in a temp tree that holds the folders a and b
 * and the files x.xml, y.xml (3000 bytes), z.txt and b/inner.xml. A SenseForm subclass built like
 * a designer form must become one SenseListControl of panel items whose values and texts flow both
 * ways between the items and the original controls. The FileDialog is run modally in its open,
 * save and folder modes. ShowDialog blocks, so each dialog test works from the Shown event or from
 * 50 ms timers that tick inside the modal loop. Taps go straight to the list's protected mouse
 * handlers, menu entries are clicked by their text, and boxes over the dialog are answered by
 * clicking their buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SenseSDK.Util;
using SenseSDK.Util.Localization;
using StedySoft.SenseSDK;
using Xunit;

namespace PocketShopping.Tests
{
    /// <summary>
    /// SenseForm and FileDialog as PocketShopping's dialogs use them: a form's designer controls
    /// become one list kept in step with them; the file dialog opens, saves and picks folders in a
    /// temporary folder.
    /// </summary>
    public class SenseSDKUtilTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test builds and deletes its own
        /// tree.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ps-sense-" + Guid.NewGuid().ToString("N"));

        public SenseSDKUtilTests()
        {
            // The tree holds two folders, one file inside b, two .xml files at the top and z.txt,
            // which the *.xml filter has to hide. y.xml holds 3000 ASCII characters, so it is 3000
            // bytes.
            Directory.CreateDirectory(Path.Combine(folder, "b"));
            Directory.CreateDirectory(Path.Combine(folder, "a"));
            File.WriteAllText(Path.Combine(folder, "b", "inner.xml"), "<i/>");
            File.WriteAllText(Path.Combine(folder, "y.xml"), new string('y', 3000));
            File.WriteAllText(Path.Combine(folder, "x.xml"), "<x/>");
            File.WriteAllText(Path.Combine(folder, "z.txt"), "z");
        }

        public void Dispose()
        {
            // The recursive delete also removes folders a test creates, such as made.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Builds a form the way a designer would: each control passed through Add gets a Top 30 px
        /// below the previous one and a Name taken from that Top, and UpdateListControl then turns
        /// the controls into list items.
        /// </summary>
        private class TryForm : SenseForm
        {
            public Label divider, caption, twoTexts, more;
            public TextBox box;
            public CheckBox check;
            public RadioButton one, two;
            public ComboBox combo;
            public Button button;
            public object clicked;
            /// <summary>
            /// This is the running Top for the next control. Only Add moves it forward.
            /// </summary>
            private int y;

            public TryForm()
            {
                Text = "Header";
                ClientSize = new Size(240, 400);
                // The text in brackets becomes a divider item titled Divider.
                divider = Add(new Label { Text = "[Divider]" });
                // The caption gets the same Top as the textbox that follows (30, after the divider
                // took 0) and is added without Add, so it has no name and y does not advance. The
                // test expects the caption to become the textbox item's LabelText and not an item
                // of its own.
                caption = new Label { Text = "Caption:", Top = y, Width = 80 };
                Controls.Add(caption);
                box = Add(new TextBox { Text = "hello", Left = 90 });
                // The text before the bar becomes the primary text and the text after it the
                // secondary text; the trailing > of "More>" makes a more item.
                twoTexts = Add(new Label { Text = "Primary|Secondary" });
                more = Add(new Label { Text = "More>" });
                check = Add(new CheckBox { Text = "Check" });
                one = Add(new RadioButton { Text = "One", Checked = true });
                two = Add(new RadioButton { Text = "Two" });
                combo = Add(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
                combo.Items.AddRange(new object[] { "a", "b", "c" });
                combo.SelectedIndex = 0;
                button = Add(new Button { Text = "Go" });
                // Called once, after every control is in Controls, so the list is built from the
                // complete set.
                UpdateListControl();
            }

            private T Add<T>(T control) where T : Control
            {
                control.Top = y;
                // The names c0, c30, c60 and so on are unique because y grows by 30 with each
                // call.
                control.Name = "c" + y;
                y += 30;
                Controls.Add(control);
                return control;
            }

            protected override void OnItemClick(object sender)
            {
                // Records the control whose item was tapped; the test compares it with
                // Assert.Same.
                clicked = sender;
            }
        }

        private static SenseListControl ListOf(Form form)
        {
            // Single throws unless the form holds exactly one list control.
            return form.Controls.OfType<SenseListControl>().Single();
        }

        private static string[] Names(SenseListControl list)
        {
            return list.items.Select(i => i.Name).ToArray();
        }

        /// <summary>A finger down and up at x on the item, through the list's own mouse handling.</summary>
        private static void Tap(SenseListControl list, SenseListControl.ISenseListItem item, int x)
        {
            Rectangle r = item.ClientRectangle;
            // X is taken relative to the list, and Y is the item's vertical middle from its
            // ClientRectangle, which is in the list's coordinates.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, r.Y + r.Height / 2, 0);
            foreach (string name in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { e });
        }

        private static void TapName(SenseListControl list, string name)
        {
            // An x of 20 taps near the item's left edge.
            Tap(list, list.items.Single(i => i.Name == name), 20);
        }

        private static void Menu(Form form, string text)
        {
            // Top-level items are checked first, then one level of submenu items; the first item
            // whose text matches is clicked.
            foreach (MenuItem item in form.Menu.MenuItems)
            {
                if (item.Text == text)
                {
                    item.PerformClick();
                    return;
                }
                foreach (MenuItem sub in item.MenuItems)
                    if (sub.Text == text)
                    {
                        sub.PerformClick();
                        return;
                    }
            }
            // A missing entry fails the test here instead of being silently ignored.
            throw new ArgumentException("no menu item " + text);
        }

        /// <summary>Every 50 ms, acts on the modal box that shows over the dialog, if any (null if none).</summary>
        private static Timer OnBox(Form dialog, Action<Form> act)
        {
            // The timer is returned running and must be disposed by the caller after ShowDialog
            // returns. act runs on every tick, with null when no other visible modal form is open,
            // so act must handle null.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Leaves out the dialog itself and takes the first other visible modal form.
                act(Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != dialog && f.Visible && f.Modal));
            };
            timer.Start();
            return timer;
        }

        private static void Answer(Form box, string button)
        {
            // Searches the direct children and their own children, so a button inside one level of
            // panels is found; Single requires exactly one button with that text.
            box.Controls.OfType<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>()))
                .OfType<Button>().Single(b => b.Text == button).PerformClick();
        }

        [Fact]
        public void SenseFormMakesOneListInStepWithTheControls()
        {
            using (TryForm form = new TryForm())
            {
                form.Show();
                // One pass of the message loop lays the list out before the test starts tapping.
                Application.DoEvents();
                SenseListControl list = ListOf(form);
                Assert.Equal("Header", form.HeaderText);
                // The item order follows the order of the Add calls, and the caption is not an
                // item.
                Assert.Equal(new Control[] { form.divider, form.box, form.twoTexts, form.more, form.check, form.one, form.two, form.combo, form.button }
                    .Select(c => c.Name), form.Items.Select(i => i.Name));
                Assert.Equal("Divider", ((SensePanelDividerItem)form.Items[0]).Text);
                // FindItem takes either the control itself or its Name.
                SensePanelTextboxItem text = (SensePanelTextboxItem)form.FindItem(form.box);
                Assert.Equal("Caption:", text.LabelText);
                SensePanelItem twoTexts = (SensePanelItem)form.FindItem(form.twoTexts.Name);
                Assert.Equal("Primary", twoTexts.PrimaryText);
                Assert.Equal("Secondary", twoTexts.SecondaryText);
                Assert.Equal("More", ((SensePanelMoreItem)form.FindItem(form.more)).PrimaryText);
                // The original textbox is hidden; the list shows its own TextBox for editing.
                Assert.False(form.box.Visible);

                // Text typed into the list's TextBox reaches form.box, and text set on form.box
                // reaches the item, so edits flow both ways.
                list.Controls.OfType<TextBox>().Single().Text = "typed";
                Assert.Equal("typed", form.box.Text);
                form.box.Text = "set";
                Assert.Equal("set", text.Text);
                // A tap 20 px from the right edge toggles checkbox and radio items.
                Tap(list, form.FindItem(form.check), list.Width - 20);
                Assert.True(form.check.Checked);
                form.check.Checked = false;
                Assert.Equal(ItemStatus.Off, ((SensePanelCheckboxItem)form.FindItem(form.check)).Status);
                Tap(list, form.FindItem(form.two), list.Width - 20);
                Assert.True(form.two.Checked);
                // Checking two turns the item for one off, as in a radio group.
                Assert.Equal(ItemStatus.Off, ((SensePanelRadioItem)form.FindItem(form.one)).Status);
                list.Controls.OfType<ComboBox>().Single().SelectedIndex = 2;
                Assert.Equal(2, form.combo.SelectedIndex);
                form.combo.SelectedIndex = 1;
                Assert.Equal(1, ((SensePanelComboItem)form.FindItem(form.combo)).SelectedIndex);

                // A tap on a plain item, and on a button item, reaches OnItemClick with the
                // original control as the sender.
                Tap(list, twoTexts, 20);
                Assert.Same(form.twoTexts, form.clicked);
                Tap(list, form.FindItem(form.button), list.Width / 2);
                Assert.Same(form.button, form.clicked);
                form.HeaderText = "";
                // An empty header text hides the header control.
                Assert.False(form.Controls.OfType<SenseHeaderControl>().Single().Visible);
            }
        }

        [Fact]
        public void SenseFormShowsNewTextsOfButtonsAndRadioButtons()
        {
            using (TryForm form = new TryForm())
            {
                // The form is never shown: texts changed after UpdateListControl still reach the
                // button item and the radio item, and "Zwei|Two" is split as the designer texts
                // were.
                form.button.Text = "Stop";
                form.two.Text = "Zwei|Two";
                Assert.Equal("Stop", ((SensePanelButtonItem)form.FindItem(form.button)).Text);
                SensePanelRadioItem two = (SensePanelRadioItem)form.FindItem(form.two);
                Assert.Equal("Zwei", two.PrimaryText);
                Assert.Equal("Two", two.SecondaryText);
            }
        }

        [Fact]
        public void FileDialogOpensAFileFromAFilteredFolder()
        {
            using (SenseSDK.Util.FileDialog dialog = new SenseSDK.Util.FileDialog())
            {
                // In OpenFile mode with the *.xml filter, z.txt is left out of the listing while
                // both folders are kept.
                dialog.Mode = SenseSDK.Util.FileDialog.DialogMode.OpenFile;
                dialog.Filters.Add("*.xml");
                dialog.SelectedFolder = folder;
                List<string[]> seen = new List<string[]>();
                string size = null;
                // Shown fires inside ShowDialog. The taps and the menu click are synchronous, so
                // the snapshots are taken in order, and tapping a file ends the dialog.
                dialog.Shown += delegate
                {
                    SenseListControl list = ListOf(dialog);
                    seen.Add(Names(list));
                    // The size column for a 3000-byte file: 3000 / 1024 = 2.9296..., which "N02"
                    // rounds to two decimals, such as "2.93 KB". The expected value is built the
                    // same way, so the culture's decimal mark matches.
                    size = ((SensePanelItem)list.items.Single(i => i.Name == "y.xml")).SecondaryText;
                    // Tapping a folder enters it, and the Up menu returns to the parent.
                    TapName(list, "b");
                    seen.Add(Names(list));
                    Menu(dialog, SenseUtilStrings.Up);
                    seen.Add(Names(list));
                    // Tapping a file in OpenFile mode selects it and closes the dialog with OK.
                    TapName(list, "x.xml");
                };
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal(new[] { "a", "b", "x.xml", "y.xml" }, seen[0]);
                Assert.Equal((3000 / 1024.0).ToString("N02") + " KB", size);
                Assert.Equal(new[] { "inner.xml" }, seen[1]);
                Assert.Equal(seen[0], seen[2]);
                Assert.Equal(Path.Combine(folder, "x.xml"), dialog.SelectedFile);
            }
        }

        [Fact]
        public void FileDialogSavesUnderANewNameAndAsksBeforeOverwriting()
        {
            // The first pass saves under a fresh name with no question asked. The second uses x,
            // and x.xml already exists, so the dialog asks before overwriting.
            foreach (string name in new[] { "new", "x" })
            {
                using (SenseSDK.Util.FileDialog dialog = new SenseSDK.Util.FileDialog())
                {
                    dialog.Mode = SenseSDK.Util.FileDialog.DialogMode.SaveFile;
                    dialog.Filters.Add("*.xml");
                    dialog.DefaultExtension = "xml";
                    dialog.SelectedFolder = folder;
                    // Overwriting: "No" keeps the dialog open, the next OK is answered "Yes".
                    Queue<string> answers = new Queue<string>(name == "x" ? new[] { "No", "Yes" } : new string[0]);
                    // Each box over the dialog is answered with the next queued button. For the
                    // new name the queue is empty, and Assert.Empty afterwards shows both answers
                    // were used for x.
                    Timer answer = OnBox(dialog, box =>
                    {
                        if (box != null)
                            Answer(box, answers.Dequeue());
                    });
                    // OK in the menu is clicked every 50 ms once the dialog is shown. After "No"
                    // leaves the dialog open, a later tick clicks OK again and is answered "Yes".
                    Timer confirm = new Timer { Interval = 50 };
                    confirm.Tick += delegate { Menu(dialog, "OK"); };
                    dialog.Shown += delegate
                    {
                        // The name is typed into the list's file-name TextBox, without an
                        // extension.
                        ListOf(dialog).Controls.OfType<TextBox>().Single().Text = name;
                        confirm.Start();
                    };
                    Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                    // Both timers keep ticking until ShowDialog returns, so they are disposed only
                    // afterwards.
                    answer.Dispose();
                    confirm.Dispose();
                    Assert.Empty(answers);
                    // DefaultExtension appends .xml, so "new" is saved as new.xml and "x" as
                    // x.xml.
                    Assert.Equal(Path.Combine(folder, name + ".xml"), dialog.SelectedFile);
                }
            }
        }

        [Fact]
        public void FileDialogPicksAFolderMadeThroughTheInputBox()
        {
            using (SenseSDK.Util.FileDialog dialog = new SenseSDK.Util.FileDialog())
            {
                // Folder mode starting inside b; the listing later shows that only folders are
                // listed here, even with the *.xml filter set.
                dialog.Mode = SenseSDK.Util.FileDialog.DialogMode.Folder;
                dialog.Filters.Add("*.xml");
                dialog.SelectedFolder = Path.Combine(folder, "b");
                string[] shown = null;
                Timer timer = OnBox(dialog, box =>
                {
                    // Only the box titled with the new-folder text is answered; it gets the name
                    // made and is confirmed with OK.
                    if (box == null || box.Text != SenseUtilStrings.NewFolder)
                        return;
                    box.Controls.OfType<TextBox>().Single().Text = "made";
                    Answer(box, "OK");
                });
                dialog.Shown += delegate
                {
                    SenseListControl list = ListOf(dialog);
                    Menu(dialog, SenseUtilStrings.Up);
                    // The menu click opens the input box modally, and the timer answers it inside
                    // that loop, so when PerformClick returns the new folder is already listed.
                    Menu(dialog, SenseUtilStrings.NewFolder);
                    shown = Names(list);
                    // A tap near the right edge selects the folder, and OK then returns its full
                    // path as SelectedFile.
                    Tap(list, list.items.Single(i => i.Name == "made"), list.Width - 20);
                    Menu(dialog, "OK");
                };
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                timer.Dispose();
                Assert.Equal(new[] { "a", "b", "made" }, shown);
                Assert.Equal(Path.Combine(folder, "made"), dialog.SelectedFile);
            }
        }

        [Fact]
        public void FileDialogMenuShowsTheLocalizedTexts()
        {
            // These texts are static and other tests find menu items by them, so they are saved
            // here and restored in finally.
            string up = SenseUtilStrings.Up, newFolder = SenseUtilStrings.NewFolder;
            SenseUtilStrings.Up = "Hoch";
            SenseUtilStrings.NewFolder = "Neuer Ordner";
            try
            {
                using (SenseSDK.Util.FileDialog dialog = new SenseSDK.Util.FileDialog())
                {
                    dialog.Mode = SenseSDK.Util.FileDialog.DialogMode.Folder;
                    // In Folder mode the header shows the select-folder text.
                    Assert.Equal(SenseUtilStrings.SelectFolder, dialog.HeaderText);
                    // Collects the texts of the top-level menu items and one level of their
                    // submenus, without showing the dialog.
                    string[] texts = dialog.Menu.MenuItems.Cast<MenuItem>()
                        .SelectMany(m => new[] { m }.Concat(m.MenuItems.Cast<MenuItem>())).Select(m => m.Text).ToArray();
                    Assert.Contains("Hoch", texts);
                    Assert.Contains("Neuer Ordner", texts);
                }
            }
            finally
            {
                SenseUtilStrings.Up = up;
                SenseUtilStrings.NewFolder = newFolder;
            }
        }
    }
}
