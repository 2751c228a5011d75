/*
 * Lists the default categories so the user can pick one to add. UpdateData binds the rows from
 * ListBuilder, and the Right and Left keys mark or unmark the selected row as used. Clicking a row
 * that is not marked used adds a copy of its category and closes the parent panel.
 */
using System.Collections.Generic;
using PasswordSafe.Templates;
using Fluid.Classes;
using PasswordSafe.Classes;
using System.Windows.Forms;

namespace PasswordSafe.ListBoxes
{
   public class CategoryListBox : ListBoxBase
   {
      protected override void InitControl()
      {
         base.InitControl();
         this.ItemHeight = 32;
         this.Template = new SelectCategoryTemplate();
      }

      List<CategoryListBoxItem> categories;
      public List<CategoryListBoxItem> Categories
      {
         get { return categories; }
         private set { categories = value; }
      }


      /// <summary>
      /// Null when the parent is not a CategoriesPanel; Item is likewise null when the selected
      /// entry is not a CategoryListBoxItem.
      /// </summary>
      public CategoriesPanel CategoriesPanel { get { return this.Parent as CategoriesPanel; } }
      public CategoryListBoxItem Item { get { return GetItem(this.SelectedItemIndex) as CategoryListBoxItem; } }

      protected override void OnItemClick(int index)
      {
         base.OnItemClick(index);

         if (!this.Item.IsUsed)
         {
            PasswordCategory cat = this.Item.Category;
            if (cat != null)
            {
               // A clone is added rather than the listed object itself.
               ListBuilder.Instance.AddCategory(cat.Clone());
               this.CategoriesPanel.Close();
            }
         }
      }

      internal void UpdateData()
      {
         this.Categories = ListBuilder.Instance.DefaultCategories;
         this.DataSource = this.Categories;
         this.SelectFirstDataItem();
      }

      public override void OnKeyDown(KeyEventArgs e)
      {
         base.OnKeyDown(e);
         if (!e.Handled)
         {
            switch (e.KeyCode)
            {
               // Up is left unhandled, so Handled stays false; only Right and Left are consumed
               // here.
               case Keys.Up: break;
               case Keys.Right: e.Handled = true; this.AddItem(); break;
               case Keys.Left: e.Handled = true; this.RemoveItem(); break;
            }
         }
      }

      private void RemoveItem()
      {
         CategoryListBoxItem item = this.Item;
         if (item != null)
         {
            item.IsUsed = false;
            // Only the selected row is invalidated, so it is redrawn with its new used state.
            this.InvalidateItem(this.SelectedItemIndex);
         }
      }

      public override void AddItem()
      {
         CategoryListBoxItem item = this.Item;
         if (item != null)
         {
            item.IsUsed = true;
            this.InvalidateItem(this.SelectedItemIndex);
         }
      }




   }
}
