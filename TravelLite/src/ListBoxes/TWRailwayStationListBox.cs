/*
 * Lists railway stations supplied by the caller and reports the one the user taps. Callers pass an
 * IList of StationItem to setDataSource, which copies it into a NotifyList, binds it and clears
 * the selection. A tap then runs NavigateForward, which stores the row in SelectItem before
 * raising SelectedItemChanged.
 */
using System;
using System.Collections.Generic;
using Fluid.Controls;
using TravelLiteLib.AppCode;
using TravelLite.Templates;
using TravelLiteLib.ValueObject;

namespace TravelLite.ListBoxes
{
    public class TWRailwayStationListBox : ListBoxBase
    {
        private TWRailwayStationListTemplate _template;
        private NotifyList _dataSource;

        #region UI functions

        protected override void InitControl()
        {
            base.InitControl();

            this.ItemHeight = 40;

            this._template = new TWRailwayStationListTemplate();
            this.Template = this._template;

            this.EnableInsertDeleteAnimation = true;
        }

        /// <summary>
        /// Items are copied in order into a new NotifyList, so later adding to or removing from the
        /// caller's list does not reach the control. A null list throws when the foreach starts.
        /// </summary>
        public void setDataSource(IList<StationItem> listSource)
        {
            NotifyList nl = new NotifyList();
            foreach (StationItem item in listSource)
            {
                nl.Add(item);
            }
            this.setDataSource(nl);
        }

        private void setDataSource(NotifyList listSource)
        {
            this._dataSource = listSource;
            this.DataSource = this._dataSource;
            // Resetting to -1 makes NavigateForward return false until a row in the new list is
            // picked.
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
            StationItem item = this._dataSource[this.SelectedItemIndex] as StationItem;

            this.SelectItem = item;

            if (item != null && this.SelectedItemChanged != null)
            {
                this.SelectedItemChanged(this, EventArgs.Empty);
            }

            return true;
        }

        #endregion

        public event EventHandler SelectedItemChanged;

        public StationItem SelectItem
        {
            get;
            private set;
        }
    }
}
