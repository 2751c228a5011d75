/*
 * Shows a fixed-height header above a list of summary lines for one Wikipedia item. SetItem puts
 * the item's name in the header and fills the list from ListBuilder.GetSummary. OnSizeChanged
 * keeps the header on top and lets the list fill the remaining height.
 */
using System.Drawing;
using Fluid.Controls;
using Next2Me.Classes;
using Next2Me.ListBoxes;

namespace Next2Me
{
    class SummaryViewPanel : FluidPanel
    {
        /// <summary>
        /// Unscaled pixels. InitControl uses it as is, while OnSizeChanged scales it with ScaleY.
        /// </summary>
        private const int HEADER_HEIGHT = 24;

        private MapViewHeader m_Header;

        private WikipediaSummaryListBox m_ListBox;

        public SummaryViewPanel() : base()
        {

        }

        protected override void InitControl()
        {
            base.InitControl();

            this.Bounds = new Rectangle(0, 0, 240, 300);
            this.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;

            m_Header = new MapViewHeader();
            m_Header.Bounds = new System.Drawing.Rectangle(0, 0, this.Width, HEADER_HEIGHT);
            // Anchor is None because OnSizeChanged places both children by hand.
            m_Header.Anchor = System.Windows.Forms.AnchorStyles.None;

            m_ListBox = new WikipediaSummaryListBox();
            m_ListBox.Bounds = new Rectangle(0, m_Header.Bounds.Bottom, this.Width, this.Height - HEADER_HEIGHT);
            m_ListBox.Anchor = System.Windows.Forms.AnchorStyles.None;

            this.Controls.Add(m_Header);
            this.Controls.Add(m_ListBox);
        }

        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);

            // A size change can arrive before InitControl has created the children, so resizing is
            // skipped until they exist.
            if (m_Header == null)
            {
                return;
            }

            m_Header.Bounds = new System.Drawing.Rectangle(0, 0, this.Width, this.ScaleY(HEADER_HEIGHT));
            m_ListBox.Bounds = new Rectangle(0, m_Header.Bounds.Bottom, this.Width, this.Height - this.ScaleY(HEADER_HEIGHT));
        }

        /// <summary>
        /// Relies on InitControl having run, since it writes to both children.
        /// </summary>
        public void SetItem(Next2Me.Classes.WikipediaDetailItem item)
        {
            m_Header.SetHeaderText(item.Name);
            m_ListBox.Items = Next2Me.Classes.ListBuilder.GetSummary(item);
        }
    }
}
