using System;
using System.Drawing;
using System.Windows.Forms;

using Fluid.Controls;
using Next2Me.Classes;

namespace Next2Me.Templates
{
    /// <summary>
    /// Row template of the main menu: icon and title for a category, the title alone for a group
    /// header, and a text box with a search button for the free-text search row, its title as
    /// the hint in the box while it is empty.
    /// </summary>
    class MainMenuItemTemplate : FluidTemplate
    {
        private FluidButton m_IconButton;
        private FluidLabel m_TitleLabel;
        private FluidTextBox m_SearchTextBox;
        private FluidButton m_SearchButton;

        /// <summary>
        /// Text typed into the search row; kept here because the template is re-bound to every row.
        /// </summary>
        private string m_SearchText = "";

        public MainMenuItemTemplate() : base()
        {

        }

        protected override void InitControl()
        {
            base.InitControl();
            this.Bounds = new System.Drawing.Rectangle(0, 0, 240, 32);

            m_IconButton = new FluidButton("", 6, 4, 24, 24);
            m_IconButton.Anchor = AnchorStyles.Left | AnchorStyles.Top;
            m_IconButton.Shape = ButtonShape.Flat;
            m_IconButton.Enabled = false;

            m_TitleLabel = new FluidLabel("", 38, 0, 196, 32);
            m_TitleLabel.LineAlignment = StringAlignment.Center;
            m_TitleLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            m_TitleLabel.Font = new Font(FontFamily.GenericSansSerif, 9.0f, FontStyle.Bold);

            m_SearchTextBox = new FluidTextBox("", 6, 4, 190, 24);
            m_SearchTextBox.LineAlignment = StringAlignment.Center;
            m_SearchTextBox.Anchor = AnchorStyles.None;
            m_SearchTextBox.Font = new Font(FontFamily.GenericSansSerif, 9.0f, FontStyle.Regular);
            m_SearchTextBox.ShowBorder = true;
            m_SearchTextBox.AllowEdit = true;
            m_SearchTextBox.TextChanged += OnSearchTextChanged;

            m_SearchButton = new FluidButton("", 202, 4, 32, 24);
            m_SearchButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_SearchButton.Image = Properties.Resources.SEARCH;
            m_SearchButton.BackColor = Theme.ItemButtonColor;
            m_SearchButton.Click += OnSearchButtonClick;

            this.Controls.Add(m_IconButton);
            this.Controls.Add(m_TitleLabel);
            this.Controls.Add(m_SearchTextBox);
            this.Controls.Add(m_SearchButton);
        }

        protected override void OnBindValue(object value)
        {
            bool isSearch = value is SearchItem;
            // Hiding the text box would take the focus from it while other rows are painted, so
            // it is given no room instead.
            m_SearchTextBox.Bounds = isSearch ? new Rectangle(this.ScaleX(6), this.ScaleY(4), this.Width - this.ScaleX(50), this.ScaleY(24)) : Rectangle.Empty;
            m_SearchButton.Visible = isSearch;
            // In the search row the title is the grey (disabled) hint inside the box while it is empty.
            m_TitleLabel.Visible = !isSearch || m_SearchText.Length == 0;
            m_TitleLabel.Enabled = !isSearch;
            m_IconButton.Visible = value is MainMenuItem;

            if (isSearch)
            {
                m_SearchTextBox.Text = m_SearchText;
                m_TitleLabel.Text = Properties.Resources.MAINMENU_SEARCH;
                m_TitleLabel.Bounds = Rectangle.Inflate(m_SearchTextBox.Bounds, -this.ScaleX(4), 0);
            }
            else if (value is MainMenuItem)
            {
                MainMenuItem item = value as MainMenuItem;
                m_IconButton.Image = item.Icon;
                m_TitleLabel.Text = item.Title;
                m_TitleLabel.Bounds = new Rectangle(this.ScaleX(38), 0, this.Width - this.ScaleX(44), this.Height);
            }
            else if (value is GroupHeader)
            {
                m_TitleLabel.Text = (value as GroupHeader).Title;
                m_TitleLabel.Bounds = new Rectangle(this.ScaleX(6), 0, this.Width - this.ScaleX(12), this.Height);
            }
            else
            {
                m_TitleLabel.Text = "";
            }
        }

        private void OnSearchTextChanged(object sender, EventArgs e)
        {
            m_SearchText = m_SearchTextBox.Text;
        }

        private void OnSearchButtonClick(object sender, EventArgs e)
        {
            Search();
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // The template may be bound to another row by now; the focused box is the search row's.
            if (e.KeyCode == Keys.Enter && m_SearchTextBox.Focused)
            {
                Search();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Searches near the current position for the typed text; the text names the results page.
        /// </summary>
        private void Search()
        {
            string text = m_SearchText.Trim();
            if (text.Length > 0)
            {
                Pages.Instance.PerformSearch(text, text);
            }
        }

        public bool IsSearchFocused
        {
            get { return m_SearchTextBox.Focused; }
        }

        public override void Focus()
        {
            m_SearchTextBox.Focus();
        }

        /// <summary>
        /// Types a key into the search text box, focusing it first.
        /// </summary>
        public void InsertKey(KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r') return;
            if (!m_SearchTextBox.Focused) Focus();
            if (m_SearchTextBox.Focused) m_SearchTextBox.OnKeyPress(e);
        }
    }
}
