/*
 * Entry point: runs MainForm as the application's main window on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace TravelLite
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
