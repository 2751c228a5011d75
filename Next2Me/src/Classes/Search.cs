using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Next2Me.Classes {
    /// <summary>
    /// Base class for items that can notify the parent list that they have been modified. 
    /// This happens by changing the 'Modified' property of 
    /// <seealso cref="NotifyList"/> to true.
    /// </summary>
    public class NotifyItemBase {
        NotifyList m_List;

        /// <summary>
        /// Assigned by NotifyList when the item is added.
        /// </summary>
        public NotifyList List {
            get { return m_List; }
            set { m_List = value; }
        }

        /// <summary>
        /// Notifies the parent list that this item has been modified.
        /// </summary>
        public void Modify() {
            // Items not yet added to a NotifyList are not tracked, so this does nothing.
            if (List != null)
                List.Modified = true;
        }
    }

    /// <summary>
    /// Item of a search that can notify its parent list about modifications.
    /// </summary>
    class SearchItem : NotifyItemBase {
    }
    
    /// <summary>
    /// Represents a list of items that can be subscribed for notification when the list is modified.
    /// </summary>
    public class NotifyList : BindingList<object> {
        private bool modified;

        /// <summary>
        /// Gets or sets a value indicating whether the list was recently modified.
        /// </summary>
        public bool Modified {
            get { return modified; }
            set {
                modified = value;
                // Raises the event on every assignment of true, even if the value was already
                // true; assigning false raises nothing.
                if (modified) OnModified();
            }
        }

        /// <summary>
        /// Triggers when this property is changed to true.
        /// </summary>
        private void OnModified() {
            if (ModifyChanged != null)
                ModifyChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Triggers when this list is modified.
        /// </summary>
        public event EventHandler ModifyChanged;

        protected override void OnListChanged(ListChangedEventArgs e) {
            // The base call goes first, so ListChanged subscribers run before ModifyChanged fires.
            base.OnListChanged(e);

            switch (e.ListChangedType) {
                case ListChangedType.ItemAdded:
                    PrepareItem(this[e.NewIndex]);
                    break;
            }

            // Every kind of change, including removals and resets, marks the list modified.
            Modified = true;
        }

        private void PrepareItem(object item) {
            NotifyItemBase notifyItem = item as NotifyItemBase;

            // Items that do not derive from NotifyItemBase are stored but cannot report their own
            // modifications.
            if (notifyItem != null) notifyItem.List = this;
        }
    }
}
