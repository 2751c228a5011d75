/*
 * Shows a fixed five-row search form, three value rows then a Search row and a Clear row, each
 * drawn by TWRailwaySearchTickFeeTemplate. Template button clicks are raised again as the list
 * box's ClickSearch and ClickClear, with the list box as sender. Tapping a value row, or pressing
 * Right on one, runs NavigateForward. NavigateForward stores the row in SelectItem and raises
 * SelectedItemChanged. Assigning DataSource rebinds the base list box to the new list.
 */
using System;
using Fluid.Controls;
using TravelLite.Templates;
using TravelLiteLib.AppCode;
using TravelLiteLib.ValueObject;

namespace TravelLite.ListBoxes
{
    public class TWRailwaySearchTickFeeListBox : ListBoxBase
    {
        #region private value
        private TWRailwaySearchTickFeeTemplate _template;

        private NotifyList _dataSource;
        #endregion

        #region InitControl
        protected override void InitControl()
        {
            base.InitControl();

            this.ItemHeight = 40;
            // Indices 3 and 4 are the Search and Clear rows built by getDefaultDataSource.
            // ListBoxBase never highlights them and clears the selection when one is tapped.
            this.NotSelectedItem = new int[] { 3,4 };
            this._template = new TWRailwaySearchTickFeeTemplate();
            this.Template = _template;
            _template.ClickSearch += new EventHandler(_template_OnClickSearch);
            _template.ClickClear += new EventHandler(_template_OnClickClear);
           
            // The default rows are built here and bound through the base list box, so the field
            // and the base start out holding the same list.
            this._dataSource = getDefaultDataSource();
            base.DataSource = _dataSource;
            

            this.EnableInsertDeleteAnimation = true;
        }
        #endregion

        #region button:Search & Clear
        public event EventHandler ClickSearch;
        public event EventHandler ClickClear;
        /// <summary>
        /// Relays the template's events with this list box as sender, so subscribers see the list
        /// rather than the template.
        /// </summary>
        void _template_OnClickClear(object sender, EventArgs e)
        {
            if (ClickClear != null)
            {
                ClickClear(this, EventArgs.Empty);
            }
        }
        void _template_OnClickSearch(object sender, EventArgs e)
        {
            if (ClickSearch != null)
            {
                ClickSearch(this, EventArgs.Empty);
            }
        }
        #endregion

        #region DataSource and Bind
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

        /// <summary>
        /// The DataSource setter comes here, which keeps the private field and the base list's
        /// source the same object.
        /// </summary>
        public void setDataSource(NotifyList listSource)
        {
            this._dataSource = listSource;
            base.DataSource = _dataSource;
        }
        #endregion

        #region OnItemClick
        /// <summary>
        /// The base class handles the tap first and sets the index to -1 for rows 3 and 4, so
        /// NavigateForward sees no selection for them.
        /// </summary>
        protected override void OnItemClick(int index)
        {
            base.OnItemClick(index);

            this.NavigateForward();
        }

        #region > Right to next level page
        public override bool NavigateForward()
        {
            // Returns false for a null or empty list or when nothing is selected, such as right
            // after a tap on the Search row.
            if (this._dataSource == null || this._dataSource.Count == 0 || this.SelectedItemIndex == -1)
            {
                return false;
            }

            KeyValueItem pItem = this._dataSource[this.SelectedItemIndex] as KeyValueItem;
            // Also rejects button rows by key, which covers them at any index if a replacement
            // data source moves them.
            if (pItem.ItemKey == "buttonSearch" || pItem.ItemKey == "buttonClear")
            {
                return false;
            }
            else
            {
                this.SelectItem = pItem;
            }

            // Returns true once a value row is stored, whether or not anything subscribes.
            if (pItem != null && SelectedItemChanged != null)
            {
                SelectedItemChanged(this, EventArgs.Empty);
            }

            return true;
        }
        #endregion
        #endregion

        #region Page IPageForward

        public event EventHandler SelectedItemChanged;
        /// <summary>
        /// The value row last navigated to; it keeps its old value when a button row or an empty
        /// selection is rejected.
        /// </summary>
        public KeyValueItem SelectItem { get; private set; }
        #endregion

        #region > return result
        private NotifyList getDefaultDataSource()
        {
            // The three arrays are parallel by index. For example, i = 2 gives a "lable" row whose
            // ItemValue2 is "SearchDate", and i = 3 gives the Search button row.
            string[] title = {"起程站","到達站", "查詢日期" ,"查詢", "清除" };

            string[] key = {"lable","lable","lable", "buttonSearch", "buttonClear" };

            string[] key2 = {"StartStation","EndStation","SearchDate","", "" };

            NotifyList list = new NotifyList();
            KeyValueItem item = null;
            for (int i = 0; i < key.Length; i++)
            {
                item = new KeyValueItem();
                if (key[i] == "lable")
                {
                    item.ItemKey = key[i].ToString();
                    item.ItemValue = title[i].ToString();
                    item.ItemValue2 = key2[i].ToString();
                }
                else if (key[i] == "buttonSearch" || key[i] == "buttonClear")
                {
                    item.ItemKey = key[i].ToString();
                    item.ItemValue = title[i].ToString();
                }
                // Only the date row gets an initial ItemValue3, the current time; the station rows
                // start with null, which the template shows as empty.
                if (key2[i] == "SearchDate")
                {
                    item.ItemValue3 = DateTime.Now;
                }

                list.Add(item);
            }
            return list;
        }
        #endregion
    }
}
