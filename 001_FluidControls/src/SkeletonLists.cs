// TEMPORARY skeleton (signatures only), to be replaced by the real Fluid files and then deleted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    public class FluidTemplate : ControlContainer
    {
        public FluidTemplate() { }
        public int ItemIndex { get { return 0; } }
        public object Item { get { return null; } }
        protected virtual void OnBindValue(object value) { }
        protected virtual void OnItemUpdate(object value) { }
        public void Bind(int index) { }
    }
    public class ListBoxItemPaintEventArgs : EventArgs
    {
        public bool IsSelected { get { return false; } }
        public int ItemIndex { get { return 0; } }
        public object Item { get { return null; } }
        public FluidTemplate Template { get { return null; } }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Color BorderColor { get; set; }
        public bool Handled { get; set; }
        public void PaintDefault() { }
        public void PaintHeaderBackground() { }
        public void PaintDefaultBorder() { }
        public void PaintTemplate() { }
    }
    public class FluidListBox : FluidControl
    {
        public FluidListBox() { }
        public int ItemHeight { get; set; }
        public FluidTemplate Template { get; set; }
        public IList DataSource { get; set; }
        public bool EnableInsertDeleteAnimation { get; set; }
        public bool EnableDoubleBuffer { get; set; }
        public int SelectedItemIndex { get; set; }
        public int ItemCount { get { return 0; } }
        public bool ScrollBarAlwaysVisible { get; set; }
        public Color ScrollBarButtonColor { get; set; }
        public Color ScrollBarButtonBorderColor { get; set; }
        public Color BorderColor { get; set; }
        public event EventHandler<ChangedEventArgs<int>> SelectedIndexChanged;
        protected virtual void OnSelectedIndexChanged(int oldValue, int newValue) { }
        protected virtual void OnItemClick(int index) { }
        protected virtual void OnPaintItem(ListBoxItemPaintEventArgs e) { }
        public void EnsureVisible(int index) { }
        public bool IsItemVisible(int index) { return false; }
        public void InvalidateItem(int index) { }
        public object GetItem(int index) { return null; }
        public FluidTemplate GetTemplate(int index) { return null; }
        public void SelectFirstDataItem() { }
        public void SelectNextItem() { }
        public void ClearDBuffer() { }
    }
    public class FluidButtonCollection
    {
        public void Add(FluidButton b) { }
        public FluidButton this[int index] { get { return null; } }
        public int Width { get; set; }
    }
    public class PageControl
    {
        public PageControl(string title) { }
        public string Title { get; set; }
        public FluidControl Control { get; set; }
        public FluidButtonCollection Buttons { get { return null; } }
        public FluidButton BackButton { get; set; }
    }
    public class PageCollection
    {
        public void Add(PageControl p) { }
    }
    public class NavigationHeader : FluidControl
    {
        public FluidButton BackButton { get { return null; } }
        public Color BackButtonForeColor { get; set; }
    }
    public class NavigationPanel : FluidPanel
    {
        public NavigationPanel() { }
        public PageCollection Pages { get { return null; } }
        public int SelectedIndex { get; set; }
        public PageControl SelectedPage { get { return null; } }
        public NavigationHeader Header { get { return null; } }
        public FluidButton BackButton { get { return null; } }
        public event EventHandler<ChangedEventArgs<int>> SelectedIndexChanged;
        public void Forward() { }
        public void Forward(int index) { }
        public void GoBack() { }
        public void GoBack(int index) { }
        protected virtual void OnNavigateBack() { }
        protected virtual void BeforeNavigate(int targetIndex, bool back) { }
    }
}
