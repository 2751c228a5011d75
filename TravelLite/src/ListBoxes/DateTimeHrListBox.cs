/*
 * Offers the 24 hours of a day as HHmm choices and turns a clicked row into an integer time.
 * InitControl installs the template and fills the list from getDefaultDataSource. OnItemClick
 * passes each click to NavigateForward, which stores the value in SelectItem and raises
 * SelectedItemChanged.
 */
namespace TravelLite.ListBoxes
{
    using Fluid.Controls;
    using System;
    using TravelLite.Templates;
    using TravelLiteLib.AppCode;
    using TravelLiteLib.ValueObject;

    public class DateTimeHrListBox : ListBoxBase
    {
        private DateTimeHrTemplate _template;

        private NotifyList _dataSource;
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Holds the selected time as an HHmm integer, for example 700 for the "0700" row, and
        /// stays 0 until a row is taken.
        /// </summary>
        private int _SelectItem = 0;

        public int SelectItem
        {
            get { return _SelectItem; }
            private set { _SelectItem = value; }
        }

        protected override void InitControl()
        {
            base.InitControl();
            base.ItemHeight = 40;

            this._template = new DateTimeHrTemplate();
            base.Template = this._template;

            this._dataSource = getDefaultDataSource();

            base.DataSource = this._dataSource;

            base.EnableInsertDeleteAnimation = true;

        }

        private NotifyList getDefaultDataSource()
        {
            NotifyList sourceList = new NotifyList();
            KeyValueItem objItem = null;

            int Max = 24;
            for (int i = 0; i < Max; i++)
            {
                objItem = new KeyValueItem();
                // The last row ends the day at 23:59 rather than 23:00, so the values run from
                // "0000" to "2200" and then "2359".
                if (i == 23)
                {
                    objItem.ItemValue = i.ToString("00") + "59";
                }
                else
                {
                    objItem.ItemValue = i.ToString("00") + "00";
                }
                sourceList.Add(objItem);
            }

            return sourceList;
        }

        protected override void OnItemClick(int index)
        {
            base.OnItemClick(index);
            NavigateForward();
        }


        /// <summary>
        /// 導航下一步
        /// </summary>
        public override bool NavigateForward()
        {
            // With no data or no selected row this returns false, leaves SelectItem unchanged and
            // raises no event.
            if (this._dataSource == null || this._dataSource.Count == 0 || this.SelectedItemIndex == -1)
            {
                return false;
            }
            KeyValueItem result = this._dataSource[this.SelectedItemIndex] as KeyValueItem;

            // int.Parse drops the leading zeros, so "0800" becomes 800 and "2359" stays 2359.
            SelectItem = int.Parse(result.ItemValue);

            if (result != null && SelectedItemChanged != null)
            {

                SelectedItemChanged(this, EventArgs.Empty);

            }


            return true;
        }

    }

}
