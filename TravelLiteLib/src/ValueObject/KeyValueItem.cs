/*
 * A plain key/value record that can sit in a NotifyList, with two string values, one object value,
 * and default and read-only flags.
 */
using System.ComponentModel;
using TravelLiteLib.AppCode;

namespace TravelLiteLib.ValueObject
{
	public class KeyValueItem : NotifyItemBase
	{
		#region Private Variables
		private bool _IsDefault;
		private bool _readOnly;
		private string _ItemKey;
		private string _ItemValue;
		private string _ItemValue2;
		private object _ItemValue3;
		#endregion
		#region Public Properties
		/// <summary>
		/// Setters only store the value and don't call Modify, so editing a property leaves the
		/// owning list's Modified flag unchanged.
		/// </summary>
		public bool IsDefault
		{
			get { return _IsDefault; }
			set { _IsDefault = value; }
		}
		public bool ReadOnly
		{
			get { return _readOnly; }
			set { _readOnly = value; }
		}
		public string ItemKey
		{
			get { return _ItemKey; }
			set { _ItemKey = value; }
		}
		public string ItemValue
		{
			get { return _ItemValue; }
			set { _ItemValue = value; }
		}
		public string ItemValue2
		{
			get { return _ItemValue2; }
			set { _ItemValue2 = value; }
		}
		public object ItemValue3
		{
			get { return _ItemValue3; }
			set { _ItemValue3 = value; }
		}
		#endregion
	}
}
