/*
 * Draws each row of the categories list from one template. OnBindValue sets the title and the
 * entry count, with a read-only mark, and places the edit buttons from ButtonStretch, which
 * CategoriesListBox animates. The minus button selects its row and toggles DeleteIndex to that
 * row; the Delete button then removes the category through ListBuilder. Leaving edit mode resets
 * DeleteIndex to -1.
 */
using System;
using System.Drawing;
using Fluid.Controls;
using PasswordSafe.Classes;

namespace PasswordSafe.Templates
{
   /// <summary>
   /// A row of the categories list: the title and the number of entries. In edit mode a round
   /// minus button slides in (ButtonStretch 0..100); pressing it shows a Delete button on that row
   /// (DeleteIndex), which deletes the category.
   /// </summary>
   public class CategoryTemplate : FluidTemplate
   {
      FluidLabel label;
      FluidLabel countLabel;
      FluidButton minusBtn;
      FluidButton deleteBtn;
      int deleteIndex = -1;
      bool editMode;
      int buttonStretch;

      protected override void InitControl()
      {
         base.InitControl();
         this.Bounds = new Rectangle(0, 0, 240, 32);

         label = new FluidLabel("", 8, 0, 180, 32);
         label.LineAlignment = StringAlignment.Center;
         label.Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
         Controls.Add(label);

         countLabel = new FluidLabel("", 180, 0, 52, 32);
         countLabel.Alignment = StringAlignment.Far;
         countLabel.LineAlignment = StringAlignment.Center;
         countLabel.Font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
         Controls.Add(countLabel);

         minusBtn = new FluidButton("−", 4, 4, 24, 24);
         minusBtn.Shape = ButtonShape.Ellipse;
         minusBtn.BackColor = Color.Red;
         minusBtn.ForeColor = Color.White;
         minusBtn.Visible = false;
         minusBtn.Click += new EventHandler(minusBtn_Click);
         Controls.Add(minusBtn);

         deleteBtn = new FluidButton("Delete", 176, 4, 60, 24);
         deleteBtn.Shape = ButtonShape.RoundedRectangle;
         deleteBtn.BackColor = Color.Red;
         deleteBtn.ForeColor = Color.White;
         deleteBtn.Visible = false;
         deleteBtn.Click += new EventHandler(deleteBtn_Click);
         Controls.Add(deleteBtn);
      }

      /// <summary>
      /// Index of the row that shows its Delete button, -1 for none.
      /// </summary>
      public int DeleteIndex
      {
         get { return deleteIndex; }
         set { deleteIndex = value; }
      }

      public bool EditMode
      {
         get { return editMode; }
         set
         {
            editMode = value;
            // This keeps a Delete button from a previous edit session from reappearing when edit
            // mode starts again.
            if (!editMode) deleteIndex = -1;
         }
      }

      /// <summary>
      /// How far the edit-mode button is out, 0..100.
      /// </summary>
      public int ButtonStretch
      {
         get { return buttonStretch; }
         set { buttonStretch = value; }
      }

      FluidListBox ListBox { get { return this.Parent as FluidListBox; } }

      void minusBtn_Click(object sender, EventArgs e)
      {
         int index = ItemIndex;
         FluidListBox list = ListBox;
         if (list != null && list.SelectedItemIndex != index) list.SelectedItemIndex = index;
         // Pressing the minus button on the row whose Delete button shows hides it again; pressing
         // it on any other row moves the Delete button there.
         deleteIndex = deleteIndex == index ? -1 : index;
         if (list != null) list.Invalidate();
      }

      void deleteBtn_Click(object sender, EventArgs e)
      {
         PasswordCategory cat = Item as PasswordCategory;
         // Reset before the delete, because once the category leaves the list this index could
         // name another row.
         deleteIndex = -1;
         if (cat != null) ListBuilder.Instance.DeleteCategory(cat);
         if (ListBox != null) ListBox.Invalidate();
      }

      protected override void OnBindValue(object value)
      {
         PasswordCategory cat = value as PasswordCategory;
         label.Text = cat != null ? cat.Title : "";
         // For example, a read-only category with 3 entries reads "read-only 3".
         countLabel.Text = cat != null ? (cat.ReadOnly ? "read-only " : "") + cat.Passwords.Count : "";

         int stretch = buttonStretch;
         int w = this.Width;
         minusBtn.Visible = stretch > 0;
         // The minus button grows with the stretch: 24 * 50 / 100 = 12 wide at 50 and the full 24
         // at 100. At 0 it is hidden.
         minusBtn.Bounds = new Rectangle(4, 4, 24 * stretch / 100, 24);
         // Delete shows only in edit mode and only on the row DeleteIndex names. It takes the
         // place of the count, which is then hidden.
         bool showDelete = editMode && deleteIndex == ItemIndex;
         deleteBtn.Visible = showDelete;
         deleteBtn.Bounds = new Rectangle(w - 64, 4, 60, 24);
         countLabel.Visible = !showDelete;
         countLabel.Bounds = new Rectangle(w - 60, 0, 52, 32);
         // The title moves right by up to 28: left is 8 at stretch 0, 22 at 50 and 36 at 100. On a
         // 240-wide row at stretch 100 the label is 240 - 36 - 64 = 140 wide, which keeps it clear
         // of the right 64 used by the count or the Delete button.
         int left = 8 + 28 * stretch / 100;
         label.Bounds = new Rectangle(left, 0, w - left - 64, 32);
      }
   }
}
