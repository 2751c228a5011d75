using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>
    /// Windowless base of every Fluid visual. It has no window of its own: the FluidHost paints it
    /// and routes pointer and key input to it. Setters only store state and ask the host to
    /// repaint, so they may be called from a worker thread.
    /// </summary>
    public class FluidControl
    {
        private Rectangle bounds;
        private bool visible = true;
        private bool enabled = true;
        protected Color backColor = Color.Empty;
        private Color foreColor = Color.Empty;
        private Font font;
        private AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Left;
        private FluidControl parent;
        internal FluidHost host;
        private bool disposed;

        /// <summary>Design pixels per device pixel (1 at 96 dpi); set by the FluidHost.</summary>
        internal static SizeF ScaleFactor = new SizeF(1f, 1f);

        private static Font defaultFont;

        public FluidControl()
        {
            InitControl();
        }

        /// <summary>
        /// Creates children and sets defaults; runs inside the base constructor.
        /// </summary>
        protected virtual void InitControl()
        {
        }

        public event EventHandler Click;
        public event EventHandler LostFocus;

        /// <summary>
        /// Position and size in the parent's coordinates (host coordinates for a top-level panel).
        /// </summary>
        public Rectangle Bounds
        {
            get { return bounds; }
            set
            {
                if (bounds == value) return;
                Size oldSize = bounds.Size;
                bounds = value;
                if (oldSize != value.Size)
                    OnSizeChanged(oldSize, value.Size);
                Invalidate();
            }
        }

        public int Left
        {
            get { return bounds.X; }
            set { Bounds = new Rectangle(value, bounds.Y, bounds.Width, bounds.Height); }
        }

        public int Top
        {
            get { return bounds.Y; }
            set { Bounds = new Rectangle(bounds.X, value, bounds.Width, bounds.Height); }
        }

        public int Width
        {
            get { return bounds.Width; }
            set { Bounds = new Rectangle(bounds.X, bounds.Y, value, bounds.Height); }
        }

        public int Height
        {
            get { return bounds.Height; }
            set { Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, value); }
        }

        public int Right { get { return bounds.Right; } }

        public int Bottom { get { return bounds.Bottom; } }

        /// <summary>
        /// Bounds in screen coordinates (the host's position on screen plus the offsets of every
        /// parent).
        /// </summary>
        public Rectangle ScreenBounds
        {
            get
            {
                Rectangle r = HostBounds;
                FluidHost h = Host;
                if (h != null && h.IsHandleCreated)
                    r.Location = h.PointToScreen(r.Location);
                return r;
            }
        }

        /// <summary>
        /// Bounds in the coordinates of the host this control is shown on.
        /// </summary>
        public Rectangle HostBounds
        {
            get
            {
                Rectangle r = bounds;
                for (FluidControl p = parent; p != null; p = p.parent)
                    r.Offset(p.bounds.Location);
                return r;
            }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                if (!value && Focused)
                    Host.FocusedControl = null;
                InvalidateAlways();
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value) return;
                enabled = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Background; Color.Empty or Color.Transparent paint nothing, so the parent shows through.
        /// </summary>
        public virtual Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Invalidate(); }
        }

        /// <summary>
        /// Text colour; Color.Empty takes the colour of the parent.
        /// </summary>
        public virtual Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Invalidate(); }
        }

        /// <summary>
        /// Text font; null takes the font of the parent.
        /// </summary>
        public virtual Font Font
        {
            get { return font; }
            set { font = value; Invalidate(); }
        }

        public AnchorStyles Anchor
        {
            get { return anchor; }
            set { anchor = value; }
        }

        /// <summary>
        /// The owning container (a template's list box; null for a panel shown on the host).
        /// </summary>
        public FluidControl Parent
        {
            get { return parent; }
            internal set { parent = value; }
        }

        /// <summary>
        /// The host this control is shown on, found through its top-most parent.
        /// </summary>
        public FluidHost Host
        {
            get
            {
                FluidControl c = this;
                while (c.parent != null) c = c.parent;
                return c.host;
            }
        }

        public bool IsDisposed { get { return disposed; } }

        /// <summary>
        /// The foreground used for painting: ForeColor, else the first parent's, else black.
        /// </summary>
        public Color EffectiveForeColor
        {
            get
            {
                for (FluidControl c = this; c != null; c = c.parent)
                    if (!c.foreColor.IsEmpty) return c.foreColor;
                return Color.Black;
            }
        }

        /// <summary>
        /// The font used for painting: Font, else the first parent's, else a 9 point sans serif.
        /// </summary>
        public Font EffectiveFont
        {
            get
            {
                for (FluidControl c = this; c != null; c = c.parent)
                    if (c.font != null) return c.font;
                if (defaultFont == null)
                    defaultFont = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Regular);
                return defaultFont;
            }
        }

        public bool Focused
        {
            get
            {
                FluidHost h = Host;
                return h != null && h.FocusedControl == this;
            }
        }

        /// <summary>
        /// Gives the keyboard focus to this control: the host sends it the keys.
        /// </summary>
        public virtual void Focus()
        {
            FluidHost h = Host ?? FluidHost.Current;
            if (h != null)
                h.FocusedControl = this;
        }

        /// <summary>
        /// Called by the host when this control got the focus.
        /// </summary>
        protected internal virtual void OnGotFocus()
        {
        }

        /// <summary>
        /// Called by the host when this control lost the focus; raises LostFocus.
        /// </summary>
        protected internal virtual void OnLostFocus()
        {
            if (LostFocus != null)
                LostFocus(this, EventArgs.Empty);
        }

        /// <summary>
        /// Asks the host to repaint. Safe from any thread: the host repaints on its own thread.
        /// Nothing happens while the control is hidden, not on a host or inside BeginInit/EndInit.
        /// </summary>
        public void Invalidate()
        {
            if (!visible) return;
            InvalidateAlways();
        }

        private void InvalidateAlways()
        {
            FluidControl c = this;
            while (true)
            {
                ControlContainer cc = c as ControlContainer;
                if (cc != null && cc.InitCount > 0) return;
                if (c.parent == null) break;
                c = c.parent;
            }
            if (c.host != null)
                c.host.RequestPaint();
        }

        /// <summary>
        /// Repaints now when called on the host's thread, else as soon as the host can.
        /// </summary>
        public virtual void Refresh()
        {
            Invalidate();
            FluidHost h = Host;
            if (h != null && h.IsHandleCreated && !h.InvokeRequired)
                h.Update();
        }

        /// <summary>
        /// Removes the control from its parent or host and releases it.
        /// </summary>
        public virtual void Dispose()
        {
            if (disposed) return;
            disposed = true;
            FluidHost h = Host;
            if (h != null && h.FocusedControl != null && h.FocusedControl.IsInside(this))
                h.FocusedControl = null;
            ControlContainer cc = parent as ControlContainer;
            if (cc != null)
                cc.Controls.Remove(this);
            else if (parent == null && host != null)
                host.FluidControls.Remove(this);
        }

        /// <summary>
        /// True if this control is <paramref name="ancestor"/> or lies inside it.
        /// </summary>
        internal bool IsInside(FluidControl ancestor)
        {
            for (FluidControl c = this; c != null; c = c.parent)
                if (c == ancestor) return true;
            return false;
        }

        public int ScaleX(int value)
        {
            return (int)(value * ScaleFactor.Width);
        }

        public int ScaleY(int value)
        {
            return (int)(value * ScaleFactor.Height);
        }

        /// <summary>
        /// Called after the size changed (also while InitControl runs).
        /// </summary>
        protected virtual void OnSizeChanged(Size oldSize, Size newSize)
        {
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
        }

        public virtual void OnKeyPress(KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// A tap ended on this control (p in its coordinates); raises Click. Returns true when
        /// the tap was handled.
        /// </summary>
        public virtual bool OnClick(PointEventArgs p)
        {
            if (!enabled) return false;
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        /// <summary>The pointer went down on this control.</summary>
        public virtual void OnDown(PointEventArgs p)
        {
        }

        /// <summary>The pointer moved while it was down on this control (drag).</summary>
        public virtual void OnMove(PointEventArgs p)
        {
        }

        /// <summary>The pointer went up after going down on this control.</summary>
        public virtual void OnUp(PointEventArgs p)
        {
        }

        /// <summary>
        /// The pointer sequence ended without a tap (it was dragged, or went up outside).
        /// </summary>
        public virtual void OnRelease(PointEventArgs p)
        {
        }

        /// <summary>The pointer started a drag (pan) on this control.</summary>
        public virtual void OnGesture(GestureEventArgs e)
        {
        }

        /// <summary>
        /// Paints the control at e.ControlBounds; the base fills the background.
        /// </summary>
        public virtual void OnPaint(FluidPaintEventArgs e)
        {
            OnPaintBackground(e);
        }

        protected virtual void OnPaintBackground(FluidPaintEventArgs e)
        {
            Color c = BackColor;
            if (c.IsEmpty || c == Color.Transparent) return;
            using (SolidBrush b = new SolidBrush(c))
                e.Graphics.FillRectangle(b, e.ControlBounds);
        }

        /// <summary>
        /// Converts a point in the parent's coordinates into this control's coordinates.
        /// </summary>
        internal PointEventArgs ToClient(PointEventArgs p)
        {
            return new PointEventArgs(p.X - bounds.X, p.Y - bounds.Y, p.Gesture);
        }
    }
}
