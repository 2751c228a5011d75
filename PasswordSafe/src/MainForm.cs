/*
 * Hosts the page navigator and routes the menu: search opens the filter bar, edit toggles category
 * edit mode and save writes the safe at once. Closing the form saves only when ListBuilder reports
 * unsaved changes.
 */
using System;
using System.Windows.Forms;
using Fluid.Controls;
using PasswordSafe.Classes;

namespace PasswordSafe
{
   public partial class MainForm : Form
   {
      Pages pages;

      public MainForm()
      {
         InitializeComponent();
         // Fits the host to its client area before the pages are shown maximized in it.
         this.Host.Bounds = this.Host.ClientBounds;

         // The list boxes read ListBuilder.Instance while they initialise, so the safe is opened
         // (Program, PasswordFrame) before the pages are made.
         pages = new Pages();
         pages.ShowMaximized(ShowTransition.None);
         pages.Focus();
      }

      private void menuSearch_Click(object sender, EventArgs e)
      {
         pages.ShowSearchPanel();
      }

      private void menuEdit_Click(object sender, EventArgs e)
      {
         pages.CategoryEdit = !pages.CategoryEdit;
      }

      private void menuSave_Click(object sender, EventArgs e)
      {
         ListBuilder.Instance.Save();
      }

      private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
      {
         if (ListBuilder.Instance.Modified) ListBuilder.Instance.Save();
      }
   }
}
