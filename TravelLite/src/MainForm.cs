/*
 * Main form that sets up the app's shared state in a fixed order. It stores itself in Instance,
 * installs the theme before InitializeComponent, creates ListBuilder.Instance, then creates and
 * slides in the BrowserClient. The left menu opens the About screen and stays disabled until that
 * screen raises Continue. The right menu would toggle the browser's button menu, but it is
 * disabled and blanked at startup. Closing the form calls ListBuilder.Instance.Close().
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using Fluid.Controls;

using TravelLite.Themes;
using TravelLite.AppCode;
using TravelLite.UIControl;

namespace TravelLite
{
    public partial class MainForm : Form
    {
        public BrowserClient Browser;
        public static MainForm Instance;

        public MainForm()
        {
            onInitForm();
        }

        private void onInitForm()
        {
            Instance = this;
            // Set before any templates are built, because they read Theme.Current in their
            // InitControl.
            Theme.Current = new DefaultTheme();

            InitializeComponent();

            this.Host.Bounds = this.Host.ClientBounds;

            this.Host.BackColor = Color.Red;

            // Created before BrowserClient, so the list boxes that call ListBuilder.Instance find
            // it set.
            ListBuilder.Instance = new ListBuilder();

            Browser = new BrowserClient();

            Browser.Bounds = new System.Drawing.Rectangle(0, 0, 240, 300);
            
            Browser.ShowMaximized(ShowTransition.Slide);

            this.menuItem2.Enabled = false;
            this.menuItem2.Text = "";

        }

        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ListBuilder.Instance.Close();
        }

        /// <summary>
        /// Toggles the browser's button menu. It plays the slide transition only when showing the
        /// menu, and calls SetSizeChange either way so the layout follows.
        /// </summary>
        private void ResetMenuItem()
        {
            if (BrowserClient.Instance.ButtonMenu.Visible)
            {
                BrowserClient.Instance.ButtonMenu.Visible = false;
            }
            else
            {
                BrowserClient.Instance.ButtonMenu.Visible = true;
                BrowserClient.Instance.ButtonMenu.Show(ShowTransition.Slide); 
            }
            BrowserClient.Instance.SetSizeChange();
        }

        private void menuItem2_Click(object sender, EventArgs e)
        {
            ResetMenuItem();
        }

        private void menuItem1_Click(object sender, EventArgs e)
        {
            // Disabling and blanking the item stops a second About screen from opening until
            // aboutme_Continue restores it.
            this.menuItem1.Enabled = false;
            this.menuItem1.Text = "";

            AboutmeScreen _aboutme = new AboutmeScreen();
            _aboutme.Continue += new EventHandler(aboutme_Continue);
            _aboutme.ShowMaximized(ShowTransition.Slide);
        }

        void aboutme_Continue(object sender, EventArgs e)
        {
            this.menuItem1.Enabled = true;
            this.menuItem1.Text = "關 於";
        }
    }
}
