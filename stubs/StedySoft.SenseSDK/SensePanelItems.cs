// Stand-in for the list items of the outside StedySoft.SenseSDK library (on a shared text base: SensePanelItem, ...MoreItem,
// ...DividerItem, ...CheckboxItem, ...RadioItem (on a shared toggle base), ...ButtonItem, ...OnOffItem, ...TimeItem). Each keeps
// its value and raises its change event only when the user changes it, not when the caller sets it.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace StedySoft.SenseSDK
{
    /// <summary>What the rows with a primary and a secondary text share.</summary>
    public abstract class SensePanelTextItem : SensePanelBase
    {
        private string primaryText = "";
        private string secondaryText = "";

        protected SensePanelTextItem(string name) : base(name)
        {
        }

        public string PrimaryText
        {
            get { return primaryText; }
            set { primaryText = value; Changed(); }
        }

        public string SecondaryText
        {
            get { return secondaryText; }
            set { secondaryText = value; Changed(); }
        }
    }

    /// <summary>A plain row: thumbnail, primary and secondary text; a tap raises OnClick.</summary>
    public class SensePanelItem : SensePanelTextItem
    {
        private Image thumbnail;

        public delegate void ClickEventHandler(object sender);
        public event ClickEventHandler OnClick;

        public SensePanelItem(string name) : base(name)
        {
        }

        public Image Thumbnail
        {
            get { return thumbnail; }
            set { thumbnail = value; Changed(); }
        }

        internal override void Paint(Graphics g, Rectangle r)
        {
            DrawTexts(g, r, thumbnail, PrimaryText, SecondaryText);
        }

        internal override void Tap(Point p, Rectangle r)
        {
            if (OnClick != null)
                OnClick(this);
        }
    }

    /// <summary>A row with a "&gt;" at its right end.</summary>
    public class SensePanelMoreItem : SensePanelTextItem
    {
        public SensePanelMoreItem(string name) : base(name)
        {
        }

        internal override void Paint(Graphics g, Rectangle r)
        {
            DrawTexts(g, new Rectangle(r.X, r.Y, r.Width - 24, r.Height), null, PrimaryText, SecondaryText);
            DrawText(g, ">", new Rectangle(r.Right - 24, r.Y, 18, r.Height), list.Font, TextColor);
        }
    }

    /// <summary>A section title across the list.</summary>
    public class SensePanelDividerItem : SensePanelBase
    {
        private string text;

        public SensePanelDividerItem(string name, string text) : base(name)
        {
            this.text = text;
        }

        public string Text
        {
            get { return text; }
            set { text = value; Changed(); }
        }

        protected override int DefaultHeight
        {
            get { return 24; }
        }

        internal override void Paint(Graphics g, Rectangle r)
        {
            g.FillRectangle(SystemBrushes.Control, r);
            using (Font bold = new Font(list.Font, FontStyle.Bold))
                DrawText(g, text, new Rectangle(r.X + 6, r.Y, r.Width - 12, r.Height), bold, TextColor);
        }
    }

    /// <summary>What the check box and radio rows share: texts, a status shown by a button at the
    /// row's right end, and OnStatusChanged when a tap changes it.</summary>
    public abstract class SensePanelToggleItem : SensePanelTextItem
    {
        private ItemStatus status = ItemStatus.Off;

        public delegate void StatusEventHandler(object sender, ItemStatus status);
        public event StatusEventHandler OnStatusChanged;

        protected SensePanelToggleItem(string name) : base(name)
        {
        }

        /// <summary>No animation here: a change shows its end state at once.</summary>
        public bool ButtonAnimation { get; set; }

        public bool ProcessEntireButton { get; set; }

        public ItemStatus Status
        {
            get { return status; }
            set { status = value; Changed(); }
        }

        protected virtual Image RowThumbnail { get { return null; } }

        /// <summary>Draws the check box or radio button in its bounds.</summary>
        protected abstract void DrawButton(Graphics g, Rectangle bounds, ButtonState state);

        internal override void Paint(Graphics g, Rectangle r)
        {
            DrawTexts(g, new Rectangle(r.X, r.Y, r.Width - ButtonArea, r.Height), RowThumbnail, PrimaryText, SecondaryText);
            DrawButton(g, ButtonBounds(r), (status == ItemStatus.On ? ButtonState.Checked : ButtonState.Normal) |
                (Enabled ? ButtonState.Normal : ButtonState.Inactive));
        }

        /// <summary>Whether a tap at p falls on the button (or ProcessEntireButton is set).</summary>
        protected bool OnButton(Point p, Rectangle r)
        {
            return ProcessEntireButton || p.X >= r.Width - ButtonArea;
        }

        /// <summary>The user changed the status: set it and raise OnStatusChanged.</summary>
        protected void ChangeStatus(ItemStatus value)
        {
            Status = value;
            if (OnStatusChanged != null)
                OnStatusChanged(this, status);
        }
    }

    /// <summary>A row with a check box at its right end. A tap on the box (or anywhere when
    /// ProcessEntireButton) flips Status; a tap elsewhere raises OnClick.</summary>
    public class SensePanelCheckboxItem : SensePanelToggleItem
    {
        private Image thumbnail;

        public delegate void ClickEventHandler(object sender);
        public event ClickEventHandler OnClick;

        public SensePanelCheckboxItem(string name) : base(name)
        {
        }

        public Image Thumbnail
        {
            get { return thumbnail; }
            set { thumbnail = value; Changed(); }
        }

        protected override Image RowThumbnail { get { return thumbnail; } }

        protected override void DrawButton(Graphics g, Rectangle bounds, ButtonState state)
        {
            ControlPaint.DrawCheckBox(g, bounds, state);
        }

        internal override void Tap(Point p, Rectangle r)
        {
            if (OnButton(p, r))
                ChangeStatus(Status == ItemStatus.On ? ItemStatus.Off : ItemStatus.On);
            else if (OnClick != null)
                OnClick(this);
        }
    }

    /// <summary>A row with a radio button at its right end; a tap on it (or anywhere when
    /// ProcessEntireButton) turns it on.</summary>
    public class SensePanelRadioItem : SensePanelToggleItem
    {
        public SensePanelRadioItem(string name) : base(name)
        {
        }

        protected override void DrawButton(Graphics g, Rectangle bounds, ButtonState state)
        {
            ControlPaint.DrawRadioButton(g, bounds, state);
        }

        internal override void Tap(Point p, Rectangle r)
        {
            if (OnButton(p, r) && Status != ItemStatus.On)
                ChangeStatus(ItemStatus.On);
        }
    }

    /// <summary>A button, with an optional caption at its left; a tap on the button raises OnClick.</summary>
    public class SensePanelButtonItem : SensePanelBase
    {
        private string labelText = "";
        private string text = "";

        public delegate void ClickEventHandler(object sender);
        public event ClickEventHandler OnClick;

        public SensePanelButtonItem(string name) : base(name)
        {
        }

        public string LabelText
        {
            get { return labelText; }
            set { labelText = value; Changed(); }
        }

        public string Text
        {
            get { return text; }
            set { text = value; Changed(); }
        }

        public int Height
        {
            set { height = value; Changed(); }
        }

        protected override int DefaultHeight
        {
            get { return 40; }
        }

        private Rectangle ButtonRect(Rectangle r)
        {
            return EditorBounds(r, labelText, r.Width / 2, false);
        }

        internal override void Paint(Graphics g, Rectangle r)
        {
            DrawLabel(g, r, labelText, r.Width / 2, false);
            Rectangle b = ButtonRect(r);
            ControlPaint.DrawButton(g, b, Enabled ? ButtonState.Normal : ButtonState.Inactive);
            TextRenderer.DrawText(g, text, list.Font, b, TextColor, TextFormatFlags.HorizontalCenter |
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        internal override void Tap(Point p, Rectangle r)
        {
            if (ButtonRect(r).Contains(r.X + p.X, r.Y + p.Y) && OnClick != null)
                OnClick(this);
        }
    }

    /// <summary>An on/off row.</summary>
    public class SensePanelOnOffItem : SensePanelBase
    {
        public SensePanelOnOffItem(string name) : base(name)
        {
        }
    }

    /// <summary>A time row.</summary>
    public class SensePanelTimeItem : SensePanelBase
    {
        public SensePanelTimeItem(string name) : base(name)
        {
        }
    }
}
