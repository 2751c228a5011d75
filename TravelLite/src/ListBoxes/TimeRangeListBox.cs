/*
 * Shows a three-row list for picking a time range: a start row, an end row and a button row, each
 * drawn by a TimeRangeTemplate. InitControl subscribes to three of the template's click events and
 * binds a default list built from the current clock. The start time is the current hour and the
 * end time is three hours later. Each row keeps its hour in ItemValue2 and its minutes in
 * ItemValue3 as two-character strings. The set handler joins these from rows 0 and 1 into one
 * range string and raises ClickSet with it. The minute handlers edit ItemValue3 in place and
 * rebind the list.
 */
using Fluid.Controls;
using System;
using System.Windows.Forms;
using TravelLite.Templates;
using TravelLiteLib.AppCode;
using TravelLiteLib.ValueObject;

namespace TravelLite.ListBoxes
{
    public class TimeRangeListBox : ListBoxBase
    {
        private TimeRangeTemplate _template;
        /// <summary>
        /// Every handler reads this list by fixed position (0 = start, 1 = end, 2 = button), so the
        /// row order must not change.
        /// </summary>
        private NotifyList _dataSource;

        protected override void InitControl()
        {
            base.InitControl();

            base.ItemHeight = 60;
            // Indexes 0, 1 and 2 cover every row of the default list.
            NotSelectedItem = new int[] { 0, 1, 2 };
            

            _template = new TimeRangeTemplate();
            _template.ClickHr += new EventHandler(_template_ClickHr);
            _template.ClickSet += new EventHandler(_template_ClickSet);
            _template.ClickCancel += new EventHandler(_template_ClickCancel);
            
            base.Template = _template;

            // The default list is built before it is handed to the base list, so the first draw
            // already has rows.
            _dataSource = getDefaultDataSource();
            base.DataSource = _dataSource;
            base.EnableInsertDeleteAnimation = true;
        }

        void _template_ClickCancel(object sender, EventArgs e)
        {
            if (ClickCancel != null)
            {
                ClickCancel(this, EventArgs.Empty);
            }
        }

        void _template_ClickSet(object sender, EventArgs e)
        {
            string resultRange = string.Empty;
            // Hour and minutes are concatenated. For example, "09" and "00" give "0900", and an
            // end row of "12" and "00" gives a result of "0900|1200".
            string startHr = ((KeyValueItem)_dataSource[0]).ItemValue2.ToString() + ((KeyValueItem)_dataSource[0]).ItemValue3.ToString();
            string endHr = ((KeyValueItem)_dataSource[1]).ItemValue2.ToString() + ((KeyValueItem)_dataSource[1]).ItemValue3.ToString();
            resultRange = startHr + "|" + endHr;
            if (ClickSet != null)
            {
                // Listeners receive the range string as the sender rather than this control.
                ClickSet(resultRange, EventArgs.Empty);
            }
        }

        public event EventHandler ClickSet;
        public event EventHandler ClickCancel;

        public NotifyList DataSource
        {
            get { return this._dataSource; }
            // The setter goes through setDataSource so that the base list is rebound together with
            // the field.
            set { this.setDataSource(value); }
        }


        /// <summary>
        /// 設定資料來源
        /// </summary>
        /// <param name="listSource"></param>
        private void setDataSource(NotifyList listSource)
        {
            this._dataSource = listSource;
            base.DataSource = this._dataSource;
        }

        public event EventHandler ClickHr;
        

        void _template_ClickMin(object sender, EventArgs e)
        {
            // The template reports the row index through the sender's ToString. A non-numeric
            // value throws FormatException.
            int listindex = int.Parse(sender.ToString());
            string upDownswitch = ((KeyValueItem)_dataSource[listindex]).ItemValue3.ToString();
            // Minutes toggle between "00" and "59". Any value other than "00" becomes "00".
            if (upDownswitch == "00")
            {
                ((KeyValueItem)_dataSource[listindex]).ItemValue3="59";
            }
            else
            {

                ((KeyValueItem)_dataSource[listindex]).ItemValue3="00";
            }
            // Reassigning the same list rebinds the base so that the edited minute is drawn.
            this.DataSource = _dataSource;
            base.Refresh();
            if (listindex == 0)
            {
                base.ClearDBuffer();
            }
            base.SelectedItemIndex = listindex; 
        }

        void _template_ClickHr(object sender, EventArgs e)
        {
            // The row index is parsed and forwarded as the sender of ClickHr.
            int hrIndex = int.Parse(sender.ToString());
            if (ClickHr != null)
            {
                ClickHr(hrIndex, EventArgs.Empty);
            }
        }


        void _template_ClickSubtractMin(object sender, EventArgs e)
        {
            int listindex = int.Parse(sender.ToString());
            ((KeyValueItem)_dataSource[listindex]).ItemValue3 = "59";
            this.DataSource = _dataSource;
            base.SelectedItemIndex = listindex;
            base.Refresh();
            base.ClearDBuffer();
        }

        void _template_ClickAddMin(object sender, EventArgs e)
        {
            int listindex = int.Parse(sender.ToString());
            ((KeyValueItem)_dataSource[listindex]).ItemValue3 = "00";
            this.DataSource = _dataSource;
            base.SelectedItemIndex = listindex;
            base.Refresh();
            base.ClearDBuffer();
        }



        private NotifyList getDefaultDataSource()
        {
            // At 09:40 this gives "0900" and "1200". At 22:15, the hour three hours later falls on
            // the next day, so the dates differ and the end is capped at "2359".
            string starthr = DateTime.Now.ToString("HH") + "00";
            string endhr = DateTime.Now.AddHours(3).ToString("HH") + "00";
            if (DateTime.Now.AddHours(3).ToString("yyyyMMdd") != DateTime.Now.ToString("yyyyMMdd"))
            {
                endhr = "2359";
            }
            string[] keys = new string[] { "Start", "End", "Button" };
            string[] values = new string[] { "Start", "End", "" };
            string[] Hrs = new string[] { starthr, endhr, "" };
            NotifyList notiyList = new NotifyList();
            KeyValueItem item = null;
            for (int i = 0; i < keys.Length; i++)
            {
                item = new KeyValueItem();
                item.ItemKey = keys[i].ToString();
                item.ItemValue = values[i].ToString();
                // The button row has no time, so both of its fields are empty strings instead of
                // substrings.
                if (Hrs[i] != "")
                {
                    // Each time string has four characters: the first two are the hour and the
                    // last two are the minutes.
                    item.ItemValue2 = Hrs[i].ToString().Substring(0, 2);
                    item.ItemValue3 = (Hrs[i].ToString().Substring(2, 2));
                }
                else
                {
                    item.ItemValue2 = "";
                    item.ItemValue3 = "";
                }
                notiyList.Add(item);
            }
            return notiyList;
        }
    }
}
