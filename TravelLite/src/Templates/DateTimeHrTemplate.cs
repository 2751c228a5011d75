/*
 * Renders a bound KeyValueItem as one centered bold label. OnBindValue reads a four-digit time
 * from ItemValue, picks an AM or PM prefix from its numeric value, and splits the digits into hour
 * and minute. Any other value clears the label.
 */
using Fluid.Controls;
using System.Drawing;
using System.Windows.Forms;
using TravelLiteLib.ValueObject;

namespace TravelLite.Templates
{
    /// <summary>
    /// Displays a four digit time string such as "1430" as "PM  14 : 30".
    /// </summary>
    public class DateTimeHrTemplate : FluidTemplate
    {
        private FluidLabel lblLabel;
        public DateTimeHrTemplate()
        {

        }
        protected override void InitControl()
        {
            base.InitControl();
            base.Bounds = new Rectangle(0, 0, 240, 40);
            // The label fills the 240 by 40 bounds, and anchors on all four sides stretch it with
            // the row.
            lblLabel = new FluidLabel("", 0, 3, 240, 40);
            lblLabel.LineAlignment = StringAlignment.Center;
            lblLabel.Alignment = StringAlignment.Center;
            lblLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            lblLabel.Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
            
            base.Controls.Add(lblLabel);
        }
        protected override void OnBindValue(object value)
        {
            KeyValueItem kvi = value as KeyValueItem;
            if (kvi != null)
            {
                // ItemValue must be four digits; 1200 and above count as PM, but the hour stays in
                // 24 hour form, e.g. "1530" shows "PM  15 : 30".
                if (int.Parse(kvi.ItemValue.ToString()) >= 1200)
                {
                    lblLabel.Text = "PM  "+kvi.ItemValue.ToString().Substring(0,2)+" : " + kvi.ItemValue.ToString().Substring(2,2);
                }
                else
                {
                    // Below 1200 gives AM, e.g. "0830" parses to 830 and shows "AM  08 : 30"; a
                    // value shorter than four characters makes Substring throw.
                    lblLabel.Text = "AM  " + kvi.ItemValue.ToString().Substring(0, 2) + " : " + kvi.ItemValue.ToString().Substring(2, 2);
                }
               
            }
            else
            {
                // Null or non-KeyValueItem values leave the label blank instead of throwing.
                lblLabel.Text = string.Empty;
            }
        }
    }
}
