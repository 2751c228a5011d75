/*
 * Drives a three-step navigation: categories at index 0, the entries of one category at index 1
 * and the fields of one entry at index 2. Selecting a row fires an event that loads the next
 * page's list from ListBuilder and moves forward. The plus buttons add a category through the
 * picker panel, or add a new entry and go straight to the details page. Going back runs a check
 * for the page being returned to. That check drops a new entry left empty, and reloads and
 * reselects a list whose rows were edited, using selectedCategory and selectedPassword.
 */
using System;
using System.Linq;
using Fluid.Classes;
using Fluid.Controls;
using PasswordSafe.Classes;
using PasswordSafe.ListBoxes;
using System.Drawing;
using PasswordSafe.Properties;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace PasswordSafe
{
   public class Pages : NavigationPanel
   {
      public FluidButton editCategoryBtn;
      /// <summary>
      /// The entry is captured when the delete dialog opens, so dialog_Result deletes that entry
      /// even if selectedPassword changes meanwhile.
      /// </summary>
      PasswordData passwordToRemove;
      CategoriesListBox categoriesListBox;
      PasswordsListBox passwordsListBox;
      DetailListBox detailListBox;
      SearchPanel searchPanel;
      PasswordData selectedPassword;
      PasswordCategory selectedCategory;
      PageControl categoriesPage, passwordsPage, detailPage;

      protected override void InitControl()
      {
         base.InitControl();
         this.BackColor = Color.Empty;
         categoriesPage = new PageControl("Categories");
         passwordsPage = new PageControl("Category");
         detailPage = new PageControl("Details");

         categoriesPage.Control = new CategoriesListBox();
         passwordsPage.Control = new PasswordsListBox();
         detailPage.Control = new DetailListBox();

         Image plusImage = Resources.plus;
         Image minusImage = Resources.minus;

         FluidButton newCategoryButton = new FluidButton(plusImage);
         newCategoryButton.Click += this.newCategoryButton_Click;
         categoriesPage.Buttons.Add(newCategoryButton);

         FluidButton newPasswordButton = new FluidButton(plusImage);
         newPasswordButton.Click += this.newPasswordButton_Click;
         passwordsPage.Buttons.Add(newPasswordButton);

         FluidButton delPasswordButton = new FluidButton(minusImage);
         delPasswordButton.Click += this.delPasswordButton_Click;
         detailPage.Buttons.Add(delPasswordButton);

         editCategoryBtn = new FluidButton();
         editCategoryBtn.Width = 40;
         editCategoryBtn.BackColor = Color.Empty;
         editCategoryBtn.Text = "Edit";
         // On the first page the edit button takes the place of the back button.
         categoriesPage.BackButton = editCategoryBtn;
         editCategoryBtn.Click += editCategoryBtn_Click;

         this.Pages.Add(categoriesPage);
         this.Pages.Add(passwordsPage);
         this.Pages.Add(detailPage);
         this.SelectedIndex = 0;
         categoriesListBox = categoriesPage.Control as CategoriesListBox;
         passwordsListBox = passwordsPage.Control as PasswordsListBox;
         detailListBox = detailPage.Control as DetailListBox;
         categoriesListBox.CategorySelected += new EventHandler(categoriesListBox_CategorySelected);
         passwordsListBox.PasswordSelected += new EventHandler(passwordsListBox_PasswordSelected);
      }

      public NotifyList Categories { get { return categoriesListBox.Categories; } }
      public NotifyList Passwords { get { return passwordsListBox.Passwords; } }

      void editCategoryBtn_Click(object sender, EventArgs e)
      {
         categoriesListBox.EditMode = !categoriesListBox.EditMode;
      }

      void delPasswordButton_Click(object sender, EventArgs e)
      {
         passwordToRemove = selectedPassword;
         if (passwordToRemove != null)
         {
            MessageDialog dlg = new MessageDialog();
            dlg.Message = "Delete Password?";
            dlg.Result += new EventHandler<DialogEventArgs>(dialog_Result);
            dlg.ShowModal(ShowTransition.Fade);
         }
      }

      void dialog_Result(object sender, DialogEventArgs e)
      {
         if (e.Result != DialogResult.OK) return;
         // DeletePassword detaches the entry from its category. UpdatePasswords then rebuilds the
         // entries list before GoBack leaves the details page for it.
         ListBuilder.Instance.DeletePassword(passwordToRemove);
         UpdatePasswords();
         this.GoBack();
      }

      void newPasswordButton_Click(object sender, EventArgs e)
      {
         NavigateForward();
      }

      public void NavigateForward()
      {
         PasswordCategory cat = categoriesListBox.SelectedCategory;
         // CreateNewPassword returns null when no category is selected or the category is
         // read-only, and then nothing happens. Otherwise the entry is already attached to the
         // category and the safe is marked modified.
         PasswordData data = ListBuilder.Instance.CreateNewPassword(cat);
         selectedPassword = data;
         if (data != null)
         {
            detailPage.Title = "Edit New Password";
            detailListBox.Details = ListBuilder.Instance.GetDetails(data, true);
            this.Forward();
         }
      }


      private void newCategoryButton_Click(object sender, EventArgs e)
      {
         CategoriesPanel panel = CategoriesPanel.Instance;
         panel.UpdateData();
         panel.ShowMaximized(ShowTransition.Fade);
      }

      void passwordsListBox_PasswordSelected(object sender, EventArgs e)
      {
         selectedPassword = passwordsListBox.SelectedPassword;
         UpdateDetails();
      }

      void UpdateDetails()
      {
         PasswordData data = passwordsListBox.SelectedPassword;
         if (data != null)
         {
            detailPage.Title = data.Name;
            detailListBox.Details = ListBuilder.Instance.GetDetails(data, true);
            this.Forward();
         }
      }

      void categoriesListBox_CategorySelected(object sender, EventArgs e)
      {
         selectedCategory = categoriesListBox.SelectedCategory;
         // Moves forward only when a category is selected and its entries were loaded.
         if (UpdatePasswords()) this.Forward();
      }

      NotifyList GetPasswordList()
      {
         PasswordCategory category = categoriesListBox.SelectedCategory;
         if (category != null)
         {
            passwordsPage.Title = category.Title;
            return ListBuilder.Instance.GetPasswords(category, false);
         }
         return null;
      }

      public void ShowSearchPanel()
      {
         // Search is offered only on the entries page, because that is the list Filter narrows.
         if (this.SelectedIndex == 1)
         {
            searchPanel = SearchPanel.Instance;
            searchPanel.Show(ShowTransition.Fade);
         }
      }

      protected override void BeforeNavigate(int index, bool back)
      {
         // Closing the search panel first clears its filter, so the page returned to shows every
         // entry.
         if (searchPanel != null) searchPanel.Close(ShowTransition.None);
         base.BeforeNavigate(index, back);

         // index is the page being returned to. Going back to categories checks the entries page,
         // and going back to entries checks the details page.
         if (back)
         {
            switch (index)
            {
               case 0: CheckCategoriesList(); break;
               case 1: CheckPasswordsList(); break;
               case 2: CheckDetailsList(); break;
            }
         }
      }

      private void CheckCategoriesList()
      {
         if (passwordsListBox.Passwords.Modified)
         {
            passwordsListBox.Passwords.Modified = false;
            UpdateCategories();
            if (selectedCategory != null)
            {
               categoriesListBox.SelectedItemIndex = categoriesListBox.Categories.IndexOf(selectedCategory);
            }
            categoriesListBox.EnsureVisible(categoriesListBox.SelectedItemIndex);
         }
      }

      private void UpdateCategories()
      {
      }

      void CheckDetailsList()
      {
      }

      bool UpdatePasswords()
      {
         PasswordCategory category = categoriesListBox.SelectedCategory;
         if (category != null)
         {
            passwordsPage.Title = category.Title;
            // Sorted by name. This list becomes ListBuilder's current list, the one the search
            // filter narrows.
            passwordsListBox.Passwords = ListBuilder.Instance.GetPasswords(category, true);
            // Buttons[0] is the plus button added in InitControl. It is hidden for a read-only
            // category, where no entry can be made.
            passwordsPage.Buttons[0].Visible = !category.ReadOnly;
            return true;
         }
         return false;
      }

      private void CheckPasswordsList()
      {
         // An entry whose every value is null or empty is detached from its category on the way
         // back. With no keys at all, All returns true, so such an entry is removed too.
         if (selectedPassword != null && selectedPassword.Values.AllKeys.All(k => string.IsNullOrEmpty(selectedPassword.Values[k])))
            ListBuilder.Instance.DeletePassword(selectedPassword);
         // PasswordField.Value marks the details list modified on each real change. Only then is
         // the entries list rebuilt, so a renamed entry moves to its sorted place and stays
         // selected.
         if (detailListBox.Details.Modified)
         {
            detailListBox.Details.Modified = false;
            UpdatePasswords();
            if (selectedPassword != null)
            {
               passwordsListBox.SelectedItemIndex = passwordsListBox.Passwords.IndexOf(selectedPassword);
               passwordsListBox.EnsureVisible(passwordsListBox.SelectedItemIndex);
            }
         }
      }

      public bool CategoryEdit
      {
         get { return categoriesListBox.EditMode; }
         set { categoriesListBox.EditMode = value; }
      }
   }
}
