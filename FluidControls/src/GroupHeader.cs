namespace Fluid.Controls
{
    /// <summary>
    /// Data item that a FluidListBox paints as a section header instead of a templated row.
    /// </summary>
    public class GroupHeader
    {
        public GroupHeader()
        {
        }

        public GroupHeader(string title)
        {
            this.Title = title;
        }

        /// <summary>
        /// Text shown in the header row.
        /// </summary>
        public string Title { get; set; }
    }
}
