/*
 * Draws one row of a business result list: a bold name on top, and below it either the address or
 * a short summary on the left and the distance on the right. OnBindValue fills the labels from the
 * bound item. LayoutTemplate recomputes scaled label bounds after each item update and whenever
 * ButtonStretch changes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Fluid.Controls;

namespace Next2Me.Templates
{
    class BusinessItemTemplate : FluidTemplate
    {
        /// <summary>
        /// Only a change to this value triggers a re-layout. The value itself is never used in the
        /// layout.
        /// </summary>
        private int m_ButtonStretch = 100;

        private FluidLabel m_NameLabel;
        private FluidLabel m_AddressLabel;
        private FluidLabel m_DistanceLabel;

        public BusinessItemTemplate() : base()
        {

        }

        protected override void InitControl()
        {
            base.InitControl();

            // Equal to the field's initial value, so the setter skips LayoutTemplate, which would
            // run before the labels exist.
            this.ButtonStretch = 100;

            this.Bounds = new System.Drawing.Rectangle(0, 0, 240, 34);

            // Initial bounds are unscaled. LayoutTemplate replaces them with scaled ones.
            m_NameLabel = new FluidLabel("", 8, 2, 224, 20);
            m_NameLabel.LineAlignment = StringAlignment.Center;
            m_NameLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            m_NameLabel.Font = new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Bold);
            m_NameLabel.ForeColor = Color.Black;

            m_AddressLabel = new FluidLabel("", 8, m_NameLabel.Bounds.Bottom, 158, 15);
            m_AddressLabel.LineAlignment = StringAlignment.Far;
            m_AddressLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            m_AddressLabel.Font = new Font(FontFamily.GenericSansSerif, 7.0f, FontStyle.Regular);

            m_DistanceLabel = new FluidLabel("", 158, m_NameLabel.Bounds.Bottom, 66, 15);
            m_DistanceLabel.LineAlignment = StringAlignment.Far;
            m_DistanceLabel.Alignment = StringAlignment.Far;
            m_DistanceLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            m_DistanceLabel.Font = new Font(FontFamily.GenericSansSerif, 7.0f, FontStyle.Bold);

            this.Controls.Add(m_DistanceLabel);
            this.Controls.Add(m_NameLabel);
            this.Controls.Add(m_AddressLabel);
        }

        public int ButtonStretch
        {
            get { return m_ButtonStretch; }
            set
            {
                if (m_ButtonStretch != value)
                {
                    m_ButtonStretch = value;
                    LayoutTemplate();
                }
            }
        }

        protected override void OnBindValue(object value)
        {
            if (value is Next2Me.Classes.BusinessDetailItem)
            {
                Next2Me.Classes.BusinessDetailItem item = value as Next2Me.Classes.BusinessDetailItem;
                m_NameLabel.Text = item.Name;
                if (item is Next2Me.Classes.WikipediaDetailItem)
                {
                    string summary = (item as Next2Me.Classes.WikipediaDetailItem).Summary;
                    // Keeps at most 30 characters and always appends the ellipsis. A 45-character
                    // summary gives its first 30 plus "...", and a 12-character one gives all 12
                    // plus "...".
                    m_AddressLabel.Text = summary.Substring(0, System.Math.Min(30, summary.Length)) + "...";
                }
                else
                {
                    // The street and its comma are left out when the street is null or empty. For
                    // example, "Main St 1" and "Springfield" give "Main St 1, Springfield", while
                    // an empty street gives just "Springfield".
                    m_AddressLabel.Text = (item.Street != null && item.Street.Length > 0 ? item.Street + ", " : "") + item.City;
                }
                m_DistanceLabel.Text = item.GetFormattedDistance();
            }
            else
            {
                // Only the name is cleared. The address and distance labels keep whatever text
                // they held before.
                m_NameLabel.Text = "";
            }
        }

        protected override void OnItemUpdate(object value)
        {
            base.OnItemUpdate(value);
            LayoutTemplate();
        }

        /// <summary>
        /// BeginInit and EndInit bracket the three bound changes. All sizes are scaled from the
        /// 240-wide design.
        /// </summary>
        private void LayoutTemplate()
        {
            this.BeginInit();

            int scaledStdMargin = this.ScaleX(8);

            m_NameLabel.Bounds = new Rectangle(scaledStdMargin, this.ScaleY(2), this.Width - 2 * scaledStdMargin, this.ScaleY(20));
            m_AddressLabel.Bounds = new Rectangle(scaledStdMargin, m_NameLabel.Bounds.Bottom, this.ScaleX(158), this.ScaleY(15));
            // Right-aligns the distance label against the margin. At an unscaled width of 240 its
            // x is 240 - 8 - 66 = 166.
            m_DistanceLabel.Bounds = new Rectangle((this.Width - scaledStdMargin - this.ScaleX(66)), m_NameLabel.Bounds.Bottom, this.ScaleX(66), this.ScaleY(15));

            this.EndInit();
        }
    }
}
