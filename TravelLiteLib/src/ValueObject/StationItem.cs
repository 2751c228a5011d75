/*
 * Serializable pair made of a station's display name and a code string, both null until set.
 * Instances are collected in StationGroup.StationList.
 */
using System;

namespace TravelLiteLib.ValueObject
{
    [Serializable]
    public class StationItem
    {
        /// <summary>
        /// 物件名稱
        /// </summary>
        private string _Name = null;

        /// <summary>
        /// 物件名稱
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// 站台代碼
        /// </summary>
        private string _Value = null;

        /// <summary>
        /// 站台代碼
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set { _Value = value;}
        }
    }
}
