/*
 * Shows a grouped list of the next 40 days and reports which day the user taps. InitControl builds
 * the rows once, putting a month header before each month's first day, and binds them. A tap runs
 * OnItemClick, then NavigateForward, which parses the row's text into SelectItem and then raises
 * SelectedItemChanged, so handlers should read SelectItem after the event.
 */
using System;
using Fluid.Controls;
using TravelLiteLib.AppCode;
using TravelLite.Templates;
using TravelLiteLib.ValueObject;
using System.Collections;

namespace TravelLite.ListBoxes
{
    public class SimpleDateTimeListBox : ListBoxBase
    {
        /// <summary>
        /// Number of consecutive days listed, with today as day 0.
        /// </summary>
        private const int maxDay = 40;

        private SimpleDateTimeTemplate _template;
        private NotifyList _dataSource;

        #region UI functions

        protected override void InitControl()
        {
            base.InitControl();

            this.ItemHeight = 40;

            this._template = new SimpleDateTimeTemplate();
            this.Template = this._template;

            this._dataSource = this.getDefaultDataSource();

            this.DataSource = this._dataSource;

            this.EnableInsertDeleteAnimation = true;
        }

        private NotifyList getDefaultDataSource()
        {
            NotifyList list = new NotifyList();            
            KeyValueItem item = null;
            ArrayList aryKey = new ArrayList();
            //add header
            GroupHeader head = null;
            // Headers follow month changes in order. If today's month has 10 days left including
            // today, days 0 to 9 sit under its header and days 10 to 39 under the next month's
            // header, with a third header if that month has fewer than 30 days.
            for (int i = 0; i < maxDay; i++)
            {
                DateTime dt = DateTime.Now.AddDays(i);
                item = new KeyValueItem();
                item.ItemValue = dt.ToString("yyyy/MM/dd");
                string key = dt.ToString("yyyyMM");
                // The yyyyMM key stops a second header for a month already seen.
                if (aryKey.Contains(key) == false)
                {
                    head = new GroupHeader(dt.ToString("yyyy-MM"));
                    list.Add(head);
                    aryKey.Add(key);
                }
                list.Add(item);
            }
            return list;
        }

        public event EventHandler SelectedItemChanged;

        public DateTime SelectItem
        {
            get;
            private set;
        }

        private DateTime dateTimeValue = DateTime.Now;

        protected override void OnItemClick(int index)
        {
            base.OnItemClick(index);
            this.NavigateForward();
        }

        public override bool NavigateForward()
        {
            if (this._dataSource == null
                || this._dataSource.Count == 0
                || this.SelectedItemIndex == -1)
            {
                return false;
            }
            // Header rows cast to null, so tapping one leaves SelectItem unchanged and raises no
            // event.
            KeyValueItem item = this._dataSource[this.SelectedItemIndex] as KeyValueItem;

            if (item != null)
            {
                this.SelectItem = Convert.ToDateTime(item.ItemValue);
            }

            if (item != null && this.SelectedItemChanged != null)
            {
                this.SelectedItemChanged(this, EventArgs.Empty);
            }

            return true;
        }

        #endregion

    }
}
