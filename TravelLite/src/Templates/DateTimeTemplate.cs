/*
 * A list-row template that shows a caption and value with optional up/down buttons, or a
 * Set/Cancel button pair, depending on the ItemKey of the bound KeyValueItem. InitControl creates
 * all six controls once, with Set and Cancel hidden. OnBindValue first hides everything and then
 * shows only the controls that kind of row needs. Up/Down clicks raise events whose sender is the
 * row's ItemIndex, not the template. Set/Cancel clicks raise events that pass the template itself.
 */
using System;
using System.Windows.Forms;
using Fluid.Controls;
using TravelLite.AppCode;
using System.Drawing;
using TravelLiteLib.ValueObject;
using TravelLite.Themes;

namespace TravelLite.Templates
{
    public class DateTimeTemplate : FluidTemplate
    {
        private FluidLabel lblLabel;
        private FluidLabel lblItem;
        private FluidButton btnUp;
        private FluidButton btnDown;
        private FluidButton btnSet;
        private FluidButton btnCancel;

        public DateTimeTemplate()
            : base()
        {
        }

        protected override void InitControl()
        {
            base.InitControl();

            // Bounds must be set first, because the centering of Set/Cancel below reads
            // this.Width.
            Rectangle r = new Rectangle(0, 0, 240, 60);
            this.Bounds = r;

            FluidLabel year = new FluidLabel("年", 8, 10, 45, 40);
            year.LineAlignment = StringAlignment.Center;
            year.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblLabel = year;
            year.Font = new Font(
                FontFamily.GenericSansSerif,
                14F,
                FontStyle.Bold
            );
            this.Controls.Add(year);

            // Placed 3 px right of the caption: 8 + 45 + 3 = 56, so the value spans 56 to 136.
            FluidLabel label = new FluidLabel("2009", year.Right + 3, 10, 80, 40);
            label.LineAlignment = StringAlignment.Center;
            label.Alignment = StringAlignment.Far;
            label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblItem = label;
            label.Font = new Font(
                FontFamily.GenericSansSerif,
                14F,
                FontStyle.Bold
            );
            this.Controls.Add(label);

            // x = 136 + 5 = 141, so Up spans 141 to 181 and Down spans 186 to 226, inside the
            // 240-px width.
            int x = label.Right + 5;

            FluidButton b = new FluidButton(string.Empty, x, 10, 40, 40);
            b.LineAlignment = StringAlignment.Center;
            b.Alignment = StringAlignment.Near;
            b.Anchor = AnchorStyles.None;
            this.btnUp = b;
            b.Image = ImageResource.AddNew;
            b.BackColor = Color.Black;
            b.ForeColor = Color.White;
            b.Shape = ButtonShape.Round;
            b.Click += new EventHandler(bUp_Click);
            this.Controls.Add(b);

            FluidButton b1 = new FluidButton(string.Empty, b.Right + 5, 10, 40, 40);
            b1.LineAlignment = StringAlignment.Center;
            b1.Alignment = StringAlignment.Near;
            b1.Anchor = AnchorStyles.None;
            b1.BackColor = Color.Black;
            b1.ForeColor = Color.White;
            b1.Image = ImageResource.Minus;
            b1.Shape = ButtonShape.Round;
            b1.Click += new EventHandler(bDown_Click);
            this.btnDown = b1;
            this.Controls.Add(b1);

            // 210 is two 100-px buttons plus a 10-px gap. With Width 240, x1 = 15, so Set spans 15
            // to 115 and Cancel spans 125 to 225, centered in the row.
            int x1 = (this.Width - 210) / 2;
            FluidButton bSet = new FluidButton("Set", x1, 5, 100, 40);
            bSet.Alignment = StringAlignment.Center;
            bSet.LineAlignment = StringAlignment.Center;
            bSet.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            bSet.Font = new Font(
                FontFamily.GenericSansSerif,
                11F,
                FontStyle.Bold
            );
            // Stays hidden until a "Button" row calls InitButtonTemplateControl.
            bSet.Visible = false;
            bSet.BackColor = Theme.Current.ButtomSeemore;

            bSet.Click += new EventHandler(bItemSet_Click);
            bSet.ForeColor = Color.White;
            this.btnSet = bSet;

            this.Controls.Add(bSet);

            FluidButton bCancel = new FluidButton("Cancel", bSet.Right + 10, 5, 100, 40);
            bCancel.Alignment = StringAlignment.Center;
            bCancel.LineAlignment = StringAlignment.Center;
            bCancel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            bCancel.Font = new Font(
                FontFamily.GenericSansSerif,
                11F,
                FontStyle.Bold
            );
            bCancel.Visible = false;
            bCancel.BackColor = Theme.Current.ButtomSeemore;
            bCancel.Click += new EventHandler(bItemCancel_Click);
            bCancel.ForeColor = Color.White;

            this.btnCancel = bCancel;
            this.Controls.Add(bCancel);
        }

