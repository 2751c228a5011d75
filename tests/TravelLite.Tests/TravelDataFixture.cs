/*
 * Builds a fresh TravelLite database in a per-test temporary folder and wraps the DAO in helpers
 * that repeat the app's cache-or-fetch steps. Each helper asks the DAO for a cached row count and
 * calls the web-call method only when that count is zero. Station groups, train stops and fees are
 * then stored before they are returned. The constructor writes the connection and market keys into
 * the process-wide MobileConfiguration settings before it creates the TravelDAO. SyncOffline
 * downloads, parses and loads the offline tables that Offline then queries. Count runs ad-hoc SQL
 * on the DAO's own connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using TravelLiteLib.AppCode;
using TravelLiteLib.DAO;
using TravelLiteLib.ValueObject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh TravelLite database in a temporary folder, and the DAO calls in the order TravelLite's
/// ListBuilder and PagesTWRailwaySearch make them.
/// </summary>
public abstract class TravelDataTestBase : IDisposable
{
    protected readonly string Folder;
    protected readonly TravelDAO Dao;

    // Monday and Sunday, for the run-day masks.
    protected static readonly DateTime Monday = new DateTime(2030, 1, 7);
    protected static readonly DateTime Sunday = new DateTime(2030, 1, 13);

    protected TravelDataTestBase()
    {
        // The "N" format gives 32 hex digits with no hyphens, so each test instance gets its own
        // folder and database file.
        Folder = Path.Combine(Path.GetTempPath(), "tltest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Folder);
        // Every key written here stays in the shared collection for later tests until one of them
        // writes it again.
        NameValueCollection settings = MobileUtility.MobileConfiguration.Settings;
        settings["SqlitConn"] = Path.Combine(Folder, "TravelLite.db");   // absolute: Path.Combine keeps it
        settings["WSURL"] = "http://localhost/";
        settings["Market"] = "tw";
        settings["SoftVer"] = "1.0";
        settings["HistoryItemCount"] = "10";
        Dao = new TravelDAO();
    }

    public void Dispose()
    {
        // The connection is closed before the folder is deleted, so the database file is not held
        // open; an IOException from the delete is swallowed and the test still passes.
        Dao.CloseConn();
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }

    protected void SetSetting(string key, string value)
    {
        MobileUtility.MobileConfiguration.Settings[key] = value;
    }

    // ListBuilder.GetTWRailwayGroupStation
    protected IList<StationGroup> GroupStations()
    {
        // A zero count is the only thing that triggers a fetch. Once rows exist, they are read
        // back from the table, so edits made to it show up in later results.
        if (Dao.queryStationGroupCount() == 0)
        {
            IList<StationGroup> list = Dao.getTWRailwayGroupStationWebCall();
            Dao.insertStationGroup(list);
            return list;
        }
        return Dao.queryStationGroupByDB();
    }

    // ListBuilder.queryTWRailwayTimeTable
    protected IList<Train> Online(string begin, string end, string type, DateTime date, string time)
    {
        // The fetched trains are returned with no insert call here, unlike the other three
        // cache-or-fetch helpers.
        if (Dao.queryTWRailwayTimeTableCount(begin, end, type, date, time) == 0)
        {
            return Dao.queryTWRailwayTimeTableWebCall(begin, end, type, date, time);
        }
        return Dao.queryTWRailwayTimeTableByDB(begin, end, type, date, time);
    }

    // ListBuilder.queryTWRailwayTrainNoTimeTable(trainNo, url)
    protected IList<TrainNo> Stops(string trainNo, string url)
    {
        // The count and read calls take (url, trainNo), while the insert takes the list first and
        // then url and trainNo in that same order.
        if (Dao.queryTWRailwayTrainNoTimeTableCount(url, trainNo) == 0)
        {
            IList<TrainNo> list = Dao.queryTrainNoTimeTableWebCall(url);
            Dao.insertTWRailwayTrainNoTimeTable(list, url, trainNo);
            return list;
        }
        return Dao.queryTWRailwayTrainNoTimeTableByDB(url, trainNo);
    }

    // ListBuilder.GetTrainTicketFee
    protected IList<TrainPriceExcel> Fees(string startName, string endName, string date)
    {
        // The fee cache is keyed by station names and a "MM/dd" style date string, not by station
        // codes.
        if (Dao.queryTWRailwayTrainTicketFeeCount(startName, endName, date) == 0)
        {
            IList<TrainPriceExcel> list = Dao.queryTWRailwayTrainTicketFeeWebCall(startName, endName, date);
            Dao.insertTWRailwayTrainTicketFee(startName, endName, date, list);
            return list;
        }
        return Dao.queryTWRailwayTrainTicketFeeByDB(startName, endName, date);
    }

    // ListBuilder.DownloadSyncTrainOfflineData + PagesTWRailwaySearch.mBWEventSyncTimeTableOffline_DoWork
    protected void SyncOffline()
    {
        // Entries 0, 1 and 2 hold the note, train and station source files, in that order, and
        // each goes to its own parser below.
        object[] files = Dao.getSyncDataSourceFileWebCall();
        string[] paths = new string[3];
        for (int i = 0; i < 3; i++)
        {
            paths[i] = Path.Combine(Folder, "sourcefile" + (i + 1) + ".txt");
            // Each entry is cast to byte[], turned back into an object, and cast to string before
            // it is written; an entry of another type throws InvalidCastException.
            MobileUtility.MobileFile.SaveFile(paths[i], (string)MobileUtility.ObjectBinaryFormate.ChangeBytesToObject((byte[])files[i]));
        }
        SyncTWRailway sync = new SyncTWRailway();
        IList<string> notes = sync.getTrainNoteFileList2(paths[0]);
        IList<TrainOffline> trains = sync.getTrainFileList2(paths[1]);
        IList<StationOffline> stations = sync.getStationFileList2(paths[2]);
        // The temporary files are removed once the three lists are in memory.
        foreach (string p in paths)
        {
            File.Delete(p);
        }
        // One minute-resolution stamp is passed to all three inserts and to
        // SyncTrainStationOffline.
        string batch = DateTime.Now.ToString("yyyyMMddHHmm");
        // The offline DAO shares the DAO's connection, so the offline tables live in the same
        // database file.
        TWRailwayOffLineDAO dao = new TWRailwayOffLineDAO(Dao.conn);
        dao.InsertTrainNoteDB2(batch, notes);
        dao.InsertTrainDB2(batch, trains);
        dao.InsertStationDB2(batch, stations);
        dao.SyncTrainStationOffline(batch);
    }

    // ListBuilder.queryTWRailwayTimeTableOffline + the sort of RunSearchTrainStationTimeTableOffLine
    protected IList<Train> Offline(string begin, string end, string type, DateTime date, string time)
    {
        // The time must be "HHMM|HHMM". For example, "0600|1200" becomes "06:00" and "12:00"; a
        // part shorter than four digits throws in Substring.
        string[] t = time.Split('|');
        List<Train> list = new TWRailwayOffLineDAO(Dao.conn).getTWTimeTable(begin, end, type, date,
            t[0].Substring(0, 2) + ":" + t[0].Substring(2, 2), t[1].Substring(0, 2) + ":" + t[1].Substring(2, 2)).ToList();
        // The tests compare offline rows against online rows in order, so the list is sorted with
        // Train's default comparer.
        list.Sort();
        return list;
    }

    /// <summary>Runs sql with its values bound to the ? placeholders in order.</summary>
    protected long Count(string sql, params object[] values)
    {
        // The DAO may leave its connection closed, for example before any query has run. It is
        // opened here and left open afterwards.
        if (Dao.conn.State != System.Data.ConnectionState.Open)
        {
            Dao.conn.Open();
        }
        using (System.Data.IDbCommand cmd = Dao.conn.CreateCommand())
        {
            cmd.CommandText = sql;
            // The parameters have no names, so each value binds to the next ? placeholder in turn.
            foreach (object value in values)
            {
                System.Data.IDbDataParameter p = cmd.CreateParameter();
                p.Value = value;
                cmd.Parameters.Add(p);
            }
            // For an update statement, ExecuteScalar returns null and Convert.ToInt64(null) gives
            // 0, so the result is only meaningful for select statements.
            return Convert.ToInt64(cmd.ExecuteScalar());
        }
    }

    protected static string Numbers(IEnumerable<Train> trains)
    {
        return string.Join(" ", trains.Select(t => t.Number));
    }

    protected static string Rows(IEnumerable<Train> trains)
    {
        // Produces rows such as "自強 101 基隆至高雄 06:40-09:00 2時20分 每日行駛", joined with " | ". An empty
        // memo leaves a trailing space.
        return string.Join(" | ", trains.Select(t => t.TypeName + " " + t.Number + " " + t.SEStation + " " + t.StartTime + "-" + t.EndTime + " " + t.TrainTime + " " + t.Memo));
    }
}
