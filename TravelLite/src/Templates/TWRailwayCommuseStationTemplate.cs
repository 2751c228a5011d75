/*
 * Shows a station name in a single full-width bold label that InitControl builds and OnBindValue
 * fills for each bound row. The label is reached through the lblLabel field, which only
 * InitControl assigns, so InitControl has to run before any bind.
 */
namespace TravelLite.Templates
{
    using Fluid;
    using Fluid.Controls;
    using System.Drawing;
    using System.Windows.Forms;
    using TravelLite.Themes;
    using TravelLiteLib.ValueObject;

    /// <summary>
    /// List row that shows one station name, centered.
    /// </summary>
    public class TWRailwayCommuseStationTemplate : FluidTemplate
    {
        private FluidLabel lblLabel;

        public TWRailwayCommuseStationTemplate()
        {
        }

        protected override void InitControl()
        {
            base.InitControl();
            base.Bounds = new Rectangle(0, 0, 240, 40);
            // The label starts 2 pixels down but keeps the full 40-pixel height, so with centered
            // line alignment the text sits slightly below the row's middle.
            FluidLabel label1 = new FluidLabel("", 0, 2, 240, 40);
            label1.LineAlignment = StringAlignment.Center;
            label1.Alignment = StringAlignment.Center;
            // Anchored on all four sides so the label stretches with the row if the template is
            // resized.
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblLabel = label1;
            label1.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            base.Controls.Add(label1);
        }

        /// <summary>
        /// Any value other than a StationItem, null included, leaves an empty row instead of
        /// throwing.
        /// </summary>
        protected override void OnBindValue(object value)
        {
            if (value is StationItem)
            {
                // The type test above has already passed, so this cast cannot yield null here.
                StationItem item = value as StationItem;
                this.lblLabel.Text = item.Name;
            }
            else
            {
                this.lblLabel.Text = string.Empty;
            }
        }
    }
}
