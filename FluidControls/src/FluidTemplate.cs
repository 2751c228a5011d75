using System;

namespace Fluid.Controls
{
    /// <summary>
    /// Row layout of a FluidListBox. The list box owns one template whose children are laid out
    /// once; before a row is painted or gets the pointer, the template is bound to that row
    /// (OnBindValue, then OnItemUpdate), so the children show the row's item.
    /// </summary>
    public class FluidTemplate : ControlContainer
    {
        private int itemIndex = -1;
        private object item;

        public FluidTemplate()
        {
        }

        /// <summary>
        /// Index in the list's DataSource of the row the template is bound to (-1 = none).
        /// </summary>
        public int ItemIndex
        {
            get { return itemIndex; }
        }

        /// <summary>
        /// The item of the row the template is bound to.
        /// </summary>
        public object Item
        {
            get { return item; }
        }

        /// <summary>
        /// Binds the template to the row at index of its list box's DataSource.
        /// </summary>
        public void Bind(int index)
        {
            FluidListBox listBox = Parent as FluidListBox;
            BindItem(index, listBox != null ? listBox.GetItem(index) : null);
        }

        internal void BindItem(int index, object value)
        {
            itemIndex = index;
            item = value;
            OnBindValue(value);
            OnItemUpdate(value);
        }

        /// <summary>
        /// Fills the children with the values of the row's item.
        /// </summary>
        protected virtual void OnBindValue(object value)
        {
        }

        /// <summary>
        /// Refreshes what depends on the list's state (such as the selection) after a bind.
        /// </summary>
        protected virtual void OnItemUpdate(object value)
        {
        }
    }
}
