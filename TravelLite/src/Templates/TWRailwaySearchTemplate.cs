/*
 * Row template for a search form list. Each bound KeyValueItem's ItemKey decides which controls
 * the row shows: a caption with its chosen value and a ">" marker, the Search and offline-search
 * pair, Clear, or Sync. OnBindValue first hides everything and then shows only the controls for
 * that key. As a result, a template reused for another row keeps nothing from its previous
 * binding. Button clicks are re-raised as the four public events, with the template as sender.
 */
namespace TravelLite.Templates
{
    using Fluid;
    using Fluid.Controls;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using TravelLite.ListBoxes;
    using TravelLite.MPages;
    using TravelLite.Themes;
    using TravelLiteLib.AppCode;
    using TravelLiteLib.ValueObject;

    public class TWRailwaySearchTemplate : FluidTemplate
    {
        private FluidLabel label;
        private FluidLabel lblpoint;
        private FluidLabel lblSelectData;
        private FluidButton btnSearch;
        private FluidButton btnClear;
        private FluidButton btnSync;
        private FluidButton btnSearchOffline;

        public TWRailwaySearchTemplate()
        {
        }

        protected override void InitControl()
        {
            base.InitControl();
            base.Bounds = new Rectangle(0, 0, 240, 40);
            this.label = new FluidLabel("", 15, 0, 75, 40);
            this.label.LineAlignment = StringAlignment.Center;
            this.label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            base.Controls.Add(this.label);
            // Placed 5 pixels to the right of the caption; shows the value currently chosen for
            // that field.
            this.lblSelectData = new FluidLabel("", this.label.Right + 5, 0, 150, 40);
            this.lblSelectData.LineAlignment = StringAlignment.Center;
            this.lblSelectData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblSelectData.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            base.Controls.Add(this.lblSelectData);
            // The ">" marker is anchored right and not left, so it stays at the right edge when
            // the row is resized.
            this.lblpoint = new FluidLabel("", 200, 0, 36, 42);
            this.lblpoint.Alignment = StringAlignment.Far;
            this.lblpoint.LineAlignment = StringAlignment.Center;
            this.lblpoint.ForeColor = Theme.Current.ListSecondaryForeColor;
            this.lblpoint.Font = new Font(FontFamily.GenericSansSerif, 7f, FontStyle.Bold);
            this.lblpoint.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.lblpoint.Text = ">";
            base.Controls.Add(this.lblpoint);
            // Centres the Search and offline pair, whose combined width is 107 + 5 + 107 = 219.
            // With the 240-wide bounds, (240 - 219) / 2 = 10 by integer division.
            int Xpoint = (base.Width - 219) / 2;
            this.btnSearch = new FluidButton("Search", Xpoint, 5, 107, 30);
            this.btnSearch.Alignment = StringAlignment.Center;
            this.btnSearch.LineAlignment = StringAlignment.Center;
            this.btnSearch.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnSearch.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            // Every button starts hidden. OnBindValue makes visible only those matching the row's
            // key.
            this.btnSearch.Visible = false;
            this.btnSearch.BackColor = Theme.Current.ButtomSeemore;
            this.btnSearch.Click += new EventHandler(this.bItemSearch_Click);
            this.btnSearch.ForeColor = Color.White;
            base.Controls.Add(this.btnSearch);
            this.btnSearchOffline = new FluidButton("離線查詢", this.btnSearch.Right + 5, 5, 107, 30);
            this.btnSearchOffline.Alignment = StringAlignment.Center;
            this.btnSearchOffline.LineAlignment = StringAlignment.Center;
            this.btnSearchOffline.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnSearchOffline.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            this.btnSearchOffline.Visible = false;
            this.btnSearchOffline.BackColor = Theme.Current.ButtomSeemore;
            this.btnSearchOffline.Click += new EventHandler(this.bItemSearchOff_Click);
            this.btnSearchOffline.ForeColor = Color.White;
            base.Controls.Add(this.btnSearchOffline);
            // Clear and Sync share the same bounds. No key shows both, so they never overlap on
            // screen.
            this.btnClear = new FluidButton("Clear", 5, 5, 230, 30);
            this.btnClear.Alignment = StringAlignment.Center;
            this.btnClear.LineAlignment = StringAlignment.Center;
            this.btnClear.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnClear.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            this.btnClear.Visible = false;
            this.btnClear.BackColor = Theme.Current.ButtomSeemore;
            this.btnClear.Click += new EventHandler(this.bItemClear_Click);
            this.btnClear.ForeColor = Color.White;
            base.Controls.Add(this.btnClear);
            this.btnSync = new FluidButton("同步車站資料", 5, 5, 230, 30);
            this.btnSync.Alignment = StringAlignment.Center;
            this.btnSync.LineAlignment = StringAlignment.Center;
            this.btnSync.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnSync.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            this.btnSync.Visible = false;
            this.btnSync.BackColor = Theme.Current.ButtomSeemore;
            this.btnSync.Click += new EventHandler(this.bItemSync_Click);
            this.btnSync.ForeColor = Color.White;
            base.Controls.Add(this.btnSync);
        }

        /// <summary>
        /// Each click handler drops the button sender and raises the matching event with the
        /// template as sender and EventArgs.Empty. Nothing happens when there are no subscribers.
        /// </summary>
        private void bItemSync_Click(object sender, EventArgs e)
        {
            if (this.ClickSyncOfflineTimeTable != null)
            {
                this.ClickSyncOfflineTimeTable(this, EventArgs.Empty);
            }
        }

        private void bItemSearchOff_Click(object sender, EventArgs e)
        {
            if (this.ClickSearchOffline != null)
            {
                this.ClickSearchOffline(this, EventArgs.Empty);
            }
        }

