/*
 * Builds a 4 x 4 grid of buttons whose meaning comes from their index in KeyMap, and keeps the
 * typed text. Each tap goes through OnKey, which edits Text (raising TextChanged), raises Clear
 * after clearing, or raises Enter. OnSizeChanged divides the panel evenly among the buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>
    /// On-screen 4 x 4 number pad. Buttons are row-major: digits 1-3 at 0-2, 4-6 at 4-6, 7-9 at
    /// 8-10 and 0 at 13; 3 clears, 7 deletes the last character, 15 is Enter; 11, 12 and 14 are
    /// blank. The digit a key types comes from its position, so callers may change the captions.
    /// </summary>
    public class NumericPad : FluidPanel
    {
        /// <summary>
        /// One character per button index: a digit types itself, 'C' clears, backspace deletes,
        /// carriage return is Enter and a space does nothing.
        /// </summary>
        private const string KeyMap = "123C456\b789  0 \r";

        private FluidButton[] buttons;
        private string text = "";

        public NumericPad()
        {
        }

        protected override void InitControl()
        {
            base.InitControl();
            BackColor = Color.FromArgb(32, 32, 32);
            ForeColor = Color.White;
            buttons = new FluidButton[16];
            for (int i = 0; i < buttons.Length; i++)
            {
                char key = KeyMap[i];
                // Captions follow the map: "<" for delete, "OK" for Enter and an empty caption for
                // a blank key.
                string caption = char.IsDigit(key) ? key.ToString() : key == 'C' ? "C" : key == '\b' ? "<" : key == '\r' ? "OK" : "";
                FluidButton button = new FluidButton(caption, 0, 0, 0, 0);
                button.Shape = ButtonShape.Rectangle;
                button.BackColor = Color.FromArgb(72, 72, 72);
                button.Anchor = AnchorStyles.None;
                button.Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
                // Copied on each pass so each click handler keeps its own index instead of sharing
                // the loop variable.
                int index = i;
                button.Click += delegate { OnKey(index); };
                buttons[i] = button;
                Controls.Add(button);
            }
            // Set after the buttons exist; OnSizeChanged skips layout while the array is null.
            Bounds = new Rectangle(0, 0, 240, 120);
        }

        public event EventHandler Enter;
        public event EventHandler Clear;
        public event EventHandler TextChanged;

        public FluidButton[] Buttons
        {
            get { return buttons; }
        }

        /// <summary>
        /// The typed text; setting it raises TextChanged.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                // Null becomes empty, and TextChanged fires even when the value is unchanged.
                text = value ?? "";
                OnTextChanged();
            }
        }

        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
            if (buttons == null) return;
            const int gap = 2;
            // Five 2-pixel gaps across and down: at 240 x 120 each button is 57 x 27, and button 5
            // (row 1, column 1) lands at 61, 31.
            int w = (newSize.Width - 5 * gap) / 4;
            int h = (newSize.Height - 5 * gap) / 4;
            for (int i = 0; i < buttons.Length; i++)
                buttons[i].Bounds = new Rectangle(gap + (i % 4) * (w + gap), gap + (i / 4) * (h + gap), w, h);
        }

        private void OnKey(int index)
        {
            char key = KeyMap[index];
            if (char.IsDigit(key))
            {
                Text = text + key;
            }
            else if (key == 'C')
            {
                // TextChanged fires before Clear.
                Text = "";
                if (Clear != null)
                    Clear(this, EventArgs.Empty);
            }
            else if (key == '\b')
            {
                // Delete on empty text changes nothing and raises no event.
                if (text.Length > 0)
                    Text = text.Substring(0, text.Length - 1);
            }
            else if (key == '\r')
            {
                OnEnter();
            }
        }

        /// <summary>
        /// Raises Enter (the Enter key was tapped).
        /// </summary>
        protected virtual void OnEnter()
        {
            if (Enter != null)
                Enter(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises TextChanged.
        /// </summary>
        protected virtual void OnTextChanged()
        {
            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);
        }
    }
}
