/*
 * Draws one 240x40 list row for the search form, either as a title and value with a ">" marker or
 * as a full-width Search or Clear button. Five controls are created in InitControl. OnBindValue
 * first hides all five, then shows only those that the item's ItemKey calls for. On value rows,
 * ItemValue3 is formatted according to ItemValue2. Clicks on the buttons are raised as ClickSearch
 * and ClickClear. Because visibility is reset on every bind, controls shown for one item never
 * stay visible for the next.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fluid.Controls;
using TravelLite.Themes;
using TravelLiteLib.ValueObject;
using TravelLiteLib.AppCode;

namespace TravelLite.Templates
{
    public class TWRailwaySearchTickFeeTemplate : FluidTemplate
    {
        private FluidLabel label;
        private FluidLabel lblpoint;
        private FluidLabel lblSelectData;
        private FluidButton btnSearch;
        private FluidButton btnClear;

        public TWRailwaySearchTickFeeTemplate()
        {
            
        }

        protected override void InitControl()
        {
            base.InitControl();
          
            // Coordinates are laid out for a 240-wide row: the title spans x 15 to 90, the value
            // starts at 95 and the marker at 200.
            Bounds = new Rectangle(0, 0, 240, 40);
            FluidLabel l = new FluidLabel("", 15, 0, 75, 40);
            l.LineAlignment = StringAlignment.Center;
            l.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label = l;
            l.Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
            Controls.Add(l);
            // l.Right is 15 + 75 = 90, so the value label starts at x 95 with width 150.
            FluidLabel l2 = new FluidLabel("", l.Right + 05, 0, 150, 40);
            l2.LineAlignment = StringAlignment.Center;
            l2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblSelectData = l2;
            l2.Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
            Controls.Add(l2);
            // Anchored right, top and bottom only, so it keeps its distance from the right edge
            // when the row widens.
            FluidLabel l3 = new FluidLabel("",200, 0, 36, 42);
            l3.Alignment = StringAlignment.Far;
            l3.LineAlignment = StringAlignment.Center;
            l3.ForeColor = Themes.Theme.Current.ListSecondaryForeColor;
            l3.Font = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Bold);
            l3.Anchor = AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            l3.Text = ">";
            lblpoint = l3;
            Controls.Add(l3);
            //*******************btnSearch
            FluidButton button = new FluidButton("Search", 5, 5, 230, 30);
            button.Alignment = StringAlignment.Center;
            button.LineAlignment = StringAlignment.Center;
            button.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            button.Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
            // Both buttons use the same 5, 5, 230, 30 rectangle and start hidden; a bind shows at
            // most one of them.
            button.Visible = false;
            button.BackColor = Themes.Theme.Current.ButtomSeemore;
            button.Click += new EventHandler(button_Click);  
            button.ForeColor = Color.White;
            this.btnSearch = button;
            Controls.Add(button);

            //*******************btnClear
            FluidButton buttonClear = new FluidButton("Clear", 5, 5, 230, 30);
            buttonClear.Alignment = StringAlignment.Center;
            buttonClear.LineAlignment = StringAlignment.Center;
            buttonClear.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            buttonClear.Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
            buttonClear.Visible = false;
            buttonClear.BackColor = Themes.Theme.Current.ButtomSeemore;
            buttonClear.Click += new EventHandler(buttonClear_Click);
            buttonClear.ForeColor = Color.White;
            this.btnClear = buttonClear;
            Controls.Add(buttonClear);
        }

        
        #region OnClick
        /// <summary>
        /// Raised with the template as sender; TWRailwaySearchTickFeeListBox subscribes and raises
        /// its own events.
        /// </summary>
        public event EventHandler ClickSearch;
        public event EventHandler ClickClear;
        void buttonClear_Click(object sender, EventArgs e)
        {
            if (ClickClear != null)
            {
                ClickClear(this, EventArgs.Empty);
            }
        }
        void button_Click(object sender, EventArgs e)
        {
            if (ClickSearch != null)
            {
                ClickSearch(this, EventArgs.Empty);
            }
        }
        #endregion
        #region SetControlVisible
        /// <summary>
        /// Hides all five controls and runs first on every bind, so each branch needs only to show
        /// its own controls.
        /// </summary>
        private void InitTemplateControl()
        {
            this.label.Visible = false;
            this.lblpoint.Visible = false;
            this.btnClear.Visible = false;
            this.btnSearch.Visible = false;
            this.lblSelectData.Visible = false;
        }
        /// <summary>
        /// Value rows show the title, the selected value and the "&gt;" marker, but neither button.
        /// </summary>
        private void InitMenuTemplateControl()
        {
            this.label.Visible = true;
            this.lblpoint.Visible = true;
            this.lblSelectData.Visible = true;
        }
        private void InitButtonSearchTemplateControl()
        {
            this.btnSearch.Visible = true;
        }
        private void InitButtonClearTemplateControl()
        {
            this.btnClear.Visible = true;
        }
        #endregion
        /// <summary>
        /// The ItemKey picks the branch: "lable" gives a value row, "buttonSearch" or "buttonClear"
        /// gives one button, and any other key leaves everything hidden.
        /// </summary>
        protected override void OnBindValue(object value)
        {
            KeyValueItem item = value as KeyValueItem;
            if (item != null)
            {
                InitTemplateControl();
                if (item.ItemKey == "lable")
                {
                    InitMenuTemplateControl();
                    this.label.Text = item.ItemValue.ToString();
                    // ItemValue2 decides how ItemValue3 is read. A station key must hold a
                    // StationItem and SearchDate must hold a DateTime, otherwise the cast throws
                    // InvalidCastException.
                    if (item.ItemValue3 != null)
                    {
                        if (item.ItemValue2 == "StartStation" || item.ItemValue2 == "EndStation")
                        {
                            this.lblSelectData.Text = ((StationItem)item.ItemValue3).Name;
                        }
                        else if (item.ItemValue2 == "SearchDate")
                        {
                            // Formats the date as four-digit year, two-digit month and two-digit
                            // day, separated by slashes.
                            this.lblSelectData.Text = ((DateTime)item.ItemValue3).ToString("yyyy/MM/dd");
                        }
                    }
                    else
                    {
                        // With no stored value, the date row falls back to today's date and the
                        // station rows stay blank.
                        this.lblSelectData.Text = String.Empty;

                        if (item.ItemValue2 == "SearchDate")
                        {
                            this.lblSelectData.Text = System.DateTime.Now.ToString("yyyy/MM/dd");
                        }
                        else
                        {
                            this.lblSelectData.Text = String.Empty;

                        }
                    }
                }
                else if (item.ItemKey == "buttonSearch")
                {
                    InitButtonSearchTemplateControl();
                    this.btnSearch.Text = item.ItemValue.ToString();
                }
                else if (item.ItemKey == "buttonClear")
                {
                    InitButtonClearTemplateControl();
                    this.btnClear.Text = item.ItemValue.ToString();
                }
                else
                {
                    // The controls are already hidden by InitTemplateControl, so an unknown key
                    // only clears the value text.
                    this.lblSelectData.Text = String.Empty;
                }
            }
            else
            {
                // A null value, or one that is not a KeyValueItem, gives a blank row with every
                // control hidden.
                InitTemplateControl();
                this.label.Text = String.Empty;
                this.lblSelectData.Text = String.Empty;
            }
        }
    }
}
