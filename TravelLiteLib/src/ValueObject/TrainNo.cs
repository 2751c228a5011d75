using System;

namespace TravelLiteLib.ValueObject
{
    /// <summary>
    /// One stop of a train: station name with arrival and departure times as text, either of which
    /// can be "-".
    /// </summary>
    [Serializable]
    public class TrainNo
    {

       /// <summary>
       /// 站
       /// </summary>
        private string _Station;

       /// <summary>
       /// 站
       /// </summary>
        public string Station
        {
            get { return _Station; }
            set { _Station = value; }
        }


        /// <summary>
        /// 到達時間
        /// </summary>
        private string _OnStationTime;

        /// <summary>
        /// 到達時間
        /// </summary>
        public string OnStationTime
        {
            get { return _OnStationTime; }
            set { _OnStationTime = value; }
        }
        
        /// <summary>
        /// 出發時間
        /// </summary>
        private string _StartTime;

        /// <summary>
        /// 出發時間
        /// </summary>
        public string StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; }
        }

    }
}
