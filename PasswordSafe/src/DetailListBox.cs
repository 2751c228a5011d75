/*
 * Lists the fields of one entry through a DetailTemplate, which edits the selected row in place.
 * Enter or a tap binds the template to that row and gives it focus. Other typed characters are
 * passed on to the template.
 */
using System.Windows.Forms;
using Fluid.Classes;
using PasswordSafe.Templates;

namespace PasswordSafe
{
   /// <summary>
   /// The fields of one entry; the selected row is edited in place.
   /// </summary>
   public class DetailListBox : ListBoxBase
   {
      DetailTemplate detail;
      NotifyList details;

      protected override void InitControl()
      {
         base.InitControl();
         detail = new DetailTemplate();
         this.Template = detail;
         // Each row is as tall as the editing template.
         this.ItemHeight = detail.Height;
      }

      public NotifyList Details
      {
         get { return details; }
         set
         {
            // Assigning the same list again does not rebind the data source.
            if (details != value)
            {
               details = value;
               this.DataSource = value;
            }
         }
      }

      public DetailTemplate DetailTemplate { get { return this.Template as DetailTemplate; } }

      public override void OnKeyDown(KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Enter)
         {
            detail.Bind(this.SelectedItemIndex);
            detail.Focus();
            e.Handled = true;
         }
         base.OnKeyDown(e);
      }

      public override void OnKeyPress(KeyPressEventArgs e)
      {
         // Carriage return is left out because Enter is already handled in OnKeyDown.
         if (e.KeyChar != '\r') detail.InsertKey(e);
         base.OnKeyPress(e);
      }

      protected override void OnItemClick(int index)
      {
         base.OnItemClick(index);
         detail.Bind(index);
         detail.Focus();
      }
   }
}
