using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>
    /// Marker of a top-level container that consumes the commands of its buttons.
    /// </summary>
    public interface ICommandContainer
    {
    }

    /// <summary>
    /// Container that can be shown on the current FluidHost: as an overlay (Show), filling the
    /// host (ShowMaximized) or above a ModalBackground that blocks everything below (ShowModal).
    /// A panel that already has a parent is only made visible in place. Transitions show their
    /// end state: FromBottom and Slide put a top-level panel on the host's bottom edge, the others
    /// keep its Bounds.
    /// </summary>
    public class FluidPanel : ControlContainer
    {
        private bool gradientFill;
        private int gradientFillOffset;
        private bool enableDoubleBuffer;
        private int alpha = 255;
        private bool maximized;
        private ModalBackground modalBackground;
        private FluidControl previousFocus;
        private ShowTransition lastTransition = ShowTransition.None;

        public FluidPanel()
        {
        }

        /// <summary>
        /// Raised when a FluidButton with a Command inside this panel is clicked.
        /// </summary>
        public event EventHandler<CommandEventArgs> Command;

        /// <summary>
        /// Paints the background as a vertical gradient: a lighter band of GradientFillOffset
        /// pixels at the top fading into BackColor.
        /// </summary>
        public bool GradientFill
        {
            get { return gradientFill; }
            set { gradientFill = value; Invalidate(); }
        }

        public int GradientFillOffset
        {
            get { return gradientFillOffset; }
            set { gradientFillOffset = value; Invalidate(); }
        }

        /// <summary>
        /// Kept for callers; the host always paints through an off-screen buffer.
        /// </summary>
        public bool EnableDoubleBuffer
        {
            get { return enableDoubleBuffer; }
            set { enableDoubleBuffer = value; }
        }

        /// <summary>
        /// Opacity of the background, 0..255 (255 = opaque).
        /// </summary>
        public int Alpha
        {
            get { return alpha; }
            set { alpha = Math.Max(0, Math.Min(255, value)); Invalidate(); }
        }

        /// <summary>
        /// True while the panel was shown with ShowMaximized: it follows the host's size.
        /// </summary>
        public bool IsMaximized
        {
            get { return maximized; }
        }

        /// <summary>
        /// True while the panel is shown above a ModalBackground.
        /// </summary>
        public bool IsModal
        {
            get { return modalBackground != null; }
        }

        public virtual void Show(ShowTransition transition)
        {
            lastTransition = transition;
            if (Parent != null)
            {
                Visible = true;
                return;
            }
            FluidHost h = Host ?? FluidHost.Current;
            if (h != null)
            {
                if (!h.FluidControls.Contains(this))
                {
                    previousFocus = h.FocusedControl;
                    h.FluidControls.Add(this);
                }
                else
                {
                    h.FluidControls.BringToFront(this);
                }
                if (!maximized && (transition == ShowTransition.FromBottom || transition == ShowTransition.Slide))
                    Top = h.ClientSize.Height - Height;
            }
            Visible = true;
            Invalidate();
        }

        /// <summary>
        /// Shows the panel filling the host's client area; it follows the host's size.
        /// </summary>
        public void ShowMaximized(ShowTransition transition)
        {
            FluidHost h = Host ?? FluidHost.Current;
            maximized = true;
            if (h != null && Parent == null)
                Bounds = new Rectangle(Point.Empty, h.ClientSize);
            Show(transition);
        }

        /// <summary>
        /// Shows the panel above a ModalBackground covering the host, which takes every tap outside
        /// the panel until Close; the panel gets the focus.
        /// </summary>
        public void ShowModal(ShowTransition transition)
        {
            FluidHost h = Host ?? FluidHost.Current;
            if (h != null && Parent == null && modalBackground == null)
            {
                FluidControl focus = h.FocusedControl;
                if (h.FluidControls.Contains(this))
                    h.FluidControls.Remove(this);
                modalBackground = new ModalBackground();
                modalBackground.Bounds = new Rectangle(Point.Empty, h.ClientSize);
                h.FluidControls.Add(modalBackground);
                Show(transition);
                previousFocus = focus;
            }
            else
            {
                Show(transition);
            }
            Focus();
        }

        /// <summary>
        /// Closes with the transition the panel was shown with.
        /// </summary>
        public void Close()
        {
            Close(lastTransition);
        }

        /// <summary>
        /// Hides the panel: a top-level panel leaves the host with its modal background, and the
        /// focus goes back to where it was before the panel was shown.
        /// </summary>
        public virtual void Close(ShowTransition transition)
        {
            FluidHost h = Host;
            if (modalBackground != null)
            {
                modalBackground.Dispose();
                modalBackground = null;
            }
            if (Parent != null)
            {
                Visible = false;
                return;
            }
            maximized = false;
            if (h != null)
            {
                bool hadFocus = h.FocusedControl == null || h.FocusedControl.IsInside(this);
                h.FluidControls.Remove(this);
                if (hadFocus && previousFocus != null && previousFocus.Host == h)
                    h.FocusedControl = previousFocus;
                previousFocus = null;
            }
        }

        public override void Dispose()
        {
            if (modalBackground != null)
            {
                modalBackground.Dispose();
                modalBackground = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// Raises Command for a button of this panel.
        /// </summary>
        protected internal virtual void OnCommand(string command)
        {
            if (Command != null)
                Command(this, new CommandEventArgs(command));
        }

        protected override void OnPaintBackground(FluidPaintEventArgs e)
        {
            Color c = BackColor;
            if (c.IsEmpty || c == Color.Transparent) return;
            Rectangle r = e.ControlBounds;
            using (SolidBrush b = new SolidBrush(Color.FromArgb(alpha * c.A / 255, c)))
                e.Graphics.FillRectangle(b, r);
            if (gradientFill && r.Height > 0)
            {
                int h = gradientFillOffset > 0 ? Math.Min(gradientFillOffset, r.Height) : r.Height;
                Rectangle band = new Rectangle(r.X, r.Y, r.Width, h);
                Color light = Fluid.Drawing.GdiPlus.ColorConverter.AlphaBlendColor(Color.White, c, 96);
                using (LinearGradientBrush lb = new LinearGradientBrush(new Rectangle(band.X, band.Y - 1, band.Width, band.Height + 2),
                    Color.FromArgb(alpha, light), Color.FromArgb(alpha * c.A / 255, c), LinearGradientMode.Vertical))
                    e.Graphics.FillRectangle(lb, band);
            }
        }
    }
}
