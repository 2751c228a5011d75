namespace TravelLiteLib.ValueObject
{
    /// <summary>
    /// One fare row pairing old and new prices with their effective dates; all values are kept as
    /// text unparsed.
    /// </summary>
    public class TrainPriceExcel
    {
		/// <summary>
		/// 票別
		/// </summary>
        private string _TicketType;
        /// <summary>
        /// 票別
        /// </summary>
        public string TicketType
        {
            get { return _TicketType; }
            set { _TicketType = value; }
        }

		/// <summary>
		/// 車種
		/// </summary>
        private string _TrainType;
        /// <summary>
        /// 車種
        /// </summary>
        public string TrainType
        {
            get { return _TrainType; }
            set { _TrainType = value; }
        }

		/// <summary>
		/// 舊票價
		/// </summary>
        private string _OldPrice;
        /// <summary>
        /// 舊票價
        /// </summary>
        public string OldPrice
        {
            get { return _OldPrice; }
            set { _OldPrice = value; }
        }

		/// <summary>
		/// 新票價
		/// </summary>
        private string _NewPrice;
        /// <summary>
        /// 新票價
        /// </summary>
        public string NewPrice
        {
            get { return _NewPrice; }
            set { _NewPrice = value; }
        }

		/// <summary>
		/// 舊票價生效日
		/// </summary>
        private string _OldDate;
        /// <summary>
        /// 舊票價生效日
        /// </summary>
        public string OldDate
        {
            get { return _OldDate; }
            set { _OldDate = value; }
        }

		/// <summary>
		/// 新票價生效日
		/// </summary>
        private string _NewDate;
        /// <summary>
        /// 新票價生效日
        /// </summary>
        public string NewDate
        {
            get { return _NewDate; }
            set { _NewDate = value; }
        }

    }
}
