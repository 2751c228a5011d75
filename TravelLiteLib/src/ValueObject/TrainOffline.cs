namespace TravelLiteLib.ValueObject
{
    /// <summary>
    /// 離線時刻表的一行資料: 車次,車種名稱,車種類別,時刻表類型,站,到,發,站,到,發...
    /// </summary>
    public class TrainOffline
    {
        private string _TrainNumber;
        private string _TypeName;
        private string _TrainType;
        private string _TimeTableType;
        /// <summary>
        /// The stop triples "station,arrival,departure,..." as one string; stored into the
        /// StationValue column.
        /// </summary>
        private string _StationList;
        private string _StartStationName;
        private string _EndStationName;

        /// <summary>
        /// 車次
        /// </summary>
        public string TrainNumber
        {
            get { return _TrainNumber; }
            set { _TrainNumber = value; }
        }

        /// <summary>
        /// 車種名稱
        /// </summary>
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        /// <summary>
        /// 車種類別
        /// </summary>
        public string TrainType
        {
            get { return _TrainType; }
            set { _TrainType = value; }
        }

        /// <summary>
        /// 時刻表類型
        /// </summary>
        public string TimeTableType
        {
            get { return _TimeTableType; }
            set { _TimeTableType = value; }
        }

        /// <summary>
        /// 站序
        /// </summary>
        public string StationList
        {
            get { return _StationList; }
            set { _StationList = value; }
        }

        /// <summary>
        /// 起始站名稱
        /// </summary>
        public string StartStationName
        {
            get { return _StartStationName; }
            set { _StartStationName = value; }
        }

        /// <summary>
        /// 終點站名稱
        /// </summary>
        public string EndStationName
        {
            get { return _EndStationName; }
            set { _EndStationName = value; }
        }
    }
}
