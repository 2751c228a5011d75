// Stand-in for the list items with an edit control of the outside StedySoft.SenseSDK library
// (SensePanelTextboxItem, ...ComboItem, ...NumericItem, ...DateTimeItem, ...TrackbarItem): each shows a
// Windows Forms control on the list, keeps its value and raises its change event when the user edits.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace StedySoft.SenseSDK
{
    /// <summary>A caption and an edit box.</summary>
    public class SensePanelTextboxItem : SensePanelBase
    {
        private SenseTexboxLayoutStyle layout = SenseTexboxLayoutStyle.Right;
        private int labelWidth;   // 0: as wide as the caption
        private string labelText = "";
        private string text = "";
        private bool readOnly, multiline, acceptsReturn, acceptsTab, hideSelection = true, wordWrap = true;
        private char passwordChar;
        private int maxLength = 32767;
        private ScrollBars scrollBars = ScrollBars.None;
        private HorizontalAlignment textAlign = HorizontalAlignment.Left;

        public event EventHandler TextChanged;
        public event KeyPressEventHandler KeyPress;

        public SensePanelTextboxItem(string name) : base(name)
        {
        }

        public SenseTexboxLayoutStyle LayoutSytle { get { return layout; } set { layout = value; Changed(); } }
        public int LabelWidth { get { return labelWidth; } set { labelWidth = value; Changed(); } }
        public string LabelText { get { return labelText; } set { labelText = value; Changed(); } }
        public string Text { get { return text; } set { text = value; Changed(); } }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; Changed(); } }
        public char PasswordChar { get { return passwordChar; } set { passwordChar = value; Changed(); } }
        public bool Multiline { get { return multiline; } set { multiline = value; Changed(); } }
        public bool AcceptsReturn { get { return acceptsReturn; } set { acceptsReturn = value; Changed(); } }
        public bool AcceptsTab { get { return acceptsTab; } set { acceptsTab = value; Changed(); } }
        public bool HideSelection { get { return hideSelection; } set { hideSelection = value; Changed(); } }
        public int MaxLength { get { return maxLength; } set { maxLength = value; Changed(); } }
        public ScrollBars ScrollBars { get { return scrollBars; } set { scrollBars = value; Changed(); } }
        public HorizontalAlignment TextAlign { get { return textAlign; } set { textAlign = value; Changed(); } }
        public bool WordWrap { get { return wordWrap; } set { wordWrap = value; Changed(); } }
        public int Height { set { height = value; Changed(); } }

        private int LabelSpace
        {
            get { return labelWidth > 0 ? labelWidth : TextRenderer.MeasureText(labelText, list.Font).Width + 4; }
        }

        private bool LabelOnTop
        {
            get { return layout == SenseTexboxLayoutStyle.Top; }
        }

        protected override int DefaultHeight
        {
            get { return (LabelOnTop && !String.IsNullOrEmpty(labelText) ? 52 : 32) + (multiline ? 40 : 0); }
        }

        protected override Control CreateEditor()
        {
            TextBox box = new TextBox();
            box.TextChanged += delegate(object sender, EventArgs e)
            {
                if (syncing)
                    return;
                text = box.Text;
                if (TextChanged != null)
                    TextChanged(this, e);
            };
            box.KeyPress += delegate(object sender, KeyPressEventArgs e)
            {
                if (KeyPress != null)
                    KeyPress(this, e);
            };
            return box;
        }

        protected override void Apply()
        {
            TextBox box = (TextBox)editor;
            box.Multiline = multiline;
            box.Text = text;
            box.ReadOnly = readOnly;
            box.PasswordChar = passwordChar;
            box.AcceptsReturn = acceptsReturn;
            box.AcceptsTab = acceptsTab;
            box.HideSelection = hideSelection;
            box.MaxLength = maxLength;
            box.ScrollBars = scrollBars;
            box.TextAlign = textAlign;
            box.WordWrap = wordWrap;
        }

        internal override void Paint(Graphics g, Rectangle r)
        {
            DrawLabel(g, r, labelText, LabelSpace, LabelOnTop);
        }

        internal override void Place(Rectangle r)
        {
            if (editor != null)
                editor.Bounds = EditorBounds(r, labelText, LabelSpace, LabelOnTop);
        }
    }

    /// <summary>A caption and a drop-down list to pick one entry from.</summary>
    public class SensePanelComboItem : SensePanelBase
    {
        public class Item
        {
            public Item(string text, object value)
            {
                Text = text;
                Value = value;
            }

            public string Text { get; private set; }
            public object Value { get; private set; }

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>The entries; a change shows on the list at once.</summary>
        public class ItemCollection : Collection<Item>
        {
            private readonly SensePanelComboItem owner;

            internal ItemCollection(SensePanelComboItem owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, Item item) { base.InsertItem(index, item); owner.Changed(); }
            protected override void SetItem(int index, Item item) { base.SetItem(index, item); owner.Changed(); }
            protected override void RemoveItem(int index) { base.RemoveItem(index); owner.Changed(); }
            protected override void ClearItems() { base.ClearItems(); owner.Changed(); }
        }

        private string labelText = "";
        private int selectedIndex = -1;
        private readonly ItemCollection items;

        public delegate void SelectedIndexChangedEventHandler(object sender, int index);
        public event SelectedIndexChangedEventHandler OnSelectedIndexChanged;

        public SensePanelComboItem(string name) : base(name)
        {
            items = new ItemCollection(this);
        }

        public string LabelText { get { return labelText; } set { labelText = value; Changed(); } }
        public int SelectedIndex { get { return selectedIndex; } set { selectedIndex = value; Changed(); } }
        public ItemCollection Items { get { return items; } }
        public int Height { set { height = value; Changed(); } }

        protected override Control CreateEditor()
        {
            ComboBox box = new ComboBox();
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            box.SelectedIndexChanged += delegate
            {
                if (syncing)
                    return;
                selectedIndex = box.SelectedIndex;
                if (OnSelectedIndexChanged != null)
                    OnSelectedIndexChanged(this, selectedIndex);
            };
            return box;
        }

        protected override void Apply()
        {
            ComboBox box = (ComboBox)editor;
            box.BeginUpdate();
            box.Items.Clear();
            foreach (Item item in items)
                box.Items.Add(item);
            box.EndUpdate();
            box.SelectedIndex = selectedIndex >= -1 && selectedIndex < items.Count ? selectedIndex : -1;
        }

        internal override void Paint(Graphics g, Rectangle r)
        {
            DrawLabel(g, r, labelText, r.Width * 2 / 5, false);
        }

        internal override void Place(Rectangle r)
        {
            if (editor != null)
                editor.Bounds = EditorBounds(r, labelText, r.Width * 2 / 5, false);
        }
    }

    /// <summary>Primary and secondary text and a number box at the right.</summary>
    public class SensePanelNumericItem : SensePanelTextItem
    {
        private int maximum = 100, minimum, value;

        public delegate void ValueChangedEventHandler(object sender, int value);
        public event ValueChangedEventHandler OnValueChanged;

        public SensePanelNumericItem(string name) : base(name)
        {
        }

        /// <summary>The phone opens a number dialog on a tap; here the number box is on the row itself.</summary>
        public bool AutoShowDialog { get; set; }
        /// <summary>No animation here.</summary>
        public bool ButtonAnimation { get; set; }
        public int Maximum { get { return maximum; } set { maximum = value; Changed(); } }
        public int Minimum { get { return minimum; } set { minimum = value; Changed(); } }
        public int Value { get { return value; } set { this.value = value; Changed(); } }

        protected override Control CreateEditor()
        {
            NumericUpDown box = new NumericUpDown();
            box.ValueChanged += delegate
            {
                if (syncing)
                    return;
                value = (int)box.Value;
                if (OnValueChanged != null)
                    OnValueChanged(this, value);
            };
            return box;
        }

        protected override void Apply()
        {
            NumericUpDown box = (NumericUpDown)editor;
            box.Minimum = Math.Min(minimum, maximum);
            box.Maximum = maximum;
            box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, value));
        }

        internal override void Paint(Graphics g, Rectangle r)
        {
            DrawTexts(g, new Rectangle(r.X, r.Y, r.Width - 96, r.Height), null, PrimaryText, SecondaryText);
        }

        internal override void Place(Rectangle r)
        {
            if (editor != null)
                editor.Bounds = new Rectangle(r.Right - 90, r.Y + (r.Height - editor.Height) / 2, 80, editor.Height);
        }
    }

    /// <summary>A caption and a date and/or time picker.</summary>
    public class SensePanelDateTimeItem : SensePanelBase
    {
        public enum Style
        {
            DateTime,
            Date,
            Time
        }

        private string labelText = "";
        private System.DateTime dateTime = System.DateTime.Now;
        private Style displayStyle = Style.DateTime;

        public delegate void DateTimeChangedEventHandler(object sender, System.DateTime value);
        public event DateTimeChangedEventHandler OnDateTimeChanged;

        public SensePanelDateTimeItem(string name) : base(name)
        {
        }

        public string LabelText { get { return labelText; } set { labelText = value; Changed(); } }
        public System.DateTime DateTime { get { return dateTime; } set { dateTime = value; Changed(); } }
        public Style DisplayStyle { get { return displayStyle; } set { displayStyle = value; Changed(); } }

        protected override Control CreateEditor()
        {
            DateTimePicker box = new DateTimePicker();
            box.ValueChanged += delegate
            {
                if (syncing)
                    return;
                dateTime = box.Value;
                if (OnDateTimeChanged != null)
                    OnDateTimeChanged(this, dateTime);
            };
            return box;
        }

        protected override void Apply()
        {
            DateTimePicker box = (DateTimePicker)editor;
            DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
            box.Format = displayStyle == Style.Date ? DateTimePickerFormat.Short :
                displayStyle == Style.Time ? DateTimePickerFormat.Time : DateTimePickerFormat.Custom;
            box.CustomFormat = format.ShortDatePattern + " " + format.ShortTimePattern;
            box.ShowUpDown = displayStyle == Style.Time;
            box.Value = dateTime < box.MinDate ? box.MinDate : dateTime > box.MaxDate ? box.MaxDate : dateTime;
        }

        internal override void Paint(Graphics g, Rectangle r)
        {
            DrawLabel(g, r, labelText, r.Width * 2 / 5, false);
        }

        internal override void Place(Rectangle r)
        {
            if (editor != null)
                editor.Bounds = EditorBounds(r, labelText, r.Width * 2 / 5, false);
        }
    }

    /// <summary>A caption above a slider from 0 to 100.</summary>
    public class SensePanelTrackbarItem : SensePanelBase
    {
        private string text = "";
        private int value;

        public delegate void ValueEventHandler(object sender, int value);
        public event ValueEventHandler OnValueChanged;

        public SensePanelTrackbarItem(string name) : base(name)
        {
        }

        public string Text { get { return text; } set { text = value; Changed(); } }
        /// <summary>No animation here.</summary>
        public bool ButtonAnimation { get; set; }
        public int Value { get { return value; } set { this.value = value; Changed(); } }

        protected override int DefaultHeight
        {
            get { return 72; }
        }

        protected override Control CreateEditor()
        {
            TrackBar bar = new TrackBar();
            bar.Minimum = 0;
            bar.Maximum = 100;
            bar.TickFrequency = 10;
            bar.ValueChanged += delegate
            {
                if (syncing)
                    return;
                value = bar.Value;
                if (OnValueChanged != null)
                    OnValueChanged(this, value);
            };
            return bar;
        }

        protected override void Apply()
        {
            ((TrackBar)editor).Value = Math.Max(0, Math.Min(100, value));
        }

        internal override void Paint(Graphics g, Rectangle r)
        {
            DrawLabel(g, r, text, 0, true);
        }

        internal override void Place(Rectangle r)
        {
            if (editor != null)
                editor.Bounds = EditorBounds(r, text, 0, true);
        }
    }
}
