using System.Windows.Forms;
using Fluid.Controls;
using System.Drawing;
using TravelLite.Themes;
using TravelLiteLib.Interface;
using TravelLiteLib.AppCode;
using TravelLiteLib.Provider;
using TravelLite.Templates;
using TravelLiteLib.ValueObject;
using TravelLiteLib.MBTNAppCode;
using TravelLiteLib.Providers.TWRailway;

namespace TravelLite.ListBoxes
{
    public class TWRailwayGroupStationListBoxBase : FluidListBox
    {
        Theme theme;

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

        protected override void OnPaintItem(ListBoxItemPaintEventArgs e)
        {
            // Items at indices 1 and 2 never get selected colours; those positions are fixed.
            if (e.IsSelected && e.ItemIndex!=1 && e.ItemIndex!=2)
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
            else if (e.IsSelected && e.ItemIndex != 1 && e.ItemIndex != 2)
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

        public virtual void AddItem()
        {

        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Right arrow navigates only if the base class left the key unhandled. NavigateForward
            // returns false here; subclasses override it.
            if (!e.Handled)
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
