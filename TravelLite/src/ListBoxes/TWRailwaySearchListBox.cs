/*
 * Builds an eight-row railway search form and relays its clicks. getDefaultDataSource makes five
 * label rows (start station, end station, train type, date and time) followed by search, clear and
 * sync button rows. Button clicks inside the template are raised again as this list box's own
 * events, with the list box as sender. Row clicks go through OnItemClick to NavigateForward, which
 * keeps the chosen row in SelectItem and raises SelectedItemChanged. setDataSource replaces the
 * list and clears the selection.
 */
namespace TravelLite.ListBoxes
{
    using Fluid.Controls;
    using System;
    using TravelLite.Templates;
    using TravelLiteLib.AppCode;
    using TravelLiteLib.ValueObject;

    public class TWRailwaySearchListBox : ListBoxBase
    {
        private TWRailwaySearchTemplate _template;
        private NotifyList _dataSource;

        public event EventHandler ClickSyncOfflineTimeTable;

        public event EventHandler ClickSearch;
        public event EventHandler ClickSearchOffline;
        public event EventHandler ClickClear;
        public event EventHandler SelectedItemChanged;


        /// <summary>
        /// Each of these four handlers re-raises a template event under the matching name, so
        /// subscribers get this list box rather than the template as sender. Nothing is raised when
        /// there are no subscribers.
        /// </summary>
        private void _template_OnClickSearch(object sender ,EventArgs e)
        {
            if (ClickSearch != null)
            {
                ClickSearch(this, EventArgs.Empty);
            }
        }
        private void _template_OnClickClear(object sender, EventArgs e)
        {
            if (ClickClear != null)
            {
                ClickClear(this, EventArgs.Empty);
            }
        }

        private void _template_ClickSearchOffline(object sender, EventArgs e)
        {
            if (ClickSearchOffline != null)
            {
                ClickSearchOffline(this, EventArgs.Empty);
            }
        }

        private void _template_ClickSyncOfflineTimeTable(object sender, EventArgs e)
        {
            if (ClickSyncOfflineTimeTable != null)
            {
                ClickSyncOfflineTimeTable(this, EventArgs.Empty);
            }
        }


        protected override void InitControl()
        {
            base.InitControl();
            base.ItemHeight = 40;
            // 5, 6 and 7 are the positions of the search, clear and sync rows in the list that
            // getDefaultDataSource builds, so they must move with any change to its arrays.
            NotSelectedItem = new int[] { 5, 6 ,7 };

            this._template = new TWRailwaySearchTemplate();
            this._template.ClickSearch += new System.EventHandler(this._template_OnClickSearch);
            this._template.ClickClear += new System.EventHandler(this._template_OnClickClear);
            this._template.ClickSearchOffline += new System.EventHandler(this._template_ClickSearchOffline);
            this._template.ClickSyncOfflineTimeTable += new System.EventHandler(this._template_ClickSyncOfflineTimeTable);

            
            base.Template = this._template;

            this._dataSource = getDefaultDataSource();

            base.DataSource = this._dataSource;

            base.EnableInsertDeleteAnimation = true;

        }

        private NotifyList getDefaultDataSource()
        {
            NotifyList sourceList = new NotifyList();
            KeyValueItem objItem = null;
            // 設定起程站
            string[] diaplay = { "起程站", "到達站","車種","查詢日期","查詢時間" ,"查詢" ,"清除","同步時刻表" };
            // diaplay, type and value are parallel arrays read at the same index. The loop runs
            // over type.Length, so the other two need at least as many entries.
            string[] type = { "lable", "lable", "lable", "lable", "lable", "buttonSearch", "buttonClear", "buttonSync" };
            string[] value = { "StartStation", "EndStation", "TrainType", "SearchDate", "SearchTime","" ,"","syncTimeTable"};

            for (int i = 0; i < type.Length; i++)
            {
                objItem = new KeyValueItem();

                // Label rows carry the type in ItemKey, the caption in ItemValue and a field name
                // in ItemValue2. Button rows get no ItemValue2.
                if (type[i] == "lable")
                {
                    objItem.ItemKey = type[i].ToString();
                    objItem.ItemValue = diaplay[i].ToString();
                    objItem.ItemValue2 = value[i].ToString(); 
                }
                else if (type[i] == "buttonSearch" || type[i] == "buttonClear" || type[i] == "buttonSync")
                {
                    objItem.ItemKey = type[i].ToString();
                    objItem.ItemValue = diaplay[i].ToString();
                }

                // 日期
                if (value[i] == "SearchDate")
                {
                    // The date row keeps the current DateTime in ItemValue3, while the time row
                    // below stores a string there.
                    objItem.ItemValue3 = DateTime.Now;
                }

                // 時刻
                if (value[i] == "SearchTime")
                {
                    // The time row holds a "start|end" range of whole hours from the current hour
                    // to three hours later, for example "1400|1700" at 14:25. At 22:10 the end
                    // falls on the next day, so the range becomes "2200|2359".
                    string sTime = DateTime.Now.ToString("HH") + "00";
                    string edTime = DateTime.Now.AddHours(3).ToString("HH") + "00";
                    if (DateTime.Now.AddHours(3).ToString("yyyyMMdd") != DateTime.Now.ToString("yyyyMMdd"))
                    {
                        edTime = "2359";
                    }
                    objItem.ItemValue3 = sTime + "|" + edTime;
                }

                sourceList.Add(objItem);
            }
            

            return sourceList;
        }

        public NotifyList DataSource
        {
            get
            {
                return this._dataSource;
            }
            set
            {
                this.setDataSource(value);
            }
        }

        public void setDataSource(NotifyList listSource)
        {
            this._dataSource = listSource;
            base.DataSource = this._dataSource;
            // Resetting the index makes NavigateForward return false until a row of the new list
            // is picked.
            base.SelectedItemIndex = -1;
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
            if (this._dataSource == null || this._dataSource.Count == 0 || this.SelectedItemIndex == -1)
            {
                return false;
            }
            KeyValueItem result = this._dataSource[this.SelectedItemIndex] as KeyValueItem;

            // The search and clear rows return false, leaving SelectItem and the event untouched.
            // The sync row is not listed here, so it is handled like a label row.
            if (result.ItemKey == "buttonSearch" || result.ItemKey == "buttonClear")
            {
                return false;
            }

            SelectItem = result;

            if (result != null && SelectedItemChanged != null)
            {
                SelectedItemChanged(this, EventArgs.Empty);
            }

            return true;
        }

        // 因為會寫成全域變數，所以使用屬性
        private KeyValueItem _SelectItem = null; 

        /// <summary>
        /// Holds the last row accepted by NavigateForward, or null before any. Only this class can
        /// set it.
        /// </summary>
        public KeyValueItem SelectItem
        {
            get { return _SelectItem; }
            private set { _SelectItem = value; }
        }



    }

}
