/*
 * Runs the safe's jobs as a user would. Start opens the model with a password, shows the main form
 * and finds its single Pages control on the host. Taps and keys go into the host's protected
 * Control handlers by reflection, so they travel the host's own hit-testing and focus path. Pump
 * runs the message loop for a set time after each action. The pages are categories (0), the
 * entries of one category (1) and the fields of one entry (2). file, Category and NewEntry come
 * from the SafeFolder base, and Frame drives the password dialog on its own, without Start.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Fluid.Controls;
using PasswordSafe.Classes;
using PasswordSafe.Encryption;
using PasswordSafe.Frames;
using PasswordSafe.ListBoxes;
using PasswordSafe.Xml;
using Xunit;

namespace PasswordSafe.Tests
{
   /// <summary>
   /// The jobs as a user does them: taps and keys on the main form's host.
   /// </summary>
   public class JobTests : SafeFolder
   {
      /// <summary>
      /// These fields are set by Start and stay null in tests that never call it.
      /// </summary>
      MainForm form;
      FluidHost host;
      Pages pages;

      /// <summary>
      /// The password must open the safe before the form is built. The host is read from
      /// FluidHost.Current after Show, and exactly one Pages must sit on it.
      /// </summary>
      void Start(string password)
      {
         Assert.True(Model.Open(password));
         form = new MainForm();
         form.Show();
         host = FluidHost.Current;
         pages = host.FluidControls.OfType<Pages>().Single();
         Pump(50);
      }

      /// <summary>
      /// The form is disposed only if Start ran, and always before the base's Dispose.
      /// </summary>
      public override void Dispose()
      {
         if (form != null) form.Dispose();
         base.Dispose();
      }

      /// <summary>
      /// The do-while runs the loop at least once even for 0 ms, and it keeps looping without
      /// sleeping until the time is up.
      /// </summary>
      static void Pump(int ms)
      {
         Stopwatch sw = Stopwatch.StartNew();
         do Application.DoEvents(); while (sw.ElapsedMilliseconds < ms);
      }

      /// <summary>
      /// The method is looked up on typeof(Control) because the handlers are protected. Invoking it
      /// calls the host's override through virtual dispatch.
      /// </summary>
      void Call(string name, EventArgs e)
      {
         typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, new object[] { e });
      }

      /// <summary>
      /// The coordinates are in host space. A down and an up at the same point, with no move
      /// between them, make a tap.
      /// </summary>
      void Tap(int x, int y)
      {
         Call("OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
         Call("OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
         Pump(20);
      }

      void Tap(FluidControl c)
      {
         // Taps the middle of the control, from its host position and its size.
         Tap(c.HostBounds.X + c.Width / 2, c.HostBounds.Y + c.Height / 2);
      }

      /// <summary>Taps a row of a list; dy is the height in the row, the middle by default.</summary>
      void TapRow(FluidListBox list, int row, int dy = -1)
      {
         // The Y value is the list top, plus row times ItemHeight, plus the offset, which assumes
         // the list is scrolled to the top. For example, with ItemHeight 40, row 2 and the default
         // dy, this gives Y + 80 + 20.
         Tap(list.HostBounds.X + list.Width / 2, list.HostBounds.Y + row * list.ItemHeight + (dy < 0 ? list.ItemHeight / 2 : dy));
      }

      void Type(string text)
      {
         // Each char goes to the host's OnKeyPress and so to the focused control. "\b" arrives as
         // a backspace.
         foreach (char c in text) Call("OnKeyPress", new KeyPressEventArgs(c));
         Pump(20);
      }

      T Page<T>(int index) where T : FluidListBox
      {
         // The cast throws if that page holds another kind of list.
         return (T) pages.Pages[index].Control;
      }

      /// <summary>
      /// The dialog is shown without being modal, so PerformClick runs the OK handler at once. The
      /// last label holds the error text, and success means DialogResult.OK.
      /// </summary>
      static bool Frame(string password, out string error)
      {
         using (PasswordFrame frame = new PasswordFrame())
         {
            frame.Show();
            frame.Controls.OfType<TextBox>().Single().Text = password;
            frame.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            error = frame.Controls.OfType<Label>().Last().Text;
            return frame.DialogResult == DialogResult.OK;
         }
      }

      [Fact]
      public void FirstStartSetsTheMasterPassword_LaterAWrongOneIsToldAndAskedAgain()
      {
         string error;
         // An empty password is refused and creates no file. The first non-empty one creates the
         // file with the default categories.
         Assert.False(Frame("", out error));
         Assert.False(File.Exists(file));
         Assert.True(Frame("secret", out error));
         Assert.True(File.Exists(file));
         Assert.Equal(Model.DefaultCategories.Select(i => i.Category.Title), Model.ListBoxCategories.Cast<PasswordCategory>().Select(c => c.Title));

         // A wrong password is told in the label, and the right one still opens afterwards.
         Assert.False(Frame("wrong", out error));
         Assert.Contains("Wrong password", error);
         Assert.True(Frame("secret", out error));
      }

      [Fact]
      public void AddCategoryFromTemplates_OpenIt()
      {
         Start("secret");
         CategoriesListBox categories = Page<CategoriesListBox>(0);
         // Buttons[0] of the categories page opens the templates panel on the host.
         Tap(pages.Pages[0].Buttons[0]);
         CategoryListBox templates = CategoriesPanel.Instance.Controls.OfType<CategoryListBox>().Single();
         Assert.Contains(CategoriesPanel.Instance, host.FluidControls);
         // The templates already in the safe come up used (✓); a tap on one adds no second one.
         Assert.True(templates.Categories.All(i => i.IsUsed));
         // A template that is already used keeps the panel open and adds nothing.
         TapRow(templates, 0);
         Assert.Contains(CategoriesPanel.Instance, host.FluidControls);
         Assert.Equal(new[] { "Web Sites", "E-Mail", "Bank Cards" }, categories.Categories.Cast<PasswordCategory>().Select(c => c.Title));
         Tap(CategoriesPanel.Instance.Controls.OfType<FluidButton>().Single(b => b.Text == "Cancel"));

         // A deleted one can be added again.
         Model.DeleteCategory(Category("Bank Cards"));
         // Reopening the panel shows Bank Cards unused again. Tapping it adds the category and
         // closes the panel.
         Tap(pages.Pages[0].Buttons[0]);
         Assert.False(templates.Categories[2].IsUsed);
         TapRow(templates, 2);
         Assert.DoesNotContain(CategoriesPanel.Instance, host.FluidControls);
         Assert.Equal(3, categories.Categories.Count);

         // Row 2 is now Bank Cards, which opens page 1 with no entries.
         TapRow(categories, 2);
         Assert.Equal(1, pages.SelectedIndex);
         Assert.Equal("Bank Cards", pages.Pages[1].Title);
         Assert.Empty(Page<PasswordsListBox>(1).Passwords);
      }

      [Fact]
      public void RightKeyWithNoCategorySelected_StaysOnCategories_ThenOpensTheSelectedOne()
      {
         Start("secret");
         // With no category selected, Right does nothing. Down selects the first one, and then
         // Right opens it.
         Call("OnKeyDown", new KeyEventArgs(Keys.Right));
         Assert.Equal(0, pages.SelectedIndex);
         Call("OnKeyDown", new KeyEventArgs(Keys.Down));
         Call("OnKeyDown", new KeyEventArgs(Keys.Right));
         Assert.Equal(1, pages.SelectedIndex);
         Assert.Equal("Web Sites", pages.Pages[1].Title);
      }

      [Fact]
      public void NewEntry_ShowsInTheList_OpenedAgainHasItsValues()
      {
         Start("secret");
         TapRow(Page<CategoriesListBox>(0), 0);
         // "+" then Back with nothing typed keeps no entry.
         Tap(pages.Pages[1].Buttons[0]);
         Tap(pages.BackButton);
         Assert.Equal(1, pages.SelectedIndex);
         Assert.Empty(Category("Web Sites").Passwords);

         Tap(pages.Pages[1].Buttons[0]);
         Assert.Equal(2, pages.SelectedIndex);
         Assert.Equal("Edit New Password", pages.Pages[2].Title);
         // Row 3 is skipped and left untyped. dy 28 taps 28 pixels below the row's top rather than
         // its middle.
         string[] values = { "Example", "alice", "s3cret", null, "a@b.c", "example.com" };
         for (int row = 0; row < values.Length; row++)
         {
            if (values[row] == null) continue;
            TapRow(Page<DetailListBox>(2), row, 28);
            Type(values[row]);
         }
         // Info, the last row, shows only its top: a tap there scrolls it into view to be edited.
         Assert.False(Page<DetailListBox>(2).IsItemVisible(6));
         TapRow(Page<DetailListBox>(2), 6, 10);
         Assert.True(Page<DetailListBox>(2).IsItemVisible(6));
         Type("note");
         Tap(pages.BackButton);

         PasswordsListBox list = Page<PasswordsListBox>(1);
         Assert.Equal(1, pages.SelectedIndex);
         // Back keeps the typed entry, so the category now holds it as its only entry.
         Assert.Equal("Example", ((PasswordData) list.Passwords.Cast<object>().Single()).Name);
         TapRow(list, 0);
         Assert.Equal("Example", pages.Pages[2].Title);
         // These are the six PasswordField values in row order, which leave out row 3.
         Assert.Equal(new[] { "Example", "alice", "s3cret", "a@b.c", "example.com", "note" },
            Page<DetailListBox>(2).Details.OfType<PasswordField>().Select(f => f.Value).ToArray());
         Model.Save();
         // After Save the file is decrypted with the same password and parsed, and it must hold
         // exactly one entry in Web Sites.
         Assert.Single(SafeDocument.Parse(Encryptor.Decrypt(File.ReadAllBytes(file), "secret")).Categories.First(c => c.Title == "Web Sites").Entries);
      }

      [Fact]
      public void EditAField_DeleteTheEntry_CancelKeepsIt()
      {
         Start("secret");
         PasswordData data = NewEntry(Category("Web Sites"), "Mail", "me", "old");
         TapRow(Page<CategoriesListBox>(0), 0);
         TapRow(Page<PasswordsListBox>(1), 0);
         TapRow(Page<DetailListBox>(2), 2, 28);
         // Three backspaces erase "old" before "new" is typed. The edit shows at once on the same
         // PasswordData object.
         Type("\b\b\bnew");
         Assert.Equal("new", data.Password);

         // Buttons[0] of page 2 asks to delete. Cancel keeps the entry and the page.
         Tap(pages.Pages[2].Buttons[0]);
         Tap(host.FluidControls.OfType<MessageDialog>().Single().Controls.OfType<FluidButton>().Single(b => b.Text == "Cancel"));
         Assert.Equal(2, pages.SelectedIndex);
         Assert.Same(Category("Web Sites"), data.Category);

         Tap(pages.Pages[2].Buttons[0]);
         // OK deletes the entry and goes back to page 1, which is now empty.
         Tap(host.FluidControls.OfType<MessageDialog>().Single().Controls.OfType<FluidButton>().Single(b => b.Text == "OK"));
         Assert.Equal(1, pages.SelectedIndex);
         Assert.Empty(Page<PasswordsListBox>(1).Passwords);
         Assert.Empty(Category("Web Sites").Passwords);
      }

      [Fact]
      public void DeleteOnTheNewEntryPage_DeletesTheNewEntry_NotTheOneSelectedInTheList()
      {
         Start("secret");
         PasswordData kept = NewEntry(Category("Web Sites"), "Kept", "u", "p");
         TapRow(Page<CategoriesListBox>(0), 0);
         // Opening Kept leaves it selected in the list. The delete on the new-entry page must
         // still remove only the new, empty entry.
         TapRow(Page<PasswordsListBox>(1), 0);
         Tap(pages.BackButton);
         Tap(pages.Pages[1].Buttons[0]);
         Tap(pages.Pages[2].Buttons[0]);
         Tap(host.FluidControls.OfType<MessageDialog>().Single().Controls.OfType<FluidButton>().Single(b => b.Text == "OK"));
         Assert.Equal(new[] { kept }, Category("Web Sites").Passwords);
      }

      [Fact]
      public void EditMode_DeleteACategory()
      {
         Start("secret");
         CategoriesListBox categories = Page<CategoriesListBox>(0);
         // The button toggles between Edit and Done. In edit mode a tap on a row does not open
         // that category.
         Tap(pages.editCategoryBtn);
         Assert.Equal("Done", pages.editCategoryBtn.Text);
         Pump(300);
         TapRow(categories, 1);
         Assert.Equal(0, pages.SelectedIndex);
         // A tap at the left of row 1 marks it for deletion. A second tap near the right edge, at
         // the same height, deletes E-Mail.
         Tap(categories.HostBounds.X + 16, categories.HostBounds.Y + 48);
         Assert.Equal(1, categories.CategoryTemplate.DeleteIndex);
         Tap(categories.HostBounds.Right - 34, categories.HostBounds.Y + 48);
         Assert.Equal(new[] { "Web Sites", "Bank Cards" }, categories.Categories.Cast<PasswordCategory>().Select(c => c.Title));

         Tap(pages.editCategoryBtn);
         Assert.Equal("Edit", pages.editCategoryBtn.Text);
         Assert.False(pages.CategoryEdit);
      }

      [Fact]
      public void SearchFiltersTheEntriesOfTheCategory()
      {
         Start("secret");
         // Forum's user name is "bank-user", so "ba" matches it by user name. "Bank" matches by
         // name despite its capital B, and Shop matches neither.
         foreach (string name in new[] { "Bank", "Shop", "Forum" }) NewEntry(Category("Web Sites"), name, name == "Forum" ? "bank-user" : "u", "p");
         TapRow(Page<CategoriesListBox>(0), 0);
         form.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Search").PerformClick();
         Pump(20);
         Assert.Contains(SearchPanel.Instance, host.FluidControls);
         Type("ba");
         PasswordsListBox list = Page<PasswordsListBox>(1);
         Assert.Equal(new[] { "Bank", "Forum" }, list.Passwords.Cast<PasswordData>().Select(d => d.Name));

         // Closing the search panel shows all three entries again.
         Tap(SearchPanel.Instance.Controls.OfType<FluidButton>().Single(b => b.Text == "Close"));
         Assert.Equal(3, list.Passwords.Count);
      }

      [Fact]
      public void QuitAndStartAgain_AllIsBack_TheFileIsNotPlainText()
      {
         Start("secret");
         NewEntry(Category("Web Sites"), "Example", "someone", "hunter2");
         // Closing the form leaves the file written, since its bytes are read straight after.
         form.Close();

         byte[] bytes = File.ReadAllBytes(file);
         // The file is read as UTF-8 and as UTF-16, and neither reading may show the XML or the
         // password.
         foreach (Encoding enc in new[] { Encoding.UTF8, Encoding.Unicode })
         {
            Assert.DoesNotContain("xml", enc.GetString(bytes));
            Assert.DoesNotContain("hunter2", enc.GetString(bytes));
         }
         // Start opens the safe again from that file, and the entry comes back with its password.
         Start("secret");
         TapRow(Page<CategoriesListBox>(0), 0);
         TapRow(Page<PasswordsListBox>(1), 0);
         Assert.Equal("Example", pages.Pages[2].Title);
         Assert.Contains("hunter2", Page<DetailListBox>(2).Details.OfType<PasswordField>().Select(f => f.Value));
      }
   }
}
