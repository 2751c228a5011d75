/*
 * A date picker list box shows four rows built by getDefaultDataSource: one each for year, month
 * and day, plus a button row, all drawn by a DateTimeTemplate. The template's up and down clicks
 * step the pending dateTimeValue by one unit of the clicked row. A step is refused when the result
 * would fall outside the window from today to maxDay days ahead. Clicking Set copies the pending
 * value into SelectItem and then raises ClickSet, while Cancel only raises ClickCancel.
 */
using System;
using Fluid;
using Fluid.Controls;
using TravelLiteLib;
using TravelLiteLib.ValueObject;
using TravelLite;
using TravelLite.Templates;
using TravelLiteLib.AppCode;

namespace TravelLite.ListBoxes
{
    public class DateTimeListBox : ListBoxBase
    {
        #region Fields
        private DateTimeTemplate _template;
        private NotifyList _dataSource;
        private DateTime _selectedItem;
        /// <summary>
        /// Pending value edited by the up and down buttons; it starts at the moment of
        /// construction, time of day included, and reaches SelectItem only on Set.
        /// </summary>
        private DateTime dateTimeValue = DateTime.Now;
        /// <summary>
        /// Number of days ahead of today the pending date may reach; the refusal dialog also shows
        /// this number.
        /// </summary>
        private int maxDay = 40;
        #endregion Fields

        #region Override Methods
        protected override void InitControl()
        {
            base.InitControl();
            this.ItemHeight = 60;
            // All four row indexes, 0 to 3, are passed as NotSelectedItem.
            this.NotSelectedItem = new int[]{0,1,2,3};

            _template = new DateTimeTemplate();
            _template.ClickUp += new EventHandler(_template_ClickUp);
            _template.ClickDown += new EventHandler(_template_ClickDown);
            _template.ClickSet += new EventHandler(_template_ClickSet);
            _template.ClickCancel += new EventHandler(_template_ClickCancel);
            
            this.Template = _template;

            // The row order built here fixes the indexes that setDateTimeValue writes: 0 is year,
            // 1 is month and 2 is day.
            _dataSource = getDefaultDataSource();
            base.DataSource = _dataSource;
            this.EnableInsertDeleteAnimation = true;
        }
        #endregion Override Methods

        #region Public Events
        public event EventHandler ClickSet;
        public event EventHandler ClickCancel;
        private void _template_ClickCancel(object sender, EventArgs e)
        {
            if (ClickCancel != null)
            {
                ClickCancel(this, EventArgs.Empty);
            }
        }

        private void _template_ClickSet(object sender, EventArgs e)
        {
            // SelectItem changes only here, so it keeps its default DateTime until the first Set.
            SelectItem = dateTimeValue;

            if (ClickSet != null)
            {
                ClickSet(this, EventArgs.Empty);
            }
        }
		
		/// <summary>
		/// Setting this goes through setDataSource, which also hands the list to the base list box.
		/// </summary>
		public NotifyList DataSource {
            get { return _dataSource; }
            set { setDataSource(value); }
        }
        /// <summary>
        /// nIndex picks the row (0 year, 1 month, 2 day) and nValue is the step, +1 or -1 from the
        /// handlers. For any other index newTime stays at DateTime.Now, which passes the range
        /// check and so replaces the pending value with the current moment. AddMonths and AddYears
        /// clamp the day, so 31 January plus one month gives the last day of February.
        /// </summary>
        private void setDateTimeValue(int nIndex, int nValue)
        {
            DateTime newTime = DateTime.Now;

            switch (nIndex)
            {
                case 0:
                    newTime = dateTimeValue.AddYears(nValue);
                    break;
                case 1:
                    newTime = dateTimeValue.AddMonths(nValue);
                    break;
                case 2:
                    newTime = dateTimeValue.AddDays(nValue);
                    break;
            }

            // A refused step leaves dateTimeValue and the rows unchanged.
            bool bResult = chkSelectedDateTime(newTime);
            if (!bResult)
            {
                Fluid.Controls.MessageDialog.Show("僅提供未來 " + maxDay + " 天查詢!", "OK");
                return;
            }

            // Once the value is accepted, rows 0 to 2 get the new year, month and day text, and
            // the list is reassigned and repainted so the template shows it.
            dateTimeValue = newTime;
            ((KeyValueItem)_dataSource[0]).ItemValue2 = dateTimeValue.Year.ToString();
            ((KeyValueItem)_dataSource[1]).ItemValue2 = dateTimeValue.Month.ToString();
            ((KeyValueItem)_dataSource[2]).ItemValue2 = dateTimeValue.Day.ToString();            
            this.DataSource = _dataSource;
            this.Refresh();

        }
        #endregion Public Events
        /// <summary>
        /// Both bounds are midnight dates, made by formatting today's date as text and parsing it
        /// back. The upper bound compares dates only, so any time on day maxDay passes, while the
        /// lower bound compares the full value against today's midnight. Example with maxDay 40 and
        /// today 1 January: 10 February is accepted, but 11 February and 31 December of the year
        /// before are rejected.
        /// </summary>
        private bool chkSelectedDateTime(DateTime dTime)
        {
            DateTime dToday = Convert.ToDateTime(DateTime.Now.ToString("yyyy/MM/dd"));
            DateTime dTarget = Convert.ToDateTime(DateTime.Now.AddDays(maxDay).ToString("yyyy/MM/dd"));
            if (dTime.Date > dTarget) return false;
            if (dTime < dToday) return false;

            return true;
        }
        #region Event Handler

        /// <summary>
        /// The template must raise ClickUp and ClickDown with the boxed row index as sender; any
        /// other sender makes the int unbox throw.
        /// </summary>
        private void _template_ClickDown(object sender, EventArgs e)
        {
            int nType = (int)sender;            
            setDateTimeValue(nType, -1);
        }

        private void _template_ClickUp(object sender, EventArgs e)
        {
            int nType = (int)sender;            
            setDateTimeValue(nType, 1);
        }
        #endregion Event Handler

        #region Override Method
        private NotifyList getDefaultDataSource()
        {
            string[] lbl = { "年", "月", "日", "" };
            string[] values = { "Year", "Month", "Day", "Button" };
            string[] values2 = { dateTimeValue.Year.ToString(), dateTimeValue.Month.ToString(), dateTimeValue.Day.ToString(), "" };

            NotifyList list = new NotifyList();
            KeyValueItem item = null;
            for (int i = 0; i < values.Length; i++)
            {
                item = new KeyValueItem();
                item.ItemKey = values[i].ToString();
                item.ItemValue = lbl[i].ToString();
                item.ItemValue2 = values2[i].ToString();
                list.Add(item);
            }
            return list;
        }
        private void setDataSource(NotifyList listSource)
        {
            _dataSource = listSource;
            base.DataSource = _dataSource;
        }
        #endregion Override Method

        #region Events
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Get Event Business Object
        /// </summary>
        public DateTime SelectItem
        {
            get { return _selectedItem; }
            private set { _selectedItem = value; }
        }
        #endregion Events
    }
}
