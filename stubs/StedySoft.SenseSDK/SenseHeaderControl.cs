// Stand-in for StedySoft.SenseSDK.SenseHeaderControl of the outside StedySoft.SenseSDK library:
// a title bar that draws its text.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace StedySoft.SenseSDK
{
    public class SenseHeaderControl : Control
    {
        public SenseHeaderControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.FromArgb(48, 48, 48);
            ForeColor = Color.White;
            Font = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Pen line = new Pen(Color.FromArgb(90, 90, 90)))
                e.Graphics.DrawLine(line, 0, Height - 1, Width, Height - 1);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(6, 0, Width - 12, Height), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }
    }
}
