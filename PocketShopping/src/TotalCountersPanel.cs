/*
 * Builds a 240 by 20 pixel status strip with a caption on the left and, on the right, a bold
 * partial/total counter and a bold currency total, all coloured from the current theme. Callers
 * push values in through write-only setters, which rewrite the labels at once. The price label's
 * visibility starts from the ShowPrices application setting, which defaults to shown. Mode
 * recolours the counter and price.
 */
using System.Drawing;
using System.Windows.Forms;
using Fluid.Controls;

namespace PocketShopping {
    public class TotalCountersPanel : FluidPanel {
        private FluidLabel nameLabel;
		private FluidLabel countLabel;
		private FluidLabel priceLabel;
        private ShoppingList.ModeType m_mode;

		protected int partialCount = 0;
		protected int totalCount = 0;

		protected override void InitControl()
		{
			Theme theme = Theme.Current;

			base.InitControl();
			Bounds = new Rectangle(0, 0, 240, 20);
			this.BackColor = theme.ButtonsBackColor;

			nameLabel = new FluidLabel("", 0, 0, 115, 20);
			nameLabel.Format.FormatFlags = 0;
			// The caption is anchored on all four sides so it stretches with the panel, while the
			// counter and price stay pinned to the right edge.
			nameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            nameLabel.Font = new Font(FontFamily.GenericSansSerif, 9.0f, FontStyle.Regular);
			nameLabel.BackColor = Color.Transparent;
			nameLabel.ForeColor = theme.ButtonsForeColor;
			nameLabel.LineAlignment = StringAlignment.Center;
			nameLabel.Alignment = StringAlignment.Near;

			countLabel = new FluidLabel("", 110, 0, 60, 20);
			countLabel.Format.FormatFlags = 0;
            countLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            countLabel.Font = new Font(FontFamily.GenericSansSerif, 9.0f, FontStyle.Bold);
			countLabel.BackColor = Color.Transparent;
			countLabel.ForeColor = theme.ButtonsForeColor;
			countLabel.LineAlignment = StringAlignment.Center;
			countLabel.Alignment = StringAlignment.Far;

			priceLabel = new FluidLabel("", 170, 0, 70, 20);
			priceLabel.Format.FormatFlags = 0;
            priceLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            priceLabel.Font = new Font(FontFamily.GenericSansSerif, 9.0f, FontStyle.Bold);
			priceLabel.BackColor = Color.Transparent;
			priceLabel.ForeColor = theme.ButtonsForeColor;
			priceLabel.LineAlignment = StringAlignment.Center;
			priceLabel.Alignment = StringAlignment.Far;

			double val = 0;
			// The price starts as zero in the current culture's currency format.
			priceLabel.Text = val.ToString("C");

			Controls.Add(nameLabel);
			Controls.Add(countLabel);
			Controls.Add(priceLabel);

			TotalPriceVisible = AppSettings.GetValue("ShowPrices", true);

		}

		public string Text
		{
			get { return nameLabel.Text; }
			set { nameLabel.Text = value; }
		}

		/// <summary>
		/// Both counter setters store their number and rebuild the text from both stored numbers,
		/// so they can be set in any order; for example, partial 3 and total 10 show "3/10".
		/// </summary>
		public int TotalCount
		{
			set
			{
				totalCount = value;
				countLabel.Text = string.Format("{0}/{1}", partialCount, totalCount);
			}
		}

		public int PartialCount
		{
			set
			{
				partialCount = value;
				countLabel.Text = string.Format("{0}/{1}", partialCount, totalCount);
			}
		}

		public double TotalPrice
		{
			set
			{
				priceLabel.Text = value.ToString("C");
			}
		}

		public bool TotalPriceVisible
		{
			get { return priceLabel.Visible; }
			set { priceLabel.Visible = value; }
		}

        public ShoppingList.ModeType Mode
        {
            get { return m_mode; }
            set
            {
                m_mode = value;
                Color counterForeColor;

                // Shopping mode shows the counters in white, and any other mode uses IndianRed.
                // This replaces the theme colour set in InitControl.
                counterForeColor = (m_mode == ShoppingList.ModeType.Shopping) ? Color.White : Color.IndianRed;

                this.countLabel.ForeColor = counterForeColor;
                this.priceLabel.ForeColor = counterForeColor;
            }
        }

    }
}
