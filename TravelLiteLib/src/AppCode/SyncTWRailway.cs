/*
 * Reads three kinds of comma-separated railway text files line by line and turns them into
 * in-memory lists for offline use. Each method opens its file by path, decodes it with
 * Encoding.Default, echoes every kept line to the console and returns the collected list. The
 * methods share no state and can be called in any order. The note file comes back as raw lines.
 * The train file becomes TrainOffline records built from four leading fields plus the station
 * sequence, and the station file becomes StationOffline records pairing a name with the rest of
 * its line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using TravelLiteLib.ValueObject;

namespace TravelLiteLib.AppCode
{
    /// <summary>
    /// 當地交通資訊轉離線資料
    /// </summary>
    public class SyncTWRailway
    {
        /// <summary>
        /// 把TWRailway.TrainNoteFile拆成單行的資訊
        /// </summary>
        /// <param name="filePath">檔案路徑</param>
        /// <returns>單行資料</returns>
        public IList<string> getTrainNoteFileList2(string filePath)
        {
            string f = filePath;
            IList<string> l = new List<string>();

            string strLine = "";
            //打開檔案
            FileStream r = new FileStream(f, FileMode.Open, FileAccess.Read);
            // Lines come from this reader; ReadLine strips line endings, and an empty file simply
            // yields an empty list.
            StreamReader b = new StreamReader(File.OpenRead(f), Encoding.Default);//建立StreamRead物件，Encoding.Default 主要是問題編碼集。
            //讀取資料
            while ((strLine = b.ReadLine()) != null)
            {
                l.Add(strLine);
                Console.WriteLine(strLine);
            }
            b.DiscardBufferedData();
            b.Close();
            b = null;
            r.Close();
            r = null;
            return l;
        }

        /// <summary>
        /// 把TWRailway.TrainFile拆成單行的資訊
        /// </summary>
        /// <param name="filePath">檔案路徑</param>
        /// <returns>單行資料</returns>
        public IList<TrainOffline> getTrainFileList2(string filePath)
        {
            string f = filePath;
            IList<TrainOffline> trains = new List<TrainOffline>();
            TrainOffline train = null;

            string strLine = "";
            string[] fields;
            //打開檔案
            FileStream r = new FileStream(f, FileMode.Open, FileAccess.Read);
            StreamReader b = new StreamReader(File.OpenRead(f), Encoding.Default);//建立StreamRead物件，Encoding.Default 主要是問題編碼集。
            try
            {
                //讀取資料
                while ((strLine = b.ReadLine()) != null)
                {
                    //TYCT300,行憲紀念日（10月24日）紀念列車或一百二因年甲子國慶北上司慶列車,C,2202,Y※常-車站※,常-板橋※,常-龍潭※,常-桃園※,常-新竹※,常-內壢※,常-苗栗※,常-后里※,常-豐原※,常-台中※,常-彰化※,常-泰安※,常-雲林※,常-嘉義※, 常-台南※, 常-新營※, 常-路竹※, 常-左營※, 常-高雄
                    //TYCT300
                    //行憲紀念日（10月24日）紀念列車或一百二因年甲子國慶北上司慶列車
                    //C
                    string trainNumber, typeName, trainType, timeTableType, startStationName, endStationName;

                    // Each line needs at least five fields, and any shorter line throws here or on
                    // the indexing below; for "T1,X,C,1,S1,S2,S3,S4,S5" the fields are T1, X, C,
                    // 1, then stations S1 to S5.
                    fields = strLine.Split(new char[] { ',' });
                    trainNumber = fields[0];            //車次
                    typeName = fields[1];               //車種名稱
                    trainType = fields[2];              //車種類別
                    timeTableType = fields[3];          //時刻表類型
                    startStationName = fields[4];//起始站名稱
                    // This takes the third field from the end, not the last: with the nine fields
                    // above, Length - 3 is 6, so the end station is S3 while the start at index 4
                    // is S1.
                    endStationName = fields[fields.Length - 3];//終點站名稱

                    string replaceStr = trainNumber + "," + typeName + "," + trainType + "," + timeTableType + ",";
                    // Removing the four-field prefix leaves the station sequence, here
                    // "S1,S2,S3,S4,S5"; Replace removes every match of that prefix, not only the
                    // leading one.
                    string stationList = strLine.Replace(replaceStr, string.Empty);//站序

                    train = new TrainOffline();
                    train.TrainNumber = trainNumber;           //車次
                    train.TypeName = typeName;                 //車種名稱
                    train.TrainType = trainType;               //車種類別
                    train.TimeTableType = timeTableType;       //時刻表類型
                    train.StationList = stationList;           //站序
                    train.StartStationName = startStationName; //起始站名稱
                    train.EndStationName = endStationName;     //終點站名稱
                    trains.Add(train);
                    Console.WriteLine(strLine);
                }
                b.DiscardBufferedData();
                b.Close();
                // Nulling both references after a normal read makes the finally block skip them so
                // each is closed once; after an exception they are still set and the finally block
                // closes them.
                b = null;
                r.Close();
                r = null;
                return trains;
            }
            finally
            {
                // A line too short for the indexing above throws inside the loop; both files are
                // closed all the same.
                if (b != null)
                    b.Close();
                if (r != null)
                    r.Close();
            }
        }

        /// <summary>
        /// 把TWRailway.StationFile拆成單行的資訊
        /// </summary>
        /// <param name="filePath">檔案路徑</param>
        /// <returns>單行資料</returns>
        public IList<StationOffline> getStationFileList2(string filePath)
        {
            string f = filePath;
            IList<StationOffline> l = new List<StationOffline>();
            StationOffline a = null;

            string strLine = "";
            string[] fields;
            string stationName;
            string trainNumbers;
            //打開檔案
            FileStream r = new FileStream(f, FileMode.Open, FileAccess.Read);
            StreamReader b = new StreamReader(File.OpenRead(f), Encoding.Default);//建立StreamRead物件，Encoding.Default 主要是問題編碼集。
            //讀取資料
            while ((strLine = b.ReadLine()) != null)
            {
                //海生館,1131,1150,1160,1161,1170,EG228,EG616,ER96,ER250 -> 為站名加所有有停靠的車次編號

                fields = strLine.Split(new char[] { ',' });
                // A blank line splits into one empty field, so the name is "", Replace leaves "",
                // and the equality check below drops the line.
                stationName = fields[0];                   //站名
                // Removes the station name and its comma, so "S,1,2" leaves "1,2" in trainNumbers; a
                // line with no comma leaves trainNumbers equal to the name.
                trainNumbers = strLine.Replace(stationName + ",", "");//車次編號(要扣掉站名才是純車次編號)

                //如果站名=車次編號則不存檔(此為錯誤資料，出現的原因是管理的薪網裡面的空行未清除乾淨)
                if (stationName != trainNumbers)
                {
                    a = new StationOffline();
                    a.StationName = stationName;            //站名
                    a.TrainNumber = trainNumbers;           //車次編號
                    l.Add(a);
                    Console.WriteLine(strLine);
                }
            }
            b.DiscardBufferedData();
            b.Close();
            b = null;
            r.Close();
            r = null;
            return l;
        }
    }
}
