/*
 * Renders a 40-pixel row with a bold caption on the left and a fixed ">" marker on the right.
 * Binding a KeyValueItem sets the caption from ItemValue, and any other value clears it. The
 * marker never changes.
 */
using System.Drawing;
using System.Windows.Forms;

using Fluid.Controls;
using Fluid;

using TravelLiteLib.AppCode;
using TravelLite.Themes;
using TravelLiteLib.ValueObject;

namespace TravelLite.Templates
{
    public class TWRailwayTrainTypeTemlpate : FluidTemplate
    {
        private FluidLabel label;
        private FluidLabel lblpoint;
        public TWRailwayTrainTypeTemlpate()
        {
        }


        protected override void InitControl()
        {
            base.InitControl();

            this.Bounds = new Rectangle(0 ,0 , 240, 40);


            // The caption spans x 15 to 115, leaving room before the marker at x 200.
            label = new FluidLabel(string.Empty, 15, 0, 100 , 40) { LineAlignment = StringAlignment.Center, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right, Font = new Font(FontFamily.GenericSansSerif, 11F, FontStyle.Bold) };
            base.Controls.Add(label);


            // The marker is right-aligned in a 36-pixel box at x 200 and anchored right, so it
            // stays at the row's right edge. It is drawn smaller, in the theme's secondary color.
            lblpoint = new FluidLabel(string.Empty, 200, 4, 36, 42) { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center, ForeColor = Theme.Current.ListSecondaryForeColor, Font = new Font(FontFamily.GenericSansSerif, 7F, FontStyle.Regular), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right, Text = ">" };
            base.Controls.Add(lblpoint);
        }

        protected override void OnBindValue(object value)
        {

            KeyValueItem item = value as KeyValueItem;
            if (item != null)
            {
                label.Text = item.ItemValue.ToString();
                
            }
            else
            {
                label.Text = string.Empty;
            }
        }
    }
}