        private void bItemClear_Click(object sender, EventArgs e)
        {
            if (this.ClickClear != null)
            {
                this.ClickClear(this, EventArgs.Empty);
            }
        }

        private void bItemSearch_Click(object sender, EventArgs e)
        {
            if (this.ClickSearch != null)
            {
                this.ClickSearch(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hides every child control. Each binding calls this first, then shows what its key needs.
        /// </summary>
        private void InitTemplateControl()
        {
            this.label.Visible = false;
            this.lblpoint.Visible = false;
            this.btnClear.Visible = false;
            this.btnSearch.Visible = false;
            this.lblSelectData.Visible = false;
            this.btnSync.Visible = false;
            this.btnSearchOffline.Visible = false;
        }

        /// <summary>
        /// Caption rows show the three labels but none of the buttons.
        /// </summary>
        private void InitMenuTemplateControl()
        {
            this.label.Visible = true;
            this.lblpoint.Visible = true;
            this.lblSelectData.Visible = true;
        }

        /// <summary>
        /// Both search buttons appear together. Only btnSearch takes its text from the bound item;
        /// the offline button keeps its constructor caption.
        /// </summary>
        private void InitButtonSearchTemplateControl()
        {
            this.btnSearch.Visible = true;
            this.btnSearchOffline.Visible = true;
        }

        private void InitButtonClearTemplateControl()
        {
            this.btnClear.Visible = true;
        }

        private void InitButtonSysncTemplateControl()
        {
            this.btnSync.Visible = true;
        }

        /// <summary>
        /// Dispatches on ItemKey, matched exactly as spelled, including "lable". For caption rows,
        /// ItemValue2 names the field and ItemValue3 holds the chosen value or null.
        /// </summary>
        protected override void OnBindValue(object value)
        {
            if (value is KeyValueItem)
            {
                KeyValueItem item = value as KeyValueItem;
                this.InitTemplateControl();
                if (item.ItemKey == "lable")
                {
                    this.InitMenuTemplateControl();
                    this.label.Text = item.ItemValue.ToString();
                    // The type of ItemValue3 is tied to ItemValue2: StationItem for the station
                    // fields, KeyValueItem for TrainType, DateTime for SearchDate and string for
                    // SearchTime. A mismatched type throws, because the `as` casts give null
                    // before a member access and the DateTime unbox fails.
                    if (item.ItemValue3 != null)
                    {
                        if (item.ItemValue2 == "StartStation" || item.ItemValue2 == "EndStation")
                        {
                            this.lblSelectData.Text = (item.ItemValue3 as StationItem).Name;
                        }
                        else if (item.ItemValue2 == "TrainType")
                        {
                            this.lblSelectData.Text = (item.ItemValue3 as KeyValueItem).ItemValue;
                        }
                        if (item.ItemValue2 == "SearchDate")
                        {
                            this.lblSelectData.Text = ((DateTime)item.ItemValue3).ToString("yyyy/MM/dd");
                        }
                        if (item.ItemValue2 == "SearchTime")
                        {
                            this.lblSelectData.Text = (item.ItemValue3 as string).ToString();
                        }
                    }
                    else
                    {
                        // No value chosen yet. Date and time rows show defaults; other fields show
                        // nothing.
                        this.lblSelectData.Text = string.Empty;
                        if (item.ItemValue2 == "SearchDate")
                        {
                            // Defaults to today's date, then returns so the clear at the end does
                            // not overwrite it.
                            this.lblSelectData.Text = DateTime.Now.ToString("yyyy/MM/dd");
                            return;
                        }
                        if (item.ItemValue2 == "SearchTime")
                        {
                            // Default range runs from the current hour to three hours later, each
                            // with "00" minutes. At 14:25 this gives "1400|1700". If adding three
                            // hours crosses midnight, as at 22:10, where the end would be "0100",
                            // the end is capped at "2359", giving "2200|2359".
                            string itemValue3 = DateTime.Now.ToString("HH") + "00";
                            string itemValue4 = (DateTime.Now.AddHours(3)).ToString("HH") + "00";
                            if (System.DateTime.Now.AddHours(3).ToString("yyyyMMdd") != System.DateTime.Now.ToString("yyyyMMdd"))
                                itemValue4 = "2359";


                            this.lblSelectData.Text = itemValue3 + "|" + itemValue4;
                            return;
                        }
                        this.lblSelectData.Text = string.Empty;
                    }
                }
                else if (item.ItemKey == "buttonSearch")
                {
                    this.InitButtonSearchTemplateControl();
                    this.btnSearch.Text = item.ItemValue.ToString();
                }
                else if (item.ItemKey == "buttonClear")
                {
                    this.InitButtonClearTemplateControl();
                    this.btnClear.Text = item.ItemValue.ToString();
                }
                else if (item.ItemKey == "buttonSync")
                {
                    this.InitButtonSysncTemplateControl();
                    this.btnSync.Text = item.ItemValue.ToString();
                }
                else
                {
                    // Unknown key: all controls stay hidden and the value label is cleared.
                    this.lblSelectData.Text = string.Empty;
                }
            }
            else
            {
                // Any value that is not a KeyValueItem, null included, gives a blank row with both
                // labels emptied.
                this.InitTemplateControl();
                this.label.Text = string.Empty;
                this.lblSelectData.Text = string.Empty;
            }
        }

        /// <summary>
        /// Raised by the button click handlers above; subscribers receive the template as sender.
        /// </summary>
        public event EventHandler ClickSyncOfflineTimeTable;

        public event EventHandler ClickSearchOffline;

        public event EventHandler ClickSearch;

        public event EventHandler ClickClear;
    }
}
