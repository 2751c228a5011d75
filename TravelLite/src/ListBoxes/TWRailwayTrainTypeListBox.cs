/*
 * Offers a fixed three-row choice and reports which row the user taps. InitControl binds the rows
 * built by getDefaultDataSource. A tap runs OnItemClick, then NavigateForward, which stores the
 * tapped KeyValueItem in SelectItem and raises SelectedItemChanged.
 */
using System;
using Fluid.Controls;
using TravelLiteLib.AppCode;
using TravelLite.Templates;
using TravelLiteLib.ValueObject;

namespace TravelLite.ListBoxes
{
    public class TWRailwayTrainTypeListBox : ListBoxBase
    {
        private TWRailwayTrainTypeTemlpate _template;
        private NotifyList _dataSource;

        #region UI functions

        protected override void InitControl()
        {
            base.InitControl();

            this.ItemHeight = 40;

            this._template = new TWRailwayTrainTypeTemlpate();
            this.Template = this._template;

            this._dataSource = this.getDefaultDataSource();
            
            this.DataSource = this._dataSource;

            this.EnableInsertDeleteAnimation = true;
        }

        private NotifyList getDefaultDataSource()
        {
            // The three arrays are read in parallel by index, so they must stay the same length.
            // The loop takes its bound from sKey.
            string[] sValue = new string[] { "對號車", "非對號車", "所有車種" };
            string[] sKey = new string[] { "lable", "lable", "lable" };
            // Each row's ItemValue2 gets the code at its own index, so row 0 carries "0", row 1
            // "1" and row 2 "2".
            string[] sType = new string[] { "0", "1", "2" };
            NotifyList list = new NotifyList();
            KeyValueItem item = null;

            for (int i = 0; i < sKey.Length; i++)
            {
                item = new KeyValueItem();
                item.ItemKey = sKey[i];
                item.ItemValue = sValue[i];
                item.ItemValue2 = sType[i];
                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// Replaces the bound rows and clears the selection to -1. After that, NavigateForward
        /// returns false until a new row is picked.
        /// </summary>
        private void setDataSource(NotifyList listSource)
        {
            this._dataSource = listSource;
            this.DataSource = this._dataSource;
            this.SelectedItemIndex = -1;
        }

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
            KeyValueItem item = this._dataSource[this.SelectedItemIndex] as KeyValueItem;

            // SelectItem is set even when the row is not a KeyValueItem. In that case it becomes
            // null and no event fires.
            this.SelectItem = item;

            if (item != null && this.SelectedItemChanged != null)
            {
                this.SelectedItemChanged(this, EventArgs.Empty);
            }

            return true;
        }

        #endregion

        public event EventHandler SelectedItemChanged;

        public KeyValueItem SelectItem
        {
            get;
            private set;
        }
    }
}
