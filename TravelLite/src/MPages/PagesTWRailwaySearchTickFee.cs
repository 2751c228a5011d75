/*
 * Runs a multi-page fare lookup: a form page, a station-group picker, a date picker, a
 * common-station picker and a fare result page, added in that order. The form's rows hold the
 * start station (index 0), the end station (index 1) and the date (index 2) in ItemValue3. Tapping
 * a form row records it in twrailwaySelectedItem. The station pickers read its ItemValue2
 * ("StartStation" or "EndStation") to decide which field to fill before jumping back. Station
 * groups load once, and fare results are either read from a cache or fetched on a
 * BackgroundWorker. Each worker shows a ProgressDialog, and its completion handler closes the
 * dialog, navigates or shows an error, then disposes the worker and clears its field.
 */
using Fluid;
using Fluid.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TravelLite.AppCode;
using TravelLite.ListBoxes;
using TravelLiteLib.ValueObject;

namespace TravelLite.MPages
{
    public class PagesTWRailwaySearchTickFee : basePages
    {
        private PageControl twrailwaySearchTickFeePage = null;
        private TWRailwaySearchTickFeeListBox twrailwaySearchTickFeeListBox = null;
        private PageControl twrailwayGroupStationPage = null;
        private TWRailwayGroupStationListBox twrailwayGroupStationListBox = null;
        private PageControl timeRangePage = null;
        private TimeRangeListBox timeRangeListBox = null;
        private PageControl twTickPricPage = null;
        private TWRailwayTrainTicketFeeListBox twTickPricListBox = null;
        private PageControl simpledateTimePage = null;
        private SimpleDateTimeListBox simpledateTimeListBox = null;
        private PageControl twStationCommusePage = null;//常用的站別列表
        private TWRailwayCommuseStationListBox twStationCommuseListBox = null;//常用的站別列表
        /// <summary>
        /// These stay null until a picker fills them. ClickClear resets them, and the search
        /// refuses to run while either one is null.
        /// </summary>
        private StationItem startStationItem = null;//起程站
        private StationItem endStationItem = null;//到達站
        /// <summary>
        /// Set on every tap of a form row. Both station pickers dereference it, and they can only
        /// be reached after such a tap.
        /// </summary>
        private KeyValueItem twrailwaySelectedItem;//點下的項目
        /// <summary>
        /// Created fresh for each run and disposed and nulled in the completion handler.
        /// </summary>
        private BackgroundWorker mBWEventTrainTickPrice = null;
        private BackgroundWorker mBWEventStationGroup = null;

        protected override void InitControl()
        {
            base.InitControl();

            // The page indexes used by Forward(n) and GoBack(n) follow the order of Pages.Add: 0
            // is the form, 1 the station groups, 2 the date, 3 the common stations and 4 the
            // fares.
            twrailwaySearchTickFeePage = new PageControl("票價試算");
            twrailwaySearchTickFeePage.Control = new TWRailwaySearchTickFeeListBox();
            twrailwaySearchTickFeeListBox = twrailwaySearchTickFeePage.Control as TWRailwaySearchTickFeeListBox;
            twrailwaySearchTickFeeListBox.SelectedIndexChanged += new EventHandler<ChangedEventArgs<int>>(twrailwaySearchTickFeeListBox_SelectedIndexChanged);
            twrailwaySearchTickFeeListBox.SelectedItemChanged += new EventHandler(twrailwaySearchTickFeeListBox_SelectedItemChanged);
            twrailwaySearchTickFeeListBox.ClickClear += new EventHandler(twrailwaySearchTickFeeListBox_ClickClear);
            twrailwaySearchTickFeeListBox.ClickSearch += new EventHandler(twrailwaySearchTickFeeListBox_ClickSearch);
            Pages.Add(twrailwaySearchTickFeePage);

            //選擇車站頁
            twrailwayGroupStationPage = new PageControl("選擇車站");
            twrailwayGroupStationPage.Control = new TWRailwayGroupStationListBox();
            twrailwayGroupStationListBox = twrailwayGroupStationPage.Control as TWRailwayGroupStationListBox;
            twrailwayGroupStationListBox.SelectedItemChanged += new EventHandler(twrailwayGroupStationListBox_SelectedItemChanged);
            twrailwayGroupStationListBox.ClickCommuseStation += new EventHandler(twrailwayGroupStationListBox_ClickCommuseStation);
            Pages.Add(twrailwayGroupStationPage);

            //選日期頁
            simpledateTimePage = new PageControl("選擇日期");
            simpledateTimePage.Control = new SimpleDateTimeListBox();
            simpledateTimeListBox = simpledateTimePage.Control as SimpleDateTimeListBox;
            simpledateTimeListBox.SelectedItemChanged += new EventHandler(simpledateTimeListBox_SelectedItemChanged);
            Pages.Add(simpledateTimePage);


            twStationCommusePage = new PageControl("常用的車站");
            twStationCommusePage.Control = new TWRailwayCommuseStationListBox();
            twStationCommuseListBox = twStationCommusePage.Control as TWRailwayCommuseStationListBox;
            twStationCommuseListBox.SelectedItemChanged += new EventHandler(twStationCommuseListBox_SelectedItemChanged);
            Pages.Add(twStationCommusePage);

            twTickPricPage = new PageControl("票價試算");
            twTickPricPage.Control = new TWRailwayTrainTicketFeeListBox();
            twTickPricListBox = twTickPricPage.Control as TWRailwayTrainTicketFeeListBox;
            Pages.Add(twTickPricPage);


            SelectedIndex = 0;
        }


