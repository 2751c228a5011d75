/*
 * Tests the timetable search, the cached station and fee queries, and the copy from staging to
 * production tables against the data set up by TravelDataTestBase. Each test calls GroupStations
 * first, and the timetable and sync tests then call SyncOffline before reading production data, so
 * that order must hold. Assertions compare query and DAO results with row counts read straight
 * from the tables through Count.
 */
using System;
using TravelLiteLib.DAO;
using TravelLiteLib.ValueObject;
using Xunit;

/// <summary>The rules the data jobs rest on: search filters, cache batches, staging to production.</summary>
public class TravelRulesTests : TravelDataTestBase
{
    /// <summary>
    /// Each row gives begin and end codes, a type, a day, a window written as two HHmm times split
    /// by a bar, and the expected train numbers joined by spaces; an empty string expects no train.
    /// </summary>
    [Theory]
    [InlineData("1008", "1319", "2", "Mon", "0700|0959", "511")]            // window: 06:40 and 10:15 fall outside
    [InlineData("1008", "1319", "2", "Sun", "0600|1200", "101 652")]        // 511 runs Monday to Friday
    [InlineData("1008", "1319", "2", "Sun", "1500|1700", "171")]            // 171 runs on Sundays only
    [InlineData("1008", "1319", "2", "Mon", "1500|1700", "")]
    [InlineData("1319", "1238", "2", "Sun", "0000|2359", "2151 101 171")]   // in departure order at the begin station
    [InlineData("1008", "1025", "1", "Mon", "0000|2359", "1131")]           // 非對號
    [InlineData("1008", "1025", "0", "Mon", "0000|2359", "101 511 652")]    // 對號
    [InlineData("1319", "1008", "2", "Mon", "2200|2359", "71")]             // arrives after midnight
    [InlineData("1319", "1008", "2", "Mon", "0600|0900", "")]               // 101 goes the other way
    public void TimetableFilters_OnlineAndOfflineAgree(string begin, string end, string type, string day, string window, string expected)
    {
        GroupStations();
        SyncOffline();
        DateTime date = day == "Mon" ? Monday : Sunday;
        // Online runs twice, so the second assertion compares the offline search with the online
        // one row by row rather than with the expected numbers alone.
        Assert.Equal(expected, Numbers(Online(begin, end, type, date, window)));
        Assert.Equal(Rows(Online(begin, end, type, date, window)), Rows(Offline(begin, end, type, date, window)));
    }

    [Fact]
    public void Caches_CountOnlyTheCurrentBatchAndDropOlderOnes()
    {
        // Rows tagged with batch 200001 are inserted directly, so the zero counts that follow show
        // both count queries skip rows outside the current batch.
        Count("insert into tb_TWStationGroup values (?,?,?,?,?,?)", "200001", "舊區", "舊", "舊站", "9999", "2000-01-01T00:00:00");
        Count("insert into tb_TWTrainTickFee (BatchNumber,StartStation,EndStation,QryDate,TickeType,TrainType,OldPrice,NewPrice,OldData,NewDate,CreateDateTime) "
            + "values (?,?,?,?,?,?,?,?,?,?,?)", "200001", "台北", "台中", "01/07", "Go", "自強", "1", "1", "x", "x", "x");
        Assert.Equal(0, Dao.queryStationGroupCount());
        Assert.Equal(0, Dao.queryTWRailwayTrainTicketFeeCount("台北", "台中", "01/07"));

        // After GroupStations the four groups and the 377 fee come back, and the counts of batch
        // 200001 drop to zero, so loading a batch removes older ones.
        Assert.Equal(4, GroupStations().Count);
        Assert.Equal("377", Fees("台北", "台中", "01/07")[0].NewPrice);
        Assert.Equal(0, Count("select count(*) from tb_TWStationGroup where BatchNumber = ?", "200001"));
        Assert.Equal(0, Count("select count(*) from tb_TWTrainTickFee where BatchNumber = ?", "200001"));
        Assert.Equal(4, Dao.queryStationGroupByDB().Count);
    }

    [Fact]
    public void Sync_CopiesStagingToProductionAndReplacesTheOldCopy()
    {
        GroupStations();
        // Syncing twice checks that the second run replaces the production rows: counts stay at
        // 13, 13 and 16 instead of doubling.
        for (int i = 0; i < 2; i++)
        {
            SyncOffline();
            Assert.Equal(13, Count("select count(*) from tb_prdtwnotedb2"));
            Assert.Equal(13, Count("select count(*) from tb_prdtwtraindb2"));
            Assert.Equal(16, Count("select count(*) from tb_prdtwstationdb2"));
            // One query sums the three staging tables, so zero means every staging table was
            // emptied by the sync.
            Assert.Equal(0, Count("select (select count(*) from tb_twnotedb2temp) + (select count(*) from tb_twtraindb2temp) + (select count(*) from tb_TWStationDB2temp)"));
        }
        Assert.Equal(1, Count("select count(*) from tb_prdtwstationdb2 where StationName = ? and StationCode = ?", "台北", "1008"));
        Assert.Equal(1, Count("select count(*) from tb_prdtwtraindb2 where TrainNumber = ? and StartStationCode = ? and EndStationCode = ?", "408", "1008", "6000"));
        Assert.Equal(1, Count("select count(*) from tb_prdtwnotedb2 where TrainNumber = ? and RunDay = ?", "511", "1111100"));
    }

    [Fact]
    public void StationStaging_KeepsTheCallersCodeOfAStationNotInTheGroups()
    {
        GroupStations();
        StationOffline known = new StationOffline { StationName = "台北", TrainNumber = "101" };
        StationOffline unknown = new StationOffline { StationName = "南港", TrainNumber = "101", StationCode = "1005" };
        // InsertStationDB2 writes StationCode onto the objects passed in: the grouped station gets
        // 1008 from the groups, while the ungrouped one keeps the caller's 1005, as the staged row
        // also shows.
        new TWRailwayOffLineDAO(Dao.conn).InsertStationDB2("1", new[] { known, unknown });
        Assert.Equal("1008 1005", known.StationCode + " " + unknown.StationCode);
        Assert.Equal(1, Count("select count(*) from tb_TWStationDB2temp where StationName = ? and StationCode = ?", "南港", "1005"));
    }
}
