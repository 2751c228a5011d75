using Next2Me.Templates;

namespace Next2Me.ListBoxes
{
    /// <summary>
    /// Results of a nearby search: name, address or summary snippet, and distance per row.
    /// </summary>
    public class BusinessListBox : ListBoxBase
    {
        protected override void InitControl()
        {
            base.InitControl();
            this.Template = new BusinessItemTemplate();
            this.ItemHeight = 38;
        }
    }
}
