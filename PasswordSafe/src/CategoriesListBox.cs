/*
 * Shows the user's categories in a list bound to the list that ListBuilder owns, so categories
 * added or deleted there appear here. Outside edit mode a tap stores the category in
 * SelectedCategory and raises CategorySelected, which Pages answers by opening the entries page.
 * In edit mode a tap only selects the row. Switching EditMode relabels the edit button and
 * animates the template's minus buttons in or out.
 */
using System;
using Fluid.Controls;
using PasswordSafe.Templates;
using PasswordSafe.Classes;
using Fluid.Classes;
using PasswordSafe.Frames;

namespace PasswordSafe
{
   public class CategoriesListBox : ListBoxBase
   {
      CategoryTemplate template;
      NotifyList categories;

      protected override void InitControl()
      {
         base.InitControl();
         this.ItemHeight = 32;
         template = new CategoryTemplate();
         this.Template = template;
         // This is the same NotifyList instance for the whole run, so ListBuilder.AddCategory and
         // the template's Delete button change what this list shows.
         categories = ListBuilder.Instance.ListBoxCategories;
         categories.ListChanged += new System.ComponentModel.ListChangedEventHandler(categories_ListChanged);
         EnableInsertDeleteAnimation = true;
         this.DataSource = categories;
      }

      void categories_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
      {
      }

      public NotifyList Categories { get { return categories; } }

      protected override void OnSelectedIndexChanged(int oldValue, int newValue)
      {
         // A selection change hides any Delete button. minusBtn_Click selects its row before it
         // sets DeleteIndex, so this reset does not undo that.
         template.DeleteIndex = -1;
         base.OnSelectedIndexChanged(oldValue, newValue);
      }

      public CategoryTemplate CategoryTemplate { get { return this.Template as CategoryTemplate; } }

      protected override void OnItemClick(int index)
      {
         base.OnItemClick(index);
         NavigateForward();
      }

      public override bool NavigateForward()
      {
         if (!editMode)
         {
            PasswordCategory cat = GetItem(this.SelectedItemIndex) as PasswordCategory;
            SelectedCategory = cat;
            // SelectedCategory is stored even when it is null, but the event is raised only for a
            // category.
            if (cat != null && CategorySelected != null) CategorySelected(this, EventArgs.Empty);
         }
         return true;
      }

      PasswordCategory selectedCategory;
      public PasswordCategory SelectedCategory
      {
         get { return selectedCategory; }
         private set { selectedCategory = value; }
      }

      public event EventHandler CategorySelected;

      bool editMode;
      public bool EditMode
      {
         get { return editMode; }
         set
         {
            if (editMode != value)
            {
               editMode = value;
               OnEditModeChanged();
            }
         }
      }

      private void OnEditModeChanged()
      {
         bool mode = EditMode;
         this.Pages.editCategoryBtn.Text = mode ? "Done" : "Edit";
         template.EditMode = true;
         // Runs ButtonStretch from 0 to 100 when edit mode starts and from 100 back to 0 when it
         // ends. Each step goes through anim_Scene, which repaints the list.
         Animation.LogAnimation(mode ? 0 : 100, mode ? 100 : 0, 150, this.anim_Scene);
         template.EditMode = mode;
      }

      void anim_Scene(object sender, AnimationEventArgs e)
      {
         template.ButtonStretch = e.Value;
         this.Invalidate();
      }



   }
}
