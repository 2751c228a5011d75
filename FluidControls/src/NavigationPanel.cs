using System;
using System.Drawing;

namespace Fluid.Controls
{
    /// <summary>
    /// Panel that shows one of its Pages at a time under a header with the page's title, a back
    /// button and the page's buttons. Forward and GoBack change the page after BeforeNavigate;
    /// the back button calls OnNavigateBack. Transitions show their end state at once.
    /// </summary>
    public class NavigationPanel : FluidPanel
    {
        private const int HeaderHeight = 32;

        private NavigationHeader header;
        private ControlContainer pageArea;
        private PageCollection pages;
        private int selectedIndex = -1;

        public NavigationPanel()
        {
        }

        protected override void InitControl()
        {
            base.InitControl();
            header = new NavigationHeader();
            header.Anchor = System.Windows.Forms.AnchorStyles.None;
            pageArea = new ControlContainer();
            pageArea.Anchor = System.Windows.Forms.AnchorStyles.None;
            Controls.Add(pageArea);
            Controls.Add(header);
            pages = new PageCollection(this);
            LayoutParts();
        }

        public PageCollection Pages
        {
            get { return pages; }
        }

        public NavigationHeader Header
        {
            get { return header; }
        }

        /// <summary>
        /// The header's back button.
        /// </summary>
        public FluidButton BackButton
        {
            get { return header.BackButton; }
        }

        /// <summary>
        /// The shown page; setting it jumps there without BeforeNavigate.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set { ShowPage(value); }
        }

        public PageControl SelectedPage
        {
            get { return selectedIndex >= 0 && selectedIndex < pages.Count ? pages[selectedIndex] : null; }
        }

        /// <summary>
        /// Raised after the shown page changed.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> SelectedIndexChanged;

        /// <summary>
        /// Goes to the next page.
        /// </summary>
        public void Forward()
        {
            Forward(selectedIndex + 1);
        }

        /// <summary>
        /// Goes forward to page index (which may lie before the current one).
        /// </summary>
        public void Forward(int index)
        {
            Navigate(index, false);
        }

        /// <summary>
        /// Goes back to the previous page.
        /// </summary>
        public void GoBack()
        {
            GoBack(selectedIndex - 1);
        }

        /// <summary>
        /// Goes back to page index (which may lie after the current one).
        /// </summary>
        public void GoBack(int index)
        {
            Navigate(index, true);
        }

        /// <summary>
        /// The action of the back button: goes back one page.
        /// </summary>
        protected virtual void OnNavigateBack()
        {
            GoBack();
        }

        internal void NavigateBack()
        {
            OnNavigateBack();
        }

        /// <summary>
        /// Called before every page change by Forward and GoBack with the page about to be shown.
        /// </summary>
        protected virtual void BeforeNavigate(int targetIndex, bool back)
        {
        }

        private void Navigate(int index, bool back)
        {
            if (index < 0 || index >= pages.Count || index == selectedIndex) return;
            BeforeNavigate(index, back);
            ShowPage(index);
        }

        private void ShowPage(int index)
        {
            if (index < 0 || index >= pages.Count || index == selectedIndex) return;
            int old = selectedIndex;
            PageControl oldPage = SelectedPage;
            selectedIndex = index;
            PageControl page = pages[index];
            for (int i = 0; i < pages.Count; i++)
                pages[i].Visible = i == index;
            header.ShowPage(page);
            // The keys follow the shown page when the focus was on this panel or nowhere.
            FluidHost h = Host;
            if (h != null && page.Control != null &&
                (h.FocusedControl == null || h.FocusedControl.IsInside(this)))
                page.Control.Focus();
            Invalidate();
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, new ChangedEventArgs<int>(old, index));
        }

        internal void OnPageAdded(PageControl page)
        {
            page.Anchor = System.Windows.Forms.AnchorStyles.None;
            page.Bounds = new Rectangle(0, 0, pageArea.Width, pageArea.Height);
            page.Visible = pages.IndexOf(page) == selectedIndex;
            pageArea.Controls.Add(page);
        }

        /// <summary>
        /// Gives the focus to the shown page's body.
        /// </summary>
        public override void Focus()
        {
            PageControl page = SelectedPage;
            if (page != null && page.Control != null)
                page.Control.Focus();
            else
                base.Focus();
        }

        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
            LayoutParts();
        }

        private void LayoutParts()
        {
            if (header == null || pageArea == null) return;
            int hh = Math.Min(ScaleY(HeaderHeight), Height);
            header.Bounds = new Rectangle(0, 0, Width, hh);
            pageArea.Bounds = new Rectangle(0, hh, Width, Height - hh);
            if (pages == null) return;
            for (int i = 0; i < pages.Count; i++)
                pages[i].Bounds = new Rectangle(0, 0, pageArea.Width, pageArea.Height);
        }
    }
}
