/*
 * Shows the entries of a category in 40-pixel rows drawn by PasswordTemplate. A tap and the Right
 * key both go through NavigateForward. NavigateForward raises PasswordSelected when the selected
 * row holds a PasswordData.
 */
using System;
using Fluid.Classes;
using PasswordSafe.Classes;
using PasswordSafe.Templates;

namespace PasswordSafe
{
   /// <summary>
   /// The entries of a category. Choosing one raises PasswordSelected for the pages panel.
   /// </summary>
   public class PasswordsListBox : ListBoxBase
   {
      NotifyList passwords;

      protected override void InitControl()
      {
         base.InitControl();
         // Matches the 40-pixel height of PasswordTemplate.
         this.ItemHeight = 40;
         this.Template = new PasswordTemplate();
         EnableInsertDeleteAnimation = true;
      }

      public NotifyList Passwords
      {
         get { return passwords; }
         set
         {
            if (passwords != value)
            {
               passwords = value;
               this.DataSource = value;
            }
         }
      }

      public PasswordData SelectedPassword { get { return GetItem(this.SelectedItemIndex) as PasswordData; } }

      public event EventHandler PasswordSelected;

      protected override void OnItemClick(int index)
      {
         base.OnItemClick(index);
         NavigateForward();
      }

      public override bool NavigateForward()
      {
         // When no PasswordData is selected it returns false, so the Right key stays unhandled and
         // no event is raised.
         if (SelectedPassword == null) return false;
         if (PasswordSelected != null) PasswordSelected(this, EventArgs.Empty);
         return true;
      }
   }
}
