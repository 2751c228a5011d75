/*
 * Draws one row of a station list on a 240 by 50 area: a bold label for the station name and a
 * small right-aligned ">" marker. OnBindValue shows the name of a bound StationItem and blanks the
 * label for any other value.
 */
using Fluid.Controls;
using System.Drawing;
using System.Windows.Forms;
using TravelLiteLib.ValueObject;

namespace TravelLite.Templates
{
    public class TWRailwayStationListTemplate : FluidTemplate
    {
        private FluidLabel label;
        private FluidLabel lblpoint;
        public TWRailwayStationListTemplate()
        {

        }
        protected override void InitControl()
        {
            base.InitControl();
            base.Bounds = new Rectangle(0, 0, 240, 50);
            label = new FluidLabel("", 15, 0, 224, 40);
            label.LineAlignment = StringAlignment.Center;
            label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            label.Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
            
            base.Controls.Add(label);
            // The marker spans x 200 to 236 and overlaps the right end of the label, which reaches
            // x 239. Both are anchored to the right edge so they widen together.
            lblpoint = new FluidLabel("", 200, 4, 36, 42);
            lblpoint.Alignment = StringAlignment.Far;
            lblpoint.LineAlignment = StringAlignment.Center;
            lblpoint.ForeColor = Themes.Theme.Current.ListSecondaryForeColor;
            lblpoint.Font = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular);
            lblpoint.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            lblpoint.Text = ">";
            base.Controls.Add(lblpoint);

        }
        protected override void OnBindValue(object value)
        {
            StationItem kvi = value as StationItem;
            // A null or non-StationItem value clears the text, so a reused row never keeps an
            // earlier name.
            if (kvi != null)
            {                
                label.Text = kvi.Name.ToString();

            }
            else
            {
                label.Text = string.Empty;
            }
        }
    }
}
