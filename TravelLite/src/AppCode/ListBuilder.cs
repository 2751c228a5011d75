/*
 * Fronts one TravelDAO and its connection for railway timetable, fare, station and station-group
 * lookups. Most lookups check a stored count first, then either read stored rows or fetch them
 * through a web call. Fare, train-number and station-group lookups store what they fetch. The
 * timetable lookup returns fetched rows unstored, and insertTWRailwayTimeTable stores them
 * separately. The offline sync downloads three source files beside the executing assembly, parses
 * and deletes them, and inserts their rows under one time-line ID.
 */
using System;
using System.Data;
using TravelLiteLib.DAO;
using TravelLiteLib.ValueObject;
using TravelLiteLib.AppCode;
using System.Collections.Generic;

namespace TravelLite.AppCode
{
    public class ListBuilder
    {
        public static ListBuilder Instance;

        private TravelDAO travelDAO;
        DateTime startSoftDateTime;
        DateTime endSoftDateTime;

        /// <summary>
        /// Every member below goes through this DAO, and each offline DAO is built on its conn.
        /// </summary>
        public ListBuilder()
            : base()
        {
            this.startSoftDateTime = DateTime.Now;
            this.endSoftDateTime = DateTime.Now;
            this.travelDAO = new TravelDAO();
        }

        /// <summary>
        /// This is the same connection handed to every TWRailwayOffLineDAO created here.
        /// </summary>
        public IDbConnection connEntity
        {
            get
            {
                return this.travelDAO.conn;
            }
        }

