/*
 * Row template for the grouped station list, drawn 240×40, containing a label, four area buttons
 * and a common-station button, all created hidden. OnBindValue decides which of these appear from
 * the row's ItemIndex and its value. The area buttons raise ButtonClick with their index 0 to 3 as
 * sender, and the wide button raises ClickCommuseStation. The list box listens to both.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Fluid.Controls;

using TravelLiteLib.ValueObject;
using TravelLiteLib.AppCode;

namespace TravelLite.Templates
{
    public class TWRailwayGroupStationTemplate : FluidTemplate
    {
        FluidLabel label;
        FluidButton btnCmd1;
        FluidButton btnCmd2;
        FluidButton btnCmd3;
        FluidButton btnCmd4;
        FluidButton btnCommUseStation;

        public TWRailwayGroupStationTemplate()
        {
        }

        protected override void InitControl()
        {
            base.InitControl();
            Bounds = new System.Drawing.Rectangle(0, 0, 240, 40);

            label = new FluidLabel("", 8, 0, 224, 40);
            label.LineAlignment = StringAlignment.Center;
            label.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

            label.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);

            Controls.Add(label);

            // The four 50-wide buttons with 5-pixel gaps span 4×50 + 3×5 = 215, so on a 240-wide
            // row left = 12. The buttons then sit at 12, 67, 122 and 177.
            int left = (this.Width - 215) / 2;

            btnCmd1 = new FluidButton("北區", left, 5, 50, 30);
            btnCmd1.Alignment = StringAlignment.Center;
            btnCmd1.LineAlignment = StringAlignment.Center;
            btnCmd1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            btnCmd1.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            btnCmd1.Visible = false;

            btnCmd1.BackColor = Themes.Theme.Current.ButtomSeemore;
            btnCmd1.Click += new EventHandler(bItem1_Click);
            btnCmd1.ForeColor = Color.White;

            Controls.Add(btnCmd1);

            btnCmd2 = new FluidButton("中區", btnCmd1.Right + 5, 5, 50, 30);
            btnCmd2.Alignment = StringAlignment.Center;
            btnCmd2.LineAlignment = StringAlignment.Center;
            btnCmd2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            btnCmd2.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            btnCmd2.Visible = false;

            btnCmd2.BackColor = Themes.Theme.Current.ButtomSeemore;
            btnCmd2.Click += new EventHandler(bItem2_Click);
            btnCmd2.ForeColor = Color.White;

            Controls.Add(btnCmd2);

            btnCmd3 = new FluidButton("南區", btnCmd2.Right + 5, 5, 50, 30);
            btnCmd3.Alignment = StringAlignment.Center;
            btnCmd3.LineAlignment = StringAlignment.Center;
            btnCmd3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            btnCmd3.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            btnCmd3.Visible = false;

            btnCmd3.BackColor = Themes.Theme.Current.ButtomSeemore;
            btnCmd3.Click += new EventHandler(bItem3_Click);
            btnCmd3.ForeColor = Color.White;

            Controls.Add(btnCmd3);

            btnCmd4 = new FluidButton("東區", btnCmd3.Right + 5, 5, 50, 30);
            btnCmd4.Alignment = StringAlignment.Center;
            btnCmd4.LineAlignment = StringAlignment.Center;
            btnCmd4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            btnCmd4.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            btnCmd4.Visible = false;

            btnCmd4.BackColor = Themes.Theme.Current.ButtomSeemore;
            btnCmd4.Click += new EventHandler(bItem4_Click);
            btnCmd4.ForeColor = Color.White;

            Controls.Add(btnCmd4);

            // Centres the 230×30 button in the 240×40 row: (240-230)/2 = 5 across and (40-30)/2 =
            // 5 down.
            int commUseLeft = (this.Width - 230) / 2;
            int commUseTop = (this.Height - 30) / 2;

            btnCommUseStation = new FluidButton("常用的車站", commUseLeft, commUseTop, 230, 30);
            btnCommUseStation.Alignment = StringAlignment.Center;
            btnCommUseStation.LineAlignment = StringAlignment.Center;
            btnCommUseStation.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            btnCommUseStation.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            btnCommUseStation.Visible = false;

            btnCommUseStation.BackColor = Themes.Theme.Current.ButtomSeemore;
            btnCommUseStation.Click += new EventHandler(bComuse_Click);
            btnCommUseStation.ForeColor = Color.White;

            btnCommUseStation.Visible = false;

            btnCommUseStation.Shape = ButtonShape.RoundedRectangle;

            Controls.Add(btnCommUseStation);
        }

        public event EventHandler ClickCommuseStation;
        void bComuse_Click(object sender, EventArgs e)
        {
            if (ClickCommuseStation != null)
                ClickCommuseStation(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sends the index as a boxed int in the sender slot, and the list box casts it back with
        /// (int).
        /// </summary>
        void bItem1_Click(object sender, EventArgs e)
        {
            if (ButtonClick != null)
                ButtonClick(0, EventArgs.Empty);
        }
        void bItem2_Click(object sender, EventArgs e)
        {
            if (ButtonClick != null)
                ButtonClick(1, EventArgs.Empty);
        }
        void bItem3_Click(object sender, EventArgs e)
        {
            if (ButtonClick != null)
                ButtonClick(2, EventArgs.Empty);
        }
        void bItem4_Click(object sender, EventArgs e)
        {
            if (ButtonClick != null)
                ButtonClick(3, EventArgs.Empty);
        }
        public event EventHandler ButtonClick;

        /// <summary>
        /// Hides every control before each bind, so visibility set for one row does not carry over
        /// to another.
        /// </summary>
        private void InitTemplateControl()
        {
            label.Visible = false;
            btnCmd1.Visible = false;
            btnCmd2.Visible = false;
            btnCmd3.Visible = false;
            btnCmd4.Visible = false;
            btnCommUseStation.Visible = false;
        }

        private void InitStationGroupMenuList()
        {
            btnCmd1.Visible = true;
            btnCmd2.Visible = true;
            btnCmd3.Visible = true;
            btnCmd4.Visible = true;
        }

        private void InitStationList()
        {
            label.Visible = true;
        }

        /// <summary>
        /// For StationItem values: index 1 shows the area buttons, 2 and 4 or more show the label
        /// with the item's name, and 3 shows the common-station button. Index 0 and any other value
        /// type only get their label text cleared.
        /// </summary>
        protected override void OnBindValue(object value)
        {
            StationItem _stationitem = value as StationItem;

            if (_stationitem != null)
            {
                InitTemplateControl();
                if (ItemIndex == 1)
                {
                    InitStationGroupMenuList();
                }
                else if (ItemIndex == 2)
                {
                    InitStationList();
                    label.Text = _stationitem.Name.ToString();
                }
                else if (ItemIndex == 3)
                {
                    btnCommUseStation.Visible = true;
                }
                else if (ItemIndex >= 4)
                {
                    InitStationList();
                    label.Text = _stationitem.Name.ToString();
                }
            }
            else
            {
                label.Text = string.Empty;
            }
        }
    }
}
