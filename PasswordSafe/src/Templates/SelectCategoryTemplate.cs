/*
 * Draws one row of the template picker: the category title in bold and a small line listing its
 * field titles. A check mark at the right marks a category the safe already has. IsUsed is filled
 * by ListBuilder.DefaultCategories, which compares category titles.
 */
using System.Drawing;
using System.Windows.Forms;
using Fluid.Controls;
using PasswordSafe.Classes;
using PasswordSafe.Xml;

namespace PasswordSafe.Templates
{
   /// <summary>
   /// A row of the template picker: the category title, its fields below, and a mark when taken.
   /// </summary>
   public class SelectCategoryTemplate : FluidTemplate
   {
      FluidLabel label;
      FluidLabel fieldsLabel;
      FluidLabel usedLabel;

      protected override void InitControl()
      {
         base.InitControl();
         this.Bounds = new Rectangle(0, 0, 240, 32);

         label = new FluidLabel("", 8, 0, 200, 18);
         label.LineAlignment = StringAlignment.Center;
         label.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
         label.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
         Controls.Add(label);

         fieldsLabel = new FluidLabel("", 8, 18, 200, 14);
         fieldsLabel.LineAlignment = StringAlignment.Center;
         fieldsLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
         fieldsLabel.Font = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular);
         // A long field list is cut off with an ellipsis instead of running into the next row.
         fieldsLabel.Format = new StringFormat { Trimming = StringTrimming.EllipsisCharacter };
         Controls.Add(fieldsLabel);

         // A 28-pixel column at the right edge, anchored right so it follows the row's width. The
         // title and fields labels end at 208, so they do not overlap it.
         usedLabel = new FluidLabel("", 208, 0, 28, 32);
         usedLabel.Alignment = StringAlignment.Center;
         usedLabel.LineAlignment = StringAlignment.Center;
         usedLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
         usedLabel.Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
         Controls.Add(usedLabel);
      }

      protected override void OnBindValue(object value)
      {
         CategoryListBoxItem item = value as CategoryListBoxItem;
         if (item != null)
         {
            label.Text = item.Category.Title;
            string fields = "";
            foreach (FieldElement field in item.Category.Fields)
            {
               // Separators are skipped and the other titles are joined with ", ". For example,
               // fields User, a separator and Password give "User, Password".
               if (field.Type != FieldType.Separator) fields += (fields.Length > 0 ? ", " : "") + field.Title;
            }
            fieldsLabel.Text = fields;
            usedLabel.Text = item.IsUsed ? "✓" : "";
         }
         else
         {
            // A value that is not a CategoryListBoxItem clears all three labels, so a reused row
            // shows nothing stale.
            label.Text = fieldsLabel.Text = usedLabel.Text = "";
         }
      }
   }
}
