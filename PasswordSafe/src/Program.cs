using System;
using System.Windows.Forms;
using PasswordSafe.Frames;

namespace PasswordSafe
{
   static class Program
   {
      /// <summary>
      /// Opens the safe with the master password, then shows it; no password opens nothing.
      /// </summary>
      [STAThread]
      static void Main()
      {
         using (PasswordFrame frame = new PasswordFrame())
         {
            if (frame.ShowDialog() != DialogResult.OK) return;
         }
         Application.Run(new MainForm());
      }
   }
}
