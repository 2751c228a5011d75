/*
 * Shows a full-screen panel with a title bar, a Cancel button on that bar and a category list
 * below it. A single lazily built instance is reused each time the panel is opened. The height is
 * split at HeaderHeight: the header takes the top 32 pixels and the list takes the rest. This
 * split is made in InitControl and again on every resize. Refreshing the rows goes through
 * UpdateData, which hands over to the list box.
 */
using System;
using System.Drawing;
using Fluid.Controls;
using PasswordSafe.ListBoxes;

namespace PasswordSafe
{
   /// <summary>
   /// Full-screen picker of the template categories; a tap on one adds a copy to the safe.
   /// </summary>
   public class CategoriesPanel : FluidPanel
   {
      static CategoriesPanel instance;
      /// <summary>
      /// Created on first read and then reused, so the controls and the list keep their state
      /// between openings.
      /// </summary>
      public static CategoriesPanel Instance
      {
         get
         {
            if (instance == null) instance = new CategoriesPanel();
            return instance;
         }
      }

      const int HeaderHeight = 32;
      FluidLabel titleLabel;
      FluidButton cancelBtn;
      CategoryListBox listBox;

      protected override void InitControl()
      {
         base.InitControl();
         this.BackColor = Color.White;
         this.Bounds = new Rectangle(0, 0, 240, 268);

         titleLabel = new FluidLabel("Add Category", 0, 0, 240, HeaderHeight);
         titleLabel.Alignment = StringAlignment.Center;
         titleLabel.LineAlignment = StringAlignment.Center;
         titleLabel.BackColor = ListBoxBase.SelectedBackColor;
         titleLabel.ForeColor = Color.White;
         titleLabel.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
         Controls.Add(titleLabel);

         cancelBtn = new FluidButton("Cancel", 4, 4, 56, HeaderHeight - 8);
         cancelBtn.Click += new EventHandler(cancelBtn_Click);
         Controls.Add(cancelBtn);

         listBox = new CategoryListBox();
         // At the starting size of 240x268, this gives the list 268 - 32 = 236 pixels of height.
         listBox.Bounds = new Rectangle(0, HeaderHeight, 240, 268 - HeaderHeight);
         Controls.Add(listBox);
      }

      protected override void OnSizeChanged(Size oldSize, Size newSize)
      {
         base.OnSizeChanged(oldSize, newSize);
         // A size change raised before InitControl has made the list, such as the Bounds set
         // above, is skipped here.
         if (listBox == null) return;
         // Only the label and the list follow the new width; the Cancel button keeps its place at
         // the top left.
         titleLabel.Bounds = new Rectangle(0, 0, newSize.Width, HeaderHeight);
         listBox.Bounds = new Rectangle(0, HeaderHeight, newSize.Width, newSize.Height - HeaderHeight);
      }

      void cancelBtn_Click(object sender, EventArgs e)
      {
         Close();
      }

      public void UpdateData()
      {
         listBox.UpdateData();
      }
   }
}
