/*
 * Shows one bold line of text, cut with an ellipsis when too long, on a strip in the theme's
 * header colours; SetHeaderText replaces the text.
 */
using System.Drawing;
using System.Windows.Forms;
using Fluid.Controls;

namespace Next2Me
{
    /// <summary>
    /// Title strip above the map, details and summary pages showing the name of the item.
    /// </summary>
    class MapViewHeader : FluidPanel
    {
        private FluidLabel m_TextLabel;

        protected override void InitControl()
        {
            base.InitControl();

            this.Bounds = new Rectangle(0, 0, 240, 24);
            this.BackColor = Theme.ListHeaderBackColor;
            this.ForeColor = Theme.ListForeColor;

            m_TextLabel = new FluidLabel("", 4, 0, 232, 24);
            m_TextLabel.LineAlignment = StringAlignment.Center;
            // Anchored on all sides, so the label follows the strip when its owner resizes it.
            m_TextLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            m_TextLabel.Font = new Font(FontFamily.GenericSansSerif, 9.0f, FontStyle.Bold);
            m_TextLabel.ForeColor = Theme.ListForeColor;
            m_TextLabel.Format = new StringFormat { Trimming = StringTrimming.EllipsisCharacter };
            this.Controls.Add(m_TextLabel);
        }

        public void SetHeaderText(string text)
        {
            m_TextLabel.Text = text;
        }
    }
}
