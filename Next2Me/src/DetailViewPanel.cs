/*
 * Builds a details page of ten label and value rows under a name header, with a button leading on
 * to an article's summary. InitControl creates every row once, in a fixed order. SetItem fills the
 * values, hides the rows that do not apply to the kind of item, and calls LayoutRows, which stacks
 * only the visible rows below the header. The field names, the values and the shown flags are
 * three arrays matched by index, with the summary row last. OnSizeChanged repeats the layout at
 * the new width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fluid.Controls;
using Next2Me.Classes;

namespace Next2Me
{
    /// <summary>
    /// Details page: a name header above label and value rows of every field of the item, and for
    /// an article its summary snippet with a button to the summary page.
    /// </summary>
    class DetailViewPanel : FluidPanel
    {
        /// <summary>
        /// Design sizes in unscaled pixels; LayoutRows and OnSizeChanged pass them through ScaleX
        /// or ScaleY.
        /// </summary>
        private const int HEADER_HEIGHT = 24;
        private const int ROW_HEIGHT = 20;
        /// <summary>
        /// Height of the last row only, the summary, which may wrap onto several lines.
        /// </summary>
        private const int SUMMARY_HEIGHT = 54;
        private const int LABEL_WIDTH = 90;

        private MapViewHeader m_Header;
        /// <summary>
        /// A field label and the value label at the same index form one row.
        /// </summary>
        private FluidLabel[] m_FieldLabels;
        private FluidLabel[] m_ValueLabels;
        private FluidButton m_SummaryButton;
        private BusinessDetailItem m_Item;

        protected override void InitControl()
        {
            base.InitControl();

            this.Bounds = new Rectangle(0, 0, 240, 300);
            this.BackColor = Theme.ListBackColor;
            this.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;

            m_Header = new MapViewHeader();
            m_Header.Bounds = new Rectangle(0, 0, this.Width, HEADER_HEIGHT);
            m_Header.Anchor = AnchorStyles.None;
            this.Controls.Add(m_Header);

            // This order must match the values and shown arrays in SetItem. The summary must stay
            // last, because LayoutRows gives the last index the taller height.
            string[] fields = new string[] {
                Properties.Resources.DETAIL_FIELD_NAME, Properties.Resources.DETAIL_FIELD_STREET,
                Properties.Resources.DETAIL_FIELD_CITY, Properties.Resources.DETAIL_FIELD_REGION,
                Properties.Resources.DETAIL_FIELD_COUNTRY, Properties.Resources.DETAIL_FIELD_PHONENUMBER,
                Properties.Resources.DETAIL_FIELD_LATITUDE, Properties.Resources.DETAIL_FIELD_LONGITUDE,
                Properties.Resources.DETAIL_FIELD_DISTANCE, Properties.Resources.DETAIL_FIELD_SUMMARY };
            m_FieldLabels = new FluidLabel[fields.Length];
            m_ValueLabels = new FluidLabel[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                // Rows are created at top 0; LayoutRows sets their real positions.
                m_FieldLabels[i] = new FluidLabel(fields[i], 4, 0, LABEL_WIDTH, ROW_HEIGHT);
                m_FieldLabels[i].Anchor = AnchorStyles.None;
                m_FieldLabels[i].LineAlignment = StringAlignment.Near;
                m_FieldLabels[i].Font = new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Bold);
                m_FieldLabels[i].ForeColor = Theme.ListSecondaryForeColor;

                // The value column starts where the label column ends (4 + 90 = 94), and 94 + 142
                // leaves 4 pixels of the 240-pixel design width.
                m_ValueLabels[i] = new FluidLabel("", 4 + LABEL_WIDTH, 0, 142, ROW_HEIGHT);
                m_ValueLabels[i].Anchor = AnchorStyles.None;
                m_ValueLabels[i].LineAlignment = StringAlignment.Near;
                m_ValueLabels[i].Font = new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Regular);
                m_ValueLabels[i].ForeColor = Theme.ListForeColor;
                m_ValueLabels[i].Format = new StringFormat { Trimming = StringTrimming.EllipsisCharacter };

                this.Controls.Add(m_FieldLabels[i]);
                this.Controls.Add(m_ValueLabels[i]);
            }
            // The summary may take several lines.
            m_ValueLabels[fields.Length - 1].Format.FormatFlags = 0;

            m_SummaryButton = new FluidButton(Properties.Resources.BUTTON_SHOW_SUMMARY, 4, 0, 120, 26);
            m_SummaryButton.Anchor = AnchorStyles.None;
            m_SummaryButton.BackColor = Theme.ButtonsBackColor;
            m_SummaryButton.ForeColor = Theme.ButtonsForeColor;
            m_SummaryButton.Click += OnSummaryButtonClick;
            this.Controls.Add(m_SummaryButton);
        }

        public void SetItem(BusinessDetailItem item)
        {
            // Stored before the null check, so a null item makes the summary button do nothing
            // while the rows keep their old text.
            m_Item = item;
            if (item == null) return;
            WikipediaDetailItem article = item as WikipediaDetailItem;

            m_Header.SetHeaderText(item.Name);
            string[] values = new string[] {
                item.Name, item.Street, item.City, item.Region, item.Country, item.PhoneNumber,
                item.Position.Latitude.ToString(), item.Position.Longitude.ToString(),
                item.GetFormattedDistance(), article != null ? article.Summary : null };
            // An article has no address or phone rows.
            bool[] shown = new bool[] {
                true, article == null, article == null, article == null, article == null, article == null,
                true, true, true, article != null };
            // A missing value shows as an empty label rather than the previous item's text.
            for (int i = 0; i < values.Length; i++)
            {
                m_ValueLabels[i].Text = values[i] ?? "";
                m_FieldLabels[i].Visible = shown[i];
                m_ValueLabels[i].Visible = shown[i];
            }
            m_SummaryButton.Visible = article != null;
            // Runs after the visibility flags are set, because the layout skips hidden rows. For
            // an article at design size, the rows start at 28, the summary row spans 108 to 162,
            // and the button sits at 166.
            LayoutRows();
        }

        private void LayoutRows()
        {
            if (m_FieldLabels == null) return;
            int top = m_Header.Bounds.Bottom + this.ScaleY(4);
            int labelWidth = this.ScaleX(LABEL_WIDTH);
            for (int i = 0; i < m_FieldLabels.Length; i++)
            {
                // Hidden rows take no space, so the rows below them move up.
                if (!m_FieldLabels[i].Visible) continue;
                int height = this.ScaleY(i == m_FieldLabels.Length - 1 ? SUMMARY_HEIGHT : ROW_HEIGHT);
                m_FieldLabels[i].Bounds = new Rectangle(this.ScaleX(4), top, labelWidth, height);
                // The width runs from the label column to 4 scaled pixels short of the right edge.
                m_ValueLabels[i].Bounds = new Rectangle(this.ScaleX(4) + labelWidth, top, this.Width - labelWidth - this.ScaleX(8), height);
                top += height;
            }
            m_SummaryButton.Bounds = new Rectangle(this.ScaleX(4), top + this.ScaleY(4), this.ScaleX(120), this.ScaleY(26));
        }

        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
            // A size change arriving before InitControl has built the header has nothing to place.
            if (m_Header == null) return;
            m_Header.Bounds = new Rectangle(0, 0, this.Width, this.ScaleY(HEADER_HEIGHT));
            LayoutRows();
        }

        /// <summary>
        /// Only reachable from this page, since the summary page is the one after it.
        /// </summary>
        private void OnSummaryButtonClick(object sender, EventArgs e)
        {
            // Does nothing when no item is set or the item is not an article.
            WikipediaDetailItem article = m_Item as WikipediaDetailItem;
            if (article != null) Pages.Instance.ShowWikipediaSummary(article);
        }
    }
}