        /// <summary>
        /// After the DAO closes its connection, a full collection runs and finalizers are awaited,
        /// so pending finalizers finish before Close returns.
        /// </summary>
        public void Close()
        {
            string guid = this.GUID;

            this.travelDAO.CloseConn();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Reads only the offline tables through a DAO on the shared connection; there is no count
        /// check and no web fallback.
        /// </summary>
        public IList<TrainNo> queryTWRailwayTrainNoTimeTableOffline(string trainNo)
        {
            TWRailwayOffLineDAO dao = null;

            dao = new TWRailwayOffLineDAO(this.travelDAO.conn);
            return dao.getTWTrainNoTimetable(trainNo);
        }

        public IList<Train> queryTWRailwayTimeTableOffline(string beginStation, string endStation, string trainType, DateTime trainDate, string trainTime)
        {
            TWRailwayOffLineDAO dao = null;

            dao = new TWRailwayOffLineDAO(this.travelDAO.conn);

            // trainTime must hold two HHmm values joined by '|'. For example, "0630|0915" becomes
            // start "06:30" and end "09:15". A value without '|', or a part shorter than four
            // characters, throws.
            string startTime = trainTime.Split(new char[] { '|' })[0];
            startTime = startTime.Substring(0, 2) + ":" + startTime.Substring(2, 2);

            string endTime = trainTime.Split(new char[] { '|' })[1];
            endTime = endTime.Substring(0, 2) + ":" + endTime.Substring(2, 2);

            IList<Train> result = dao.getTWTimeTable(beginStation, endStation, trainType, trainDate, startTime, endTime);
            return result;
        }

        /// <summary>
        /// The download comes first and writes the three files that the parsers read right after
        /// it. The files are deleted once parsed, before any insert, so a later run downloads them
        /// again.
        /// </summary>
        public void RunSyncStationTimeTableOffline()
        {
            TWRailwayOffLineDAO dao = null;
            SyncTWRailway sync = null;

            try
            {
                this.DownloadSyncTrainOfflineData();
                string directoryName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                string notePath = System.IO.Path.Combine(directoryName, "sourcefile1.txt");
                string trainPath = System.IO.Path.Combine(directoryName, "sourcefile2.txt");
                string stationPath = System.IO.Path.Combine(directoryName, "sourcefile3.txt");
                string[] existFile = new string[] { notePath, trainPath, stationPath };

                sync = new SyncTWRailway();
                IList<string> listNote = sync.getTrainNoteFileList2(notePath);
                IList<TrainOffline> listTrain = sync.getTrainFileList2(trainPath);
                IList<StationOffline> listStation = sync.getStationFileList2(stationPath);

                // Deleting only when the file exists avoids an error for a file that was never
                // written.
                foreach (string existIndex in existFile)
                {
                    if (System.IO.File.Exists(existIndex))
                    {
                        System.IO.File.Delete(existIndex);
                    }
                }

                // The ID is formatted yyyyMMddHHmm, so two syncs within the same minute share one
                // ID.
                string timeLineID = System.DateTime.Now.ToString("yyyyMMddHHmm");
                dao = new TWRailwayOffLineDAO(this.travelDAO.conn);
                dao.InsertTrainNoteDB2(timeLineID, listNote);
                dao.InsertTrainDB2(timeLineID, listTrain);
                dao.InsertStationDB2(timeLineID, listStation);
                // Runs after all three inserts and uses the same ID, so it sees the note, train
                // and station rows of this sync.
                dao.SyncTrainStationOffline(timeLineID);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                dao = null;
                sync = null;
            }
        }

        public void DownloadSyncTrainOfflineData()
        {
            // The result must hold at least three byte arrays, in note, train, station order, each
            // of which deserializes to a string.
            object[] files = this.travelDAO.getSyncDataSourceFileWebCall();
            byte[] noteData = (byte[])files[0];
            byte[] trainData = (byte[])files[1];
            byte[] stationData = (byte[])files[2];
            string noteText = (string)MobileUtility.ObjectBinaryFormate.ChangeBytesToObject(noteData);
            string trainText = (string)MobileUtility.ObjectBinaryFormate.ChangeBytesToObject(trainData);
            string stationText = (string)MobileUtility.ObjectBinaryFormate.ChangeBytesToObject(stationData);
            string directoryName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // These three file names must match the ones RunSyncStationTimeTableOffline reads and
            // deletes.
            string notePath = System.IO.Path.Combine(directoryName, "sourcefile1.txt");
            string trainPath = System.IO.Path.Combine(directoryName, "sourcefile2.txt");
            string stationPath = System.IO.Path.Combine(directoryName, "sourcefile3.txt");
            MobileUtility.MobileFile.SaveFile(notePath, noteText);
            MobileUtility.MobileFile.SaveFile(trainPath, trainText);
            MobileUtility.MobileFile.SaveFile(stationPath, stationText);
        }

        public string GUID
        {
            get
            {
                // Each read asks the DAO again; nothing is cached here.
                return this.travelDAO.getPhoneGUID();
            }
        }

        public bool IsTrainTicketFeeCacheDB(string startStationName, string endStationName, string dtDate)
        {
            // Any positive count means fares for this station pair and date are already stored.
            if (this.travelDAO.queryTWRailwayTrainTicketFeeCount(startStationName, endStationName, dtDate) > 0)
            {
                return true;
            }
            return false;
        }

        public IList<TrainPriceExcel> GetTrainTicketFee(string startStationName, string endStationName, string dtDate)
        {
            // Counts every call, whether the fare comes from the database or from the web.
            this.queryTickCount++;
            IList<TrainPriceExcel> list = null;

            // With no stored fares, the web result is inserted so the next call with the same
            // stations and date reads from the database.
            if (this.travelDAO.queryTWRailwayTrainTicketFeeCount(startStationName, endStationName, dtDate) == 0)
            {
                list = this.travelDAO.queryTWRailwayTrainTicketFeeWebCall(startStationName, endStationName, dtDate);
                this.travelDAO.insertTWRailwayTrainTicketFee(startStationName, endStationName, dtDate, list);
            }
            else
            {
                list = this.travelDAO.queryTWRailwayTrainTicketFeeByDB(startStationName, endStationName, dtDate);
            }
            return list;
        }

        public IList<StationItem> getTWRailwayCommuseStation()
        {
            return this.travelDAO.queryTWRailwayCommuseStation();
        }

        public int queryTWRailwayTrainNoTimeTableCountByDB(string trainNo, string sURL)
        {
            // The DAO takes sURL before trainNo, the reverse of this method's parameters.
            return this.travelDAO.queryTWRailwayTrainNoTimeTableCount(sURL, trainNo);
        }

        public IList<TrainNo> queryTWRailwayTrainNoTimeTableByDB(string trainNo, string sURL)
        {
            return this.travelDAO.queryTWRailwayTrainNoTimeTableByDB(sURL, trainNo);
        }

        public IList<TrainNo> queryTWRailwayTrainNoTimeTable(string trainNo, string sURL)
        {
            IList<TrainNo> list = null;
            // The cache is keyed by sURL and trainNo together, but the web call uses sURL alone,
            // so trainNo only labels the stored rows.
            if (this.travelDAO.queryTWRailwayTrainNoTimeTableCount(sURL, trainNo) == 0)
            {
                list = this.travelDAO.queryTrainNoTimeTableWebCall(sURL);
                this.travelDAO.insertTWRailwayTrainNoTimeTable(list, sURL, trainNo);
            }
            else
            {
                list = this.travelDAO.queryTWRailwayTrainNoTimeTableByDB(sURL, trainNo);
            }
            return list;
        }

        public int queryTWRailwayTimeTableCountByDB(string beginStation, string endStation, string trainType, DateTime trainDate, string trainTime)
        {
            return this.travelDAO.queryTWRailwayTimeTableCount(beginStation, endStation, trainType, trainDate, trainTime);
        }

        public void insertTWRailwayTimeTable(string beginStation, string endStation, string trainType, DateTime trainDate, string trainTime, IList<Train> listSource)
        {
            // Besides storing the timetable, records the station pair as a commuse station.
            this.travelDAO.insertTWRailwayTimeTable(listSource, beginStation, endStation, trainType, trainDate, trainTime);
            this.travelDAO.insertTWRailwayCommuseStation(beginStation, endStation);
        }

        public void CreateCommStation(string beginStation, string endStation)
        {
            this.travelDAO.insertTWRailwayCommuseStation(beginStation, endStation);
        }

        public IList<Train> queryTWRailwayTimeTable(string beginStation, string endStation, string trainType, DateTime trainDate, string trainTime)
        {
            // Counts every call, whether rows come from the database or from the web.
            this.queryTimeTableCount++;
            IList<Train> list = null;
            if (this.travelDAO.queryTWRailwayTimeTableCount(beginStation, endStation, trainType, trainDate, trainTime) == 0)
            {
                // Web results are returned without being stored; callers pass them to
                // insertTWRailwayTimeTable to store them.
                list = this.travelDAO.queryTWRailwayTimeTableWebCall(beginStation, endStation, trainType, trainDate, trainTime);
            }
            else
            {
                list = this.travelDAO.queryTWRailwayTimeTableByDB(beginStation, endStation, trainType, trainDate, trainTime);
            }
            return list;
        }

        public IList<StationGroup> GetTWRailwayGroupStationByDB()
        {
            return this.travelDAO.queryStationGroupByDB();
        }

        public IList<StationGroup> GetTWRailwayGroupStation()
        {
            IList<StationGroup> list = null;

            // The check takes no key, so once any group is stored, every later call reads the
            // database and never refreshes from the web.
            if (this.travelDAO.queryStationGroupCount() == 0)
            {
                list = this.travelDAO.getTWRailwayGroupStationWebCall();
                this.travelDAO.insertStationGroup(list);

            }
            else
            {
                list = this.travelDAO.queryStationGroupByDB();
            }

            return list;
        }

        /// <summary>
        /// Both counters start at zero for each builder and are raised by queryTWRailwayTimeTable
        /// and GetTrainTicketFee respectively.
        /// </summary>
        private int queryTimeTableCount;
        private int queryTickCount;

        
    }
}
