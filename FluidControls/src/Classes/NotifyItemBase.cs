namespace Fluid.Classes
{
    /// <summary>
    /// Item that can mark the NotifyList holding it as modified.
    /// </summary>
    public class NotifyItemBase
    {
        /// <summary>
        /// The list this item was added to; set by NotifyList.
        /// </summary>
        public NotifyList List { get; set; }

        /// <summary>
        /// Marks the holding list as modified; does nothing while the item is in no NotifyList.
        /// </summary>
        public void Modify()
        {
            if (List != null)
                List.Modified = true;
        }
    }
}
