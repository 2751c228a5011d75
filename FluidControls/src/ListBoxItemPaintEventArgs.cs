using System;
using System.Drawing;

namespace Fluid.Controls
{
    /// <summary>
    /// Paint context of one row of a FluidListBox, handed to OnPaintItem. The colours start with
    /// the list's defaults for the row and may be changed before calling the Paint methods; set
    /// Handled to keep the list from painting the row its default way afterwards.
    /// </summary>
    public class ListBoxItemPaintEventArgs : EventArgs
    {
        private readonly System.Drawing.Graphics graphics;
        private readonly Rectangle bounds;
        private readonly int itemIndex;
        private readonly object item;
        private readonly bool isSelected;
        private readonly FluidTemplate template;
        private readonly Font font;

        internal ListBoxItemPaintEventArgs(System.Drawing.Graphics graphics, Rectangle bounds, int itemIndex,
            object item, bool isSelected, FluidTemplate template, Font font, Color backColor, Color foreColor, Color borderColor)
        {
            this.graphics = graphics;
            this.bounds = bounds;
            this.itemIndex = itemIndex;
            this.item = item;
            this.isSelected = isSelected;
            this.template = template;
            this.font = font;
            BackColor = backColor;
            ForeColor = foreColor;
            BorderColor = borderColor;
        }

        internal System.Drawing.Graphics Graphics
        {
            get { return graphics; }
        }

        /// <summary>
        /// Where the row lands on Graphics.
        /// </summary>
        internal Rectangle Bounds
        {
            get { return bounds; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
        }

        public int ItemIndex
        {
            get { return itemIndex; }
        }

        public object Item
        {
            get { return item; }
        }

        /// <summary>
        /// The list's template, already bound to this row (null for a GroupHeader row or when the
        /// list has none).
        /// </summary>
        public FluidTemplate Template
        {
            get { return template; }
        }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public Color BorderColor { get; set; }

        public bool Handled { get; set; }

        /// <summary>
        /// Paints the row the default way: a GroupHeader as a header bar with its title, any other
        /// item as background, template and separator.
        /// </summary>
        public void PaintDefault()
        {
            GroupHeader header = item as GroupHeader;
            if (header != null)
            {
                PaintHeaderBackground();
                if (!string.IsNullOrEmpty(header.Title))
                {
                    using (Font bold = new Font(font, FontStyle.Bold))
                    using (SolidBrush b = new SolidBrush(ForeColor.IsEmpty ? Color.Black : ForeColor))
                    using (StringFormat f = new StringFormat(StringFormatFlags.NoWrap))
                    {
                        f.LineAlignment = StringAlignment.Center;
                        f.Trimming = StringTrimming.EllipsisCharacter;
                        Rectangle r = new Rectangle(bounds.X + 4, bounds.Y, bounds.Width - 8, bounds.Height);
                        graphics.DrawString(header.Title, bold, b, r, f);
                    }
                }
                PaintDefaultBorder();
                return;
            }
            PaintHeaderBackground();
            Color back = BackColor;
            BackColor = Color.Transparent;
            PaintTemplate();
            BackColor = back;
            PaintDefaultBorder();
        }

        /// <summary>
        /// Fills the row with BackColor (nothing for Empty or Transparent).
        /// </summary>
        public void PaintHeaderBackground()
        {
            if (BackColor.IsEmpty || BackColor == Color.Transparent) return;
            using (SolidBrush b = new SolidBrush(BackColor))
                graphics.FillRectangle(b, bounds);
        }

        /// <summary>
        /// Draws the separator line at the bottom of the row in BorderColor.
        /// </summary>
        public void PaintDefaultBorder()
        {
            if (BorderColor.IsEmpty || BorderColor == Color.Transparent) return;
            using (Pen p = new Pen(BorderColor))
                graphics.DrawLine(p, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
        }

        /// <summary>
        /// Paints the bound template into the row: BackColor becomes its background and ForeColor
        /// the colour of the children that have none of their own.
        /// </summary>
        public void PaintTemplate()
        {
            if (template == null) return;
            template.BackColor = BackColor;
            template.ForeColor = ForeColor;
            Rectangle r = new Rectangle(bounds.X, bounds.Y, bounds.Width, template.Height > 0 ? template.Height : bounds.Height);
            System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
            graphics.IntersectClip(bounds);
            template.OnPaint(new FluidPaintEventArgs(graphics, r));
            graphics.Restore(state);
        }
    }
}
