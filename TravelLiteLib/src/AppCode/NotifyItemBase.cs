/*
 * Lets an item flag its owning NotifyList as modified; Modify does nothing while the item belongs
 * to no list.
 */
using System.Collections.Generic;

namespace TravelLiteLib.AppCode
{
	public class NotifyItemBase
	{
		private NotifyList list;

		public NotifyList List
		{
			get
			{
				return this.list;
			}
			set
			{
				this.list = value;
			}
		}

		public void Modify()
		{
			if (this.List != null)
			{
				this.List.Modified = true;
			}
		}
	}
}
