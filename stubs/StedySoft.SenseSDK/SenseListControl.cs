// Stand-in for StedySoft.SenseSDK.SenseListControl of the outside StedySoft.SenseSDK library: a touch
// list that draws its items one under another, scrolls by dragging (with fling and springback) or
// by the wheel, tracks the focused item and hands taps to the items.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace StedySoft.SenseSDK
{
    public class SenseListControl : Control
    {
        public interface ISenseListItem
        {
            string Name { get; }
            object Tag { get; set; }
            /// <summary>The item's rectangle relative to the list, as it shows now.</summary>
            Rectangle ClientRectangle { get; }
        }

        internal readonly List<SensePanelBase> items = new List<SensePanelBase>();
        internal int scroll;   // pixels the content is moved up
        private int contentHeight;
        private int updating;
        private ISenseListItem focusedItem;
        private bool showScrollIndicator = true;
        private Point down;
        private int downScroll, lastY;
        private bool pressed, dragging;
        private float speed;
        private readonly Timer animation = new Timer();

        public SenseListControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Color.White;
            MinimumMovement = 15;
            ThreadSleep = 20;
            Velocity = 0.9f;
            Springback = 0.35f;
            animation.Tick += OnAnimation;
        }

        #region properties
        public ISenseListItem FocusedItem
        {
            get { return focusedItem; }
            set { focusedItem = value; Invalidate(); }
        }

        /// <summary>Kept for the callers; this list has one scroll style.</summary>
        public bool IsSecondaryScrollType { get; set; }

        public bool ShowScrollIndicator
        {
            get { return showScrollIndicator; }
            set { showScrollIndicator = value; Invalidate(); }
        }

        /// <summary>Pixels a press must move before it drags the list instead of tapping.</summary>
        public int MinimumMovement { get; set; }

        /// <summary>Milliseconds between two steps of a fling or springback.</summary>
        public int ThreadSleep { get; set; }

        /// <summary>Share of its speed a fling keeps on each step.</summary>
        public float Velocity { get; set; }

        /// <summary>Share of the overshoot pulled back on each step after a drag past an end.</summary>
        public float Springback { get; set; }

        public int TopIndex
        {
            set
            {
                if (value >= 0 && value < items.Count)
                {
                    scroll = Math.Min(items[value].top, MaxScroll);
                    Relayout();
                }
            }
        }

        private int MaxScroll
        {
            get { return Math.Max(0, contentHeight - ClientSize.Height); }
        }
        #endregion

        #region items
        public void AddItem(ISenseListItem item)
        {
            SensePanelBase panel = (SensePanelBase)item;
            items.Add(panel);
            panel.Attach(this);
            Relayout();
        }

        public void Clear()
        {
            foreach (SensePanelBase item in items)
                item.Detach();
            items.Clear();
            focusedItem = null;
            scroll = 0;
            Relayout();
        }

        public void BeginUpdate()
        {
            updating++;
        }

        public void EndUpdate()
        {
            if (updating > 0 && --updating == 0)
                Relayout();
        }

        public void ScrollIntoView(ISenseListItem item)
        {
            SensePanelBase panel = item as SensePanelBase;
            if (panel == null || panel.list != this)
                return;
            Relayout();
            if (panel.top < scroll)
                scroll = panel.top;
            else if (panel.top + panel.ItemHeight > scroll + ClientSize.Height)
                scroll = Math.Min(panel.top, panel.top + panel.ItemHeight - ClientSize.Height);
            Relayout();
        }

        /// <summary>Moves the content by pixels (negative moves it up), past the ends if asked.</summary>
        public void ScrollList(int pixels)
        {
            scroll -= pixels;
            Relayout();
        }

        /// <summary>Lays the items out one under another and places their edit controls.</summary>
        internal void Relayout()
        {
            if (updating > 0)
                return;
            int y = 0;
            foreach (SensePanelBase item in items)
            {
                item.top = y;
                y += item.ItemHeight;
            }
            contentHeight = y;
            SuspendLayout();
            foreach (SensePanelBase item in items)
                item.Place(item.ClientRectangle);
            ResumeLayout(false);
            Invalidate();
        }

        private SensePanelBase ItemAt(Point p)
        {
            foreach (SensePanelBase item in items)
                if (item.ClientRectangle.Contains(p))
                    return item;
            return null;
        }
        #endregion

        #region painting
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Relayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            foreach (SensePanelBase item in items)
            {
                Rectangle r = item.ClientRectangle;
                if (r.Bottom < 0 || r.Top > ClientSize.Height)
                    continue;
                if (item == focusedItem)
                    g.FillRectangle(SystemBrushes.GradientInactiveCaption, r);
                item.Paint(g, r);
                if (item.ShowSeparator)
                    g.DrawLine(SystemPens.ControlLight, r.Left + 4, r.Bottom - 1, r.Right - 4, r.Bottom - 1);
            }
            if (showScrollIndicator && MaxScroll > 0)
            {
                int h = Math.Max(12, ClientSize.Height * ClientSize.Height / contentHeight);
                int top = (ClientSize.Height - h) * Math.Max(0, Math.Min(scroll, MaxScroll)) / MaxScroll;
                g.FillRectangle(SystemBrushes.ControlDark, ClientSize.Width - 4, top, 3, h);
            }
        }
        #endregion

        #region touch
        protected override void OnMouseDown(MouseEventArgs e)
        {
            animation.Stop();
            speed = 0;
            down = e.Location;
            lastY = e.Y;
            downScroll = scroll;
            pressed = true;
            dragging = false;
            Focus();
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (pressed && (dragging || Math.Abs(e.Y - down.Y) > MinimumMovement))
            {
                dragging = true;
                speed = lastY - e.Y;
                lastY = e.Y;
                scroll = downScroll + down.Y - e.Y;
                Relayout();
            }
            base.OnMouseMove(e);
        }

        /// <summary>A press that did not drag is a tap: the item under it takes focus and the tap.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (pressed && !dragging)
            {
                SensePanelBase item = ItemAt(e.Location);
                if (item != null)
                {
                    FocusedItem = item;
                    Rectangle r = item.ClientRectangle;
                    if (item.Enabled)
                        item.Tap(new Point(e.X - r.X, e.Y - r.Y), r);
                }
            }
            else if (dragging)
                StartAnimation();
            pressed = dragging = false;
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            scroll = Math.Max(0, Math.Min(MaxScroll, scroll - e.Delta / 4));
            Relayout();
            base.OnMouseWheel(e);
        }

        private void StartAnimation()
        {
            animation.Interval = Math.Max(10, ThreadSleep);
            animation.Start();
        }

        /// <summary>One step of a fling, or of the springback once the content is past an end.</summary>
        private void OnAnimation(object sender, EventArgs e)
        {
            int max = MaxScroll;
            if (scroll < 0 || scroll > max)
            {
                int bound = scroll < 0 ? 0 : max;
                int step = (int)((bound - scroll) * Springback);
                scroll = step == 0 ? bound : scroll + step;
                speed = 0;
            }
            else
            {
                scroll += (int)speed;
                speed *= Velocity;
            }
            if (Math.Abs(speed) < 1 && scroll >= 0 && scroll <= max)
                animation.Stop();
            Relayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                animation.Dispose();
            base.Dispose(disposing);
        }
        #endregion
    }
}