        private void InitBWEventStationGroup()
        {
            mBWEventStationGroup = new BackgroundWorker();
            mBWEventStationGroup.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mBWEventStationGroup_RunWorkerCompleted);
            mBWEventStationGroup.DoWork += new DoWorkEventHandler(mBWEventStationGroup_DoWork);
            mBWEventStationGroup.WorkerReportsProgress = true;
            mBWEventStationGroup.WorkerSupportsCancellation = true;
        }


        /// <summary>
        /// Runs on the worker thread. The argument, which is 0 from the form handler, is echoed
        /// into Result because the completion handler treats a null Result as failure.
        /// </summary>
        private void mBWEventStationGroup_DoWork(object sender, DoWorkEventArgs e)
        {
            int result = (int)e.Argument;

            IList<StationGroup> stationGSource = ListBuilder.Instance.GetTWRailwayGroupStation();
            // Only the data is set here. DataBind and Refresh wait for the completion handler.
            twrailwayGroupStationListBox.SetDataSource(stationGSource, result);
            e.Result = result;
            // Cancellation is checked only after the work has finished, so it only marks the
            // result as cancelled.
            if (mBWEventStationGroup.CancellationPending)
            {
                e.Cancel = true;
            }

        }

        private void mBWEventStationGroup_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ProgressDialog.CloseShow();
            // An error, a null result or a cancellation all produce the same network-error
            // message, and the page stays where it is.
            if (e.Error == null && e.Result != null && !e.Cancelled)
            {
                twrailwayGroupStationListBox.DataBind();
                twrailwayGroupStationListBox.Refresh();
                this.Forward();

            }
            else
            {
                MessageDialog.Show("網路連線錯誤,請確定網路連線", "確定");

            }
            // Nulling the field lets InitBWEventStationGroup create a new worker for the next
            // load.
            mBWEventStationGroup.Dispose();
            mBWEventStationGroup = null;

        }

        /// <summary>
        /// 列車試算
        /// </summary>
        private void InitBWEventTrainTickPrice()
        {
            mBWEventTrainTickPrice = new BackgroundWorker();
            mBWEventTrainTickPrice.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mBWEventTrainTickPrice_RunWorkerCompleted);
            mBWEventTrainTickPrice.DoWork += new DoWorkEventHandler(mBWEventTrainTickPrice_DoWork);
            mBWEventTrainTickPrice.WorkerReportsProgress = true;
            mBWEventTrainTickPrice.WorkerSupportsCancellation = true;
        }


        private void mBWEventTrainTickPrice_DoWork(object sender, DoWorkEventArgs e)
        {

            // Both stations are non-null here because RunSearchTrainTicket checks them before it
            // starts the worker.
            string startStation = startStationItem.Name;
            string endStation = endStationItem.Name;
            // The date row holds a DateTime set by the date picker, and only month and day are
            // passed on. For example, 2 March becomes "03/02" when the current culture's date
            // separator is "/".
            string searchDay = Convert.ToDateTime(((KeyValueItem)twrailwaySearchTickFeeListBox.DataSource[2]).ItemValue3).ToString("MM/dd");
            IList<TrainPriceExcel> result = ListBuilder.Instance.GetTrainTicketFee(startStation, endStation, searchDay);
            twTickPricListBox.SetDataSource(startStation, endStation, searchDay, result);

            // The row count is passed as a string and parsed back in the completion handler.
            e.Result = result.Count.ToString();
            if (mBWEventTrainTickPrice.CancellationPending)
            {
                e.Cancel = true;
            }
        }


        private void mBWEventTrainTickPrice_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            ProgressDialog.CloseShow();
            if (e.Error == null && e.Result != null && !e.Cancelled)
            {

                // Zero rows is a valid answer and gets its own message, unlike a failure, which
                // sets Error.
                int result = Convert.ToInt32(e.Result.ToString());

                // Zero rows leaves the user on the form with a message. Otherwise the fare page,
                // index 4, is shown.
                if (result == 0)
                {
                    MessageDialog.Show("無合適的試算結果", "OK");


                }
                else
                {
                    this.Forward(4);
                }
            }
            else
            {
                MessageDialog.Show("網路連線錯誤,請確定網路連線", "確定");

            }
            mBWEventTrainTickPrice.Dispose();
            mBWEventTrainTickPrice = null;

        }

       

        /// <summary>
        /// 選擇常用的站別
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void twStationCommuseListBox_SelectedItemChanged(object sender, EventArgs e)
        {
            // A null selection is ignored, so the page stays open.
            StationItem selectedStation = twStationCommuseListBox.SelectItem;

            if (selectedStation == null)
            {
                return;
            }
            // The tapped form row decides which field is filled. Any other ItemValue2 leaves both
            // stations unchanged.
            if (twrailwaySelectedItem.ItemValue2 == "StartStation")
            {
                startStationItem = selectedStation;
                ((KeyValueItem)twrailwaySearchTickFeeListBox.DataSource[0]).ItemValue3 = startStationItem;
                twrailwaySearchTickFeeListBox.Refresh();
                // GoBack(0) returns straight to the form, skipping the station-group page at index
                // 1 that led here.
                this.GoBack(0);

            }
            else if (twrailwaySelectedItem.ItemValue2 == "EndStation")
            {
                endStationItem = selectedStation;
                ((KeyValueItem)twrailwaySearchTickFeeListBox.DataSource[1]).ItemValue3 = endStationItem;
                twrailwaySearchTickFeeListBox.Refresh();
                this.GoBack(0);

            }

        }

        private void twrailwaySearchTickFeeListBox_ClickSearch(object sender, EventArgs e)
        {
            RunSearchTrainTicket();
        }

        /// <summary>
        /// 清除試算消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void twrailwaySearchTickFeeListBox_ClickClear(object sender, EventArgs e)
        {
            // Only the two station fields are reset. The date row keeps its value.
            startStationItem = null;
            endStationItem = null;
            ((KeyValueItem)twrailwaySearchTickFeeListBox.DataSource[0]).ItemValue3 = null;
            ((KeyValueItem)twrailwaySearchTickFeeListBox.DataSource[1]).ItemValue3 = null;
            twrailwaySearchTickFeeListBox.Refresh();
        }


        private void simpledateTimeListBox_SelectedItemChanged(object sender, EventArgs e)
        {
            DateTime time = simpledateTimeListBox.SelectItem;
            ((KeyValueItem)twrailwaySearchTickFeeListBox.DataSource[2]).ItemValue3 = time;
            twrailwaySearchTickFeeListBox.Refresh();
            this.GoBack(0);
        }

      

        /// <summary>
        /// 選擇常用的車站
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void twrailwayGroupStationListBox_ClickCommuseStation(object sender, EventArgs e)
        {

            // Loaded synchronously on the UI thread, with no progress dialog, before moving to
            // page 3.
            IList<StationItem> citys = ListBuilder.Instance.getTWRailwayCommuseStation();
            twStationCommuseListBox.SetDataSource(citys);
            twStationCommuseListBox.Refresh();
            this.Forward(3);
        }
        /// <summary>
        ///  選擇車站資訊
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void twrailwayGroupStationListBox_SelectedItemChanged(object sender, EventArgs e)
        {
            if (twrailwayGroupStationListBox.SelectItem == null)
            {
                return;
            }
            // Same dispatch as the common-station handler, except that it goes back with a plain
            // GoBack().
            if (twrailwaySelectedItem.ItemValue2 == "StartStation")
            {
                startStationItem = twrailwayGroupStationListBox.SelectItem;
                ((KeyValueItem)twrailwaySearchTickFeeListBox.DataSource[0]).ItemValue3 = startStationItem;
                twrailwaySearchTickFeeListBox.Refresh();
                this.GoBack();
            }
            else if (twrailwaySelectedItem.ItemValue2 == "EndStation")
            {
                endStationItem = twrailwayGroupStationListBox.SelectItem;
                ((KeyValueItem)twrailwaySearchTickFeeListBox.DataSource[1]).ItemValue3 = endStationItem;
                twrailwaySearchTickFeeListBox.Refresh();
                this.GoBack();
            }
        }

        private void twrailwaySearchTickFeeListBox_SelectedItemChanged(object sender, EventArgs e)
        {
            twrailwaySelectedItem = twrailwaySearchTickFeeListBox.SelectItem;
            // Only the station rows and the date row lead anywhere. Taps on any other row only
            // update twrailwaySelectedItem.
            if (twrailwaySelectedItem.ItemValue2 == "StartStation" || twrailwaySelectedItem.ItemValue2 == "EndStation")
            {
                // Once the station groups have been loaded, later taps rebind the cached list and
                // move forward without starting a worker.
                if (twrailwayGroupStationListBox.DataSourceCount > 0)
                {
                    if (twrailwaySelectedItem.ItemValue2 == "StartStation")
                    {
                        twrailwayGroupStationPage.Title = "選擇起程站";

                    }
                    else if (twrailwaySelectedItem.ItemValue2 == "EndStation")
                    {
                        twrailwayGroupStationPage.Title = "選擇到達站";

                    }
                    twrailwayGroupStationListBox.DataBind();
                    twrailwayGroupStationListBox.Refresh();
                    this.Forward();
                    return;
                }
                // The title is set before loading so the page is already labelled when the
                // worker's completion moves forward.
                twrailwayGroupStationPage.Title = twrailwaySelectedItem.ItemValue2 == "StartStation" ? "選擇起程站" : "選擇到達站";
                try
                {
                    InitBWEventStationGroup();
                    // Closing first ensures a dialog left open by an earlier action is replaced
                    // rather than stacked.
                    ProgressDialog.CloseShow();
                    ProgressDialog.Show("系統正為您同步最新的台鐵車站資訊...");
                    mBWEventStationGroup.RunWorkerAsync(0);
                }
                catch (Exception ex)
                {
                    MessageDialog.Show(ex.Message);
                }

            }
            else if (twrailwaySelectedItem.ItemValue2 == "SearchDate")
            {
                this.Forward(2);
            }
        }

        private void twrailwaySearchTickFeeListBox_SelectedIndexChanged(object sender, ChangedEventArgs<int> e)
        {

        }

        protected override void OnNavigateBack()
        {
            // Pages 1, 2 and 4 all return to the form. The common-station page goes back to the
            // station-group page it was opened from. Page 0 defers to the base behaviour.
            if (SelectedIndex == 1 || SelectedIndex == 2 || SelectedIndex == 4)
            {
                this.GoBack(0);
            }
            else if (SelectedIndex == 3)
            {
                this.GoBack(1);                
            }            
            else
            {
                base.OnNavigateBack();
            }
            
        }

        #region 動作方法
        /// <summary>
        /// 台鐵票價試算的方式
        /// </summary>
        private void RunSearchTrainTicket()
        {
            if (startStationItem == null || endStationItem == null)
            {
                MessageDialog.Show("請選擇站別資訊", "OK");
                return;
            }
            string startStation = startStationItem.Name;
            string endStation = endStationItem.Name;
            string searchDay = Convert.ToDateTime(((KeyValueItem)twrailwaySearchTickFeeListBox.DataSource[2]).ItemValue3).ToString("MM/dd");
            // A cache hit is read synchronously. A miss starts a worker that fetches the fares and
            // binds them.
            bool result = ListBuilder.Instance.IsTrainTicketFeeCacheDB(startStation, endStation, searchDay);
            if (result)
            {
                IList<TrainPriceExcel> searchresult = ListBuilder.Instance.GetTrainTicketFee(startStation, endStation, searchDay);
                // This uses the same zero-result message as the worker path, so both routes behave
                // the same for an empty answer.
                if (searchresult.Count == 0)
                {
                    MessageDialog.Show("無合適的試算結果", "OK");
                    return;
                }
                twTickPricListBox.SetDataSource(startStation, endStation,searchDay,searchresult);                
                this.Forward(4);
            }
            else
            {
                try
                {
                    InitBWEventTrainTickPrice();
                    ProgressDialog.CloseShow();
                    ProgressDialog.Show("資料讀取中...");
                    mBWEventTrainTickPrice.RunWorkerAsync();

                }
                catch (Exception ex)
                {
                    MessageDialog.Show(ex.Message);
                }
            }
        }
        #endregion

        #region 頁次控制
        /// <summary>
        /// Binding shows the form page, index 0.
        /// </summary>
        public void DataBind()
        {
            this.Forward(0);
        }
        #endregion


    }
}
