/*
 * Carries the DialogResult of a closed dialog as event data; Result can be given to the
 * constructor or set afterwards.
 */
using System;
using System.Windows.Forms;

namespace Fluid.Classes
{
    /// <summary>
    /// Which button closed a dialog.
    /// </summary>
    public class DialogEventArgs : EventArgs
    {
        public DialogEventArgs()
        {
        }

        public DialogEventArgs(DialogResult result)
        {
            Result = result;
        }

        public DialogResult Result { get; set; }
    }
}
