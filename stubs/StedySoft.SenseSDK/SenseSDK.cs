// Stand-in for the enums and the SIP class of StedySoft.SenseSDK, an outside Windows Mobile UI
// library (binary only, not to be had here).
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PocketShopping.Tests")]

namespace StedySoft.SenseSDK
{
    /// <summary>State of a check box or radio entry; On/Checked and Off/Unchecked are one value each.</summary>
    public enum ItemStatus
    {
        Off = 0,
        On = 1,
        Unchecked = Off,
        Checked = On
    }

    /// <summary>Where a text entry puts its caption: left of the box, or above it.</summary>
    public enum SenseTexboxLayoutStyle
    {
        Right,
        Top
    }

    public enum SenseMessageBoxButtons
    {
        OK,
        YesNo
    }

    /// <summary>Ties the soft keyboard to a window. The desktop has no soft keyboard: says what was done.</summary>
    public static class SIP
    {
        public static void Enable(IntPtr hWnd)
        {
            Console.WriteLine("SIP: soft keyboard tied to window 0x" + hWnd.ToString("X"));
        }
    }
}
