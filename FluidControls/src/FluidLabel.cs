using System;
using System.Drawing;

namespace Fluid.Controls
{
    /// <summary>
    /// Text label. Alignment and LineAlignment are kept apart from Format and applied when
    /// painting, so Format may be replaced at any time; the default Format does not wrap.
    /// </summary>
    public class FluidLabel : FluidControl
    {
        private string text;
        private StringAlignment alignment = StringAlignment.Near;
        private StringAlignment lineAlignment = StringAlignment.Center;
        private StringFormat format;

        public FluidLabel(string text, int x, int y, int width, int height)
            : base()
        {
            this.text = text;
            Bounds = new Rectangle(x, y, width, height);
        }

        public virtual string Text
        {
            get { return text; }
            set { text = value; Invalidate(); }
        }

        public StringAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; Invalidate(); }
        }

        public StringAlignment LineAlignment
        {
            get { return lineAlignment; }
            set { lineAlignment = value; Invalidate(); }
        }

        public StringFormat Format
        {
            get
            {
                if (format == null)
                    format = new StringFormat(StringFormatFlags.NoWrap);
                return format;
            }
            set { format = value; Invalidate(); }
        }

        public override void OnPaint(FluidPaintEventArgs e)
        {
            base.OnPaint(e);
            PaintText(e, e.ControlBounds, Enabled ? EffectiveForeColor : Color.Gray);
        }

        /// <summary>
        /// Draws Text into r with the label's font, alignments and Format.
        /// </summary>
        protected void PaintText(FluidPaintEventArgs e, Rectangle r, Color color)
        {
            if (string.IsNullOrEmpty(text) || r.Width <= 0 || r.Height <= 0) return;
            StringFormat f = Format;
            f.Alignment = alignment;
            f.LineAlignment = lineAlignment;
            using (SolidBrush b = new SolidBrush(color))
                e.Graphics.DrawString(text, EffectiveFont, b, r, f);
        }
    }
}
