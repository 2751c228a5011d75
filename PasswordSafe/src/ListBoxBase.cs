/*
 * Gives every list the same colours and selection painting, and routes the Right key to an
 * overridable NavigateForward. Subclasses override NavigateForward to act on the chosen row. The
 * Pages property finds the panel that holds the list by walking up the parent chain.
 */
using System.Drawing;
using System.Windows.Forms;
using Fluid.Controls;

namespace PasswordSafe
{
   /// <summary>
   /// Shared base of the lists: colours, row painting and Right-key navigation.
   /// </summary>
   public class ListBoxBase : FluidListBox
   {
      public static readonly Color SelectedBackColor = Color.SteelBlue;
      public static readonly Color HeaderBackColor = Color.LightSteelBlue;

      protected override void InitControl()
      {
         base.InitControl();
         this.BackColor = Color.White;
         this.ForeColor = Color.Black;
         this.BorderColor = Color.Gainsboro;
      }

      protected override void OnPaintItem(ListBoxItemPaintEventArgs e)
      {
         // Header rows are tested first, so a selected group header still paints in header
         // colours.
         if (e.Item is GroupHeader)
         {
            e.BackColor = HeaderBackColor;
            e.ForeColor = Color.Black;
         }
         else if (e.IsSelected)
         {
            e.BackColor = SelectedBackColor;
            e.ForeColor = Color.White;
         }
         else
         {
            e.BackColor = this.BackColor;
            e.ForeColor = this.ForeColor;
         }
         base.OnPaintItem(e);
      }

      public virtual void AddItem()
      {
      }

      /// <summary>
      /// The pages panel that holds this list, or null.
      /// </summary>
      public Pages Pages
      {
         get
         {
            // Stops at the first Pages ancestor and returns null when the list has no such parent.
            FluidControl c = this.Parent;
            while (c != null && !(c is Pages)) c = c.Parent;
            return c as Pages;
         }
      }

      public override void OnKeyDown(KeyEventArgs e)
      {
         // The base list handles keys first; Right only navigates when nothing there has marked
         // the key handled.
         base.OnKeyDown(e);
         if (!e.Handled)
         {
            switch (e.KeyCode)
            {
               case Keys.Right:
                  e.Handled = NavigateForward();
                  break;
            }
         }
      }

      public virtual bool NavigateForward()
      {
         // By default nothing happens and the key stays unhandled.
         return false;
      }
   }
}
