/*
 * Collects the master password in a small dialog and tries to open the safe with it. Only a
 * successful Open sets DialogResult to OK, which closes the dialog. An empty entry or a failed
 * Open keeps the dialog open and shows a message in red. Cancel closes it with
 * DialogResult.Cancel, and then Main opens nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PasswordSafe.Classes;

namespace PasswordSafe.Frames
{
   /// <summary>
   /// Asks for the master password and opens the safe with it. On a first start the password
   /// given becomes the master password of the new safe. A wrong password is told and asked again.
   /// </summary>
   public class PasswordFrame : Form
   {
      Label promptLabel;
      TextBox passwordBox;
      Label errorLabel;
      Button okButton;
      Button cancelButton;

      public PasswordFrame()
      {
         // Checked once, at construction. It only chooses the prompt text; Open itself decides
         // whether to decrypt the database or make a new safe.
         bool newSafe = !DataReader.DatabaseExists();
         this.Text = "PasswordSafe";
         this.ClientSize = new Size(240, 120);
         this.FormBorderStyle = FormBorderStyle.FixedDialog;
         this.StartPosition = FormStartPosition.CenterScreen;
         this.MaximizeBox = false;
         this.MinimizeBox = false;

         promptLabel = new Label();
         promptLabel.Text = newSafe ? "New safe: set a master password" : "Master password:";
         promptLabel.Bounds = new Rectangle(8, 8, 224, 18);

         passwordBox = new TextBox();
         passwordBox.UseSystemPasswordChar = true;
         passwordBox.Bounds = new Rectangle(8, 28, 224, 22);

         errorLabel = new Label();
         errorLabel.ForeColor = Color.Red;
         errorLabel.Bounds = new Rectangle(8, 54, 224, 18);

         okButton = new Button();
         okButton.Text = "OK";
         okButton.Bounds = new Rectangle(76, 84, 75, 26);
         okButton.Click += new EventHandler(okButton_Click);

         cancelButton = new Button();
         cancelButton.Text = "Cancel";
         cancelButton.Bounds = new Rectangle(157, 84, 75, 26);
         cancelButton.DialogResult = DialogResult.Cancel;

         this.Controls.AddRange(new Control[] { promptLabel, passwordBox, errorLabel, okButton, cancelButton });
         // Enter in the password box clicks OK, and Escape clicks Cancel.
         this.AcceptButton = okButton;
         this.CancelButton = cancelButton;
      }

      void okButton_Click(object sender, EventArgs e)
      {
         // Caught here so that the empty case gets its own message; Open would also return false
         // for it.
         if (passwordBox.Text.Length == 0)
         {
            errorLabel.Text = "Enter a password.";
         }
         else if (ListBuilder.Instance.Open(passwordBox.Text))
         {
            this.DialogResult = DialogResult.OK;
         }
         else
         {
            // Open returns false both for a wrong password and for decrypted text that does not
            // parse, so both cases reach this message. The box is cleared for the next attempt.
            errorLabel.Text = "Wrong password, try again.";
            passwordBox.Text = "";
            passwordBox.Focus();
         }
      }
   }
}
