using System;
using System.Drawing;
using System.Windows.Forms;
using Fluid.Controls;

namespace Next2Me
{
    /// <summary>
    /// Window holding the Fluid host with the pages maximized, and the menu for exit and the
    /// distance unit.
    /// </summary>
    class MainForm : Form
    {
        private FluidHost m_Host;
        private Pages m_Pages;
        private MenuItem m_MetersItem;
        private MenuItem m_MilesItem;

        public MainForm()
        {
            this.Text = "Next2Me";
            this.ClientSize = new Size(240, 294);

            m_MetersItem = new MenuItem(Properties.Resources.MENU_METERS, OnUnitClick);
            m_MetersItem.Checked = !Next2Me.Classes.BusinessDetailItem.UseMiles;
            m_MilesItem = new MenuItem(Properties.Resources.MENU_MILES, OnUnitClick);
            m_MilesItem.Checked = Next2Me.Classes.BusinessDetailItem.UseMiles;
            this.Menu = new MainMenu(new MenuItem[] {
                new MenuItem(Properties.Resources.MENU_EXIT, delegate { this.Close(); }),
                m_MetersItem, m_MilesItem });

            m_Host = new FluidHost();
            m_Host.Dock = DockStyle.Fill;
            this.Controls.Add(m_Host);

            // Pages reads the menu resources and the position detector while initialising, so it
            // is built after the host exists.
            m_Pages = new Pages();
            m_Pages.ShowMaximized(ShowTransition.None);
        }

        private void OnUnitClick(object sender, EventArgs e)
        {
            Next2Me.Classes.BusinessDetailItem.UseMiles = sender == m_MilesItem;
            m_MetersItem.Checked = !Next2Me.Classes.BusinessDetailItem.UseMiles;
            m_MilesItem.Checked = Next2Me.Classes.BusinessDetailItem.UseMiles;
            m_Pages.Invalidate();
        }

        protected override void OnClosed(EventArgs e)
        {
            m_Pages.Dispose();
            base.OnClosed(e);
        }
    }
}
