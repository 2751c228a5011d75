using System;
using System.ComponentModel;

namespace Fluid.Classes
{
    /// <summary>
    /// Binding list that remembers whether its contents changed since the flag was last cleared,
    /// and raises ModifyChanged whenever the flag is set.
    /// </summary>
    public class NotifyList : BindingList<object>
    {
        private bool modified = false;

        /// <summary>
        /// True after any change of the list; only assigning true raises ModifyChanged.
        /// </summary>
        public bool Modified
        {
            get { return modified; }
            set
            {
                modified = value;
                if (modified)
                    OnModified();
            }
        }

        private void OnModified()
        {
            if (ModifyChanged != null)
                ModifyChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised each time Modified is set to true.
        /// </summary>
        public event EventHandler ModifyChanged;

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            // ListChanged subscribers see the change before ModifyChanged fires.
            base.OnListChanged(e);

            if (e.ListChangedType == ListChangedType.ItemAdded)
                PrepareItem(this[e.NewIndex]);

            this.Modified = true;
        }

        private void PrepareItem(object item)
        {
            NotifyItemBase nib = item as NotifyItemBase;
            if (nib != null)
                nib.List = this;
        }
    }
}
