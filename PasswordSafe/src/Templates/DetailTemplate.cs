/*
 * Draws each row of the details page and edits the value in the selected row. OnBindValue fills in
 * the caption and text, masks a non-empty password outside the selected row, and allows edits only
 * in the selected row of an editable field. Typed text flows through valueTb_TextChanged into
 * PasswordField.Value, which marks the entry and the safe as modified. Text that the code sets
 * goes through SetText, whose binding flag keeps it out of that path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fluid.Controls;
using PasswordSafe.Classes;
using PasswordSafe.Xml;

namespace PasswordSafe.Templates
{
   /// <summary>
   /// A row of the details page: the field caption above its value. The value is edited in the
   /// selected row; a password is masked in every other row, an Int takes digits only.
   /// </summary>
   public class DetailTemplate : FluidTemplate
   {
      const string Mask = "••••••";
      FluidLabel nameLabel;
      FluidTextBox valueTb;
      bool binding;

      protected override void InitControl()
      {
         base.InitControl();
         this.Bounds = new Rectangle(0, 0, 240, 40);

         nameLabel = new FluidLabel("", 6, 2, 228, 14);
         nameLabel.LineAlignment = StringAlignment.Near;
         nameLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
         nameLabel.Font = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular);
         Controls.Add(nameLabel);

         valueTb = new FluidTextBox("", 3, 16, 228, 22);
         valueTb.LineAlignment = StringAlignment.Near;
         valueTb.Alignment = StringAlignment.Near;
         valueTb.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
         valueTb.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
         valueTb.ShowBorder = false;
         valueTb.BackColor = Color.Transparent;
         valueTb.TextChanged += new EventHandler(valueTb_TextChanged);
         valueTb.Bind += new EventHandler(valueTb_Bind);
         Controls.Add(valueTb);
      }

      int SelectedItemIndex
      {
         get
         {
            FluidListBox list = this.Parent as FluidListBox;
            // Returns -1 when the template has no list box parent, which matches no row.
            return list != null ? list.SelectedItemIndex : -1;
         }
      }

      /// <summary>
      /// A tap on a value makes its row the selected one, so it is edited there.
      /// </summary>
      public override bool OnClick(PointEventArgs p)
      {
         FluidListBox list = this.Parent as FluidListBox;
         // Only a field row that is not yet selected is handled here; headers and the selected row
         // go straight to the base click.
         if (list != null && Item is PasswordField && list.SelectedItemIndex != ItemIndex)
         {
            list.SelectedItemIndex = ItemIndex;
            list.EnsureVisible(ItemIndex);
            // Binding again at once shows the row unmasked and editable.
            Bind(ItemIndex);
         }
         return base.OnClick(p);
      }

      void valueTb_Bind(object sender, EventArgs e)
      {
         // Before the text box takes input on another row, the template is bound to the selected
         // row, so the edit goes to that field.
         if (ItemIndex != SelectedItemIndex) Bind(SelectedItemIndex);
      }

      void valueTb_TextChanged(object sender, EventArgs e)
      {
         PasswordField field = Item as PasswordField;
         // Returns for text the code set itself, for a header row and for a read-only field.
         if (binding || field == null || !field.Editable) return;
         string text = valueTb.Text ?? string.Empty;
         if (field.Type == FieldType.Int)
         {
            string digits = string.Empty;
            // Non-digits are removed: typing "12a3" leaves "123". That value is written back into
            // the box without running this handler again, and then stored.
            foreach (char c in text) if (char.IsDigit(c)) digits += c;
            if (digits != text)
            {
               SetText(digits);
               text = digits;
            }
         }
         field.Value = text;
      }

      void SetText(string text)
      {
         binding = true;
         valueTb.Text = text;
         binding = false;
      }

      protected override void OnBindValue(object value)
      {
         PasswordField field = value as PasswordField;
         if (field != null)
         {
            bool isSel = ItemIndex == SelectedItemIndex;
            nameLabel.Text = field.Title;
            string text = field.Value;
            // An empty password stays empty instead of showing the mask.
            if (field.Type == FieldType.Password && !isSel && text.Length > 0) text = Mask;
            SetText(text);
            valueTb.AllowEdit = field.Editable && isSel;
         }
         else
         {
            nameLabel.Text = "";
            SetText("");
            valueTb.AllowEdit = false;
         }
      }

      public void InsertKey(KeyPressEventArgs e)
      {
         if (ItemIndex != SelectedItemIndex) Bind(SelectedItemIndex);
         // A box that is already focused is left to handle the key itself. Otherwise the key is
         // forwarded only if Focus succeeded.
         if (!valueTb.Focused)
         {
            Focus();
            if (valueTb.Focused) valueTb.OnKeyPress(e);
         }
      }

      public override void Focus()
      {
         if (!valueTb.Focused)
         {
            valueTb.Focus();
            // Because everything is selected, the first key typed after focusing replaces the
            // whole value.
            valueTb.SelectAll();
         }
      }
   }
}
