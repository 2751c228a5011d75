using System;
using System.Drawing;
using Fluid.Controls;
using Next2Me.Classes;

namespace Next2Me.ListBoxes
{
    /// <summary>
    /// List in the colours of the theme that shows a NotifyList and raises ItemSelected when a
    /// row other than a group header is tapped.
    /// </summary>
    public class ListBoxBase : FluidListBox
    {
        private NotifyList m_Items;

        protected override void InitControl()
        {
            base.InitControl();
            this.BackColor = Theme.ListBackColor;
            this.ForeColor = Theme.ListForeColor;
            this.BorderColor = Theme.ListBorderColor;
            this.ScrollBarButtonColor = Theme.ScrollbarColor;
            this.ScrollBarButtonBorderColor = Theme.ScrollbarBorderColor;
        }

        public NotifyList Items
        {
            get { return m_Items; }
            set
            {
                m_Items = value;
                this.DataSource = value;
                // An index into the old list means nothing in the new one.
                this.SelectedItemIndex = -1;
            }
        }

        public object SelectedItem
        {
            get { return GetItem(this.SelectedItemIndex); }
        }

        public event EventHandler ItemSelected;

        protected override void OnItemClick(int index)
        {
            base.OnItemClick(index);
            if (GetItem(index) is GroupHeader) return;
            if (ItemSelected != null) ItemSelected(this, EventArgs.Empty);
        }

        protected override void OnPaintItem(ListBoxItemPaintEventArgs e)
        {
            if (e.Item is GroupHeader)
            {
                e.BackColor = Theme.ListHeaderBackColor;
                e.ForeColor = Theme.ListForeColor;
            }
            else if (e.IsSelected)
            {
                e.BackColor = Theme.ListSelectedBackColor;
                e.ForeColor = Theme.ListSelectedForeColor;
            }
            base.OnPaintItem(e);
        }
    }
}
