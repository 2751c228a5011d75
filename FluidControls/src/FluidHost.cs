using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>
    /// The only WinForms control of Fluid: it owns the top-level Fluid controls (panels shown with
    /// FluidPanel.Show*), paints them double buffered, and routes the pointer to the control under
    /// it and the keys to the control in focus, then to its parents while none sets Handled. The
    /// last host created is the current one, which FluidPanel.Show* shows panels on.
    /// </summary>
    public class FluidHost : Control
    {
        /// <summary>Pointer travel (pixels) after which a press is a drag and no longer a tap.</summary>
        private const int ClickThreshold = 8;

        private static FluidHost current;

        private readonly FluidControlCollection fluidControls;
        private FluidControl focused;
        private FluidControl pointerTarget;
        private Point downPoint;
        private bool isClick;
        private Size lastSize;
        private bool paintRequested;

        public FluidHost()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            fluidControls = new FluidControlCollection(null, this);
            lastSize = Size;
            current = this;
            try
            {
                // The screen's resolution, asked without creating the host's window.
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                    FluidControl.ScaleFactor = new SizeF(g.DpiX / 96f, g.DpiY / 96f);
            }
            catch (Exception)
            {
                // No display to ask: design pixels stay device pixels.
            }
        }

        /// <summary>
        /// The host panels are shown on (the last one created).
        /// </summary>
        public static FluidHost Current
        {
            get { return current; }
        }

        /// <summary>
        /// The top-level controls, bottom to top.
        /// </summary>
        public FluidControlCollection FluidControls
        {
            get { return fluidControls; }
        }

        /// <summary>
        /// The rectangle the host should occupy: its parent's client area.
        /// </summary>
        public Rectangle ClientBounds
        {
            get
            {
                if (Parent != null)
                    return Parent.ClientRectangle;
                return Bounds;
            }
        }

        /// <summary>
        /// The control that gets the keys; setting it calls OnLostFocus on the old one and
        /// OnGotFocus on the new one.
        /// </summary>
        public FluidControl FocusedControl
        {
            get { return focused; }
            set
            {
                if (focused == value) return;
                FluidControl old = focused;
                focused = value;
                if (old != null) old.OnLostFocus();
                if (value != null) value.OnGotFocus();
                RequestPaint();
            }
        }

        /// <summary>
        /// Asks for a repaint from any thread: on another thread the request is posted to the
        /// host's thread.
        /// </summary>
        public void RequestPaint()
        {
            if (!IsHandleCreated || IsDisposed) return;
            if (InvokeRequired)
            {
                if (paintRequested) return;
                paintRequested = true;
                try
                {
                    BeginInvoke(new MethodInvoker(delegate { paintRequested = false; Invalidate(); }));
                }
                catch (InvalidOperationException)
                {
                    paintRequested = false;
                }
            }
            else
            {
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            fluidControls.Paint(new FluidPaintEventArgs(e.Graphics, ClientRectangle));
        }

        /// <summary>
        /// Maximized panels and modal backgrounds fill the host; the other top-level controls
        /// follow their anchors.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Size newSize = Size;
            foreach (FluidControl c in new System.Collections.Generic.List<FluidControl>(fluidControls))
            {
                FluidPanel panel = c as FluidPanel;
                if (c is ModalBackground || (panel != null && panel.IsMaximized))
                    c.Bounds = new Rectangle(Point.Empty, ClientSize);
                else
                    FluidControlCollection.ApplyAnchor(c, newSize.Width - lastSize.Width, newSize.Height - lastSize.Height);
            }
            lastSize = newSize;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Enter:
                case Keys.Tab:
                case Keys.Escape:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (CanFocus) Focus();
            pointerTarget = fluidControls.GetControlAt(e.X, e.Y);
            downPoint = e.Location;
            isClick = true;
            if (pointerTarget != null)
                pointerTarget.OnDown(pointerTarget.ToClient(new PointEventArgs(e.X, e.Y, Gesture.None)));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            FluidControl t = pointerTarget;
            if (t == null) return;
            if (isClick && (Math.Abs(e.X - downPoint.X) > ClickThreshold || Math.Abs(e.Y - downPoint.Y) > ClickThreshold))
            {
                isClick = false;
                t.OnGesture(new GestureEventArgs(new Point(e.X - downPoint.X, e.Y - downPoint.Y)));
            }
            t.OnMove(t.ToClient(new PointEventArgs(e.X, e.Y, Gesture.None)));
        }

        /// <summary>
        /// Ends the pointer sequence: OnUp, then OnClick when it was a tap that ended inside the
        /// control that got the down, else OnRelease.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            FluidControl t = pointerTarget;
            pointerTarget = null;
            if (t == null) return;
            t.OnUp(t.ToClient(new PointEventArgs(e.X, e.Y, Gesture.None)));
            if (isClick && t.Visible && t.Bounds.Contains(e.X, e.Y))
                t.OnClick(t.ToClient(new PointEventArgs(e.X, e.Y, Gesture.Click)));
            else
                t.OnRelease(t.ToClient(new PointEventArgs(e.X, e.Y, Gesture.None)));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (focused == null || focused.Host != this) return;
            for (FluidControl c = focused; c != null && !e.Handled; c = c.Parent)
                c.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (focused == null || focused.Host != this) return;
            for (FluidControl c = focused; c != null && !e.Handled; c = c.Parent)
                c.OnKeyPress(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (current == this) current = null;
            base.Dispose(disposing);
        }
    }
}
