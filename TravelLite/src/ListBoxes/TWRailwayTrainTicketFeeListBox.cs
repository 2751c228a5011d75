/*
 * Shows a list of train ticket prices that starts with a title row naming the route and query
 * date. InitControl installs the row template and an empty list. SetDataSource then builds a new
 * list, with the title KeyValueItem first and every TrainPriceExcel after it, swaps it in, and
 * selects the first row.
 */
namespace TravelLite.ListBoxes
{
    using Fluid;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using TravelLite.MPages;
    using TravelLite.Templates;
    using TravelLiteLib.AppCode;
    using TravelLiteLib.ValueObject;

    public class TWRailwayTrainTicketFeeListBox : ListBoxBase
    {
        private TWRailwayTrainTicketFeeTemplate _template;
        private NotifyList _dataSource;

        protected override void InitControl()
        {
            base.InitControl();
            base.ItemHeight = 40;
            // A one-element array whose single entry is 0, the index SetDataSource always gives
            // the title row.
            this.NotSelectedItem = new int[1];
            this._template = new TWRailwayTrainTicketFeeTemplate();
            base.Template = this._template;
            this._dataSource = new NotifyList();
            base.DataSource = this._dataSource;
            base.EnableInsertDeleteAnimation = true;
        }

        public void SetDataSource(string sStartStation, string sEndStation, string sQryDate, IList<TrainPriceExcel> listSource)
        {
            // Builds a fresh list instead of clearing the old one. An empty listSource still
            // yields the title row.
            NotifyList temp = new NotifyList();
            KeyValueItem title = new KeyValueItem();
            title.ItemValue = sStartStation + " - " + sEndStation + ",日期:" + sQryDate;
            temp.Add(title);
            foreach (TrainPriceExcel item in listSource)
            {
                temp.Add(item);
            }
            this.setDataSource(temp);
        }

        private void setDataSource(NotifyList listSource)
        {
            // The field and the base DataSource are replaced together so they keep pointing at the
            // same list.
            this._dataSource = listSource;
            base.DataSource = this._dataSource;
            base.SelectedItemIndex = 0;
        }

    }
}
