using System;
using System.Windows.Forms;

namespace PocketShopping
{
    static class Program
    {
        /// <summary>
        /// Compact Framework applications run with a multithreaded apartment entry point.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
