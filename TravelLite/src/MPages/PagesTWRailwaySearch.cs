/*
 * Runs the railway timetable search as a stack of eleven pages. InitControl adds them in a fixed
 * order, and the numbers passed to Forward and GoBack refer to that order: 0 search form, 1
 * station groups, 2 train types, 3 timetable results, 4 single-train stops, 5 icon legend, 6 date,
 * 7 time range, 8 hour picker, 9 common stations, 10 fares. The search form's DataSource rows 0 to
 * 4 hold start station, end station, train type, date and time range. Each picker writes its
 * choice into its row's ItemValue3 and, for stations and train type, into a field, depending on
 * twrailwaySelectedItem. Station, online timetable, single-train and fare lookups use the local
 * store when it already has data, and otherwise start a BackgroundWorker behind a progress dialog.
 * That worker's RunWorkerCompleted handler closes the dialog and then navigates or reports an
 * error. A separate sync worker downloads source files, loads them into the database under one
 * timestamp, and the offline search reads from that data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Fluid.Controls;
using Fluid;
using System.ComponentModel;
using TravelLite.ListBoxes;
using TravelLite.AppCode;
using TravelLiteLib.ValueObject;
using TravelLiteLib.DAO;
using TravelLiteLib.AppCode;
using System.IO;

namespace TravelLite.MPages
{
	/// <summary>
	/// 台鐵時刻表查詢
	/// </summary>
	public class PagesTWRailwaySearch : basePages
	{
		/// <summary>
		/// The search form's list is read and written by row index everywhere below, so its row
		/// order (start, end, train type, date, time range) must not change.
		/// </summary>
		private PageControl twrailwaySerchPage = null;
		private TWRailwaySearchListBox twrailwaySearchListBox = null;
		/// <summary>
		/// The search row last tapped. Its ItemValue2 tag ("StartStation", "EndStation" or
		/// "TrainType") decides which field the station, common-station and train-type pickers
		/// fill, so those pickers assume a row was tapped first.
		/// </summary>
		private KeyValueItem twrailwaySelectedItem = null;

		private PageControl twrailwayGroupStationPage = null;
		private TWRailwayGroupStationListBox twrailwayGroupStationListBox = null;

		private PageControl twrailwayTrainTypePage = null;
		private TWRailwayTrainTypeListBox twraiwayTrainTypeListBox = null;

		private PageControl twrailwayTimeTablePage = null;
		private TWRailwayTimeTableListBox twrailwayTimeTableListBox = null;

		private PageControl twrailwayNoTimeTablePage = null;
		private TWRailwayTrainNoListBox twrailwayNoTimeTableListBox = null;

		private PageControl twrailwayIconPage = null;
		private TWRailwayTrainIconListBox twrailwayIconListBox = null;

		private PageControl simpledateTimePage = null;
		private SimpleDateTimeListBox simpledateTimeListBox = null;

		private PageControl timeRangePage = null;
		private TimeRangeListBox timeRangeListBox = null;

		private PageControl timeRangeHrPage = null;
		private DateTimeHrListBox timeRangeHrListBox = null;

		private PageControl twStationCommusePage = null;
		private TWRailwayCommuseStationListBox twStationCommuseListBox = null;

		private PageControl twTickPricPage = null;
		private TWRailwayTrainTicketFeeListBox twTickPricListBox = null;

		/// <summary>
		/// Current search criteria. The start station, end station and train type must all be
		/// non-null before either search runs; ClickClear sets them back to null.
		/// </summary>
		private StationItem startStationItem = null;
		private StationItem endStationItem = null;
		private StationGroup stationGroupSelectedItem = null;

		private KeyValueItem trainType = null;
		/// <summary>
		/// The query date uses the "yyyy/MM/dd" format and the time window uses "HHmm|HHmm". Both
		/// are overwritten from form rows 3 and 4 at the start of every search and are then read by
		/// the workers and the fare lookup.
		/// </summary>
		private string queryDate = string.Empty;
		private string queryTime = string.Empty;

		/// <summary>
		/// One field per background job. Each DoWork reads its own field to test
		/// CancellationPending, so the field must keep pointing at the running worker until its
		/// completion handler nulls it.
		/// </summary>
		private BackgroundWorker mBWEventStationGroup = null;
		private BackgroundWorker mBWEventStationTimeTable = null;
		private BackgroundWorker mBWEventTrainNoTimeTable = null;
		private BackgroundWorker mBWEventTrainTickPrice = null;
		private BackgroundWorker mBWEventInsertTimeTableToDB = null;

		private BackgroundWorker mBWEventStationTimeTableOffline = null;

		private BackgroundWorker mBWEventSyncTimeTableOffline = null;

		/// <summary>
		/// Backing field for ProcDialog. Only the online station timetable search uses this
		/// instance, so that its close button can cancel that worker; the other jobs use the static
		/// ProgressDialog calls.
		/// </summary>
		private ProgressDialog _progressDialog = null;

		protected override void InitControl()
		{
			base.InitControl();

			queryDate = System.DateTime.Now.ToString("yyyy/MM/dd");
			// The default window starts at the current hour and ends three hours later, both
			// rounded down to the hour. For example, at 14:25 it becomes "1400" to "1700".
			var startHr = System.DateTime.Now.ToString("HH")+"00";
			var endHr = System.DateTime.Now.AddHours(3).ToString("HH")+"00";

			// 檢查 +3 hr 是否跨日

			var flags = System.DateTime.Now.AddHours(3).ToString("yyyyMMdd") != System.DateTime.Now.ToString("yyyyMMdd");


			// 跨日則改查詢 "當天 23:59"
			if(flags)

				endHr = "2359";

			// Example: at 22:10 the end hour would fall on the next day, so the window becomes
			// "2200|2359".
			queryTime = startHr+"|"+endHr;


			// 台鐵班次查詢條件
			twrailwaySerchPage = new PageControl("台鐵時刻表查詢");
			// Each page creates its Control, casts it back to the concrete list type and wires its
			// events. The order of the Pages.Add calls below fixes the page indices used by
			// Forward and GoBack.
			twrailwaySerchPage.Control = new TWRailwaySearchListBox();
			twrailwaySearchListBox = twrailwaySerchPage.Control as TWRailwaySearchListBox;
			twrailwaySearchListBox.SelectedItemChanged += new EventHandler(twrailwaySearchListBox_SelectedItemChanged);
			twrailwaySearchListBox.ClickSearch += new EventHandler(twrailwaySearchListBox_OnClickSearch);
			twrailwaySearchListBox.ClickClear += new EventHandler(twrailwaySearchListBox_ClickClear);
			twrailwaySearchListBox.ClickSearchOffline += new EventHandler(twrailwaySearchListBox_ClickSearchOffline);
			twrailwaySearchListBox.ClickSyncOfflineTimeTable += new EventHandler(twrailwaySearchListBox_ClickSyncOfflineTimeTable);
			this.Pages.Add(twrailwaySerchPage);

			// 台鐵車站搜尋清單
			twrailwayGroupStationPage = new PageControl("選擇車站");
			twrailwayGroupStationPage.Control = new TWRailwayGroupStationListBox();
			twrailwayGroupStationListBox = twrailwayGroupStationPage.Control as TWRailwayGroupStationListBox;
			twrailwayGroupStationListBox.SelectedItemChanged += new EventHandler(twrailwayGroupStationListBox_SelectedItemChanged);
			twrailwayGroupStationListBox.ClickCommuseStation += new EventHandler(twrailwayGroupStationListBox_ClickCommuseStation);
			this.Pages.Add(twrailwayGroupStationPage);

			// 台鐵車種搜尋清單
			twrailwayTrainTypePage = new PageControl("選擇車種");
			twrailwayTrainTypePage.Control = new TWRailwayTrainTypeListBox();
			twraiwayTrainTypeListBox = twrailwayTrainTypePage.Control as TWRailwayTrainTypeListBox;
			twraiwayTrainTypeListBox.SelectedItemChanged += new EventHandler(twraiwayTrainTypeListBox_SelectedItemChanged);
			this.Pages.Add(twrailwayTrainTypePage);

			// 台鐵時刻表結果
			twrailwayTimeTablePage = new PageControl("時刻表結果");
			twrailwayTimeTablePage.Control = new TWRailwayTimeTableListBox();
			twrailwayTimeTableListBox = twrailwayTimeTablePage.Control as TWRailwayTimeTableListBox;
			twrailwayTimeTableListBox.SelectedItemChanged += new EventHandler(twrailwayTimeTableListBox_SelectedItemChanged);
			this.Pages.Add(twrailwayTimeTablePage);

			// Fare button in the results page header. Its handler reads the chosen station names
			// and query date, so it depends on a search having set them.
			FluidButton bTicketFeeButton = new FluidButton();
			bTicketFeeButton.Text = "票價";
			bTicketFeeButton.ForeColor = System.Drawing.Color.White;
			bTicketFeeButton.BackColor = System.Drawing.Color.Red;
			bTicketFeeButton.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9, System.Drawing.FontStyle.Regular);
			bTicketFeeButton.Click += new EventHandler(bTicketFee_Click);
			bTicketFeeButton.Visible = true;
			twrailwayTimeTablePage.Buttons.Add(bTicketFeeButton);


			// 台鐵單一車次時刻表
			twrailwayNoTimeTablePage = new PageControl("車次時刻表結果");
			twrailwayNoTimeTablePage.Control = new TWRailwayTrainNoListBox();
			twrailwayNoTimeTableListBox = twrailwayNoTimeTablePage.Control as TWRailwayTrainNoListBox;
			twrailwayNoTimeTableListBox.ViewICONDescription += new EventHandler(twrailwayNoTimeTableListBox_ViewICONDescription);
			this.Pages.Add(twrailwayNoTimeTablePage);

			// 台鐵圖示圖片說明
			twrailwayIconPage = new PageControl("列車圖示說明");
			twrailwayIconPage.Control = new TWRailwayTrainIconListBox();
			twrailwayIconListBox = twrailwayIconPage.Control as TWRailwayTrainIconListBox;
			this.Pages.Add(twrailwayIconPage);

			// 查詢台鐵日期
			simpledateTimePage = new PageControl("選擇日期");
			simpledateTimePage.Control = new SimpleDateTimeListBox();
			simpledateTimeListBox = simpledateTimePage.Control as SimpleDateTimeListBox;
			simpledateTimeListBox.SelectedItemChanged += new EventHandler(simpledateTimeListBox_SelectedItemChanged);
			this.Pages.Add(simpledateTimePage);

			// 選擇時間的類別
			timeRangePage = new PageControl("選擇時間區間");
			timeRangePage.Control = new TimeRangeListBox();
			timeRangeListBox = timeRangePage.Control as TimeRangeListBox;
			timeRangeListBox.ClickHr += new EventHandler(timeRangeListBox_ClickHr);
			timeRangeListBox.ClickSet += new EventHandler(timeRangeListBox_ClickSet);
			timeRangeListBox.ClickCancel += new EventHandler(timeRangeListBox_ClickCancel);
			this.Pages.Add(timeRangePage);

			// Create various page controls
			timeRangeHrPage = new PageControl("選擇搭車時段");

			// Hour picker page, index 8. It is reached from the time-range page and returns there
			// after a pick.
			timeRangeHrPage.Control = new DateTimeHrListBox();
			timeRangeHrListBox = timeRangeHrPage.Control as DateTimeHrListBox;
			timeRangeHrListBox.Click += new EventHandler(timeRangeHrListBox_Click);
			// Add the pages to the page collection
			this.Pages.Add(timeRangeHrPage);

			// 常用的台鐵車站
			twStationCommusePage = new PageControl("常用的車站");
			twStationCommusePage.Control = new TWRailwayCommuseStationListBox();
			twStationCommuseListBox = twStationCommusePage.Control as TWRailwayCommuseStationListBox;
			twStationCommuseListBox.SelectedItemChanged += new EventHandler(twStationCommuseListBox_SelectedItemChanged);
			this.Pages.Add(twStationCommusePage);

			// 台鐵票價試算
			twTickPricPage = new PageControl("票價試算");
			twTickPricPage.Control = new TWRailwayTrainTicketFeeListBox();
			twTickPricListBox = twTickPricPage.Control as TWRailwayTrainTicketFeeListBox;
			this.Pages.Add(twTickPricPage);

			// Starts on the search form, page 0.
			this.SelectedIndex = 0;
		}

		// 離線模式查詢
		void twrailwaySearchListBox_ClickSearchOffline(object sender, EventArgs e)
		{
			// The offline search runs synchronously on this thread and moves straight to the
			// results page.
			this.RunSearchTrainStationTimeTableOffLine();	

			
		}

		// 同步離線的台鐵火車時間表
		void twrailwaySearchListBox_ClickSyncOfflineTimeTable(object sender, EventArgs e)
		{
			try
			{
				
				// A new worker is built for every sync. The static dialog shown next is updated by
				// ProgressChanged and closed in RunWorkerCompleted, which also disposes the
				// worker.
				this.InitBWEventSyncTimeTableOffline();

				Fluid.Controls.ProgressDialog.Show("資料讀取中...");
				mBWEventSyncTimeTableOffline.RunWorkerAsync();
				
			}
			catch (Exception ex)
			{
				Fluid.Controls.MessageDialog.Show(ex.Message, "", null);
			}
		}

		// 進行同步程序
		private void InitBWEventSyncTimeTableOffline()
		{
			mBWEventSyncTimeTableOffline = new BackgroundWorker();
			mBWEventSyncTimeTableOffline.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mBWEventSyncTimeTableOffline_RunWorkerCompleted);
			mBWEventSyncTimeTableOffline.DoWork += new DoWorkEventHandler(mBWEventSyncTimeTableOffline_DoWork);
			mBWEventSyncTimeTableOffline.WorkerReportsProgress = true;
			mBWEventSyncTimeTableOffline.WorkerSupportsCancellation = true;
			mBWEventSyncTimeTableOffline.ProgressChanged += new ProgressChangedEventHandler(mBWEventSyncTimeTableOffline_ProgressChanged);
		}

		void mBWEventSyncTimeTableOffline_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// UserState carries the status string passed to each ReportProgress call; the
			// percentage argument (1 to 5) only marks the step.
			var txtProcess = (string)e.UserState;
		
			Fluid.Controls.ProgressDialog.UpdateMessage(txtProcess);
		}

		// process
		private void mBWEventSyncTimeTableOffline_DoWork(object sender, DoWorkEventArgs e)
		{

			TravelLiteLib.DAO.TWRailwayOffLineDAO dao = null;  
			TravelLiteLib.AppCode.SyncTWRailway syncTimeTable = null;  

			DateTime dStart, dEnd;
			dStart = System.DateTime.Now;
			StringBuilder sbProcess = new StringBuilder();

			// A single minute-resolution stamp ("yyyyMMddHHmm") is passed to all three inserts and
			// to the final SyncTrainStationOffline call, so they work on one batch.
			var dtTime = System.DateTime.Now.ToString("yyyyMMddHHmm");

			try
			{
				// The DAO created below shares ListBuilder's connection rather than opening its
				// own.
				var entity = ListBuilder.Instance.connEntity;

				mBWEventSyncTimeTableOffline.ReportProgress(1, "下載數據資料..");

				// The sync maps station names to codes through the station groups, so they are
				// fetched first when the station list was never opened.
				ListBuilder.Instance.GetTWRailwayGroupStation();
				// The three source files read below are looked up in the directory of the
				// executing assembly.
				ListBuilder.Instance.DownloadSyncTrainOfflineData();


				mBWEventSyncTimeTableOffline.ReportProgress(2, "下載完成,進行同步程序..");

				string _FileName;
				string _CurDir;
				string _fillPath1;
				string _fillPath2;
				string _fillPath3;

				string[]  strFilePath = new string[3];
				
				// 取得目前檔案路徑
				_FileName = System.Reflection.Assembly.GetExecutingAssembly().Location;
				// Every file path is built from this directory, so the sync reads and deletes
				// files next to the program.
				_CurDir = Path.GetDirectoryName(_FileName);
				
				// 格式 : sourcefile1.txt 列車車次 (如區間車7131,7132'自強號172等) 
				// 格式 : sourcefile2.txt 列車時刻
				// 格式 : sourcefile3.txt 車站
				
				_fillPath1 = Path.Combine(_CurDir,  "sourcefile1.txt");
				_fillPath2 = Path.Combine(_CurDir,  "sourcefile2.txt");
				_fillPath3 = Path.Combine(_CurDir,  "sourcefile3.txt");
				strFilePath[0] = _fillPath1;
				strFilePath[1] = _fillPath2;
				strFilePath[2] = _fillPath3;
				
				
				// 讀取各個檔案
				syncTimeTable = new SyncTWRailway();
				// All three files are parsed into memory before any file is deleted, so a parse
				// exception leaves the files in place and skips the database steps.
				var trainNoteFile = syncTimeTable.getTrainNoteFileList2(_fillPath1);
				var trainFile = syncTimeTable.getTrainFileList2(_fillPath2);
				var stationFile = syncTimeTable.getStationFileList2(_fillPath3);


				// 建立完後刪除檔案
				foreach(var filePath in strFilePath)
				{

					// 刪除檔案方式
					if (File.Exists(filePath)) {
						// Deletion happens before the inserts, so if a database step fails, the
						// source files are already gone and the next sync must download them
						// again.
						File.Delete(filePath);
					}
				}

				dao = new TWRailwayOffLineDAO(entity);

				
				mBWEventSyncTimeTableOffline.ReportProgress(3, "Setup 1/3 : 同步資料庫..");
				// Inserts run in the order train notes, trains, stations, and only then is the
				// final sync called with the same stamp.
				dao.InsertTrainNoteDB2(dtTime, trainNoteFile);

				mBWEventSyncTimeTableOffline.ReportProgress(4, "Setup 2/3 : 同步資料庫, 約1分半..");
				dao.InsertTrainDB2(dtTime, trainFile);
				
				mBWEventSyncTimeTableOffline.ReportProgress(5, "Setup 3/3 : 同步資料庫..");
				dao.InsertStationDB2(dtTime, stationFile);
				
				// 執行存檔程序	
				dao.SyncTrainStationOffline(dtTime);
			}
			catch (Exception)
			{
				// Rethrowing lets BackgroundWorker deliver the exception to RunWorkerCompleted as
				// e.Error, which leads to the network-error message.
				throw;
			}
			finally
			{
				// 釋放 Function
				dao = null;
				syncTimeTable = null;
			}

			
			// The start and end times go back as a two-element array. The completion handler
			// subtracts them; for example, exactly 100 seconds prints as 00:01:40.
			dEnd = System.DateTime.Now;

			DateTime[] aResult = { dStart, dEnd }; 
			e.Result = aResult;
			// Cancellation is checked only after all the work is done, so it marks the run as
			// cancelled but does not shorten it.
			if (mBWEventSyncTimeTableOffline.CancellationPending)
			{
				e.Cancel = true;
			}
		}

		private void mBWEventSyncTimeTableOffline_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{


			Fluid.Controls.ProgressDialog.CloseShow();

			// A failed, missing or cancelled result falls into the network-error message.
			if (e.Error == null && e.Result != null && e.Cancelled != true)
			{
				// Index 0 is the start time and index 1 the end time, as packed in DoWork.
				DateTime[] _timeResult = (DateTime[])e.Result;
				TimeSpan _timeSync = _timeResult[1].Subtract(_timeResult[0]);

				MessageDialog.Show("同步完成,共計:" + _timeSync.ToString(), "OK");


			}
			else
			{
				MessageDialog.Show("網路連線錯誤,請確定網路連線", "確定");
			}

			// Disposing and nulling the worker means the next sync builds a fresh one.
			mBWEventSyncTimeTableOffline.Dispose();
			mBWEventSyncTimeTableOffline = null;

			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();



		}

		private void InitBWEventStationTimeTableOffline()
		{
			mBWEventStationTimeTableOffline = new BackgroundWorker();
			mBWEventStationTimeTableOffline.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mBWEventStationTimeTableOffline_RunWorkerCompleted);
			mBWEventStationTimeTableOffline.DoWork += new DoWorkEventHandler(mBWEventStationTimeTableOffline_DoWork);
			mBWEventStationTimeTableOffline.WorkerReportsProgress = true;
			mBWEventStationTimeTableOffline.WorkerSupportsCancellation = true;
		}

		private void mBWEventStationTimeTableOffline_DoWork(object sender, DoWorkEventArgs e)
		{
			// Reads the synced local timetable. It then sets the results page title and list, and
			// records the station pair as a common station, all before the result is returned.
			IList<Train> _trainTimeTableList = ListBuilder.Instance.queryTWRailwayTimeTableOffline(this.startStationItem.Value, this.endStationItem.Value, this.trainType.ItemValue2, System.Convert.ToDateTime(this.queryDate), this.queryTime);

			this.twrailwayTimeTablePage.Title = this.startStationItem.Name + "-" + this.endStationItem.Name;
			this.twrailwayTimeTableListBox.SetDataSource(_trainTimeTableList);
			// 儲存該筆常用車站
			ListBuilder.Instance.CreateCommStation(this.startStationItem.Value, this.endStationItem.Value);

			// The count is returned as a string; the completion handler parses it to choose
			// between a message and page 3.
			e.Result = _trainTimeTableList.Count.ToString();
			if (mBWEventStationTimeTableOffline.CancellationPending)
			{
				e.Cancel = true;
			}
		}

		private void mBWEventStationTimeTableOffline_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			Fluid.Controls.ProgressDialog.CloseShow();

			if (e.Error == null && e.Result != null && e.Cancelled != true)
			{
				// A count of zero means the offline data has no trains for this pair, so the
				// message points the user to the online search.
				int nCount = Convert.ToInt32(e.Result.ToString());
				if (nCount == 0)
				{
					MessageDialog.Show("無符合的車站，請用線上查詢", "OK");
				}
				else
				{
					this.Forward(3);
				}
			}
			else
			{
				MessageDialog.Show("網路連線錯誤,請確定網路連線", "確定");
			}

			mBWEventStationTimeTableOffline.Dispose();
			mBWEventStationTimeTableOffline = null;
		}

		/// <summary>
		/// Built on first use and then reused, so the ClickClose handler is attached only once.
		/// </summary>
		private ProgressDialog ProcDialog
		{
			get
			{
				if (_progressDialog == null)
				{
					_progressDialog = new Fluid.Controls.ProgressDialog();
					_progressDialog.ClickClose += new EventHandler(_progressDialog_ClickClose);
				}
				return _progressDialog;
			}
		}

		private void _progressDialog_ClickClose(object sender, EventArgs e)
		{
			if (_progressDialog != null)
			{
				_progressDialog.Close();

				// Only the online station timetable worker is cancelled. Its DoWork checks
				// CancellationPending after the query returns, so the cancel takes effect once the
				// query ends and RunWorkerCompleted sees e.Cancelled.
				if (this.mBWEventStationTimeTable != null)
				{
					this.mBWEventStationTimeTable.CancelAsync();
				}
				
			}
		}


		// 執行火車時間表儲存程序

		private void InitBWEventInsertTimeTableToDB()
		{
			// Unlike the other workers, this one is created only when the field is null and is
			// never disposed here, so repeated calls reuse it.
			if (mBWEventInsertTimeTableToDB == null)
			{
				mBWEventInsertTimeTableToDB = new BackgroundWorker();
				mBWEventInsertTimeTableToDB.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mBWEventInsertTimeTableToDB_RunWorkerCompleted);
				mBWEventInsertTimeTableToDB.DoWork += new DoWorkEventHandler(mBWEventInsertTimeTableToDB_DoWork);
				mBWEventInsertTimeTableToDB.WorkerReportsProgress = true;
				mBWEventInsertTimeTableToDB.WorkerSupportsCancellation = true;
			}
		}

		private void mBWEventInsertTimeTableToDB_DoWork(object sender, DoWorkEventArgs e)
		{
			// The argument is the train list to store. It is saved under the current criteria
			// fields, so those fields must still describe the query that produced the list.
			IList<Train> _trainTimeTableList = (IList<Train>)e.Argument;

			ListBuilder.Instance.insertTWRailwayTimeTable(this.startStationItem.Value, this.endStationItem.Value, this.trainType.ItemValue2, Convert.ToDateTime(this.queryDate), this.queryTime, _trainTimeTableList);

			// Any non-null result counts as success; the completion handler does nothing further
			// on success.
			e.Result = "OK";
			if (mBWEventInsertTimeTableToDB.CancellationPending)
			{
				e.Cancel = true;
			}
		}

		private void mBWEventInsertTimeTableToDB_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error == null && e.Result != null && e.Cancelled != true)
			{
				
			}
		}


		// 執行火車票價查詢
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
			string cStartStation, cEndStation, cQueryDate;
			// The fare lookup uses the station names, not the station codes used for timetable
			// queries.
			cStartStation = this.startStationItem.Name;
			cEndStation = this.endStationItem.Name;

			// Only month and day are passed (for example "yyyy/MM/dd" becomes "MM/dd"), so the
			// fare lookup carries no year.
			cQueryDate = Convert.ToDateTime(this.queryDate).ToString("MM/dd");
			IList<TrainPriceExcel> _trainTickPriceList = ListBuilder.Instance.GetTrainTicketFee(cStartStation, cEndStation, cQueryDate);
			this.twTickPricListBox.SetDataSource(cStartStation, cEndStation, cQueryDate, _trainTickPriceList);

			// Returned as a count string; zero leads to a "no result" message and a positive count
			// opens page 10.
			e.Result = _trainTickPriceList.Count.ToString();
			if (mBWEventTrainTickPrice.CancellationPending)
			{
				e.Cancel = true;
			}
		}

		private void mBWEventTrainTickPrice_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			Fluid.Controls.ProgressDialog.CloseShow();

			if (e.Error == null && e.Result != null && e.Cancelled != true)
			{
				int nCount = Convert.ToInt32(e.Result.ToString());
				if (nCount == 0)
				{
					MessageDialog.Show("無合適的試算結果", "OK");
				}
				else
				{
					// Page 10 is the fare page; navigating back from it returns to the results,
					// page 3.
					this.Forward(10);
				}
			}
			else
			{
				MessageDialog.Show("網路連線錯誤,請確定網路連線", "確定");
			}
			mBWEventTrainTickPrice.Dispose();
			mBWEventTrainTickPrice = null;
		}

		private void bTicketFee_Click(object sender, EventArgs e)
		{
			string cStartStation, cEndStation, cQueryDate;
			cStartStation = this.startStationItem.Name;
			cEndStation = this.endStationItem.Name;

			cQueryDate = Convert.ToDateTime(this.queryDate).ToString("MM/dd");

			// If fares for this station pair and date are already cached, they are read on this
			// thread and no worker or dialog is used.
			var checkResult = ListBuilder.Instance.IsTrainTicketFeeCacheDB(cStartStation, cEndStation, cQueryDate);

			if (checkResult)
			{

				IList<TrainPriceExcel> _trainTickPriceList = ListBuilder.Instance.GetTrainTicketFee(cStartStation, cEndStation, cQueryDate);

				if (_trainTickPriceList.Count == 0)
				{
					MessageDialog.Show("無合適的試算結果", "OK");
					return;
				}
				this.twTickPricListBox.SetDataSource(cStartStation, cEndStation, cQueryDate, _trainTickPriceList);
				this.Forward(10);

			}
			else
			{
				try
				{
					this.InitBWEventTrainTickPrice();
					// Closes any static dialog still open before showing a new one.
					Fluid.Controls.ProgressDialog.CloseShow();
					Fluid.Controls.ProgressDialog.Show("資料讀取中...");
					this.mBWEventTrainTickPrice.RunWorkerAsync();

				}
				catch (Exception ex)
				{
					MessageDialog.Show(ex.Message, "", null);
				}
			}
		}

		// 選取常用的車站
		private void twStationCommuseListBox_SelectedItemChanged(object sender, EventArgs e)
		{
			// Reached from the station page through page 9. The choice goes into whichever station
			// row was tapped on the form.
			StationItem _stationItem = this.twStationCommuseListBox.SelectItem;

			if (_stationItem == null)
			{
				return;
			}

			// Rows 0 and 1 receive the StationItem itself; the form displays it from ItemValue3.
			if (twrailwaySelectedItem.ItemValue2 == "StartStation")
			{
				this.startStationItem = _stationItem;
				((KeyValueItem)this.twrailwaySearchListBox.DataSource[0]).ItemValue3 = this.startStationItem;
				this.twrailwaySearchListBox.Refresh();
				// Returns straight to the form (page 0), skipping the station page this picker was
				// opened from.
				this.GoBack(0);
			}
			else if (twrailwaySelectedItem.ItemValue2 == "EndStation")
			{
				this.endStationItem = _stationItem;
				((KeyValueItem)this.twrailwaySearchListBox.DataSource[1]).ItemValue3 = this.endStationItem;
				this.twrailwaySearchListBox.Refresh();
				this.GoBack(0);
			}
		}

		private void twrailwayGroupStationListBox_ClickCommuseStation(object sender, EventArgs e)
		{
			// 重新查詢常用的站名
			IList<StationItem> _stationItemList = ListBuilder.Instance.getTWRailwayCommuseStation();
			// The list is re-read on every visit, so pairs recorded by the offline search appear
			// the next time.
			this.twStationCommuseListBox.SetDataSource(_stationItemList);
			this.twStationCommuseListBox.Refresh();
			// Page 9 is the common-stations page.
			this.Forward(9);
		}

		// 時間到達站選擇器
		private void timeRangeListBox_ClickCancel(object sender, EventArgs e)
		{
			this.GoBack(0);
		}

		private void timeRangeListBox_ClickSet(object sender, EventArgs e)
		{
			// The sender carries the chosen window string. It lands in row 4, which the searches
			// later cast to string and use as queryTime.
			string strRelation = (string)sender;
			((KeyValueItem)this.twrailwaySearchListBox.DataSource[4]).ItemValue3 = strRelation;
			this.twrailwaySearchListBox.Refresh();
			this.GoBack(0);
		}


		private void timeRangeHrListBox_Click(object sender, EventArgs e)
		{
			// 儲存時間內容, 提示：若開始時間為 23:01 結束時間為 01:30 則為隔日時間為01點30分結束

			string strHr = this.timeRangeHrListBox.SelectItem.ToString("0000");
			// SelectItem is a number padded to four digits; for example, 930 becomes "0930", which
			// splits into hour "09" and minute "30".
			string hr = strHr.Substring(0, 2);
			string min = strHr.Substring(2, 2);

			// The hour is written into the row (start or end) whose hour button opened the picker.
			int index = this.timeRangeListBox.SelectedItemIndex;

			((KeyValueItem)this.timeRangeListBox.DataSource[index]).ItemValue2 = hr;
			((KeyValueItem)this.timeRangeListBox.DataSource[index]).ItemValue3 = min;

			// The chosen hour and minute go into ItemValue2 and ItemValue3 of the row stored in
			// SelectedItemIndex.
			this.timeRangeListBox.Refresh();
			// Returns to the time-range page (7) so the user can set the other end or confirm.
			this.GoBack(7);
		}

		private void timeRangeListBox_ClickHr(object sender, EventArgs e)
		{
			// The sender is the row (start or end) whose hour button was tapped; the hour picker
			// writes into that row.
			this.timeRangeListBox.SelectedItemIndex = (int)sender;
			// Opens the hour picker, page 8. The row index set just above tells its click handler
			// where to write.
			this.GoBack(8);
		}

		// 選取日期的清單
		private void simpledateTimeListBox_SelectedItemChanged(object sender, EventArgs e)
		{
			// The date goes into row 3, which both searches cast back to DateTime.
			DateTime _selectTime = this.simpledateTimeListBox.SelectItem;


			((KeyValueItem)this.twrailwaySearchListBox.DataSource[3]).ItemValue3 = _selectTime;

			this.twrailwaySearchListBox.Refresh();
			this.GoBack(0);
		}

		private void dateTimeListBox_ClickCancel(object sender, EventArgs e)
		{
			this.GoBack(0);
		}
		
		// 執行台鐵查詢單一車次時刻表
		private void InitBWEventTrainNoTimeTable()
		{
			// Single-train worker, created per selection and disposed in its completion handler.
			mBWEventTrainNoTimeTable = new BackgroundWorker();
			mBWEventTrainNoTimeTable.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mBWEventTrainNoTimeTable_RunWorkerCompleted);
			mBWEventTrainNoTimeTable.DoWork += new DoWorkEventHandler(mBWEventTrainNoTimeTable_DoWork);
			mBWEventTrainNoTimeTable.WorkerReportsProgress = true;
			mBWEventTrainNoTimeTable.WorkerSupportsCancellation = true;
		}

		private void mBWEventTrainNoTimeTable_DoWork(object sender, DoWorkEventArgs e)
		{

			Train _train = (Train)e.Argument;
			// The online lookup needs both the train number and its ParmURL, which are taken from
			// the chosen result row.
			IList<TrainNo> _trainNoTimeTableList = ListBuilder.Instance.queryTWRailwayTrainNoTimeTable(_train.Number, _train.ParmURL);

			// The list box is filled only when stops were found; an empty result leaves the page
			// unchanged and the completion handler shows a message instead.
			if (_trainNoTimeTableList.Count != 0)
			{
				this.twrailwayNoTimeTableListBox.SetDataSource(_train, _trainNoTimeTableList);
				this.twrailwayNoTimeTablePage.Title = "車次:" + _train.Number;
			}

			e.Result = _trainNoTimeTableList.Count.ToString();

			if (mBWEventTrainNoTimeTable.CancellationPending)
			{
				e.Cancel = true;
			}
		}

		private void mBWEventTrainNoTimeTable_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			Fluid.Controls.ProgressDialog.CloseShow();

			if (e.Error == null && e.Result != null && e.Cancelled != true)
			{
				// A positive count opens page 4, whose list DoWork has already filled.
				int nCount = Convert.ToInt32(e.Result.ToString());
				if (nCount == 0)
				{
					MessageDialog.Show("無任何符合的列車", "OK");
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

			mBWEventTrainNoTimeTable.Dispose();
			mBWEventTrainNoTimeTable = null;
		}


		private void InitBWEventStationTimeTable()
		{
			// Online station timetable worker. Its progress is shown by ProcDialog, whose close
			// button calls CancelAsync on this field.
			mBWEventStationTimeTable = new BackgroundWorker();
			mBWEventStationTimeTable.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mBWEventStationTimeTable_RunWorkerCompleted);
			mBWEventStationTimeTable.DoWork += new DoWorkEventHandler(mBWEventStationTimeTable_DoWork);
			mBWEventStationTimeTable.WorkerReportsProgress = true;
			mBWEventStationTimeTable.WorkerSupportsCancellation = true;
		}

		private void mBWEventStationTimeTable_DoWork(object sender, DoWorkEventArgs e)
		{
			// The list itself is returned; the completion handler fills the results page.
			IList<Train> _trainTimeTableList = ListBuilder.Instance.queryTWRailwayTimeTable(this.startStationItem.Value, this.endStationItem.Value, this.trainType.ItemValue2, System.Convert.ToDateTime(this.queryDate), this.queryTime);

			e.Result = _trainTimeTableList;
			if (mBWEventStationTimeTable.CancellationPending)
			{
				e.Cancel = true;
			}
		}

		private void mBWEventStationTimeTable_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The dialog is closed first on every path, including cancellation.
			ProcDialog.Close();
			if (e.Cancelled)
			{
				ProcDialog.Close();
				return;
			}
			else
			{
				// A nulled field means this worker was already discarded, so its result is
				// ignored.
				if (this.mBWEventStationTimeTable == null)
				{
					return;
				}
			}

			if (e.Error == null && e.Result != null && e.Cancelled != true)
			{
				IList<Train> _trainTimeTableList = (IList<Train>)e.Result;
				if (_trainTimeTableList.Count == 0)
				{
					MessageDialog.Show("無任何符合的列車", "OK");
				}
				else
				{
					// The title is built from the start and end station names, for example "A-B".
					this.twrailwayTimeTablePage.Title = this.startStationItem.Name + "-" + this.endStationItem.Name;
					this.twrailwayTimeTableListBox.SetDataSource(_trainTimeTableList);
					this.Forward(3);
				}
			}
			else
			{
				MessageDialog.Show("網路連線錯誤,請確定網路連線", "確定");
			}

			// The null check guards the Dispose call in case the field was cleared meanwhile.
			if (this.mBWEventStationTimeTable != null)
			{
				mBWEventStationTimeTable.Dispose();
				mBWEventStationTimeTable = null;
			}


		}


		private void InitBWEventStationGroup()
		{
			// Station group worker, used only when the station list has never been loaded.
			mBWEventStationGroup = new BackgroundWorker();
			mBWEventStationGroup.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mBWEventStationGroup_RunWorkerCompleted);
			mBWEventStationGroup.DoWork += new DoWorkEventHandler(mBWEventStationGroup_DoWork);
			mBWEventStationGroup.WorkerReportsProgress = true;
			mBWEventStationGroup.WorkerSupportsCancellation = true;
		}

		private void mBWEventStationGroup_DoWork(object sender, DoWorkEventArgs e)
		{
			// The argument is the 0 passed from the form, handed to SetDataSource together with
			// the groups.
			int nArg = (int)e.Argument;

			IList<StationGroup> _groupList = ListBuilder.Instance.GetTWRailwayGroupStation();
			this.twrailwayGroupStationListBox.SetDataSource(_groupList, nArg);
			// The boxed int stays non-null even when it is 0, so success depends only on error and
			// cancel state.
			e.Result = nArg;
			if (mBWEventStationGroup.CancellationPending)
			{
				e.Cancel = true;
			}
		}

		private void mBWEventStationGroup_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			Fluid.Controls.ProgressDialog.CloseShow();
			if (e.Error == null && e.Result != null && e.Cancelled != true)
			{
				this.twrailwayGroupStationListBox.DataBind();
				this.twrailwayGroupStationListBox.Refresh();
				// Moves from the form to the station page, page 1.
				this.Forward();
			}
			else
			{
				MessageDialog.Show("網路連線錯誤,請確定網路連線", "確定");
			}

			mBWEventStationGroup.Dispose();
			mBWEventStationGroup = null;
		}

		private void twrailwayNoTimeTableListBox_ViewICONDescription(object sender, EventArgs e)
		{
			// Moves from the single-train page (4) to the icon legend (5), which is the page added
			// next.
			this.Forward();
		}

		private void twrailwayNoTimeTableListBox_SelectedItemChanged(object sender, EventArgs e)
		{

		}


		private void twrailwaySearchListBox_ClickClear(object sender, EventArgs e)
		{
			// Only the start station, end station and train type are reset; rows 3 and 4 keep
			// their date and time.
			this.startStationItem = null;
			this.endStationItem = null;
	
			this.trainType = null;

			((KeyValueItem)this.twrailwaySearchListBox.DataSource[0]).ItemValue3 = null;
			((KeyValueItem)this.twrailwaySearchListBox.DataSource[1]).ItemValue3 = null;
			((KeyValueItem)this.twrailwaySearchListBox.DataSource[2]).ItemValue3 = null;

			this.twrailwaySearchListBox.Refresh();
		}

		private void twrailwaySearchListBox_OnClickSearch(object sender, EventArgs e)
		{
			 this.RunSearchTrainStationTimeTable();
		}

		// 原先查詢方式為線上抓取
		private void RunSearchTrainStationTimeTable()
		{
			// All three selections are required; the date and time rows always carry values, from
			// the form's own defaults or the pickers.
			if (startStationItem == null || endStationItem == null || trainType == null)
			{
				MessageDialog.Show("請選擇起程站與到達站等相關資訊", "OK");
				return;
			}

			// Row 3 must hold a DateTime and row 4 a string, or these casts throw.
			DateTime selectedDate = (DateTime)((KeyValueItem)this.twrailwaySearchListBox.DataSource[3]).ItemValue3;
			string selectedTime = (string)((KeyValueItem)this.twrailwaySearchListBox.DataSource[4]).ItemValue3;

			this.queryDate = selectedDate.ToString("yyyy/MM/dd");
			this.queryTime = selectedTime;

			// 先執行查詢，若為空資料再上網查詢
			int nCountTrainTimeTable = ListBuilder.Instance.queryTWRailwayTimeTableCountByDB(this.startStationItem.Value, this.endStationItem.Value, this.trainType.ItemValue2, System.Convert.ToDateTime(this.queryDate), this.queryTime);

			// If the local store has no rows for these criteria, an online query runs in the
			// background. Otherwise the same criteria are read locally on this thread.
			if (nCountTrainTimeTable == 0)
			{
				try
				{
					InitBWEventStationTimeTable();

					ProcDialog.Message = "資料讀取中...";
					ProcDialog.Show();
					mBWEventStationTimeTable.RunWorkerAsync();
				}
				catch (Exception ex)
				{
					MessageDialog.Show(ex.Message, "", null);
				}
			}
			else // directly get from the sql server
			{
				// Same criteria as the count query above, so a non-zero count means this call
				// returns the cached trains.
				IList<Train> _trainTimeTableList = ListBuilder.Instance.queryTWRailwayTimeTable(this.startStationItem.Value,
					this.endStationItem.Value, this.trainType.ItemValue2, System.Convert.ToDateTime(this.queryDate), this.queryTime);
				this.twrailwayTimeTablePage.Title = this.startStationItem.Name + "-" + this.endStationItem.Name;
				this.twrailwayTimeTableListBox.SetDataSource(_trainTimeTableList);
				this.Forward(3);
			}
		}

		// 離線模式查詢方式
		private void RunSearchTrainStationTimeTableOffLine()
		{
			// Same required selections as the online search.
			if (startStationItem == null || endStationItem == null || trainType == null)
			{
				MessageDialog.Show("請選擇起程站與到達站等相關資訊", "OK");
				return;
			}

			DateTime selectedDate = (DateTime)((KeyValueItem)this.twrailwaySearchListBox.DataSource[3]).ItemValue3;
			string selectedTime = (string)((KeyValueItem)this.twrailwaySearchListBox.DataSource[4]).ItemValue3;

			this.queryDate = selectedDate.ToString("yyyy/MM/dd");
			this.queryTime = selectedTime;

			// Unlike the online path, this query and its sort run synchronously, with no progress
			// dialog.
			IList<Train> _trainTimeTableList = ListBuilder.Instance.queryTWRailwayTimeTableOffline(this.startStationItem.Value, this.endStationItem.Value, this.trainType.ItemValue2, System.Convert.ToDateTime(this.queryDate), this.queryTime);

			// 進行排序 new arraylist
			ArrayList sortArray = new ArrayList();
			
			// ArrayList.Sort uses the comparison defined by Train. The sorted items are then
			// copied back into the same list instance, so that list must support Clear and Add.
			foreach(Train item in _trainTimeTableList) {
				sortArray.Add(item);
			}
							
			// Sorting happens after the query, so the order shown depends only on how Train
			// compares itself.
			sortArray.Sort();
			_trainTimeTableList.Clear();
			foreach(Train item in sortArray) {
				_trainTimeTableList.Add(item);
			}

			sortArray = null;
							
			// 儲存該筆常用車站
			ListBuilder.Instance.CreateCommStation(this.startStationItem.Value, this.endStationItem.Value);

			// The list is filled and page 3 opens without checking for an empty result.
			this.twrailwayTimeTablePage.Title = this.startStationItem.Name + "-" + this.endStationItem.Name;
			this.twrailwayTimeTableListBox.SetDataSource(_trainTimeTableList);
			this.Forward(3);

		}

		/// <summary>
		/// 點選不同的火車顯示該車次時刻表
		/// </summary>

		private void twrailwayTimeTableListBox_SelectedItemChanged(object sender, EventArgs e)
		{

			// 點選後轉址到台鐵單一時刻表

			Train _train = this.twrailwayTimeTableListBox.SelectItem;

			// A null selection, as when the list is reset, is ignored.
			if (_train == null)
			{
				return;
			}

			// 如果是線上
			if (_train.QueryDataType == Train.DataType.Onlne)
			{
				// 查詢 SQLite For Train Time Table
				int nCountTrainTimeTable = ListBuilder.Instance.queryTWRailwayTrainNoTimeTableCountByDB(_train.Number, _train.ParmURL);

				// Stops for an online train are served from the local store when present; only a
				// zero count goes to the network.
				if (nCountTrainTimeTable != 0)
				{
					IList<TrainNo> _trainNoTimeTableList = ListBuilder.Instance.queryTWRailwayTrainNoTimeTableByDB(_train.Number, _train.ParmURL);
					this.twrailwayNoTimeTableListBox.SetDataSource(_train, _trainNoTimeTableList);
					this.twrailwayNoTimeTablePage.Title = "車次:" + _train.Number;
					this.Forward(4);
				}
				else
				{
					// 上網查詢
					try
					{
						// Closes any earlier static dialog, shows a new one, and passes the Train
						// to DoWork as its argument.
						InitBWEventTrainNoTimeTable();
						Fluid.Controls.ProgressDialog.CloseShow();
						Fluid.Controls.ProgressDialog.Show("資料讀取中...");
						this.mBWEventTrainNoTimeTable.RunWorkerAsync(_train);
					}
					catch (Exception ex)
					{
						MessageDialog.Show(ex.Message, "", null);
					}

				}
			}
			else
			{
				// Offline trains are looked up by number alone, with no ParmURL.
				IList<TrainNo> _trainNoTimeTableList = ListBuilder.Instance.queryTWRailwayTrainNoTimeTableOffline(_train.Number);
				this.twrailwayNoTimeTableListBox.SetDataSource(_train, _trainNoTimeTableList);
				this.twrailwayNoTimeTablePage.Title = "車次:" + _train.Number;
				this.Forward(4);
			}

		}


		private void twraiwayTrainTypeListBox_SelectedItemChanged(object sender, EventArgs e)
		{
			// Ignores a cleared selection.
			if (twraiwayTrainTypeListBox.SelectItem == null)
			{
				return;
			}

			// Accepted only when the train-type row was the one tapped.
			if (twrailwaySelectedItem.ItemValue2 == "TrainType")
			{
				this.trainType = twraiwayTrainTypeListBox.SelectItem;
				((KeyValueItem)this.twrailwaySearchListBox.DataSource[2]).ItemValue3 = this.trainType;
				this.twrailwaySearchListBox.Refresh();
				this.GoBack(0);
			}
		}

		protected override void OnNavigateBack()
		{
			// Back from train types (2), results (3), date (6) or time range (7) goes to the form.
			// The single-train and icon pages use the default back behaviour.
			if (this.SelectedIndex == 2 || this.SelectedIndex == 3 || this.SelectedIndex == 6 || this.SelectedIndex == 7)
			{
				this.GoBack(0);
			}
			else if (this.SelectedIndex == 9)
			{
				// Back from common stations (9) returns to the station page (1).
				this.GoBack(1);
			}
			else if (this.SelectedIndex == 10)
			{
				// Back from fares (10) returns to the results (3).
				this.GoBack(3);
			}
			else
			{
				base.OnNavigateBack();
			}

		}

		protected override void BeforeNavigate(int targetIndex, bool back)
		{
			// Hides the menu button and resizes before every page change, then lets the base class
			// navigate.
			BrowserClient.Instance.ButtonMenu.Visible = false;
			BrowserClient.Instance.SetSizeChange();
			base.BeforeNavigate(targetIndex, back);
		}


		private void twrailwayGroupStationListBox_SelectedItemChanged(object sender, EventArgs e)
		{

			// Ignores a cleared selection.
			if (twrailwayGroupStationListBox.SelectItem == null)
			{
				return;
			}

			// GoBack() with no index returns from the station page to the form.
			if (twrailwaySelectedItem.ItemValue2 == "StartStation")
			{
				this.startStationItem = twrailwayGroupStationListBox.SelectItem;
				((KeyValueItem)this.twrailwaySearchListBox.DataSource[0]).ItemValue3 = this.startStationItem;
				this.twrailwaySearchListBox.Refresh();
				this.GoBack();
			}
			else if (twrailwaySelectedItem.ItemValue2 == "EndStation")
			{
				this.endStationItem = twrailwayGroupStationListBox.SelectItem;
				((KeyValueItem)this.twrailwaySearchListBox.DataSource[1]).ItemValue3 = this.endStationItem;
				this.twrailwaySearchListBox.Refresh();
				this.GoBack();
			}

		}

		private void twrailwaySearchListBox_SelectedItemChanged(object sender, EventArgs e)
		{

			// Stored so that whichever picker opens next knows which form row it is filling.
			twrailwaySelectedItem = this.twrailwaySearchListBox.SelectItem;



			// The tag of the tapped row picks the page: stations go to 1, train type to 2, date to
			// 6 and time range to 7.
			if (twrailwaySelectedItem.ItemValue2 == "StartStation" || twrailwaySelectedItem.ItemValue2 == "EndStation")
			{
				// Station groups are loaded once; later visits rebind the list already held.
				if(twrailwayGroupStationListBox.DataSourceCount > 0 )
				{
					if (twrailwaySelectedItem.ItemValue2 == "StartStation")
					{
						this.twrailwayGroupStationPage.Title = "選擇起程站";
					}
					else if (twrailwaySelectedItem.ItemValue2 == "EndStation")
					{
						this.twrailwayGroupStationPage.Title = "選擇到達站";
					}

					this.twrailwayGroupStationListBox.DataBind();
					this.twrailwayGroupStationListBox.Refresh();
					this.Forward();
				}
				else
				{
					// The title is set before the worker starts because completion only moves
					// forward without setting it.
					this.twrailwayGroupStationPage.Title = twrailwaySelectedItem.ItemValue2 == "StartStation" ? "選擇起程站" : "選擇到達站";
					try
					{
						InitBWEventStationGroup();

						Fluid.Controls.ProgressDialog.CloseShow();
						Fluid.Controls.ProgressDialog.Show("系統正為您同步最新的台鐵車站資訊...");
						// The argument 0 is passed through to SetDataSource in DoWork.
						mBWEventStationGroup.RunWorkerAsync(0);
					}
					catch (Exception ex)
					{
						MessageDialog.Show(ex.Message, "", null);
					}
				}
			}
			else if (twrailwaySelectedItem.ItemValue2 == "TrainType")
			{
				// Page 2 is the train-type list.
				this.Forward(2);
			}
			else if (twrailwaySelectedItem.ItemValue2 == "SearchDate")
			{
				this.Forward(6);
			}
			else if (twrailwaySelectedItem.ItemValue2 == "SearchTime")
			{
				this.Forward(7);
			}




		}
	}
}
