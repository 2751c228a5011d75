/*
 * Push button on top of the label base. Pointer events switch a pressed flag through SetDown,
 * which repaints, and painting picks the face, image and text colour from that flag, the enabled
 * state and the shape. The pressed look is tied to the list row recorded at the down, so a
 * template that is rebound to other rows does not show them as pressed. A tap on an enabled button
 * runs the base click handling and then passes Command to the first FluidPanel found up the parent
 * chain. Encoded images are decoded once, when ImageData or ImageDataDisabled is set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>
    /// Push button: a face of the chosen shape with an image and/or text. It looks pressed while
    /// the pointer is down on it; a tap raises Click and, when Command is set, the Command event
    /// of the nearest FluidPanel around it.
    /// </summary>
    public class FluidButton : FluidLabel
    {
        private Image image;
        private Image dataImage;
        private Image dataImageDisabled;
        private byte[] imageData;
        private byte[] imageDataDisabled;
        private ButtonShape shape = ButtonShape.Rounded;
        private string command;
        private Color pressedBackColor = Color.Empty;
        private Color pressedForeColor = Color.Empty;
        private Size buttonSize = Size.Empty;
        private bool isDown;
        /// <summary>
        /// -1 means no row; a button outside any FluidTemplate also gets -1 from RowIndex, so the
        /// two match and the pressed look still shows.
        /// </summary>
        private int downRow = -1;

        public FluidButton()
            : base(null, 0, 0, 0, 0)
        {
        }

        /// <summary>
        /// The button starts at the image's size, or 0 by 0 when image is null; setting Image later
        /// does not resize it.
        /// </summary>
        public FluidButton(Image image)
            : base(null, 0, 0, image != null ? image.Width : 0, image != null ? image.Height : 0)
        {
            this.image = image;
        }

        public FluidButton(string text, int x, int y, int width, int height)
            : base(text, x, y, width, height)
        {
        }

        /// <summary>
        /// Runs inside the base constructor, before any constructor body here, so these are
        /// defaults that later property sets override.
        /// </summary>
        protected override void InitControl()
        {
            base.InitControl();
            Alignment = StringAlignment.Center;
            LineAlignment = StringAlignment.Center;
            BackColor = Color.FromArgb(64, 64, 64);
            ForeColor = Color.White;
        }

        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        /// <summary>
        /// Encoded image (PNG, GIF …) drawn like Image; the array is only read.
        /// </summary>
        public byte[] ImageData
        {
            get { return imageData; }
            // Decoding happens once here, not on each paint; null or empty data clears the decoded
            // image, so Image is drawn again.
            set { imageData = value; dataImage = Decode(value); Invalidate(); }
        }

        /// <summary>
        /// Encoded image drawn while the button is disabled.
        /// </summary>
        public byte[] ImageDataDisabled
        {
            get { return imageDataDisabled; }
            set { imageDataDisabled = value; dataImageDisabled = Decode(value); Invalidate(); }
        }

        public ButtonShape Shape
        {
            get { return shape; }
            set { shape = value; Invalidate(); }
        }

        public string Command
        {
            get { return command; }
            set { command = value; }
        }

        public Color PressedBackColor
        {
            get { return pressedBackColor; }
            set { pressedBackColor = value; Invalidate(); }
        }

        public Color PressedForeColor
        {
            get { return pressedForeColor; }
            set { pressedForeColor = value; Invalidate(); }
        }

        /// <summary>
        /// Size of the image area; Size.Empty = the image's own size.
        /// </summary>
        public Size ButtonSize
        {
            get { return buttonSize; }
            set { buttonSize = value; Invalidate(); }
        }

        /// <summary>
        /// True while the pointer holds the button down.
        /// </summary>
        public bool IsDown
        {
            get { return isDown; }
        }

        private static Image Decode(byte[] data)
        {
            if (data == null || data.Length == 0) return null;
            // Image.FromStream needs its stream for the image's lifetime, so the image is copied
            // into a new Bitmap before the stream and the temporary image are disposed.
            using (MemoryStream ms = new MemoryStream(data))
            using (Image tmp = Image.FromStream(ms))
                return new Bitmap(tmp);
        }

        private void SetDown(bool value)
        {
            // Repeated up and release calls stop here, so OnDownChanged fires once per change and
            // no extra repaint is requested.
            if (isDown == value) return;
            isDown = value;
            OnDownChanged(value);
            Invalidate();
        }

        /// <summary>
        /// Called when the pressed state changes (true on press, false on release).
        /// </summary>
        protected virtual void OnDownChanged(bool value)
        {
        }

        /// <summary>
        /// In a list row: the row its template is bound to now; only the row pressed looks pressed.
        /// </summary>
        private int RowIndex
        {
            get
            {
                // Returns the ItemIndex of the nearest FluidTemplate above; for example, a button
                // in a template showing row 3 gives 3.
                for (FluidControl c = Parent; c != null; c = c.Parent)
                    if (c is FluidTemplate) return ((FluidTemplate)c).ItemIndex;
                return -1;
            }
        }

        public override void OnDown(PointEventArgs p)
        {
            base.OnDown(p);
            // The row is recorded even when disabled, and before SetDown repaints, so painting
            // compares against the row of this press.
            downRow = RowIndex;
            if (Enabled) SetDown(true);
        }

        public override void OnUp(PointEventArgs p)
        {
            base.OnUp(p);
            // Up and release both clear the pressed look, so it ends whichever way the pointer
            // sequence finishes.
            SetDown(false);
        }

        public override void OnRelease(PointEventArgs p)
        {
            base.OnRelease(p);
            SetDown(false);
        }

        public override bool OnClick(PointEventArgs p)
        {
            // Unhandled when disabled, so a containing ControlContainer falls back to raising its
            // own Click.
            if (!Enabled) return false;
            // The base result is ignored: an enabled button reports the tap as handled even
            // without Click subscribers, so the tap does not reach the parent.
            base.OnClick(p);
            if (command != null)
            {
                // Only the nearest FluidPanel receives the command; outer panels are not told.
                for (FluidControl c = Parent; c != null; c = c.Parent)
                {
                    FluidPanel panel = c as FluidPanel;
                    if (panel != null)
                    {
                        panel.OnCommand(command);
                        break;
                    }
                }
            }
            return true;
        }

        private Image CurrentImage
        {
            get
            {
                // The disabled image is used only while disabled and set; otherwise the decoded
                // ImageData takes precedence over Image.
                if (!Enabled && dataImageDisabled != null) return dataImageDisabled;
                return dataImage ?? image;
            }
        }

        public override void OnPaint(FluidPaintEventArgs e)
        {
            OnPaintBackground(e);
            Rectangle r = e.ControlBounds;
            Image img = CurrentImage;
            Rectangle textRect = r;
            if (img != null)
            {
                Size s = buttonSize.IsEmpty ? img.Size : buttonSize;
                // Shrinks the image area to fit while keeping its aspect ratio: a 64x32 image in a
                // 40x40 button becomes 40x20. Max(1, …) avoids dividing by zero.
                if (s.Width > r.Width) s = new Size(r.Width, s.Height * r.Width / Math.Max(1, s.Width));
                if (s.Height > r.Height) s = new Size(s.Width * r.Height / Math.Max(1, s.Height), r.Height);
                Rectangle ir;
                // With text, or with the TextIconLeft shape, the image sits 2 pixels from the left
                // and is centred vertically, and the text takes the space 2 pixels to its right;
                // otherwise the image is centred.
                if (shape == ButtonShape.TextIconLeft || !string.IsNullOrEmpty(Text))
                {
                    ir = new Rectangle(r.X + 2, r.Y + (r.Height - s.Height) / 2, s.Width, s.Height);
                    textRect = Rectangle.FromLTRB(ir.Right + 2, r.Top, r.Right, r.Bottom);
                }
                else
                {
                    ir = new Rectangle(r.X + (r.Width - s.Width) / 2, r.Y + (r.Height - s.Height) / 2, s.Width, s.Height);
                }
                // a disabled button shows its image as set; ImageDataDisabled gives a grey one
                e.Graphics.DrawImage(img, ir);
            }
            Color fore = EffectiveForeColor;
            // The pressed colour applies only while down on the recorded row; the disabled grey is
            // applied afterwards and overrides it.
            if (isDown && downRow == RowIndex && !pressedForeColor.IsEmpty) fore = pressedForeColor;
            if (!Enabled) fore = Color.Gray;
            PaintText(e, textRect, fore);
        }

        protected override void OnPaintBackground(FluidPaintEventArgs e)
        {
            Color back = BackColor;
            bool down = isDown && downRow == RowIndex;
            // Without PressedBackColor, the pressed face is the back colour blended towards white
            // at alpha 80. For example, 64 becomes (255*80+64*175)/255 = 123 per channel. An empty
            // back colour is blended from grey.
            if (down)
                back = !pressedBackColor.IsEmpty ? pressedBackColor
                    : Fluid.Drawing.GdiPlus.ColorConverter.AlphaBlendColor(Color.White, back.IsEmpty ? Color.Gray : back, 80);
            if (back.IsEmpty || back == Color.Transparent) return;
            // Flat buttons draw no face at rest but still show the pressed face while down.
            if (shape == ButtonShape.Flat && !down) return;
            System.Drawing.Graphics g = e.Graphics;
            Rectangle r = e.ControlBounds;
            // The smoothing mode is restored afterwards so the anti-aliasing is not left on the
            // shared Graphics.
            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Brush b = MakeBrush(back, r))
            {
                switch (shape)
                {
                    case ButtonShape.Round:
                    case ButtonShape.Ellipse:
                        g.FillEllipse(b, r.X, r.Y, r.Width - 1, r.Height - 1);
                        break;
                    case ButtonShape.Circle:
                        // Circle uses the smaller side as its diameter and centres it, whereas
                        // Round and Ellipse stretch to the full bounds.
                        int d = Math.Min(r.Width, r.Height) - 1;
                        g.FillEllipse(b, r.X + (r.Width - d) / 2, r.Y + (r.Height - d) / 2, d, d);
                        break;
                    case ButtonShape.RoundRect:
                        FillRounded(g, b, r, 4);
                        break;
                    case ButtonShape.RoundedRectangle:
                        FillRounded(g, b, r, 8);
                        break;
                    case ButtonShape.Rounded:
                        // The radius follows the size: a 100x30 button gets radius 10, with a
                        // minimum of 2.
                        FillRounded(g, b, r, Math.Max(2, Math.Min(r.Height, r.Width) / 3));
                        break;
                    default:
                        g.FillRectangle(b, r);
                        break;
                }
            }
            g.SmoothingMode = mode;
        }

        /// <summary>
        /// Custom gets a vertical gradient from the back colour blended towards white at alpha 64
        /// at the top, down to the back colour; the gradient rectangle reaches one pixel past each
        /// edge.
        /// </summary>
        private Brush MakeBrush(Color back, Rectangle r)
        {
            // The toolbar style (Custom) gets a glossy top.
            if (shape == ButtonShape.Custom && r.Height > 1)
                return new LinearGradientBrush(new Rectangle(r.X, r.Y - 1, r.Width, r.Height + 2),
                    Fluid.Drawing.GdiPlus.ColorConverter.AlphaBlendColor(Color.White, back, 64), back, LinearGradientMode.Vertical);
            return new SolidBrush(back);
        }

        private static void FillRounded(System.Drawing.Graphics g, Brush b, Rectangle r, int radius)
        {
            // The corner diameter is twice the radius, capped at the smaller side minus 1; for
            // example, radius 8 in a 100x12 button gives 11. Below 2 a plain rectangle is filled
            // instead.
            int d = Math.Min(radius * 2, Math.Min(r.Width, r.Height) - 1);
            if (d < 2)
            {
                g.FillRectangle(b, r);
                return;
            }
            using (GraphicsPath path = new GraphicsPath())
            {
                // Arcs run clockwise from the top-left corner and CloseFigure joins them with
                // straight edges; the -1 keeps the right and bottom arcs inside the bounds.
                path.AddArc(r.X, r.Y, d, d, 180, 90);
                path.AddArc(r.Right - d - 1, r.Y, d, d, 270, 90);
                path.AddArc(r.Right - d - 1, r.Bottom - d - 1, d, d, 0, 90);
                path.AddArc(r.X, r.Bottom - d - 1, d, d, 90, 90);
                path.CloseFigure();
                g.FillPath(b, path);
            }
        }
    }
}
