/*
 * Serializable container that groups stations under one area. It holds the area name, a list of
 * StationItem entries and a memo; all three are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace TravelLiteLib.ValueObject
{
    [Serializable]
    public class StationGroup
    {
        /// <summary>
        /// 地區名稱
        /// </summary>
        private string _AreaName = null;

        /// <summary>
        /// 地區名稱
        /// </summary>
        public string AreaName
        {
            get { return _AreaName; }
            set { _AreaName = value; }
        }

        /// <summary>
        /// 站台列表
        /// </summary>
        private IList<StationItem> _StationList = null;

        /// <summary>
        /// 站台列表
        /// </summary>
        public IList<StationItem> StationList
        {
            // The list is stored and returned by reference without copying, and it stays null
            // unless set, so callers must check before enumerating.
            get { return _StationList; }
            set { _StationList = value; }
        }

        /// <summary>
        /// 站台群組備註
        /// </summary>
        private string _Memo = null;

        /// <summary>
        /// 站台群組備註
        /// </summary>
        public string Memo
        {
            get { return _Memo; }
            set { _Memo = value; }
        }

    }
}
