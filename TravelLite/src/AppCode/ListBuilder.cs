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

        public ListBuilder()
            : base()
        {
            this.startSoftDateTime = DateTime.Now;
            this.endSoftDateTime = DateTime.Now;
            this.travelDAO = new TravelDAO();
        }

        public IDbConnection connEntity
        {
            get
            {
                return this.travelDAO.conn;
            }
        }

        public void Close()
        {
            string guid = this.GUID;

            this.travelDAO.CloseConn();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public IList<TrainNo> queryTWRailwayTrainNoTimeTableOffline(string trainNo)
        {
            TWRailwayOffLineDAO dao = null;

            dao = new TWRailwayOffLineDAO(this.travelDAO.conn);
            return dao.getTWTrainNoTimetable(trainNo);
        }

        public IList<Train> queryTWRailwayTimeTableOffliceLine(string beginStaion, string endStaion, string trainType, DateTime trainDate, string trainTime)
        {
            TWRailwayOffLineDAO dao = null;

            dao = new TWRailwayOffLineDAO(this.travelDAO.conn);

            string str1 = trainTime.Split(new char[] { '|' })[0].ToString();
            str1 = str1.Substring(0, 2) + ":" + str1.Substring(2, 2);

            string str2 = trainTime.Split(new char[] { '|' })[1].ToString();
            str2 = str2.Substring(0, 2) + ":" + str2.Substring(2, 2);

            IList<Train> result = dao.getTWTimeTable(beginStaion, endStaion, trainType, trainDate, str1, str2);
            return result;
        }

        public void RunSyncStationTimeTableOffline()
        {
            TWRailwayOffLineDAO dao = null;
            SyncTWRailway sync = null;

            try
            {
                this.DownloadSyncTrainOfflineData();
                string directoryName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                string path = System.IO.Path.Combine(directoryName, "sourcefile1.txt");
                string path1 = System.IO.Path.Combine(directoryName, "sourcefile2.txt");
                string path2 = System.IO.Path.Combine(directoryName, "sourcefile3.txt");
                string[] existFile = new string[] { path, path1, path2 };

                sync = new SyncTWRailway();
                IList<string> listNote = sync.getTrainNoteFileList2(path);
                IList<TrainOffline> listTrain = sync.getTrainFileList2(path1);
                IList<StationOffline> listStation = sync.getStationFileList2(path2);

                foreach (string existIndex in existFile)
                {
                    if (System.IO.File.Exists(existIndex))
                    {
                        System.IO.File.Delete(existIndex);
                    }
                }

                string timeLineID = System.DateTime.Now.ToString("yyyyMMddHHmm");
                dao = new TWRailwayOffLineDAO(this.travelDAO.conn);
                dao.InsertTrainNoteDB2(timeLineID, listNote);
                dao.InsertTrainDB2(timeLineID, listTrain);
                dao.InsertStationDB2(timeLineID, listStation);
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
            object[] objArray = this.travelDAO.getSyncDataSourceFileWebCall();
            byte[] serializationData = (byte[])objArray[0];
            byte[] buffer2 = (byte[])objArray[1];
            byte[] buffer3 = (byte[])objArray[2];
            string str = (string)MobileUtility.ObjectBinaryFormate.ChangeBytesToObject(serializationData);
            string str2 = (string)MobileUtility.ObjectBinaryFormate.ChangeBytesToObject(buffer2);
            string str3 = (string)MobileUtility.ObjectBinaryFormate.ChangeBytesToObject(buffer3);
            string directoryName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string path = System.IO.Path.Combine(directoryName, "sourcefile1.txt");
            string str6 = System.IO.Path.Combine(directoryName, "sourcefile2.txt");
            string str7 = System.IO.Path.Combine(directoryName, "sourcefile3.txt");
            MobileUtility.MobileFile.SaveFile(path, str);
            MobileUtility.MobileFile.SaveFile(str6, str2);
            MobileUtility.MobileFile.SaveFile(str7, str3);
        }

        public string GUID
        {
            get
            {
                return this.travelDAO.getPhoneGUID();
            }
        }

        public bool IsTrainTicketFeeCacheDB(string startStationName, string endStationName, string dtDate)
        {
            if (this.travelDAO.queryTWRailwayTrainTicketFeeCount(startStationName, endStationName, dtDate) > 0)
            {
                return true;
            }
            return false;
        }

        public IList<TrainPriceExcel> GetTrainTicketFee(string startStationName, string endStationName, string dtDate)
        {
            this.queryTickCount++;
            IList<TrainPriceExcel> list = null;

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
            return this.travelDAO.queryTWRailwayTrainNoTimeTableCount(sURL, trainNo);
        }

        public IList<TrainNo> queryTWRailwayTrainNoTimeTableByDB(string trainNo, string sURL)
        {
            return this.travelDAO.queryTWRailwayTrainNoTimeTableByDB(sURL, trainNo);
        }

        public IList<TrainNo> queryTWRailwayTrainNoTimeTable(string trainNo, string sURL)
        {
            IList<TrainNo> list = null;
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

        public int queryTWRailwayTimeTableCountByDB(string beginStaion, string endStaion, string trainType, DateTime trainDate, string trainTime)
        {
            return this.travelDAO.queryTWRailwayTimeTableCount(beginStaion, endStaion, trainType, trainDate, trainTime);
        }

        public void insertTWRailwayTimeTable(string beginStaion, string endStaion, string trainType, DateTime trainDate, string trainTime, IList<Train> listSource)
        {
            this.travelDAO.insertTWRailwayTimeTable(listSource, beginStaion, endStaion, trainType, trainDate, trainTime);
            this.travelDAO.insertTWRailwayCommuseStation(beginStaion, endStaion);
        }

        public void CreateCommStation(string beginStaion, string endStaion)
        {
            this.travelDAO.insertTWRailwayCommuseStation(beginStaion, endStaion);
        }

        public IList<Train> queryTWRailwayTimeTable(string beginStaion, string endStaion, string trainType, DateTime trainDate, string trainTime)
        {
            this.queryTimeTableCount++;
            IList<Train> list = null;
            if (this.travelDAO.queryTWRailwayTimeTableCount(beginStaion, endStaion, trainType, trainDate, trainTime) == 0)
            {
                list = this.travelDAO.queryTWRailwayTimeTableWebCall(beginStaion, endStaion, trainType, trainDate, trainTime);
            }
            else
            {
                list = this.travelDAO.queryTWRailwayTimeTableByDB(beginStaion, endStaion, trainType, trainDate, trainTime);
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

        private int queryTimeTableCount;
        private int queryTickCount;

        
    }
}
