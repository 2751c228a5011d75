/*
 * Draws one entry row: a bold name on top and the user in smaller type below it.
 */
using System.Drawing;
using System.Windows.Forms;
using Fluid.Controls;
using PasswordSafe.Classes;

namespace PasswordSafe.Templates
{
   /// <summary>
   /// A row of the entries list: the name, and the user below it.
   /// </summary>
   public class PasswordTemplate : FluidTemplate
   {
      FluidLabel nameLabel;
      FluidLabel userLabel;

      protected override void InitControl()
      {
         base.InitControl();
         // The name fills 2 to 22 and the user 22 to 38 of the 40-pixel row. The left and right
         // anchors let both labels stretch with the row's width.
         this.Bounds = new Rectangle(0, 0, 240, 40);

         nameLabel = new FluidLabel("", 8, 2, 224, 20);
         nameLabel.LineAlignment = StringAlignment.Center;
         nameLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
         nameLabel.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
         Controls.Add(nameLabel);

         userLabel = new FluidLabel("", 8, 22, 224, 16);
         userLabel.LineAlignment = StringAlignment.Center;
         userLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
         userLabel.Font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
         Controls.Add(userLabel);
      }

      protected override void OnBindValue(object value)
      {
         PasswordData data = value as PasswordData;
         if (data != null)
         {
            // An entry with an empty or null name shows "(no name)", so its row is never blank.
            nameLabel.Text = string.IsNullOrEmpty(data.Name) ? "(no name)" : data.Name;
            userLabel.Text = data.GetUser();
         }
         else
         {
            // Anything other than a PasswordData clears both labels, so a reused template shows no
            // text from an earlier row.
            nameLabel.Text = "";
            userLabel.Text = "";
         }
      }
   }
}
