/*
 * Holds one parsed line of the station file: the station name and, in TrainNumber, the whole
 * comma-separated list of train numbers after it. getStationFileList2 sets only these two
 * properties, so StationCode stays null on that path.
 */
namespace TravelLiteLib.ValueObject
{
    /// <summary>
    /// 海生館,1131,1150,1160,1161,1170,EG228,EG616,ER96,ER250 -> 為站名加所有有停靠的車次編號
    /// </summary>
    public class StationOffline
    {
        private string _StationName;
        private string _TrainNumber;
        private string _StationCode;

        /// <summary>
        /// 站名
        /// </summary>
        public string StationName
        {
            get { return _StationName; }
            set { _StationName = value; }
        }

        /// <summary>
        /// 車次編號
        /// </summary>
        public string TrainNumber
        {
            get { return _TrainNumber; }
            set { _TrainNumber = value; }
        }

        /// <summary>
        /// 車站代碼
        /// </summary>
        public string StationCode
        {
            get { return _StationCode; }
            set { _StationCode = value; }
        }
    }
}
