/*
 * Builds a fixed six-row legend list. InitControl sets the row height, marks the rows unselectable
 * and installs the icon template, then initDataSource fills one KeyValueItem per row with a
 * caption in ItemValue and the matching image in ItemValue3. setDataSource then binds those items.
 * The items are first gathered in a plain list and then copied into a NotifyList, and only that
 * NotifyList becomes the base DataSource.
 */
using Fluid.Controls;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TravelLite.AppCode;
using TravelLite.Templates;
using TravelLiteLib.AppCode;
using TravelLiteLib.ValueObject;

//圖示說明對話窗
namespace TravelLite.ListBoxes
{
    /// <summary>
    /// Read-only legend that pairs each train icon with its meaning.
    /// </summary>
    public class TWRailwayTrainIconListBox : ListBoxBase
    {
        private TravelLite.Templates.TWRailwayTrainIconTemplate _template;
        private NotifyList _dataSource;

        protected override void InitControl()
        {
            base.InitControl();

            base.ItemHeight = 40;
            // All six legend rows are excluded from selection.
            this.NotSelectedItem = new int[] { 0, 1, 2, 3, 4, 5 };
            this._template = new Templates.TWRailwayTrainIconTemplate();
            base.Template = this._template;
            initDataSource();
            base.EnableInsertDeleteAnimation = true;
        }


        private void initDataSource()
        {
            string[] values = new string[] { "加班車", "可攜帶「置於攜車袋之自行車」", "附掛餐車", "跨日車", "設殘障旅客專用座位車", "每天行駛" };
            // Must stay in the same order and length as values, since both arrays are read with
            // one index.
            Image[] trainIconImgs = new Image[] { ImageResource.TrainAddtrain,ImageResource.TrainBike,ImageResource.TrainFood,ImageResource.TrainMood,ImageResource.TrainPeople,ImageResource.TrainEveryday};
            IList<KeyValueItem> itemList =new List<KeyValueItem>();
            NotifyList notiyList = new NotifyList();
            KeyValueItem item = null;
            // The loop runs over values.Length, so an icon array shorter than values throws
            // IndexOutOfRangeException, while extra icons are ignored.
            for (int i = 0; i < values.Length; i++)
            {
                item = new KeyValueItem();
                // ItemKey is left empty because only ItemValue and ItemValue3 carry row data here.
                item.ItemKey = "";
                item.ItemValue = values[i].ToString();
                item.ItemValue3 = trainIconImgs[i];
                itemList.Add(item);
            }

            foreach (KeyValueItem listItem in itemList)
            {
                notiyList.Add(listItem);
            }
            setDataSource(notiyList);
        }

        private void setDataSource(NotifyList listSource)
        {
            // The list is kept in _dataSource as well as handed to the base control, so the field
            // and the bound source are the same instance.
            this._dataSource = listSource;
            base.DataSource = this._dataSource;
        }
    }


}
