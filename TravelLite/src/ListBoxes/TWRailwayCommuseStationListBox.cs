/*
 * A station list box binds StationItem values into a NotifyList drawn by
 * TWRailwayCommuseStationTemplate. Clicking a row runs NavigateForward, which reads the row at
 * SelectedItemIndex and stores it in SelectItem. It raises SelectedItemChanged only when that row
 * is a StationItem.
 */
using System;
using System.Collections.Generic;
using Fluid;
using Fluid.Controls;
using TravelLiteLib;
using TravelLiteLib.ValueObject;
using TravelLite;
using TravelLiteLib.AppCode;
using TravelLite.Templates;

namespace TravelLite.ListBoxes
{
    public class TWRailwayCommuseStationListBox : ListBoxBase
    {
        private TWRailwayCommuseStationTemplate _template;
        private NotifyList _dataSource = null;
        private StationItem _selectedItem;

        protected override void InitControl()
        {
            base.InitControl();
            this.ItemHeight = 40;

            _template = new TWRailwayCommuseStationTemplate();
            this.Template = _template;

            _dataSource = new NotifyList();
            this.DataSource = _dataSource;
            this.EnableInsertDeleteAnimation = true;
        }

        /// <summary>
        /// Copies the items into a new NotifyList in their original order; a null listSource throws
        /// in the foreach.
        /// </summary>
        public void SetDataSource(IList<StationItem> listSource)
        {
            NotifyList list = new NotifyList();

            foreach (StationItem item in listSource)
            {
                list.Add(item);
            }

            this.setDataSource(list);
        }
        private void setDataSource(NotifyList listSource)
        {
            _dataSource = listSource;
            this.DataSource = _dataSource;
        }

        /// <summary>
        /// The base handling runs before NavigateForward reads SelectedItemIndex.
        /// </summary>
        protected override void OnItemClick(int index)
        {
            base.OnItemClick(index);

            NavigateForward();
        }

        public override bool NavigateForward()
        {
            // Returns false when there is no list, the list is empty or no row is selected;
            // otherwise the result is true, even if the row was not a StationItem.
            if (_dataSource == null || _dataSource.Count == 0 || this.SelectedItemIndex == -1)
            {
                return false;
            }
            StationItem item = this._dataSource[this.SelectedItemIndex] as StationItem;

            // A row of another type sets SelectItem to null and raises no event.
            SelectItem = item;
            if (item != null)
            {
                if (this.SelectedItemChanged != null)
                {
                    this.SelectedItemChanged(this, EventArgs.Empty);
                }
            }

            return true;            
        }

        #region Events
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Get Event Business Object
        /// </summary>
        public StationItem SelectItem
        {
            get { return _selectedItem; }
            private set { _selectedItem = value; }
        }
        #endregion Events
    }
}
