/*
 * Renders one 40-pixel row that shows a date value followed by its weekday, as a Chinese character
 * in parentheses. OnBindValue takes a KeyValueItem, parses the string form of its ItemValue into a
 * DateTime, and passes that to getWeekChineName for the suffix. Any other bound value clears the
 * label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Fluid.Controls;
using Fluid;

using TravelLiteLib.AppCode;
using TravelLite.Themes;
using TravelLiteLib.ValueObject;

namespace TravelLite.Templates
{
    public class SimpleDateTimeTemplate : FluidTemplate
    {
        private FluidLabel lblLabel;

        public SimpleDateTimeTemplate()
        {
        }


        protected override void InitControl()
        {
            base.InitControl();

            this.Bounds = new Rectangle(0, 0, 240, 40);


            lblLabel = new FluidLabel(string.Empty, 15, 3, 200, 40) { LineAlignment = StringAlignment.Center, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right, Font = new Font(FontFamily.GenericSansSerif, 11F, FontStyle.Bold) };
            base.Controls.Add(lblLabel);
        }

        protected override void OnBindValue(object value)
        {
            KeyValueItem item = value as KeyValueItem;
            if (item != null)
            {
                // Convert.ToDateTime parses with the current culture and throws FormatException if
                // ItemValue's text is not a date, so only date strings can be bound here; a value
                // falling on a Monday yields "<value> (一)".
                lblLabel.Text = item.ItemValue.ToString() + " (" + getWeekChineName(Convert.ToDateTime(item.ItemValue.ToString())) + ")" ;

            }
            else
            {
                lblLabel.Text = string.Empty;
            }
        }

        private string getWeekChineName(DateTime dTime)
        {
            string chName = string.Empty;

            // DayOfWeek.ToString() gives the English enum name, and each case maps it to one
            // character; anything unmatched returns an empty string.
            switch (dTime.DayOfWeek.ToString())
            {
                case "Monday":
                    chName = "一";
                    break;
                case "Tuesday":
                    chName = "二";
                    break;
                case "Wednesday":
                    chName = "三";
                    break;
                case "Thursday":
                    chName = "四";
                    break;
                case "Friday":
                    chName = "五";
                    break;
                case "Saturday":
                    chName = "六";
                    break;
                case "Sunday":
                    chName = "日";
                    break;
                default:
                    break;
            }




            return chName;
        }
    }
}
