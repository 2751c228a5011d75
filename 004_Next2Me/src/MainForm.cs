using System;
using System.Drawing;
using System.Windows.Forms;
using Fluid.Controls;

namespace Next2Me
{
    /// <summary>
    /// Window holding the Fluid host with the pages maximized.
    /// </summary>
    class MainForm : Form
    {
        private FluidHost m_Host;
        private Pages m_Pages;

        public MainForm()
        {
            this.Text = "Next2Me";
            this.ClientSize = new Size(240, 294);

            m_Host = new FluidHost();
            m_Host.Dock = DockStyle.Fill;
            this.Controls.Add(m_Host);

            // Pages reads the menu resources and the position detector while initialising, so it
            // is built after the host exists.
            m_Pages = new Pages();
            m_Pages.ShowMaximized(ShowTransition.None);
        }

        protected override void OnClosed(EventArgs e)
        {
            m_Pages.Dispose();
            base.OnClosed(e);
        }
    }
}
