/*
 * Renders one summary entry as a single large label filling a 240 by 200 row. OnBindValue copies
 * the entry's InfoValue into the label, or clears it when the value is not a WikipediaSummaryItem.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Fluid.Controls;
using Next2Me.Classes;

namespace Next2Me.Templates
{
    class WikipediaSummaryItemTemplate : FluidTemplate
    {
        /// <summary>
        /// Stored only, with no effect on layout or drawing.
        /// </summary>
        private int m_ButtonStretch = 100;

        private FluidLabel m_InfoValueLabel;

        public WikipediaSummaryItemTemplate() : base()
        {

        }

        protected override void InitControl()
        {
            base.InitControl();
            this.Bounds = new System.Drawing.Rectangle(0, 0, 240, 200);

            // Insets the label by 3 pixels on every side of the row: 240 - 6 = 234 wide and 200 -
            // 6 = 194 high.
            m_InfoValueLabel = new FluidLabel("", 3, 3, 234, 194);
            m_InfoValueLabel.LineAlignment = StringAlignment.Near;
            m_InfoValueLabel.Alignment = StringAlignment.Near;
            // Zero clears every flag on the label's Format object.
            m_InfoValueLabel.Format.FormatFlags = 0;
            m_InfoValueLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            m_InfoValueLabel.Font = new Font(FontFamily.GenericSansSerif, 10.0f, FontStyle.Regular);
            this.Controls.Add(m_InfoValueLabel);

        }

        public int ButtonStretch
        {
            get { return m_ButtonStretch; }
            set
            {
                if (m_ButtonStretch != value)
                {
                    m_ButtonStretch = value;
                }
            }
        }

        protected override void OnBindValue(object value)
        {
            if (value is Next2Me.Classes.WikipediaSummaryItem)
            {
                WikipediaSummaryItem item = value as WikipediaSummaryItem;
                m_InfoValueLabel.Text = item.InfoValue;
            }
            else
            {
                m_InfoValueLabel.Text = "";
            }
        }
    }
}
