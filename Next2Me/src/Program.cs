/*
 * Starts the app by running the main form's message loop until it closes.
 */
using System;
using System.Windows.Forms;

namespace Next2Me
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
