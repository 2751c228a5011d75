using Next2Me.Templates;

namespace Next2Me.ListBoxes
{
    /// <summary>
    /// Blocks of an article summary, one wrapped block per row.
    /// </summary>
    public class WikipediaSummaryListBox : ListBoxBase
    {
        protected override void InitControl()
        {
            base.InitControl();
            this.Template = new WikipediaSummaryItemTemplate();
            this.ItemHeight = 200;
        }
    }
}
