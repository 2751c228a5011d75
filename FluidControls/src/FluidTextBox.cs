using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>
    /// Single-line text box. While it has the focus and AllowEdit is set, typed characters are
    /// appended, Backspace removes the last one, and after SelectAll the next key replaces the
    /// whole text. Keys it does not use go on to its parents.
    /// </summary>
    public class FluidTextBox : FluidLabel
    {
        private bool showBorder = true;
        private bool allowEdit = true;
        private bool selected;

        public FluidTextBox(string text, int x, int y, int width, int height)
            : base(text, x, y, width, height)
        {
        }

        /// <summary>Raised after each edit made with the keys.</summary>
        public event EventHandler TextChanged;

        /// <summary>Raised when the box gains or loses the focus.</summary>
        public event EventHandler FocusChanged;

        /// <summary>
        /// Raised before the box is focused or edited, so the owner can bind it to the right data.
        /// </summary>
        public event EventHandler Bind;

        public bool ShowBorder
        {
            get { return showBorder; }
            set { showBorder = value; Invalidate(); }
        }

        public bool AllowEdit
        {
            get { return allowEdit; }
            set { allowEdit = value; Invalidate(); }
        }

        /// <summary>
        /// Selects the whole text: the next typed key replaces it.
        /// </summary>
        public void SelectAll()
        {
            selected = !string.IsNullOrEmpty(Text);
            Invalidate();
        }

        protected virtual void OnTextChanged()
        {
            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);
        }

        private void OnBind()
        {
            if (Bind != null)
                Bind(this, EventArgs.Empty);
        }

        protected internal override void OnGotFocus()
        {
            base.OnGotFocus();
            if (FocusChanged != null)
                FocusChanged(this, EventArgs.Empty);
        }

        protected internal override void OnLostFocus()
        {
            selected = false;
            base.OnLostFocus();
            if (FocusChanged != null)
                FocusChanged(this, EventArgs.Empty);
        }

        public override bool OnClick(PointEventArgs p)
        {
            base.OnClick(p);
            if (!Enabled) return false;
            OnBind();
            Focus();
            return true;
        }

        public override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || !Enabled) return;
            OnBind();
            if (!allowEdit) return;
            string text = Text ?? "";
            char c = e.KeyChar;
            if (c == '\b')
            {
                if (selected) text = "";
                else if (text.Length > 0) text = text.Substring(0, text.Length - 1);
                else return;
            }
            else if (!char.IsControl(c))
            {
                text = selected ? c.ToString() : text + c;
            }
            else
            {
                return;
            }
            selected = false;
            e.Handled = true;
            Text = text;
            OnTextChanged();
        }

        public override void OnPaint(FluidPaintEventArgs e)
        {
            OnPaintBackground(e);
            Rectangle r = e.ControlBounds;
            System.Drawing.Graphics g = e.Graphics;
            bool editing = Focused && allowEdit;
            if (showBorder)
            {
                using (Pen pen = new Pen(editing ? SystemColors.Highlight : Color.Gray))
                    g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
            }
            Rectangle tr = Rectangle.Inflate(r, -2, -1);
            string text = Text ?? "";
            Color fore = Enabled ? EffectiveForeColor : Color.Gray;
            SizeF size = g.MeasureString(text, EffectiveFont);
            if (editing && selected)
            {
                using (SolidBrush b = new SolidBrush(SystemColors.Highlight))
                    g.FillRectangle(b, tr.X, tr.Y + (tr.Height - size.Height) / 2, Math.Min(size.Width, tr.Width), size.Height);
                fore = SystemColors.HighlightText;
            }
            PaintText(e, tr, fore);
            if (editing && !selected)
            {
                // Caret after the text (the text is drawn left-aligned or it is empty).
                float x = tr.X + (text.Length > 0 ? Math.Min(size.Width, tr.Width - 1) : 0);
                using (Pen pen = new Pen(fore))
                    g.DrawLine(pen, x, tr.Y + 2, x, tr.Bottom - 2);
            }
        }
    }
}
