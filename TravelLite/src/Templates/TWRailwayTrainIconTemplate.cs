/*
 * Renders a 40-pixel row with a small circular icon followed by bold text. OnBindValue copies
 * ItemValue into the label and ItemValue3, cast to Image, into the icon. A value that is not a
 * KeyValueItem clears both.
 */
using System.Drawing;
using System.Windows.Forms;

using Fluid.Controls;
using Fluid;

using TravelLiteLib.AppCode;
using TravelLite.Themes;
using TravelLiteLib.ValueObject;
using TravelLite.AppCode;

namespace TravelLite.Templates
{
    public class TWRailwayTrainIconTemplate : FluidTemplate
    {
        private FluidLabel label;
        private FluidButton imgIcon;

        public TWRailwayTrainIconTemplate()
        {
        }


        protected override void InitControl()
        {
            base.InitControl();

            this.Bounds = new Rectangle(0, 0, 240, 40);


            // Enabled is false so the button does not respond as a button. TrainEveryday is shown
            // until a value is bound.
            imgIcon = new FluidButton(string.Empty, 15, 13, 20,20) { LineAlignment = StringAlignment.Center, Alignment = System.Drawing.StringAlignment.Near, Anchor = AnchorStyles.None, Image = ImageResource.TrainEveryday, Enabled = false , Shape = ButtonShape.Circle };
            base.Controls.Add(imgIcon);

            // The label starts 5 pixels after the icon: 15 + 20 + 5 = 40.
            label = new FluidLabel(string.Empty, imgIcon.Right + 5, 13, 200, 40) { LineAlignment = StringAlignment.Center, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right, Format = new StringFormat(StringFormatFlags.NoClip), Font = new Font(FontFamily.GenericSansSerif, 10F, FontStyle.Bold) };
            base.Controls.Add(label);
        }

        protected override void OnBindValue(object value)
        {
            KeyValueItem item = value as KeyValueItem;
            if (item != null)
            {
                label.Text = item.ItemValue.ToString();
                // The direct cast throws InvalidCastException if ItemValue3 holds something other
                // than an Image; null is allowed and clears the icon.
                imgIcon.Image = (Image)item.ItemValue3;
                
            }
            else
            {
                label.Text = string.Empty;
                imgIcon.Image = null;
            }
        }
    }
}
