// Stand-in for the common part of the list items of the outside StedySoft.SenseSDK library: name,
// tag, enabled state, separator, and the drawing helpers the items share.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace StedySoft.SenseSDK
{
    public abstract class SensePanelBase : SenseListControl.ISenseListItem
    {
        private readonly string name;
        private bool enabled = true;
        private bool showSeparator;
        internal SenseListControl list;
        internal int top;
        /// <summary>Height asked by the caller; 0 takes the item's own.</summary>
        protected int height;
        /// <summary>Set while the item writes to its edit control, so the control's events are not the user's.</summary>
        protected bool syncing;

        protected SensePanelBase(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public object Tag { get; set; }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Changed(); }
        }

        public bool ShowSeparator
        {
            get { return showSeparator; }
            set { showSeparator = value; Changed(); }
        }

        public Rectangle ClientRectangle
        {
            get { return list == null ? Rectangle.Empty : new Rectangle(0, top - list.scroll, list.ClientSize.Width, ItemHeight); }
        }

        internal int ItemHeight
        {
            get { return height > 0 ? height : DefaultHeight; }
        }

        protected virtual int DefaultHeight
        {
            get { return 36; }
        }

        /// <summary>The edit control the item shows on the list, if any; made on Attach.</summary>
        protected virtual Control CreateEditor()
        {
            return null;
        }

        protected Control editor;

        internal void Attach(SenseListControl owner)
        {
            list = owner;
            editor = CreateEditor();
            if (editor != null)
            {
                editor.GotFocus += delegate { if (list != null) list.FocusedItem = this; };
                Sync();
                list.Controls.Add(editor);
            }
        }

        internal void Detach()
        {
            if (editor != null)
            {
                list.Controls.Remove(editor);
                editor.Dispose();
                editor = null;
            }
            list = null;
        }

        /// <summary>Writes the item's values into its edit control.</summary>
        protected virtual void Apply()
        {
        }

        internal virtual void Paint(Graphics g, Rectangle r)
        {
        }

        internal virtual void Tap(Point p, Rectangle r)
        {
        }

        /// <summary>Places the edit control inside the item's rectangle.</summary>
        internal virtual void Place(Rectangle r)
        {
        }

        /// <summary>A value changed: the edit control and the list show it.</summary>
        protected void Changed()
        {
            if (editor != null)
                Sync();
            if (list != null)
                list.Relayout();
        }

        private void Sync()
        {
            syncing = true;
            try
            {
                editor.Enabled = enabled;
                Apply();
            }
            finally
            {
                syncing = false;
            }
        }

        #region drawing helpers
        /// <summary>Width kept at the right end of a row for its check box or radio button.</summary>
        protected const int ButtonArea = 40;

        protected static Rectangle ButtonBounds(Rectangle r)
        {
            return new Rectangle(r.Right - 28, r.Y + r.Height / 2 - 8, 16, 16);
        }

        protected Color TextColor
        {
            get { return enabled ? list.ForeColor : SystemColors.GrayText; }
        }

        protected void DrawText(Graphics g, string text, Rectangle r, Font font, Color color)
        {
            TextRenderer.DrawText(g, text, font, r, color, TextFormatFlags.VerticalCenter |
                TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
        }

        /// <summary>Thumbnail at the left, then the primary text with the secondary text under it.</summary>
        protected void DrawTexts(Graphics g, Rectangle r, Image thumbnail, string primary, string secondary)
        {
            int x = r.X + 6;
            if (thumbnail != null)
            {
                int size = Math.Min(thumbnail.Height, r.Height - 4);
                g.DrawImage(thumbnail, x, r.Y + (r.Height - size) / 2, size * thumbnail.Width / thumbnail.Height, size);
                x += size * thumbnail.Width / thumbnail.Height + 6;
            }
            Rectangle text = new Rectangle(x, r.Y, r.Right - x - 4, r.Height);
            if (String.IsNullOrEmpty(secondary))
            {
                DrawText(g, primary, text, list.Font, TextColor);
                return;
            }
            text.Height = r.Height / 2 + 2;
            DrawText(g, primary, text, list.Font, TextColor);
            text.Y += r.Height / 2 - 2;
            DrawText(g, secondary, text, list.Font, SystemColors.GrayText);
        }

        /// <summary>The caption at the left and the edit control in the rest (Right), or the caption above (Top).</summary>
        protected Rectangle EditorBounds(Rectangle r, string label, int labelWidth, bool labelOnTop)
        {
            int lineHeight = list.Font.Height + 6;
            if (String.IsNullOrEmpty(label))
                return new Rectangle(r.X + 6, r.Y + 4, r.Width - 12, r.Height - 8);
            if (labelOnTop)
                return new Rectangle(r.X + 6, r.Y + lineHeight, r.Width - 12, r.Height - lineHeight - 4);
            return new Rectangle(r.X + 10 + labelWidth, r.Y + 4, r.Width - 16 - labelWidth, r.Height - 8);
        }

        protected void DrawLabel(Graphics g, Rectangle r, string label, int labelWidth, bool labelOnTop)
        {
            if (String.IsNullOrEmpty(label))
                return;
            int lineHeight = list.Font.Height + 6;
            DrawText(g, label, labelOnTop ? new Rectangle(r.X + 6, r.Y, r.Width - 12, lineHeight) :
                new Rectangle(r.X + 6, r.Y, labelWidth, r.Height), list.Font, TextColor);
        }
        #endregion
    }
}
