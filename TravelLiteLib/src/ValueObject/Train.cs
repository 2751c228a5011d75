using System;
using System.Collections.Generic;

namespace TravelLiteLib.ValueObject
{
    /// <summary>
    /// One train result row for display; times and durations are kept as text, not as DateTime.
    /// </summary>
    [Serializable]
    public class Train : IComparable
    {
        /// <summary>
        /// Marks whether the row came from an online query or the local offline tables; the offline
        /// search always sets Offline.
        /// </summary>
        public enum DataType
        {
            Onlne,
            Offline
        }

        private DataType _dataType;

        /// <summary>
        /// 火車型態
        /// </summary>
        private string _TypeName = null;

        /// <summary>
        /// 火車型態
        /// </summary>
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        /// <summary>
        /// 車次
        /// </summary>
        private string _Number = null;

        /// <summary>
        /// 車次
        /// </summary>
        public string Number
        {
            get { return _Number; }
            set { _Number = value; }
        }


        /// <summary>
        /// 外連URL
        /// </summary>
        private string _ParmURL = null;

        /// <summary>
        /// 外連URL
        /// </summary>
        public string ParmURL
        {
            get { return _ParmURL; }
            set { _ParmURL = value; }
        }

        /// <summary>
        /// 車次型態
        /// </summary>
        private string _Type = null;

        /// <summary>
        /// 車次型態
        /// </summary>
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>
        /// 出發時間
        /// </summary>
        private string _StartTime = null;

        /// <summary>
        /// 出發時間
        /// </summary>
        public string StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; }
        }

        /// <summary>
        /// 抵達時間
        /// </summary>
        private string _EndTime = null;

        /// <summary>
        /// 抵達時間
        /// </summary>
        public string EndTime
        {
            get { return _EndTime; }
            set { _EndTime = value; }
        }

        /// <summary>
        /// 行駛起站
        /// </summary>
        private string _StartStation = null;

        /// <summary>
        /// 行駛起站
        /// </summary>
        public string StartStation
        {
            get { return _StartStation; }
            set { _StartStation = value; }
        }

        /// <summary>
        /// 行駛迄站
        /// </summary>
        private string _EndStation = null;

        /// <summary>
        /// 行駛迄站
        /// </summary>
        public string EndStation
        {
            get { return _EndStation; }
            set { _EndStation = value; }
        }


        /// <summary>
        /// 行駛時間
        /// </summary>
        private string _TrainTime = null;

        /// <summary>
        /// 行駛時間
        /// </summary>
        public string TrainTime
        {
            get { return _TrainTime; }
            set { _TrainTime = value; }
        }

        /// <summary>
        /// 備註
        /// </summary>
        private string _Memo = null;

        /// <summary>
        /// 備註
        /// </summary>
        public string Memo
        {
            get { return _Memo; }
            set { _Memo = value; }
        }

        /// <summary>
        /// 起迄站
        /// </summary>
        private string _SEStation = null;

        /// <summary>
        /// 起迄站
        /// </summary>
        public string SEStation
        {
            get { return _SEStation; }
            set { _SEStation = value; }
        }

        private IList<TrainIconType> _IconList = null;

        /// <summary>
        /// 圖示列表
        /// </summary>
        public IList<TrainIconType> IconList
        {
            get { return _IconList; }
            set { _IconList = value; }
        }

        /// <summary>
        /// 資料查詢方式
        /// </summary>
        public DataType QueryDataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        #region IComparable 成員


        /// <summary>
        /// Orders trains by StartTime, then EndTime, as an ordinal-like string comparison, so times
        /// must be zero-padded "HH:mm" for the order to be chronological.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Throws InvalidCastException for a non-Train argument and NullReferenceException when
            // either StartTime (or, on a tie, EndTime) is null.
            Train train = (Train)obj;
            int result = this.StartTime.CompareTo(train.StartTime);            
            if (result == 0)
            {
                result = this.EndTime.CompareTo(train.EndTime);
            }
            return result;
        }

        #endregion
    }
}
