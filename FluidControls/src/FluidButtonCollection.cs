using System;
using System.Collections.Generic;

namespace Fluid.Controls
{
    /// <summary>
    /// Header buttons of a PageControl, shown at the right of the NavigationPanel's header while
    /// the page is the selected one. One button may belong to several pages.
    /// </summary>
    public class FluidButtonCollection
    {
        private readonly List<FluidButton> list = new List<FluidButton>();
        private readonly PageControl owner;
        private int width;

        internal FluidButtonCollection(PageControl owner)
        {
            this.owner = owner;
        }

        public void Add(FluidButton button)
        {
            if (button == null || list.Contains(button)) return;
            list.Add(button);
            owner.OnHeaderChanged();
        }

        public FluidButton this[int index]
        {
            get { return list[index]; }
        }

        public int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// Width (design pixels) of the header area the buttons share; 0 = each button its own.
        /// </summary>
        public int Width
        {
            get { return width; }
            set
            {
                width = value;
                owner.OnHeaderChanged();
            }
        }
    }
}
