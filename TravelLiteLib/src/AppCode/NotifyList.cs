/*
 * A BindingList of objects that tracks its own modified state. Every list change sets Modified,
 * and each assignment of true raises ModifyChanged. Added or replaced NotifyItemBase entries get a
 * back-reference so their Modify calls reach this list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TravelLiteLib.AppCode
{
	public class NotifyList : BindingList<object>
	{
		private bool modified;

		public bool Modified
		{
			get { return this.modified; }
			// Only assigning true raises ModifyChanged, even when the flag is already true;
			// resetting it to false is silent.
			set
			{
				this.modified = value;
				if (this.modified)
					OnModified();
			}
		}


		private void OnModified()
		{
			if (this.ModifyChanged != null)
				this.ModifyChanged(this, EventArgs.Empty);
		}


		public event EventHandler ModifyChanged;

		protected override void OnListChanged(ListChangedEventArgs e)
		{
			base.OnListChanged(e);

			switch (e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
				case ListChangedType.ItemChanged:
					// Added and replacing items get their List set; RemoveItem clears it. Reset
					// (Clear) leaves List pointing at this list.
					PrepareItem(this[e.NewIndex]);
					break;
			}

			this.Modified = true;
		}

		protected override void RemoveItem(int index)
		{
			// The item is fetched before removal, since afterwards the index points at the
			// following item.
			NotifyItemBase nif = this[index] as NotifyItemBase;
			base.RemoveItem(index);
			if (nif != null)
				nif.List = null;
		}

		private void PrepareItem(object item)
		{
			NotifyItemBase nif = item as NotifyItemBase;
			if (nif != null)
				nif.List = this;
		}
	}
}
