using System;
using System.Windows.Forms;

namespace PocketShopping
{
    static class Program
    {
        /// <summary>
        /// Windows Forms on the desktop runs with a single-threaded apartment entry point.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
