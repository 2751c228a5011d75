/*
 * Runs one test per data job against a fresh database, using the base class helpers. Most tests
 * check the first result and then check that a second call returns the same data from the local
 * tables, where the cache row count now equals the result length. The expected trains, stops and
 * prices are what the web-call methods return for these station codes, names and dates. The
 * offline tests sync first and then require offline results identical to online ones. The history
 * test also lowers HistoryItemCount through the shared settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TravelLiteLib.ValueObject;
using Xunit;

/// <summary>One test per data job of TravelLite, each on a fresh database.</summary>
public class TravelJobsTests : TravelDataTestBase
{
    [Fact]
    public void StationGroups_FetchedOnceThenReadFromCache()
    {
        // The table must be empty on a fresh database, so the first call has to fetch.
        Assert.Equal(0, Dao.queryStationGroupCount());
        IList<StationGroup> first = GroupStations();
        Assert.Equal(new[] { "北區", "中區", "南區", "東區" }, first.Select(g => g.AreaName));
        Assert.Contains(first[0].StationList, s => s.Name == "台北" && s.Value == "1008");

        // Renaming a cached station proves that the second call reads the table rather than
        // fetching again; the 0 that Count returns is ignored.
        Count("update tb_TWStationGroup set StationName = ? where StationValue = ?", "臺北", "1008");
        IList<StationGroup> second = GroupStations();
        // Equal station totals show that the second read neither duplicated nor dropped rows.
        Assert.Equal(first.Sum(g => g.StationList.Count), second.Sum(g => g.StationList.Count));
        Assert.Contains(second[0].StationList, s => s.Name == "臺北" && s.Value == "1008");
    }

    [Fact]
    public void OnlineTimetable_ComputedTrainsWithIcons()
    {
        // The window "0600|1200" holds three trains, starting at 06:40, 08:00 and 10:15.
        IList<Train> west = Online("1008", "1319", "2", Monday, "0600|1200");
        Assert.Equal("自強 101 基隆至高雄 06:40-09:00 2時20分 每日行駛 | 莒光 511 台北至屏東 08:00-10:45 2時45分 週一至週五行駛 | 復興 652 台北至台中 10:15-13:05 2時50分 每日行駛", Rows(west));
        Assert.Equal(new[] { "food.gif", "people.gif", "everyday.gif" }, west[0].IconList.Select(i => i.ImageName));
        Assert.Equal(new[] { "bike.gif" }, west[1].IconList.Select(i => i.ImageName));

        IList<Train> east = Online("1008", "7000", "2", Monday, "0000|2359");
        Assert.Equal("太魯閣 408 台北至台東 07:30-09:45 2時15分 全車對號,無站票", Rows(east));

        // A route with no matching train yields an empty list, not null.
        Assert.Empty(Online("1402", "7000", "2", Monday, "0000|2359"));
        // Type "1" instead of "2" selects a different train. The empty memo is why the expected
        // text ends with a space.
        Assert.Equal("區間車 4051 宜蘭至花蓮 07:00-08:55 1時55分 ", Rows(Online("7190", "7000", "1", Monday, "0000|2359")));   // no memo
    }

    [Fact]
    public void TrainStops_OnlineThenCachedForTheHour()
    {
        // The narrow 06:00 to 07:00 window leaves only train 101 (06:40), so Single succeeds.
        Train t101 = Online("1008", "1319", "2", Monday, "0600|0700").Single();
        Train t408 = Online("1008", "7000", "2", Monday, "0000|2359").Single();

        IList<TrainNo> stops = Stops(t101.Number, t101.ParmURL);
        Assert.Equal(11, stops.Count);
        // The first stop shows "-" as its arrival time, because the train starts there.
        Assert.Equal("基隆 - 06:00", stops[0].Station + " " + stops[0].OnStationTime + " " + stops[0].StartTime);
        Assert.Equal("台中 09:00 09:03", stops[6].Station + " " + stops[6].OnStationTime + " " + stops[6].StartTime);
        // A cache count of eleven means every stop was inserted.
        Assert.Equal(11, Dao.queryTWRailwayTrainNoTimeTableCount(t101.ParmURL, t101.Number));
        // The second call reads the stops from the cache, in the same order.
        Assert.Equal(stops.Select(s => s.Station + s.StartTime), Stops(t101.Number, t101.ParmURL).Select(s => s.Station + s.StartTime));

        Assert.Equal(new[] { "台北", "宜蘭", "花蓮", "台東" }, Stops(t408.Number, t408.ParmURL).Select(s => s.Station));
        Assert.Equal(4, Dao.queryTWRailwayTrainNoTimeTableCount(t408.ParmURL, t408.Number));
    }

    [Fact]
    public void TicketFees_ByNamesCachedForTheMonth()
    {
        IList<TrainPriceExcel> west = Fees("台北", "台中", "01/07");
        Assert.Equal(10, west.Count);
        TrainPriceExcel go = west.Single(f => f.TrainType == "自強" && f.TicketType == "Go");
        Assert.Equal("377", go.NewPrice);    // 166 km
        // A return ticket is twice the one-way price: 754 = 2 × 377.
        Assert.Equal("754", west.Single(f => f.TrainType == "自強" && f.TicketType == "Back").NewPrice);
        Assert.Equal(10, Dao.queryTWRailwayTrainTicketFeeCount("台北", "台中", "01/07"));
        // The second call comes from the cache, and all six fields match row by row.
        Assert.Equal(west.Select(f => f.TrainType + f.TicketType + f.NewPrice + f.OldPrice + f.NewDate + f.OldDate),
                     Fees("台北", "台中", "01/07").Select(f => f.TrainType + f.TicketType + f.NewPrice + f.OldPrice + f.NewDate + f.OldDate));

        Assert.Equal("443", Fees("台北", "花蓮", "01/07").Single(f => f.TrainType == "太魯閣" && f.TicketType == "Go").NewPrice);   // 195 km
        // An unknown station name gives an empty list rather than an error.
        Assert.Empty(Fees("台北", "火星", "01/07"));
    }

    [Fact]
    public void OfflineSync_GivesTheSameTrainsAndStopsAsOnline()
    {
        // The station groups are cached before the sync, keeping the app's order of calls.
        GroupStations();
        SyncOffline();

        // The three routes cover a west-coast window, an all-day east route, and a route with no
        // trains, for which both sides must be empty.
        foreach (string[] q in new[] { new[] { "1008", "1319", "0600|1200" }, new[] { "1008", "7000", "0000|2359" }, new[] { "1402", "7000", "0000|2359" } })
        {
            IList<Train> online = Online(q[0], q[1], "2", Monday, q[2]);
            IList<Train> offline = Offline(q[0], q[1], "2", Monday, q[2]);
            Assert.Equal(Rows(online), Rows(offline));
            Assert.All(offline, t => Assert.Equal(Train.DataType.Offline, t.QueryDataType));
        }
        // The offline query finds the same three trains as the online one.
        Assert.Equal(3, Offline("1008", "1319", "2", Monday, "0600|1200").Count);

        // A window whose start equals its end still finds the 08:00 train, so both bounds are
        // inclusive.
        Train t511 = Online("1008", "1319", "2", Monday, "0800|0800").Single();
        IList<TrainNo> online511 = Stops(t511.Number, t511.ParmURL);
        // Offline stops are looked up by train number alone, with no URL.
        IList<TrainNo> offline511 = new TravelLiteLib.DAO.TWRailwayOffLineDAO(Dao.conn).getTWTrainNoTimetable("511");
        Assert.Equal(12, offline511.Count);
        Assert.Equal(online511.Select(s => s.Station + s.OnStationTime + s.StartTime), offline511.Select(s => s.Station + s.OnStationTime + s.StartTime));
    }

    [Fact]
    public void FrequentStations_NewestFirstAtMostHistoryItemCount()
    {
        GroupStations();
        SyncOffline();
        // The cap is lowered to 3 before the pairs are stored. The pairs bring four distinct
        // stations: 1008, 1319, 7000 and 1402.
        SetSetting("HistoryItemCount", "3");
        foreach (string[] pair in new[] { new[] { "1008", "1319" }, new[] { "1008", "7000" }, new[] { "1402", "7000" } })
        {
            Offline(pair[0], pair[1], "2", Monday, "0000|2359");
            Dao.insertTWRailwayCommuseStation(pair[0], pair[1]);   // ListBuilder.CreateCommStation
        }
        IList<StationItem> list = Dao.queryTWRailwayCommuseStation();
        // The list is newest first with duplicates merged. The last pair gives 7000 and 1402, the
        // second pair adds 1008, and 1319 from the first pair falls beyond the cap.
        Assert.Equal(new[] { "花蓮 7000", "屏東 1402", "台北 1008" }, list.Select(s => s.Name + " " + s.Value));
        // The cap also holds in the table itself, not only in the returned list.
        Assert.Equal(3, Count("select count(*) from tb_TWCommuseStation"));
    }

    [Fact]
    public void DeviceGuid_CreatedOnceThenReadBack()
    {
        // The prefix carries the SoftVer setting "1.0".
        string guid = Dao.getPhoneGUID();
        Assert.StartsWith("TW-1.0-", guid);
        Assert.Equal(guid, Dao.getPhoneGUID());
        // The second call returns the same value and tb_System still holds one row, so the value
        // is stored once and read back afterwards.
        Assert.Equal(1, Count("select count(*) from tb_System"));
    }
}
