using System;
using System.Windows.Forms;

namespace TravelLite
{
    internal static class Program
    {
        [MTAThread]
        private static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
