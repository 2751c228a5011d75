/*
 * Draws one row of the fare list, choosing its layout from both the bound value's type and the
 * row's ItemIndex. InitControl creates an overlapping centered title label and three side-by-side
 * fare columns, so only visibility and blank text keep the two layouts apart. For a fare item,
 * every label is hidden first, and the fare columns come back unless the index is 0. For any other
 * value the fare texts are blanked, not hidden. The title is shown with text only for a
 * KeyValueItem at index 0 and is blanked otherwise.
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
    /// Fare row template; index 0 is the title row and every other index is a fare row.
    /// </summary>
    public class TWRailwayTrainTicketFeeTemplate : FluidTemplate
    {
        private FluidLabel lblLabelTitle;
        private FluidLabel lblLabelTrainType;
        private FluidLabel lblLabelTickeType;
        private FluidLabel lblLabelNewPrice;

        public TWRailwayTrainTicketFeeTemplate()
        {
        }

        protected override void InitControl()
        {
            base.InitControl();
            base.Bounds = new Rectangle(0, 0, 240, 40);
            // The title is 230 wide and centered, and it starts 3 pixels below the top like the
            // fare columns.
            this.lblLabelTitle = new FluidLabel("", 0, 3, 230, 40);
            this.lblLabelTitle.LineAlignment = StringAlignment.Center;
            this.lblLabelTitle.Alignment = StringAlignment.Center;
            this.lblLabelTitle.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblLabelTitle.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            base.Controls.Add(this.lblLabelTitle);
            this.lblLabelTrainType = new FluidLabel("", 10, 3, 115, 40);
            this.lblLabelTrainType.LineAlignment = StringAlignment.Center;
            this.lblLabelTrainType.Alignment = StringAlignment.Near;
            this.lblLabelTrainType.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblLabelTrainType.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            base.Controls.Add(this.lblLabelTrainType);
            // Each fare column starts 5 pixels after the previous one's right edge: train type
            // runs from 10 to 125, ticket type from 130 to 170, and price starts at 175.
            this.lblLabelTickeType = new FluidLabel("", this.lblLabelTrainType.Right + 5, 3, 40, 40);
            this.lblLabelTickeType.LineAlignment = StringAlignment.Center;
            this.lblLabelTickeType.Alignment = StringAlignment.Near;
            this.lblLabelTickeType.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblLabelTickeType.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            base.Controls.Add(this.lblLabelTickeType);
            this.lblLabelNewPrice = new FluidLabel("", this.lblLabelTickeType.Right + 5, 3, 75, 40);
            this.lblLabelNewPrice.LineAlignment = StringAlignment.Center;
            this.lblLabelNewPrice.Alignment = StringAlignment.Near;
            this.lblLabelNewPrice.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblLabelNewPrice.ForeColor = Color.Red;
            this.lblLabelNewPrice.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            base.Controls.Add(this.lblLabelNewPrice);
        }

        /// <summary>
        /// Only the fare branch of OnBindValue calls this, so binding a title does not hide the
        /// fare labels; it only empties their text.
        /// </summary>
        private void InitTemplateControl()
        {
            this.lblLabelTitle.Visible = false;
            this.lblLabelTrainType.Visible = false;
            this.lblLabelTickeType.Visible = false;
            this.lblLabelNewPrice.Visible = false;
        }

        private void InitTickPricTemplateControl()
        {
            this.lblLabelTrainType.Visible = true;
            this.lblLabelTickeType.Visible = true;
            this.lblLabelNewPrice.Visible = true;
        }

        private void InitTitleTemplateControl()
        {
            this.lblLabelTitle.Visible = true;
        }

        protected override void OnBindValue(object value)
        {
            if (value is TrainPriceExcel)
            {
                TrainPriceExcel item = value as TrainPriceExcel;
                // Hiding first also hides the title, so a recycled row that last showed the title
                // does not keep it over the fare columns.
                this.InitTemplateControl();
                // A fare item at index 0 shows nothing, because that slot belongs to the title.
                if (base.ItemIndex != 0)
                {
                    this.InitTickPricTemplateControl();
                    this.lblLabelTrainType.Text = item.TrainType;
                    // The ticket type goes through getTickType and is not shown raw.
                    this.lblLabelTickeType.Text = this.getTickType(item.TicketType);
                    // The price is joined to the unit as it stands: a NewPrice of 100 shows "100
                    // 元".
                    this.lblLabelNewPrice.Text = item.NewPrice + " 元";
                }
            }
            else
            {
                // Visibility is not changed here, so a title row leaves the fare labels as the
                // last bind set them, only with empty text.
                this.lblLabelTrainType.Text = string.Empty;
                this.lblLabelTickeType.Text = string.Empty;
                this.lblLabelNewPrice.Text = string.Empty;
            }
            // Checked separately from the fare branch so the title label is cleared on every bind
            // and a recycled row never keeps stale text.
            if (value is KeyValueItem)
            {
                if (base.ItemIndex == 0)
                {
                    this.InitTitleTemplateControl();
                    // ItemValue must be non-null here, because ToString is called on it.
                    this.lblLabelTitle.Text = (value as KeyValueItem).ItemValue.ToString();
                }
                else
                {
                    // A KeyValueItem outside index 0 only gets blank title text; the title's
                    // visibility is left as the previous bind set it.
                    this.lblLabelTitle.Text = string.Empty;
                }
            }
            else
            {
                this.lblLabelTitle.Text = string.Empty;
            }
        }

        /// <summary>
        /// Only "Go" maps to one-way; every other value, null included, shows return.
        /// </summary>
        private string getTickType(string sValue)
        {
            // This is an exact, case-sensitive comparison, so "go" also falls through to the
            // return text.
            if (sValue == "Go")
            {
                return "單程";
            }
            return "去回";
        }
    }
}