        public event EventHandler ClickSet;

        public event EventHandler ClickCancel;

        private void bItemCancel_Click(object sender, EventArgs e)
        {
            if (this.ClickCancel != null)
            {
                this.ClickCancel(this, EventArgs.Empty);
            }
        }

        private void bItemSet_Click(object sender, EventArgs e)
        {
            if (this.ClickSet != null)
            {
                this.ClickSet(this, EventArgs.Empty);
            }
        }

        public event EventHandler ClickDown;

        public event EventHandler ClickUp;

        private void bDown_Click(object sender, EventArgs e)
        {
            if (this.ClickDown != null)
            {
                // The sender is the boxed int ItemIndex, so handlers must cast sender to int to
                // learn which row was clicked.
                this.ClickDown(base.ItemIndex, EventArgs.Empty);
            }
        }

        private void bUp_Click(object sender, EventArgs e)
        {
            if (this.ClickUp != null)
            {
                this.ClickUp(base.ItemIndex, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hides all six controls, so visibility from an earlier binding never carries over to the
        /// next one.
        /// </summary>
        private void InitTemplateControl()
        {
            this.btnUp.Visible = false;
            this.btnDown.Visible = false;
            this.btnCancel.Visible = false;
            this.btnSet.Visible = false;

            this.lblLabel.Visible = false;
            this.lblItem.Visible = false;
        }

        private void InitButtonTemplateControl()
        {
            this.btnCancel.Visible = true;
            this.btnSet.Visible = true;
        }


        /// <summary>
        /// Re-enables Up/Down, because binding a value that is not a KeyValueItem disables them.
        /// </summary>
        private void InitDateTimeTemplateControl()
        {
            this.btnUp.Visible = true;
            this.btnDown.Visible = true;
            this.btnUp.Enabled = true;
            this.btnDown.Enabled = true;

            this.lblLabel.Visible = true;
            this.lblItem.Visible = true;
        }

        protected override void OnBindValue(object value)
        {
            KeyValueItem item = value as KeyValueItem;

            if (item != null)
            {
                // Resetting before the branches means each kind of row only has to turn on the
                // controls it uses.
                InitTemplateControl();

                // Year rows show the caption and value, but Up/Down stay hidden from the reset.
                if (item.ItemKey == "Year")
                {
                    this.lblLabel.Visible = true;
                    this.lblItem.Visible = true;
                    this.lblLabel.Text = item.ItemValue;
                    this.lblItem.Text = item.ItemValue2.ToString();
                }
                else if (item.ItemKey == "Month" || item.ItemKey == "Day")
                {
                    InitDateTimeTemplateControl();
                    this.lblLabel.Text = item.ItemValue;
                    this.lblItem.Text = item.ItemValue2.ToString();
                }
                else if (item.ItemKey == "Button")
                {
                    InitButtonTemplateControl();
                    this.lblLabel.Text = string.Empty;
                    this.lblItem.Text = string.Empty;
                }
            }
            else
            {
                // Null or any other type clears the texts and disables Up/Down, but leaves their
                // visibility as it was.
                this.lblLabel.Text = string.Empty;
                this.lblItem.Text = string.Empty;
                this.btnUp.Enabled = false;
                this.btnDown.Enabled = false;
            }
        }
    }
}
