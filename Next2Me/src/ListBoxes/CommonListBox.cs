using System.Windows.Forms;
using Next2Me.Classes;
using Next2Me.Templates;

namespace Next2Me.ListBoxes
{
    /// <summary>
    /// Main menu: the free-text search row, then the categories under their group headers. Keys
    /// typed while the search row is selected go into its text box.
    /// </summary>
    public class CommonListBox : ListBoxBase
    {
        private MainMenuItemTemplate m_Template;

        protected override void InitControl()
        {
            base.InitControl();
            m_Template = new MainMenuItemTemplate();
            this.Template = m_Template;
            this.ItemHeight = 32;
        }

        protected override void OnItemClick(int index)
        {
            base.OnItemClick(index);
            if (GetItem(index) is SearchItem)
            {
                m_Template.Bind(index);
                m_Template.Focus();
            }
        }

        public override void OnKeyPress(KeyPressEventArgs e)
        {
            if (this.SelectedItem is SearchItem && !m_Template.IsSearchFocused)
            {
                m_Template.Bind(this.SelectedItemIndex);
                m_Template.InsertKey(e);
            }
            base.OnKeyPress(e);
        }
    }
}
