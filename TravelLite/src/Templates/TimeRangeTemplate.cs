/*
 * Renders a 60-pixel row whose layout depends on the bound KeyValueItem's ItemKey: a "Start" or
 * "End" row shows a label and a time button, and a "Button" row shows Set and Cancel buttons.
 * OnBindValue first hides every control with InitTemplateControl, then shows the group for the
 * key, so controls from an earlier binding do not stay visible. Clicks are forwarded as the
 * ClickSet, ClickCancel and ClickHr events. ClickHr passes the row index so the host can tell
 * which row's time to change.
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
    public class TimeRangeTemplate : FluidTemplate
    {
        private FluidLabel lblLabel;
        private FluidButton btnHrTime;
        private FluidButton btnSet;
        private FluidButton btnCancel;

        public TimeRangeTemplate()
        {
        }
        protected override void InitControl()
        {
            base.InitControl();

            this.Bounds = new Rectangle(0, 0, 240, 60);

            lblLabel = new FluidLabel("年", 8, 10, 90, 40) { LineAlignment = StringAlignment.Center, Anchor = AnchorStyles.Left|AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Right, Font = new Font(FontFamily.GenericSansSerif, 14F, FontStyle.Bold) };
            base.Controls.Add(lblLabel);
            
            // Placed 3 pixels after the label: 8 + 90 + 3 = 101.
            btnHrTime = new FluidButton("24", lblLabel.Right + 3, 8, 100, 45) { LineAlignment = StringAlignment.Center, Alignment = System.Drawing.StringAlignment.Center, Anchor = AnchorStyles.None , BackColor = Color.Black, ForeColor = Color.White, Shape = ButtonShape.Rectangle};
            btnHrTime.Click += new EventHandler(bHrTime_Click);
            btnHrTime.Font = new Font(FontFamily.GenericSansSerif, 14F, FontStyle.Bold);
            base.Controls.Add(btnHrTime);

            
            // Centers the Set/Cancel pair, whose total width is 100 + 10 + 100 = 210. With the
            // 240-pixel bounds above, XRange is (240 - 210) / 2 = 15, and Cancel starts at 115 +
            // 10 = 125.
            int XRange = (Width - 210) /2;
            // Set and Cancel start hidden; only a "Button" row makes them visible.
            btnSet = new FluidButton("Set", XRange, 10, 100, 40) { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = StringAlignment.Center, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right, Font = new Font(FontFamily.GenericSansSerif, 11F, FontStyle.Bold), Visible = false, BackColor = Theme.Current.ButtomSeemore };
            btnSet.Click += new EventHandler(bItemSet_Click);
            btnSet.ForeColor = System.Drawing.Color.White;
            base.Controls.Add(btnSet);



            
            btnCancel = new FluidButton("Cancel", btnSet.Right + 10, 10, 100, 40) { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = StringAlignment.Center, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right , Font = new Font(FontFamily.GenericSansSerif, 11F, FontStyle.Bold), Visible = false , BackColor = Theme.Current.ButtomSeemore };
            btnCancel.Click += new EventHandler(bItemCancel_Click);
            btnCancel.ForeColor = System.Drawing.Color.White;
            base.Controls.Add(btnCancel);            
        }


        /// <summary>
        /// 點擊取消按鈕觸發的事件
        /// </summary>
        public event EventHandler ClickCancel;
        private void bItemCancel_Click(object sender, EventArgs e)
        {
            if (ClickCancel != null)
                ClickCancel(this, EventArgs.Empty);
        }

        /// <summary>
        /// 點擊SET按鈕觸發的事件
        /// </summary>
        public event EventHandler ClickSet;
        private void bItemSet_Click(object sender, EventArgs e)
        {
            if (ClickSet != null)
                ClickSet(this, EventArgs.Empty);
        }



        /// <summary>
        /// 點擊時間按鈕觸發的事件
        /// </summary>
        public event EventHandler ClickHr;
        /// <summary>
        /// Unlike ClickSet and ClickCancel, the sender passed here is the row's ItemIndex, not the
        /// template, so handlers must cast it to int.
        /// </summary>
        private void bHrTime_Click(object sender, EventArgs e)
        {
            if (ClickHr != null)
                ClickHr(this.ItemIndex, EventArgs.Empty);
        }




        /// <summary>
        /// Hides all four controls. OnBindValue calls this before showing the group for the current
        /// key, so a key other than the three known ones leaves the row blank.
        /// </summary>
        private  void InitTemplateControl()
        {
            btnHrTime.Visible = false;
            btnCancel.Visible = false;
            btnSet.Visible = false;
            lblLabel.Visible = false;
        }
        private void InitButtonTemplateControl()
        {
            btnCancel.Visible = true;
            btnSet.Visible = true;
        }

        private void InitDateTimeTemplateControl()
        {
            btnHrTime.Visible = true;
            lblLabel.Visible = true;
        }


        protected override void OnBindValue(object value)
        {
            KeyValueItem item = value as KeyValueItem;
            if (item != null)
            {
                
                InitTemplateControl();

                if (item.ItemKey == "Start" || item.ItemKey == "End")
                {
                    InitDateTimeTemplateControl();
                    // A non-empty ItemValue2 means the time is set: the label shows ItemValue and
                    // the button joins the two parts, so ItemValue2 "08" and ItemValue3 "30" give
                    // "08 : 30". Otherwise both are blanked.
                    if (item.ItemValue2 != "")
                    {//設定時間合法
                        lblLabel.Text = item.ItemValue;
                        btnHrTime.Text = item.ItemValue2.ToString() + " : " + item.ItemValue3.ToString();
                    }
                    else
                    {
                        lblLabel.Text = string.Empty;
                        btnHrTime.Text = string.Empty;

                    }
                }
                else if (item.ItemKey == "Button")//設定按扭
                {
                    // Texts are cleared even though the label and time button are hidden in this
                    // layout.
                    InitButtonTemplateControl();
                    //賦默認值
                    lblLabel.Text = string.Empty;
                    btnHrTime.Text = string.Empty;
                }
            }
            else
            {
                // A value that is not a KeyValueItem clears the texts but leaves the visibility
                // from the previous binding unchanged.
                lblLabel.Text = string.Empty;
                btnHrTime.Text = string.Empty;
            }
        }
    }
}
