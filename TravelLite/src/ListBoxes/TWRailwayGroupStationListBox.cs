/*
 * Shows railway stations grouped by area as a list whose first rows are fixed menu rows, followed
 * by the stations of the current group. InitDataSource builds each list in this order: a header at
 * index 0, a placeholder row at 1 (where the template draws the four area buttons), the group's
 * memo at 2, a placeholder at 3 (where the template draws the common-station button), a second
 * header at 4, and the group's stations from index 5. An area button click rebuilds the list for
 * that group. A tap on a station row goes through NavigateForward, which stores SelectItem and
 * raises SelectedItemChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Fluid.Controls;

using TravelLite.Templates;
using TravelLiteLib.ValueObject;
using TravelLiteLib.AppCode;

namespace TravelLite.ListBoxes
{
    public class TWRailwayGroupStationListBox : ListBoxBase
    {
        TWRailwayGroupStationTemplate _template;
        NotifyList _dataSource;

        IList<StationGroup> _stationgrupSource;

        protected override void InitControl()
        {
            base.InitControl();

            this.ItemHeight = 40;

            // Names indexes 1, 2 and 3, the three fixed rows InitDataSource places between the
            // first and second headers.
            NotSelectedItem = new int[] { 1, 2, 3 };

            _template = new TWRailwayGroupStationTemplate();
            this.Template = _template;
            _template.ButtonClick += new EventHandler(_template_ButtonClick);

            _template.ClickCommuseStation += new EventHandler(_template_ClickCommuseStation);

            // If the database call returns no groups, an empty list is bound so DataSourceCount
            // reports 0. Otherwise group 0 is shown and this list is cached for later button
            // clicks.
            IList<StationGroup> _tmpsgSource = TravelLite.AppCode.ListBuilder.Instance.GetTWRailwayGroupStationByDB();

            if (_tmpsgSource.Count == 0)
            {
                _dataSource = new NotifyList();
                base.DataSource = _dataSource;
            }
            else
            {
                SetDataSource(_tmpsgSource,0);
            }

            this.EnableInsertDeleteAnimation = true;
        }

        #region ClickCommuseStation Event
        public event EventHandler ClickCommuseStation;

        void _template_ClickCommuseStation(object sender, EventArgs e)
        {
            if (ClickCommuseStation != null)
                ClickCommuseStation(this, EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// The template raises ButtonClick with the area index (0 to 3) boxed as sender rather than
        /// the template itself. That index must exist in the cached group list.
        /// </summary>
        void _template_ButtonClick(object sender, EventArgs e)
        {
            int indexItem = (int)sender;

            InitDataSource(indexItem);

            this.Refresh();
        }

        /// <summary>
        /// Fetches groups lazily only while nothing is cached, either from InitControl's database
        /// result or from SetDataSource. Passing null to SetDataSource makes the next read fetch
        /// again.
        /// </summary>
        private IList<StationGroup> stationGroupDataSource
        {
            get
            {
                if (_stationgrupSource == null)
                {
                    _stationgrupSource = TravelLite.AppCode.ListBuilder.Instance.GetTWRailwayGroupStation();
                }
                return _stationgrupSource;
            }
        }

        /// <summary>
        /// Rebuilds the list for the first group from whatever group list is currently cached.
        /// </summary>
        public void DataBind()
        {
            InitDataSource(0);
        }

        public int DataSourceCount
        {
            get
            {
                if (_dataSource == null)
                    return 0;
                return _dataSource.Count;
            }
        }

        /// <summary>
        /// Builds a new list each time instead of editing the bound one. For example, a group with
        /// 3 stations gives 5 fixed rows plus 3, so 8 rows, with the stations at indexes 5 to 7.
        /// </summary>
        private void InitDataSource(int indexItem)
        {
            IList<StationGroup> _stationGroup = stationGroupDataSource;

            GroupHeader _header = null;

            NotifyList _source = new NotifyList();

            //Top Menu List
            _header = new GroupHeader();
            _header.Title = "選擇地區";

            _source.Add(_header);

            StationItem _emptyitem = new StationItem();
            _emptyitem.Name = "空的 Item";

            _source.Add(_emptyitem);

            StationItem _tmpitem = new StationItem();
            _tmpitem.Name = _stationGroup[indexItem].Memo;
            _source.Add(_tmpitem);

            _tmpitem = new StationItem();
            _tmpitem.Name = "空的 Item";

            _source.Add(_tmpitem);

            _header = new GroupHeader();
            _header.Title = "各地區車站列表-" + _stationGroup[indexItem].AreaName;

            _source.Add(_header);

            foreach (StationItem _item in _stationGroup[indexItem].StationList)
            {
                _source.Add(_item);
            }

            // Empties the previously bound list before the new one replaces it, so anything still
            // holding the old list sees it empty.
            if (_dataSource != null)
            {
                _dataSource.Clear();
            }

            setDataSource(_source);
        }

        public void SetDataSource(IList<StationGroup> listSource, int indexItem)
        {
            _stationgrupSource = listSource;

            InitDataSource(indexItem);
        }

        /// <summary>
        /// Differs from the public SetDataSource only by case: this one binds an already built row
        /// list, while that one replaces the group list and rebuilds.
        /// </summary>
        private void setDataSource(NotifyList listSource)
        {
            _dataSource = listSource;
            base.DataSource = _dataSource;
        }


        protected override void OnItemClick(int index)
        {
            base.OnItemClick(index);
            NavigateForward();
        }

        public override bool NavigateForward()
        {
            // Rejects taps when nothing is loaded or selected, and on rows 1 and 2, which hold the
            // area buttons and the memo. Header rows 0 and 4 are not StationItems, so the cast
            // yields null. SelectItem is then cleared and true is returned without raising the
            // event.
            if (_dataSource == null || _dataSource.Count == 0 || SelectedItemIndex == -1)
            {
                return false;
            }

            if (SelectedItemIndex == 1 || SelectedItemIndex == 2)
            {
                return false;
            }

            StationItem _item = _dataSource[SelectedItemIndex] as StationItem;

            this.SelectItem = _item;

            if (_item != null && SelectedItemChanged != null)
                this.SelectedItemChanged(this, EventArgs.Empty);

            return true;
        }

        public event EventHandler SelectedItemChanged;

        StationItem _seclecteditem;
        public StationItem SelectItem
        {
            get { return _seclecteditem; }
            private set { _seclecteditem = value; }
        }
    }
}
