using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>
    /// Scrolling list of equal rows bound to an IList. Each row is painted by binding the one
    /// Template to the row's item and calling OnPaintItem; GroupHeader items paint as section
    /// headers. The list follows ListChanged of an IBindingList, scrolls by dragging and by the
    /// Up/Down keys (which move the selection), and hands a tap first to the row's template
    /// (so a button in the row gets it) and else selects the row and calls OnItemClick.
    /// </summary>
    public class FluidListBox : FluidControl
    {
        private IList dataSource;
        private IBindingList bindingList;
        private int inputRow = -1;
        private FluidTemplate template;
        private int itemHeight = 32;
        private int selectedIndex = -1;
        private int scrollY;
        private bool enableInsertDeleteAnimation;
        // Insert/delete animation: rows from animIndex on are moved by animShift pixels, and the
        // inserted row animGrowRow is that much shorter.
        private int animIndex = -1;
        private int animGrowRow = -1;
        private int animShift;
        private bool enableDoubleBuffer;
        private Bitmap dBuffer;
        private bool scrollBarAlwaysVisible;
        private Color scrollBarButtonColor = Color.FromArgb(140, 140, 140);
        private Color scrollBarButtonBorderColor = Color.FromArgb(90, 90, 90);
        private Color borderColor = Color.FromArgb(210, 210, 210);

        // Pointer sequence: the row that got the down, and the drag that scrolls the list.
        private int pressedRow = -1;
        private int downY;
        private int downScrollY;
        private bool dragging;

        public FluidListBox()
        {
        }

        /// <summary>
        /// Row height in design pixels (scaled like ScaleY).
        /// </summary>
        public int ItemHeight
        {
            get { return itemHeight; }
            set
            {
                itemHeight = Math.Max(1, value);
                if (template != null)
                    template.Height = RowHeight;
                ClampScroll();
                Invalidate();
            }
        }

        /// <summary>
        /// The template every row is painted with; the list box becomes its Parent and gives it
        /// its width.
        /// </summary>
        public FluidTemplate Template
        {
            get { return template; }
            set
            {
                if (template == value) return;
                if (template != null && template.Parent == this)
                    template.Parent = null;
                template = value;
                if (template != null)
                {
                    // The list paints the template row by row itself; hidden, the template's own
                    // changes while it is re-bound for painting ask for no further repaint.
                    template.Visible = false;
                    template.Parent = this;
                    template.Bounds = new Rectangle(0, 0, Width > 0 ? Width : template.Width, template.Height);
                }
                Invalidate();
            }
        }

        /// <summary>
        /// The bound list. An IBindingList (such as NotifyList) is followed: added, removed and
        /// changed items show at once and the selection stays on its item.
        /// </summary>
        public IList DataSource
        {
            get { return dataSource; }
            set
            {
                if (bindingList != null)
                    bindingList.ListChanged -= OnDataSourceListChanged;
                bool sameList = value == dataSource;
                dataSource = value;
                bindingList = value as IBindingList;
                if (bindingList != null)
                    bindingList.ListChanged += OnDataSourceListChanged;
                if (!sameList)
                {
                    // A new list starts at its top with nothing selected.
                    scrollY = 0;
                    selectedIndex = -1;
                }
                else if (selectedIndex >= ItemCount)
                {
                    selectedIndex = -1;
                }
                ClampScroll();
                Invalidate();
            }
        }

        /// <summary>
        /// An added row grows into its place and the rows under a removed one close the gap,
        /// instead of jumping there at once.
        /// </summary>
        public bool EnableInsertDeleteAnimation
        {
            get { return enableInsertDeleteAnimation; }
            set { enableInsertDeleteAnimation = value; }
        }

        /// <summary>
        /// Paints the rows into an off-screen bitmap first and then copies it to the screen.
        /// </summary>
        public bool EnableDoubleBuffer
        {
            get { return enableDoubleBuffer; }
            set
            {
                enableDoubleBuffer = value;
                if (!value) ClearDBuffer();
            }
        }

        /// <summary>
        /// The selected row, -1 for none. Setting a value outside the rows selects nothing; a
        /// change calls OnSelectedIndexChanged, which raises SelectedIndexChanged.
        /// </summary>
        public int SelectedItemIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value < -1 || value >= ItemCount)
                    value = -1;
                if (value == selectedIndex) return;
                int old = selectedIndex;
                selectedIndex = value;
                OnSelectedIndexChanged(old, value);
            }
        }

        public int ItemCount
        {
            get { return dataSource != null ? dataSource.Count : 0; }
        }

        /// <summary>
        /// Shows the scroll bar whenever the rows are higher than the list, not only while dragging.
        /// </summary>
        public bool ScrollBarAlwaysVisible
        {
            get { return scrollBarAlwaysVisible; }
            set { scrollBarAlwaysVisible = value; Invalidate(); }
        }

        public Color ScrollBarButtonColor
        {
            get { return scrollBarButtonColor; }
            set { scrollBarButtonColor = value; Invalidate(); }
        }

        public Color ScrollBarButtonBorderColor
        {
            get { return scrollBarButtonBorderColor; }
            set { scrollBarButtonBorderColor = value; Invalidate(); }
        }

        /// <summary>
        /// Colour of the line under each row.
        /// </summary>
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        /// <summary>
        /// How far the rows are scrolled up, in pixels.
        /// </summary>
        private int ScrollOffset
        {
            get { return scrollY; }
            set
            {
                scrollY = value;
                ClampScroll();
                Invalidate();
            }
        }

        public event EventHandler<ChangedEventArgs<int>> SelectedIndexChanged;

        private int RowHeight
        {
            get { return Math.Max(1, ScaleY(itemHeight)); }
        }

        private int MaxScroll
        {
            get { return Math.Max(0, ItemCount * RowHeight - Height); }
        }

        private void ClampScroll()
        {
            scrollY = Math.Max(0, Math.Min(scrollY, MaxScroll));
        }

        /// <summary>
        /// The row under y (list coordinates), or -1.
        /// </summary>
        private int RowAt(int y)
        {
            if (y < 0 || y >= Height) return -1;
            int index = (y + scrollY) / RowHeight;
            return index < ItemCount ? index : -1;
        }

        private static bool IsSelectable(object item)
        {
            return !(item is GroupHeader);
        }

        /// <summary>
        /// True if row index is painted with (and gets the pointer through) the template.
        /// </summary>
        private bool HasTemplate(int index)
        {
            return template != null && index >= 0 && index < ItemCount && !(dataSource[index] is GroupHeader);
        }

        protected virtual void OnSelectedIndexChanged(int oldValue, int newValue)
        {
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, new ChangedEventArgs<int>(oldValue, newValue));
            Invalidate();
        }

        /// <summary>
        /// A row was tapped; it is already the selected row.
        /// </summary>
        protected virtual void OnItemClick(int index)
        {
        }

        /// <summary>
        /// Paints one row; the base paints it the default way unless e.Handled is set.
        /// </summary>
        protected virtual void OnPaintItem(ListBoxItemPaintEventArgs e)
        {
            if (!e.Handled)
                e.PaintDefault();
        }

        /// <summary>
        /// Scrolls as little as needed to show row index whole; -1 or a missing row does nothing.
        /// </summary>
        public void EnsureVisible(int index)
        {
            if (index < 0 || index >= ItemCount) return;
            int top = index * RowHeight;
            if (top < scrollY)
                scrollY = top;
            else if (top + RowHeight > scrollY + Height)
                scrollY = top + RowHeight - Height;
            ClampScroll();
            Invalidate();
        }

        /// <summary>
        /// True if row index is wholly inside the list's visible area.
        /// </summary>
        public bool IsItemVisible(int index)
        {
            if (index < 0 || index >= ItemCount) return false;
            int top = index * RowHeight - scrollY;
            return top >= 0 && top + RowHeight <= Height;
        }

        /// <summary>
        /// Repaints row index (the host repaints the whole screen).
        /// </summary>
        public void InvalidateItem(int index)
        {
            if (index >= 0 && index < ItemCount)
                Invalidate();
        }

        /// <summary>
        /// The item at index of the DataSource, or null outside its rows.
        /// </summary>
        public object GetItem(int index)
        {
            if (index < 0 || index >= ItemCount) return null;
            return dataSource[index];
        }

        /// <summary>
        /// The template bound to row index (null for a missing or GroupHeader row or without
        /// template).
        /// </summary>
        public FluidTemplate GetTemplate(int index)
        {
            if (!HasTemplate(index)) return null;
            BindForInput(index);
            return template;
        }

        /// <summary>
        /// Selects the first row that is not a GroupHeader (or nothing) and scrolls to it.
        /// </summary>
        public void SelectFirstDataItem()
        {
            SelectedItemIndex = FindSelectable(0, 1);
            EnsureVisible(selectedIndex);
        }

        /// <summary>
        /// Moves the selection to the next row that is not a GroupHeader.
        /// </summary>
        public void SelectNextItem()
        {
            MoveSelection(1);
        }

        /// <summary>
        /// Drops the off-screen bitmap, so the next paint starts from a new one.
        /// </summary>
        public void ClearDBuffer()
        {
            Bitmap b = dBuffer;
            dBuffer = null;
            if (b != null) b.Dispose();
            Invalidate();
        }

        private int FindSelectable(int from, int step)
        {
            for (int i = from; i >= 0 && i < ItemCount; i += step)
                if (IsSelectable(dataSource[i])) return i;
            return -1;
        }

        private bool MoveSelection(int step)
        {
            int from = selectedIndex < 0 ? (step > 0 ? 0 : ItemCount - 1) : selectedIndex + step;
            int next = FindSelectable(from, step);
            if (next < 0) return false;
            SelectedItemIndex = next;
            EnsureVisible(next);
            return true;
        }

        /// <summary>
        /// Up and Down move the selection (and scroll to it); other keys stay unhandled.
        /// </summary>
        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || !Enabled || ItemCount == 0) return;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    MoveSelection(-1);
                    e.Handled = true;
                    break;
                case Keys.Down:
                    MoveSelection(1);
                    e.Handled = true;
                    break;
            }
        }

        private void OnDataSourceListChanged(object sender, ListChangedEventArgs e)
        {
            if (sender != dataSource) return;
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    if (selectedIndex >= e.NewIndex)
                        selectedIndex++;
                    StartRowAnimation(e.NewIndex, true);
                    break;
                case ListChangedType.ItemDeleted:
                    if (selectedIndex == e.NewIndex)
                        selectedIndex = -1;
                    else if (selectedIndex > e.NewIndex)
                        selectedIndex--;
                    StartRowAnimation(e.NewIndex, false);
                    break;
                case ListChangedType.ItemMoved:
                    if (selectedIndex == e.OldIndex)
                        selectedIndex = e.NewIndex;
                    break;
            }
            if (selectedIndex >= ItemCount)
                selectedIndex = -1;
            ClampScroll();
            Invalidate();
        }

        /// <summary>
        /// Starts the insert/delete animation of row index when it is enabled and the list is
        /// shown (on the host's thread only; elsewhere the rows just take their place).
        /// </summary>
        private void StartRowAnimation(int index, bool insert)
        {
            FluidHost h = Host;
            if (!enableInsertDeleteAnimation || h == null || !h.IsHandleCreated || h.InvokeRequired)
                return;
            int rh = RowHeight;
            animGrowRow = insert ? index : -1;
            animIndex = insert ? index + 1 : index;
            Animation.LogAnimation(insert ? -rh : rh, 0, 200, animation_Scene);
        }

        private void animation_Scene(object sender, AnimationEventArgs e)
        {
            animShift = e.Value;
            if (e.Value == 0)
            {
                animIndex = -1;
                animGrowRow = -1;
            }
            Invalidate();
        }

        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
            if (template != null && newSize.Width > 0)
                template.Width = newSize.Width;
            ClampScroll();
        }

        /// <summary>
        /// Binds the template to row index and places it over that row, for the pointer and for
        /// callers that act on the row's template.
        /// </summary>
        private void BindForInput(int index)
        {
            inputRow = index;
            template.Bounds = new Rectangle(0, index * RowHeight - scrollY, Width > 0 ? Width : template.Width, template.Height);
            template.BindItem(index, GetItem(index));
        }

        public override void OnDown(PointEventArgs p)
        {
            base.OnDown(p);
            FluidHost h = Host;
            if (h != null && (h.FocusedControl == null || !h.FocusedControl.IsInside(this)))
                Focus();
            downY = p.Y;
            downScrollY = scrollY;
            dragging = false;
            pressedRow = RowAt(p.Y);
            if (HasTemplate(pressedRow))
            {
                BindForInput(pressedRow);
                template.OnDown(template.ToClient(p));
            }
        }

        /// <summary>
        /// A drag started: the row lets go of the pointer and the list scrolls with it.
        /// </summary>
        public override void OnGesture(GestureEventArgs e)
        {
            base.OnGesture(e);
            dragging = true;
            if (HasTemplate(pressedRow))
            {
                template.OnGesture(e);
                template.OnRelease(new PointEventArgs(-1, -1, Gesture.None));
            }
            pressedRow = -1;
            Invalidate();
        }

        public override void OnMove(PointEventArgs p)
        {
            base.OnMove(p);
            if (!dragging) return;
            int y = downScrollY - (p.Y - downY);
            if (y != scrollY)
                ScrollOffset = y;
        }

        public override void OnUp(PointEventArgs p)
        {
            base.OnUp(p);
            if (HasTemplate(pressedRow))
            {
                BindForInput(pressedRow);
                template.OnUp(template.ToClient(p));
            }
        }

        public override void OnRelease(PointEventArgs p)
        {
            base.OnRelease(p);
            if (HasTemplate(pressedRow))
                template.OnRelease(template.ToClient(p));
            pressedRow = -1;
            if (dragging)
            {
                dragging = false;
                Invalidate();
            }
        }

        /// <summary>
        /// A tap: the row's template gets it first (a button in the row takes it); else the row
        /// becomes the selected one and OnItemClick runs; then Click is raised.
        /// </summary>
        public override bool OnClick(PointEventArgs p)
        {
            int row = pressedRow >= 0 ? pressedRow : RowAt(p.Y);
            pressedRow = -1;
            dragging = false;
            if (row < 0 || row >= ItemCount)
                return base.OnClick(p);
            bool handled = false;
            if (HasTemplate(row))
            {
                BindForInput(row);
                handled = template.OnClick(template.ToClient(p));
            }
            if (!handled)
            {
                SelectedItemIndex = row;
                OnItemClick(row);
            }
            Invalidate();
            base.OnClick(p);
            return true;
        }

        public override void OnPaint(FluidPaintEventArgs e)
        {
            Rectangle cb = e.ControlBounds;
            if (!enableDoubleBuffer || cb.Width <= 0 || cb.Height <= 0)
            {
                PaintList(e);
                return;
            }
            if (dBuffer == null || dBuffer.Width != cb.Width || dBuffer.Height != cb.Height)
            {
                if (dBuffer != null) dBuffer.Dispose();
                dBuffer = new Bitmap(cb.Width, cb.Height);
            }
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(dBuffer))
            {
                g.Clear(Color.Transparent);
                PaintList(new FluidPaintEventArgs(g, new Rectangle(0, 0, cb.Width, cb.Height)));
            }
            e.Graphics.DrawImageUnscaled(dBuffer, cb.X, cb.Y);
        }

        /// <summary>
        /// Background, the visible rows (each bound and painted through OnPaintItem) and the
        /// scroll bar.
        /// </summary>
        private void PaintList(FluidPaintEventArgs e)
        {
            base.OnPaint(e);
            System.Drawing.Graphics g = e.Graphics;
            Rectangle cb = e.ControlBounds;
            ClampScroll();
            int rh = RowHeight;
            int count = ItemCount;
            // One row more on each side for rows moved by the insert/delete animation.
            int first = Math.Max(0, scrollY / rh - 1);
            int last = Math.Min(count - 1, (scrollY + cb.Height - 1) / rh + 1);
            // Re-binding the template changes its children; inside BeginInit that asks for no
            // repaint of what is being painted now.
            if (template != null)
                template.BeginInit();
            try
            {
                PaintRows(g, cb, first, last);
                // Handlers that read the template's Item keep the row the user touched last.
                if (HasTemplate(inputRow))
                    BindForInput(inputRow);
            }
            finally
            {
                if (template != null)
                    template.EndInit();
            }
            PaintScrollBar(g, cb, count * rh);
        }

        private void PaintRows(System.Drawing.Graphics g, Rectangle cb, int first, int last)
        {
            int rh = RowHeight;
            Color fore = EffectiveForeColor;
            Color headerBack = Fluid.Drawing.GdiPlus.ColorConverter.AlphaBlendColor(Color.Black,
                BackColor.IsEmpty || BackColor == Color.Transparent ? Color.White : BackColor, 40);
            for (int i = first; i <= last && i < dataSource.Count; i++)
            {
                Rectangle row = new Rectangle(cb.X, cb.Y + i * rh - scrollY, cb.Width, rh);
                if (animIndex >= 0 && i >= animIndex)
                    row.Y += animShift;
                if (i == animGrowRow)
                    row.Height += animShift;
                if (row.Height <= 0 || !row.IntersectsWith(cb))
                    continue;
                object item = dataSource[i];
                // A GroupHeader row is the list's own header; the template is not bound to it.
                bool header = item is GroupHeader;
                if (template != null && !header)
                    template.BindItem(i, item);
                bool selected = i == selectedIndex;
                Color back = BackColor;
                Color rowFore = fore;
                if (header)
                {
                    back = headerBack;
                }
                else if (selected)
                {
                    back = SystemColors.Highlight;
                    rowFore = SystemColors.HighlightText;
                }
                ListBoxItemPaintEventArgs args = new ListBoxItemPaintEventArgs(g, row, i, item, selected,
                    header ? null : template, EffectiveFont, back, rowFore, borderColor);
                System.Drawing.Drawing2D.GraphicsState state = g.Save();
                g.IntersectClip(Rectangle.Intersect(row, cb));
                OnPaintItem(args);
                g.Restore(state);
            }
        }

        private void PaintScrollBar(System.Drawing.Graphics g, Rectangle cb, int contentHeight)
        {
            if (contentHeight <= cb.Height || cb.Height <= 0) return;
            if (!scrollBarAlwaysVisible && !dragging) return;
            int w = Math.Max(3, ScaleX(5));
            int thumb = Math.Max(ScaleY(16), cb.Height * cb.Height / contentHeight);
            int max = Math.Max(1, contentHeight - cb.Height);
            int y = cb.Y + (int)((long)scrollY * (cb.Height - thumb) / max);
            Rectangle r = new Rectangle(cb.Right - w - 2, y, w, thumb);
            using (SolidBrush b = new SolidBrush(scrollBarButtonColor))
                g.FillRectangle(b, r);
            using (Pen p = new Pen(scrollBarButtonBorderColor))
                g.DrawRectangle(p, r);
        }

        public override void Dispose()
        {
            if (bindingList != null)
                bindingList.ListChanged -= OnDataSourceListChanged;
            bindingList = null;
            if (dBuffer != null)
            {
                dBuffer.Dispose();
                dBuffer = null;
            }
            base.Dispose();
        }
    }
}
