/*
 * Drives the real MainForm the way a user would. The constructor writes the settings, shows and
 * resizes the form, and reads private controls by field name through F. A tap turns screen
 * coordinates into host coordinates, invokes the host's protected OnMouseDown and OnMouseUp, and
 * then pumps messages. Results that arrive later, such as page changes and dialogs, are awaited
 * with Until, which pumps for up to ten seconds. Network failures are simulated by SQLite triggers
 * that abort inserts into a chosen table. Count adds and drops these triggers through its own
 * connection to the same database file. The search control's SelectedIndex tells which page is
 * showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Fluid.Controls;
using TravelLite;
using TravelLite.AppCode;
using TravelLite.ListBoxes;
using TravelLite.MPages;
using TravelLiteLib.ValueObject;
using Xunit;

/// <summary>
/// One test per job, driven through TravelLite's MainForm as a user would: taps on
/// the FluidHost at the rows and buttons, on a fresh database in a temporary folder.
/// </summary>
public class TravelLiteUiTests : IDisposable
{
    readonly string folder;
    readonly MainForm form;
    readonly FluidHost host;
    readonly PagesTWRailwaySearch search;
    readonly TWRailwaySearchListBox form0;
    /// <summary>
    /// Recorded before the resize, so Start can check the size the form opens with.
    /// </summary>
    readonly Size hostAtStart;

    public TravelLiteUiTests()
    {
        folder = Path.Combine(Path.GetTempPath(), "tlui-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        var settings = MobileUtility.MobileConfiguration.Settings;   // as in TravelLite's App.config
        settings["SqlitConn"] = Path.Combine(folder, "TravelLite.db");
        settings["WSURL"] = "http://localhost/";
        settings["Market"] = "TW";
        settings["SoftVer"] = "1.0";
        settings["HistoryItemCount"] = "10";
        // Installed before MainForm is created, so work posted to the current context returns to
        // this thread and runs when Pump processes messages.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        form = new MainForm();
        form.Show();
        hostAtStart = F<FluidHost>(form, "Host").ClientSize;   // the 240-wide rows fit
        form.Size = new Size(240, 640);   // tall enough that every row of the forms is on screen
        // Pumping lets the resize and layout finish before any bounds are read.
        Pump();
        host = F<FluidHost>(form, "Host");
        search = F<PagesTWRailwaySearch>(form.Browser, "pageTWRailwaySearch");
        form0 = F<TWRailwaySearchListBox>(search, "twrailwaySearchListBox");
    }

    public void Dispose()
    {
        // About_Back_Exit closes the form itself, so Close is skipped when it is already disposed.
        if (!form.IsDisposed) form.Close();
        form.Dispose();
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    [Fact]
    public void Start_ShowsTheTimetableSearchForm()
    {
        Assert.Equal(new Size(240, 268), hostAtStart);
        Assert.True(search.Visible);
        Assert.Equal(0, search.SelectedIndex);
        Assert.Equal("台鐵時刻表查詢", search.SelectedPage.Title);
        Assert.Equal(new[] { "起程站", "到達站", "車種", "查詢日期", "查詢時間", "查詢", "清除", "同步時刻表" },
                     form0.DataSource.Cast<KeyValueItem>().Select(i => i.ItemValue));
        // The date row holds a DateTime in ItemValue3, set to today on start.
        Assert.Equal(DateTime.Today, ((DateTime)Row(form0, 3).ItemValue3).Date);
        Assert.Contains(form.Browser, host.FluidControls.Cast<FluidControl>());
    }

    [Fact]
    public void PickStations_SwitchRegion_FrequentStations()
    {
        // The area index picks the region button: 0 for the first region and 1 for the second.
        PickStations("台北", 0, "台中", 1);
        Assert.Equal("台北", ((StationItem)Row(form0, 0).ItemValue3).Name);
        Assert.Equal("1319", ((StationItem)Row(form0, 1).ItemValue3).Value);

        // the region header follows the region button; the note and button rows pick nothing
        TWRailwayGroupStationListBox stations = F<TWRailwayGroupStationListBox>(search, "twrailwayGroupStationListBox");
        TapRow(form0, 0);
        Assert.Equal("選擇起程站", search.SelectedPage.Title);
        // x = 37 + 55 × 3 = 202 hits the fourth region button, and the header at index 4 then
        // shows that region's title.
        TapRow(stations, 1, 37 + 55 * 3);
        Assert.Equal("各地區車站列表-東區", ((GroupHeader)stations.DataSource[4]).Title);
        // A tap on row 2 picks nothing, so the station page (index 1) stays open.
        TapRow(stations, 2);
        Assert.Equal(1, search.SelectedIndex);
        foreach (Keys key in new[] { Keys.Down, Keys.Down, Keys.Down, Keys.Right })   // Right on the 常用的車站 row, as a tap
            stations.OnKeyDown(new KeyEventArgs(key));
        Assert.Equal(1, search.SelectedIndex);

        // frequent stations come from the offline searches (ListBuilder.CreateCommStation)
        ListBuilder.Instance.CreateCommStation("1008", "1319");
        TapRow(stations, 3);
        // Row 3 opens the frequent-station page, index 9.
        Assert.Equal(9, search.SelectedIndex);
        TWRailwayCommuseStationListBox commuse = F<TWRailwayCommuseStationListBox>(search, "twStationCommuseListBox");
        // The end station (1319) comes first, ahead of the start station.
        Assert.Equal(new[] { "台中", "台北" }, commuse.DataSource.Cast<StationItem>().Select(s => s.Name));
        // The picker was opened from row 0, so the chosen station fills the start row.
        TapRow(commuse, 0);
        Assert.Equal(0, search.SelectedIndex);
        Assert.Equal("台中", ((StationItem)Row(form0, 0).ItemValue3).Name);
    }

    [Fact]
    public void TrainType_Date_TimeRange_Clear()
    {
        TapRow(form0, 2);
        Assert.Equal(2, search.SelectedIndex);
        TapRow(F<ListBoxBase>(search, "twraiwayTrainTypeListBox"), 1);
        // Row 1 of the type list stores the key "1" in ItemValue2.
        Assert.Equal("1", ((KeyValueItem)Row(form0, 2).ItemValue3).ItemValue2);

        TapRow(form0, 3);
        Assert.Equal(6, search.SelectedIndex);
        SimpleDateTimeListBox dates = F<SimpleDateTimeListBox>(search, "simpledateTimeListBox");
        // The row for tomorrow is found by its "yyyy/MM/dd" label, so the test works on any run
        // date.
        TapRow(dates, dates.DataSource.Cast<object>().ToList().FindIndex(o => o is KeyValueItem && ((KeyValueItem)o).ItemValue == DateTime.Today.AddDays(1).ToString("yyyy/MM/dd")));
        Assert.Equal(0, search.SelectedIndex);
        Assert.Equal(DateTime.Today.AddDays(1), ((DateTime)Row(form0, 3).ItemValue3).Date);

        // time range: the hour button of each row opens the hour picker for that row
        TapRow(form0, 4);
        Assert.Equal(7, search.SelectedIndex);
        TimeRangeListBox range = F<TimeRangeListBox>(search, "timeRangeListBox");
        DateTimeHrListBox hours = F<DateTimeHrListBox>(search, "timeRangeHrListBox");
        // x = 150 hits the hour button of range row 0 and opens the hour picker (index 8); picking
        // hour row 6 returns to the range page (index 7).
        TapRow(range, 0, 150);
        Assert.Equal(8, search.SelectedIndex);
        TapRow(hours, 6);
        Assert.Equal(7, search.SelectedIndex);
        TapRow(range, 1, 150);
        TapRow(hours, 11);
        // The four values are the start hour and minute, then the end hour and minute.
        Assert.Equal("06 00 11 00", string.Join(" ", range.DataSource.Cast<KeyValueItem>().Take(2).Select(i => i.ItemValue2 + " " + i.ItemValue3)));
        TapRow(range, 2, 60);   // Set
        Assert.Equal(0, search.SelectedIndex);
        // The range is stored as "HHMM|HHMM", the format the timetable queries take.
        Assert.Equal("0600|1100", Row(form0, 4).ItemValue3);

        TapRow(form0, 6);   // 清除: stations and type go, date and time stay
        Assert.Null(Row(form0, 2).ItemValue3);
        Assert.Equal(0, search.SelectedIndex);
        Assert.Equal("0600|1100", Row(form0, 4).ItemValue3);
        Assert.NotNull(Row(form0, 3).ItemValue3);
    }

    [Fact]
    public void OnlineSearch_ListsTheComputedTrains()
    {
        List<Train> trains = SearchOnline();
        // The result page title is the start name, a dash, then the end name.
        Assert.Equal("台北-台中", search.SelectedPage.Title);
        Assert.Contains(trains, t => t.Number == "101" && t.StartTime == "06:40" && t.EndTime == "09:00");
        Assert.Contains(trains, t => t.Number == "652");
        // "HH:mm" is zero-padded, so an ordinal string compare orders the times correctly.
        Assert.All(trains, t => Assert.InRange(string.CompareOrdinal(t.StartTime, "06:00"), 0, int.MaxValue));
        Assert.All(trains, t => Assert.True(string.CompareOrdinal(t.StartTime, "12:00") <= 0));
        // Train 408 runs on the east route, so it never appears between 台北 and 台中.
        Assert.DoesNotContain(trains, t => t.Number == "408");
    }

    [Fact]
    public void SyncThenOfflineSearch()
    {
        // With the note staging table blocked, the sync tap must end in the error dialog, and a
        // direct call must throw.
        TapWhileInsertFails("tb_twnotedb2temp", form0, 7);   // a failed sync is reported, not shown as done
        Assert.ThrowsAny<Exception>(() => ListBuilder.Instance.RunSyncStationTimeTableOffline());
        // Dropping the trigger lets the next sync insert normally.
        Count("drop trigger fail");
        TapRow(form0, 7);   // 同步時刻表, before the station list was ever opened
        // The completion dialog appears after the background work finishes; its OK button closes
        // it.
        MessageDialog done = Until(() => Dialogs().FirstOrDefault(d => d.Message.StartsWith("同步完成")));
        Tap(F<FluidButton>(done, "okButton"));
        // After a successful sync the offline train table has rows.
        Assert.True(Count("select count(*) from tb_prdtwtraindb2") > 0);

        List<Train> online = SearchOnline();
        Tap(search.BackButton);
        // Row 5 holds two buttons: x = 60 runs the online search and x = 180 the offline one. Both
        // lead to the timetable page, index 3.
        TapRow(form0, 5, 180);   // 離線查詢
        Assert.Equal(3, search.SelectedIndex);
        List<Train> offline = TimeTable();
        Assert.All(offline, t => Assert.Equal(Train.DataType.Offline, t.QueryDataType));
        Assert.Equal(online.Select(t => t.Number + t.StartTime + t.EndTime), offline.Select(t => t.Number + t.StartTime + t.EndTime));
        // The offline search records its start and end stations as frequent stations, which gives
        // two rows.
        Assert.Equal(2, Count("select count(*) from tb_TWCommuseStation"));
    }

    [Fact]
    public void TrainStops_IconLegend()
    {
        SearchOnline();
        TapRow(F<ListBoxBase>(search, "twrailwayTimeTableListBox"), 0);
        // The stop list loads after the tap, so the test waits for page 4 before reading it.
        Until(() => search.SelectedIndex == 4);
        Assert.Equal("車次:101", search.SelectedPage.Title);
        TWRailwayTrainNoListBox stops = F<TWRailwayTrainNoListBox>(search, "twrailwayNoTimeTableListBox");
        Assert.Contains(stops.DataSource.Cast<object>().OfType<TrainNo>(), s => s.Station == "台中" && s.OnStationTime == "09:00");

        // x = 205 on row 2 hits the legend button, which opens the icon page, index 5.
        TapRow(stops, 2, 205);   // 圖示說明
        Assert.Equal(5, search.SelectedIndex);
        Assert.Equal(6, F<ListBoxBase>(search, "twrailwayIconListBox").DataSource.Count);
        Tap(search.BackButton);
        Assert.Equal(4, search.SelectedIndex);
    }

    [Fact]
    public void TicketFees_ForTheSearchedRoute()
    {
        SearchOnline();
        // The first button of the timetable page opens the fares for the searched route on page
        // 10; Back returns to the timetable.
        Tap(F<PageControl>(search, "twrailwayTimeTablePage").Buttons[0]);   // 票價
        Until(() => search.SelectedIndex == 10);
        IList fees = F<ListBoxBase>(search, "twTickPricListBox").DataSource;
        Assert.Contains(fees.OfType<TrainPriceExcel>(), f => f.TrainType == "自強" && f.TicketType == "Go" && f.NewPrice == "377");
        Tap(search.BackButton);
        Assert.Equal(3, search.SelectedIndex);
    }

    [Fact]
    public void About_Back_Exit()
    {
        MenuItem about = F<MenuItem>(form, "menuItem1");
        about.PerformClick();
        // The About menu item stays disabled while the About screen is visible and is enabled
        // again after OK.
        AboutmeScreen_Continue();
        Assert.True(about.Enabled);
        Assert.Equal("關 於", about.Text);

        TapRow(form0, 2);
        Tap(search.BackButton);
        Assert.Equal(0, search.SelectedIndex);

        // No GUID row exists while the form is open; closing the form writes exactly one.
        Assert.Equal(0, Count("select count(*) from tb_System"));
        form.Close();
        Assert.True(form.IsDisposed);
        // The unnamed SQLiteParameter binds to the single ? placeholder.
        Assert.Equal(1, Count("select count(*) from tb_System where GUID like ?", "TW-1.0-%"));
    }

    [Fact]
    public void Menu_StaysBlank_FarePageOpensThroughCommandB()
    {
        MenuItem menu = F<MenuItem>(form, "menuItem2");
        Assert.False(menu.Enabled);
        Assert.Equal("", menu.Text);

        // Command "B" swaps the browser to the fare page; command "A" swaps it back to the search.
        ButtonPanel_Command("B");
        PagesTWRailwaySearchTickFee fare = F<PagesTWRailwaySearchTickFee>(form.Browser, "pageTWRailwaySearchTickFee");
        Assert.True(fare.Visible);
        Assert.False(search.Visible);
        Assert.Equal("票價試算", fare.SelectedPage.Title);

        ListBoxBase fareForm = F<ListBoxBase>(fare, "twrailwaySearchTickFeeListBox");
        ListBoxBase stations = F<ListBoxBase>(fare, "twrailwayGroupStationListBox");
        // Blocking the station-group table makes the first station pick fail; after the drop, the
        // retry caches the groups and opens the station page.
        TapWhileInsertFails("tb_TWStationGroup", fareForm, 0);
        Count("drop trigger fail");
        TapRow(fareForm, 0);
        Until(() => fare.SelectedIndex == 1);
        TapRow(stations, 6);   // 台北
        TapRow(fareForm, 1);
        // x = 37 + 55 = 92 hits the second region button.
        TapRow(stations, 1, 37 + 55);   // 中區
        TapRow(stations, 6);   // 台中
        // The fee insert fails once, and then the query succeeds.
        TapWhileInsertFails("tb_TWTrainTickFee", fareForm, 3);
        Count("drop trigger fail");
        TapRow(fareForm, 3);   // 查詢
        Until(() => fare.SelectedIndex == 4);
        Assert.Contains(F<ListBoxBase>(fare, "twTickPricListBox").DataSource.OfType<TrainPriceExcel>(), f => f.TrainType == "自強" && f.NewPrice == "377");

        ButtonPanel_Command("A");
        Assert.True(search.Visible);
        Assert.False(fare.Visible);
    }

    [Fact]
    public void DatePicker_YearStepOutOfRange_KeepsTheDate()
    {
        DateTimeListBox picker = new DateTimeListBox();
        // The private click handler is called directly; its sender is a row index, with 2 for the
        // day and 0 for the year.
        MethodInfo up = typeof(DateTimeListBox).GetMethod("_template_ClickUp", BindingFlags.NonPublic | BindingFlags.Instance);
        up.Invoke(picker, new object[] { 2, EventArgs.Empty });   // day + 1
        up.Invoke(picker, new object[] { 0, EventArgs.Empty });   // year + 1, past the allowed days
        // The rejected year step leaves the day at tomorrow's value.
        Assert.Equal(DateTime.Today.AddDays(1).Day.ToString(), ((KeyValueItem)picker.DataSource[2]).ItemValue2);
    }

    // --- the user's moves ---

    void PickStations(string start, int startArea, string end, int endArea)
    {
        TWRailwayGroupStationListBox stations = F<TWRailwayGroupStationListBox>(search, "twrailwayGroupStationListBox");
        foreach (var pick in new[] { Tuple.Create(0, start, startArea), Tuple.Create(1, end, endArea) })
        {
            TapRow(form0, pick.Item1);
            // The station page appears after the tap, so the test waits for index 1.
            Until(() => search.SelectedIndex == 1);
            TapRow(stations, 1, 37 + 55 * pick.Item3);
            // The row is looked up after the region tap, because that tap replaces the list's
            // items.
            int row = stations.DataSource.Cast<object>().ToList().FindIndex(o => o is StationItem && ((StationItem)o).Name == pick.Item2);
            TapRow(stations, row);
            Assert.Equal(0, search.SelectedIndex);
        }
    }

    void TapWhileInsertFails(string table, ListBoxBase list, int row)   // the worker fails as on a dropped network
    {
        // RAISE(ABORT) makes any insert into the table fail with "offline". There is only one
        // trigger name, so each call must be followed by "drop trigger fail" before the next.
        Count("create trigger fail before insert on " + table + " begin select raise(abort, 'offline'); end");
        TapRow(list, row);
        // Waits for the network-error dialog and closes it with OK.
        Tap(F<FluidButton>(Until(() => Dialogs().FirstOrDefault(d => d.Message.StartsWith("網路連線錯誤"))), "okButton"));
    }

    List<Train> SearchOnline()
    {
        PickStations("台北", 0, "台中", 1);
        TapRow(form0, 2);
        TapRow(F<ListBoxBase>(search, "twraiwayTrainTypeListBox"), 2);   // 所有車種
        Row(form0, 4).ItemValue3 = "0600|1200";   // as the time-range picker sets it
        TapRow(form0, 5, 60);   // 查詢
        Until(() => search.SelectedIndex == 3);
        // The list is read only after page 3 is showing.
        return TimeTable();
    }

    List<Train> TimeTable()
    {
        // Cast<Train> throws if the list holds anything other than Train rows.
        return F<ListBoxBase>(search, "twrailwayTimeTableListBox").DataSource.Cast<Train>().ToList();
    }

    void AboutmeScreen_Continue()
    {
        FluidPanel about = Until(() => host.FluidControls.Cast<FluidControl>().OfType<TravelLite.UIControl.AboutmeScreen>().FirstOrDefault(c => c.Visible));
        Assert.False(F<MenuItem>(form, "menuItem1").Enabled);
        Tap(F<FluidButton>(about, "okBtn"));
    }

    void ButtonPanel_Command(string command)
    {
        // Single throws unless exactly one button carries the command.
        FluidButton button = form.Browser.ButtonMenu.Buttons.Single(b => b.Command == command);
        // The button is clicked directly with a click gesture, without going through host
        // coordinates.
        button.OnClick(new PointEventArgs(1, 1, Gesture.Click));
        Pump();
    }

    // --- taps on the host ---

    void TapRow(ListBoxBase list, int row, int x = 120)
    {
        // The tap lands at the vertical middle of the row: top + row × ItemHeight + ItemHeight /
        // 2. The default x of 120 is the middle of a 240-wide row.
        Rectangle r = list.ScreenBounds;
        Tap(r.X + x, r.Y + row * list.ItemHeight + list.ItemHeight / 2);
    }

    void Tap(FluidControl c)
    {
        Rectangle r = c.ScreenBounds;
        Tap(r.X + r.Width / 2, r.Y + r.Height / 2);
    }

    void Tap(int x, int y)   // screen coordinates, as FluidControl.ScreenBounds gives them
    {
        // ScreenBounds is in screen coordinates, so the host's screen origin is subtracted to get
        // client coordinates for MouseEventArgs.
        Point origin = host.PointToScreen(Point.Empty);
        x -= origin.X;
        y -= origin.Y;
        // A down and an up at the same point make one tap. Both methods are protected on Control,
        // so reflection is needed, and Invoke still dispatches to the host's overrides.
        foreach (string name in new[] { "OnMouseDown", "OnMouseUp" })
        {
            typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(host, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }
        Pump();
    }

    IEnumerable<MessageDialog> Dialogs()
    {
        // Only visible dialogs count, so a dialog that was already closed is not matched again.
        return host.FluidControls.Cast<FluidControl>().OfType<MessageDialog>().Where(d => d.Visible);
    }

    static void Pump()
    {
        // Five rounds of DoEvents with 10 ms sleeps give posted callbacks and finished background
        // work time to run.
        for (int i = 0; i < 5; i++) { Application.DoEvents(); Thread.Sleep(10); }
    }

    static T Until<T>(Func<T> get) where T : class
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        T value;
        // The loop runs until get returns non-null; once the ten-second deadline passes, the
        // assertion fails with "timed out".
        while ((value = get()) == null)
        {
            Assert.True(DateTime.Now < end, "timed out");
            Pump();
        }
        return value;
    }

    static void Until(Func<bool> done)
    {
        // A non-null empty string means done, and null means keep waiting.
        Until(() => done() ? "" : null);
    }

    static KeyValueItem Row(ListBoxBase list, int i)
    {
        // The cast throws if the row is not a KeyValueItem.
        return (KeyValueItem)list.DataSource[i];
    }

    static T F<T>(object o, string name)
    {
        // DeclaredOnly returns only the fields declared on each type, so the loop walks up the
        // base types to reach private fields of base classes. The most derived match wins.
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (f.Name == name)
                    return (T)f.GetValue(o);
            }
        }
        throw new MissingFieldException(o.GetType().Name, name);
    }

    int Count(string sql, params object[] values)
    {
        // A new connection is opened and disposed on each call, separate from the app's own, and
        // it sees the app's changes through the shared file.
        using (var conn = new System.Data.SQLite.SQLiteConnection("URI=file:" + Path.Combine(folder, "TravelLite.db")))
        using (var cmd = new System.Data.SQLite.SQLiteCommand(sql, conn))
        {
            foreach (object value in values)
                cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter { Value = value });
            conn.Open();
            // Statements with no result, such as creating or dropping a trigger, return null,
            // which Convert.ToInt32 turns into 0.
            return Convert.ToInt32(cmd.ExecuteScalar());
        }
    }
}
