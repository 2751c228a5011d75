using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Fluid.Controls
{
    /// <summary>
    /// Children of a ControlContainer, or the top-level controls of a FluidHost. The last control
    /// added is painted last and is the first one hit by the pointer.
    /// </summary>
    public class FluidControlCollection : IEnumerable<FluidControl>
    {
        private readonly List<FluidControl> list = new List<FluidControl>();
        private readonly FluidControl owner;
        private readonly FluidHost host;

        internal FluidControlCollection(FluidControl owner, FluidHost host)
        {
            this.owner = owner;
            this.host = host;
        }

        public int Count { get { return list.Count; } }

        public FluidControl this[int index] { get { return list[index]; } }

        public void Add(FluidControl control)
        {
            if (control == null || list.Contains(control)) return;
            ControlContainer old = control.Parent as ControlContainer;
            if (old != null)
                old.Controls.Remove(control);
            else if (control.host != null && control.host != host)
                control.host.FluidControls.Remove(control);
            list.Add(control);
            control.Parent = owner;
            control.host = host;
            control.Invalidate();
        }

        public bool Remove(FluidControl control)
        {
            if (!list.Remove(control)) return false;
            FluidHost h = host ?? (owner != null ? owner.Host : null);
            if (h != null && h.FocusedControl != null && h.FocusedControl.IsInside(control))
                h.FocusedControl = null;
            if (owner != null && control.Parent == owner) control.Parent = null;
            control.host = null;
            if (owner != null) owner.Invalidate();
            else if (host != null) host.RequestPaint();
            return true;
        }

        public bool Contains(FluidControl control)
        {
            return list.Contains(control);
        }

        public int IndexOf(FluidControl control)
        {
            return list.IndexOf(control);
        }

        public void Clear()
        {
            while (list.Count > 0)
                Remove(list[list.Count - 1]);
        }

        /// <summary>
        /// Moves a control to the top (painted last, hit first).
        /// </summary>
        public void BringToFront(FluidControl control)
        {
            if (list.Remove(control))
                list.Add(control);
        }

        /// <summary>
        /// The top-most visible control whose bounds hold (x, y) (coordinates of the owner), or
        /// null. A disabled control under the point yields null: it takes no input and shields
        /// what lies below it.
        /// </summary>
        public FluidControl GetControlAt(int x, int y)
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                FluidControl c = list[i];
                if (c.Visible && c.Bounds.Contains(x, y))
                    return c.Enabled ? c : null;
            }
            return null;
        }

        /// <summary>
        /// Paints every visible control, each clipped to its own bounds, offset by the owner's
        /// e.ControlBounds.
        /// </summary>
        public void Paint(FluidPaintEventArgs e)
        {
            System.Drawing.Graphics g = e.Graphics;
            RectangleF clip = g.ClipBounds;
            foreach (FluidControl c in list.ToArray())
            {
                if (!c.Visible || c.Width <= 0 || c.Height <= 0) continue;
                Rectangle r = c.Bounds;
                r.Offset(e.ControlBounds.Location);
                if (!clip.IntersectsWith(r)) continue;
                System.Drawing.Drawing2D.GraphicsState state = g.Save();
                g.IntersectClip(r);
                c.OnPaint(new FluidPaintEventArgs(g, r));
                g.Restore(state);
            }
        }

        /// <summary>
        /// Moves and sizes the anchored controls after the owner's size changed, the way WinForms
        /// anchoring keeps their distances to the anchored edges. AnchorStyles.None leaves the
        /// layout to the owner.
        /// </summary>
        internal void ApplyAnchors(Size oldSize, Size newSize)
        {
            int dx = newSize.Width - oldSize.Width;
            int dy = newSize.Height - oldSize.Height;
            if (dx == 0 && dy == 0) return;
            foreach (FluidControl c in list.ToArray())
                ApplyAnchor(c, dx, dy);
        }

        internal static void ApplyAnchor(FluidControl c, int dx, int dy)
        {
            System.Windows.Forms.AnchorStyles a = c.Anchor;
            if (a == System.Windows.Forms.AnchorStyles.None) return;
            Rectangle r = c.Bounds;
            bool left = (a & System.Windows.Forms.AnchorStyles.Left) != 0;
            bool right = (a & System.Windows.Forms.AnchorStyles.Right) != 0;
            bool top = (a & System.Windows.Forms.AnchorStyles.Top) != 0;
            bool bottom = (a & System.Windows.Forms.AnchorStyles.Bottom) != 0;
            if (left && right) r.Width += dx;
            else if (right) r.X += dx;
            else if (!left) r.X += dx / 2;
            if (top && bottom) r.Height += dy;
            else if (bottom) r.Y += dy;
            else if (!top) r.Y += dy / 2;
            c.Bounds = r;
        }

        public IEnumerator<FluidControl> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}
