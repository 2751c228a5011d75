using System;
using System.Drawing;

namespace Fluid.Controls
{
    /// <summary>
    /// A FluidControl with children: paints them over its background and forwards the pointer to
    /// the child under it, in the child's coordinates. The child that got the down keeps the
    /// pointer (move, up, click, release) until the sequence ends.
    /// </summary>
    public class ControlContainer : FluidControl
    {
        private FluidControlCollection controls;
        private FluidControl captured;
        private int initCount;

        public FluidControlCollection Controls
        {
            get
            {
                // InitControl runs from the base constructor, before field initializers of this
                // class would be of use, so the collection is created on first use.
                if (controls == null)
                    controls = new FluidControlCollection(this, null);
                return controls;
            }
        }

        internal int InitCount { get { return initCount; } }

        /// <summary>
        /// Suspends repainting while several children change.
        /// </summary>
        public void BeginInit()
        {
            initCount++;
        }

        /// <summary>
        /// Resumes repainting after BeginInit and repaints.
        /// </summary>
        public void EndInit()
        {
            if (initCount > 0) initCount--;
            if (initCount == 0) Invalidate();
        }

        /// <summary>
        /// The child that holds the pointer since the last down, or null.
        /// </summary>
        protected FluidControl CapturedControl
        {
            get { return captured; }
        }

        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
            Controls.ApplyAnchors(oldSize, newSize);
        }

        public override void OnPaint(FluidPaintEventArgs e)
        {
            base.OnPaint(e);
            Controls.Paint(e);
        }

        public override void OnDown(PointEventArgs p)
        {
            base.OnDown(p);
            captured = Controls.GetControlAt(p.X, p.Y);
            if (captured != null)
                captured.OnDown(captured.ToClient(p));
        }

        public override void OnMove(PointEventArgs p)
        {
            base.OnMove(p);
            if (captured != null)
                captured.OnMove(captured.ToClient(p));
        }

        public override void OnUp(PointEventArgs p)
        {
            base.OnUp(p);
            if (captured != null)
                captured.OnUp(captured.ToClient(p));
        }

        /// <summary>
        /// Forwards the tap to the child that got the down if it ends inside it; when no child
        /// handles it, the container raises its own Click.
        /// </summary>
        public override bool OnClick(PointEventArgs p)
        {
            FluidControl c = captured;
            captured = null;
            if (c == null)
                c = Controls.GetControlAt(p.X, p.Y);
            if (c != null && c.Visible && c.Enabled && c.Bounds.Contains(p.X, p.Y))
            {
                if (c.OnClick(c.ToClient(p)))
                    return true;
            }
            else if (c != null)
            {
                c.OnRelease(c.ToClient(p));
            }
            return base.OnClick(p);
        }

        public override void OnRelease(PointEventArgs p)
        {
            base.OnRelease(p);
            FluidControl c = captured;
            captured = null;
            if (c != null)
                c.OnRelease(c.ToClient(p));
        }

        public override void OnGesture(GestureEventArgs e)
        {
            base.OnGesture(e);
            if (captured != null)
                captured.OnGesture(e);
        }

        public override void Dispose()
        {
            base.Dispose();
            if (controls != null)
            {
                foreach (FluidControl c in new System.Collections.Generic.List<FluidControl>(controls))
                    c.Dispose();
            }
        }
    }
}
