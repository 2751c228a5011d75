using System;
using System.Drawing;

namespace Fluid.Controls
{
    /// <summary>
    /// One page of a NavigationPanel: the header title and buttons shown while it is selected,
    /// and the body Control that fills the page.
    /// </summary>
    public class PageControl : ControlContainer
    {
        private string title;
        private FluidControl control;
        private FluidButtonCollection buttons;
        private FluidButton backButton;

        public PageControl(string title)
        {
            this.title = title;
        }

        protected override void InitControl()
        {
            base.InitControl();
            buttons = new FluidButtonCollection(this);
        }

        /// <summary>
        /// Header title while the page is selected. May be set from any thread: it is only stored
        /// and the header repainted by the host.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                NavigationPanel nav = Navigation;
                if (nav != null)
                    nav.Header.Invalidate();
            }
        }

        /// <summary>
        /// The body of the page; it fills the page.
        /// </summary>
        public FluidControl Control
        {
            get { return control; }
            set
            {
                if (control == value) return;
                if (control != null)
                    Controls.Remove(control);
                control = value;
                if (control != null)
                {
                    control.Bounds = new Rectangle(0, 0, Width, Height);
                    Controls.Add(control);
                }
            }
        }

        /// <summary>
        /// Buttons shown at the right of the header while the page is selected.
        /// </summary>
        public FluidButtonCollection Buttons
        {
            get { return buttons; }
        }

        /// <summary>
        /// Button shown in place of the header's back button while the page is selected.
        /// </summary>
        public FluidButton BackButton
        {
            get { return backButton; }
            set
            {
                backButton = value;
                OnHeaderChanged();
            }
        }

        /// <summary>
        /// The NavigationPanel holding the page, or null.
        /// </summary>
        internal NavigationPanel Navigation
        {
            get { return Parent != null ? Parent.Parent as NavigationPanel : null; }
        }

        internal void OnHeaderChanged()
        {
            NavigationPanel nav = Navigation;
            if (nav != null && nav.SelectedPage == this)
                nav.Header.ShowPage(this);
        }

        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
            if (control != null)
                control.Bounds = new Rectangle(0, 0, newSize.Width, newSize.Height);
        }
    }
}
