// Stand-in for Microsoft.WindowsCE.Forms.InputPanel of the .NET Compact Framework: the Windows Mobile
// soft keyboard ("SIP"). The desktop has none; switching it on or off prints one line.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        private bool enabled;

        public event EventHandler EnabledChanged;

        public InputPanel()
        {
        }

        public InputPanel(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>Whether the soft keyboard shows; a change raises EnabledChanged.</summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value)
                    return;
                enabled = value;
                Console.WriteLine("InputPanel: soft keyboard " + (value ? "shown" : "hidden"));
                if (EnabledChanged != null)
                    EnabledChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>The screen area the keyboard leaves free: all of the working area here.</summary>
        public Rectangle VisibleDesktop
        {
            get { return Screen.PrimaryScreen.WorkingArea; }
        }
    }
}
