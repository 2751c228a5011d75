using System.Windows.Forms;
using Fluid.Controls;
using System.Drawing;
using TravelLite.Themes;
using TravelLiteLib.AppCode;
using TravelLite.Templates;
using TravelLiteLib.ValueObject;

namespace TravelLite.ListBoxes
{
    public class ListBoxBase : FluidListBox
    {
        Theme theme;
        int[] notSelectedItem = new int[0];

        protected override void InitControl()
        {
            theme = Theme.Current;
            base.InitControl();

            this.EnableDoubleBuffer = true;

            this.BackColor = theme.ListBackColor;
            this.ForeColor = theme.ListForeColor;
            this.BorderColor = theme.ListBorderColor;

            this.ScrollBarButtonColor = theme.ScrollbarColor;
            this.ScrollBarButtonBorderColor = theme.ScrollbarBorderColor;
        }


        public Theme Theme
        {
            get { return theme; }
        }

        /// <summary>
        /// Rows (buttons, notes, headers) that never get selected colours and whose tap selects
        /// nothing.
        /// </summary>
        public int[] NotSelectedItem
        {
            get { return notSelectedItem; }
            set { notSelectedItem = value; }
        }

        bool IsNotSelectedItem(int index)
        {
            return System.Array.IndexOf(notSelectedItem, index) != -1;
        }

        protected override void OnPaintItem(ListBoxItemPaintEventArgs e)
        {
            // Items listed in NotSelectedItem never get selected colours.
            if (e.IsSelected && !IsNotSelectedItem(e.ItemIndex))
            {
                e.BackColor = theme.ListSelectedBackColor;
                e.ForeColor = theme.ListSelectedForeColor;
            }
            else
            {
                e.BackColor = theme.ListBackColor;
                e.ForeColor = theme.ListForeColor;
            }

            // Group headers always use the header background, whatever the selection.
            if (e.Item is GroupHeader)
            {
                e.BackColor = theme.ListHeaderBackColor;
                e.PaintDefault();
                e.Handled = true;
            }
            else if (e.IsSelected && !IsNotSelectedItem(e.ItemIndex))
            {
                //listbox裡有兩筆item(圖片及btnUnit)  故要顯示有boder這樣子才會覺得是同一個item
                e.BorderColor = e.BorderColor;
                e.PaintHeaderBackground();
                e.PaintDefaultBorder();
                e.BackColor = Color.Transparent;
                e.PaintTemplate();
                e.Handled = true;
            }
            base.OnPaintItem(e);

        }

        protected override void OnItemClick(int index)
        {
            // A tap on a row of NotSelectedItem clears the selection, so NavigateForward finds
            // nothing to open.
            if (IsNotSelectedItem(index))
            {
                this.SelectedItemIndex = -1;
            }
            base.OnItemClick(index);
        }

        public virtual void AddItem()
        {

        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Right arrow navigates only if the base class left the key unhandled and, as a tap, not
            // on a row of NotSelectedItem. NavigateForward returns false here; subclasses override it.
            if (!e.Handled && !IsNotSelectedItem(SelectedItemIndex))
            {
                switch (e.KeyCode)
                {
                    case Keys.Right:
                        e.Handled = NavigateForward();
                        break;

                }
            }
        }

        public virtual bool NavigateForward()
        {
            return false;
        }


    }
}
