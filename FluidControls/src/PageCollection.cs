using System;
using System.Collections.Generic;

namespace Fluid.Controls
{
    /// <summary>
    /// The pages of a NavigationPanel; a page's index is its place in the order of Add.
    /// </summary>
    public class PageCollection
    {
        private readonly List<PageControl> list = new List<PageControl>();
        private readonly NavigationPanel owner;

        internal PageCollection(NavigationPanel owner)
        {
            this.owner = owner;
        }

        public void Add(PageControl page)
        {
            if (page == null || list.Contains(page)) return;
            list.Add(page);
            owner.OnPageAdded(page);
        }

        public PageControl this[int index]
        {
            get { return list[index]; }
        }

        public int Count
        {
            get { return list.Count; }
        }

        public int IndexOf(PageControl page)
        {
            return list.IndexOf(page);
        }
    }
}
