/*
 * Shows a popup message with an OK button and, when CancelText is not null, a Cancel button beside
 * it. InitControl builds the label and both buttons once. Show(transition) measures the message,
 * sizes the panel and centres it, then Layout places the parts for that text height. A button tap,
 * Enter or Escape goes through OnResult, which closes the panel before raising Result. The static
 * Show overloads fill in defaults down to the four-argument one, which builds a dialog, has it
 * dispose itself on Result and shows it modally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fluid.Classes;

namespace Fluid.Controls
{
    /// <summary>
    /// Message box with an OK button and an optional Cancel button (CancelText null = none). A tap
    /// on a button closes the dialog and raises Result; Enter and Escape act as OK and Cancel.
    /// </summary>
    public class MessageDialog : FluidPanel
    {
        private const int Margin = 8;
        private const int ButtonHeight = 30;
        private const int ButtonWidth = 80;

        private FluidLabel messageLabel;
        private FluidButton okButton;
        private FluidButton cancelButton;

        public MessageDialog()
        {
        }

        protected override void InitControl()
        {
            base.InitControl();
            // Starting size only; Show replaces it with one fitted to the message. At 220 x 120
            // the label here gets 120 - 24 - 30 = 66 pixels of height.
            Bounds = new Rectangle(0, 0, 220, 120);
            BackColor = Color.FromArgb(48, 48, 48);
            ForeColor = Color.White;
            GradientFill = true;
            GradientFillOffset = 24;

            messageLabel = new FluidLabel("", Margin, Margin, Width - 2 * Margin, Height - 3 * Margin - ButtonHeight);
            messageLabel.Format.FormatFlags = 0;
            messageLabel.Alignment = StringAlignment.Center;
            messageLabel.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);
            Controls.Add(messageLabel);

            okButton = new FluidButton("OK", 0, 0, ButtonWidth, ButtonHeight);
            okButton.BackColor = Color.FromArgb(0, 90, 160);
            okButton.Click += delegate { OnResult(DialogResult.OK); };
            Controls.Add(okButton);

            cancelButton = new FluidButton("Cancel", 0, 0, ButtonWidth, ButtonHeight);
            cancelButton.BackColor = Color.FromArgb(96, 96, 96);
            cancelButton.Click += delegate { OnResult(DialogResult.Cancel); };
            Controls.Add(cancelButton);
        }

        /// <summary>
        /// Raised with OK or Cancel after the dialog closed itself.
        /// </summary>
        public event EventHandler<DialogEventArgs> Result;

        public string Message
        {
            get { return messageLabel.Text; }
            set { messageLabel.Text = value; }
        }

        public string OkText
        {
            get { return okButton.Text; }
            set { okButton.Text = value; }
        }

        public string CancelText
        {
            get { return cancelButton.Text; }
            set { cancelButton.Text = value; }
        }

        /// <summary>
        /// Sizes the dialog to its message, centres it on the host and shows it.
        /// </summary>
        public override void Show(ShowTransition transition)
        {
            FluidHost h = Host ?? FluidHost.Current;
            // Width is 220 scaled, narrowed so the dialog keeps Margin clear of each host side; a
            // 200-pixel-wide host gives 200 - 16 = 184.
            int width = h != null ? Math.Min(ScaleX(220), h.ClientSize.Width - 2 * Margin) : ScaleX(220);
            int textHeight = ScaleY(40);
            using (Bitmap bmp = new Bitmap(1, 1))
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
            {
                // Measures the wrapped message with the Graphics of a throwaway 1 x 1 bitmap at
                // the label's wrap width; Max keeps that width at least 1 for a very narrow
                // dialog.
                SizeF s = g.MeasureString(Message ?? "", messageLabel.EffectiveFont, Math.Max(1, width - 2 * Margin));
                // The text area is at least 40 scaled pixels tall, otherwise the measured height
                // rounded up plus 4.
                textHeight = Math.Max(textHeight, (int)Math.Ceiling(s.Height) + 4);
            }
            // Label, three margins and one button row: a 40-pixel text gives 40 + 24 + 30 = 94.
            int height = textHeight + 3 * Margin + ButtonHeight;
            // Only a dialog without a parent is centred on the host; one inside another control
            // keeps its position and only takes the new size.
            if (h != null && Parent == null)
                Bounds = new Rectangle((h.ClientSize.Width - width) / 2, (h.ClientSize.Height - height) / 2, width, height);
            else
                Bounds = new Rectangle(Left, Top, width, height);
            // Runs after Bounds is set, because Layout reads the new Width.
            Layout(textHeight);
            base.Show(transition);
        }

        private void Layout(int textHeight)
        {
            messageLabel.Bounds = new Rectangle(Margin, Margin, Width - 2 * Margin, textHeight);
            // A null CancelText hides the Cancel button and centres OK alone.
            bool cancel = cancelButton.Text != null;
            cancelButton.Visible = cancel;
            int top = messageLabel.Bottom + Margin;
            if (cancel)
            {
                // Splits the leftover width into three equal gaps: at width 220, gap = (220 - 160)
                // / 3 = 20, so OK starts at 20 and Cancel at 220 - 20 - 80 = 120.
                int gap = (Width - 2 * ButtonWidth) / 3;
                okButton.Bounds = new Rectangle(gap, top, ButtonWidth, ButtonHeight);
                cancelButton.Bounds = new Rectangle(Width - gap - ButtonWidth, top, ButtonWidth, ButtonHeight);
            }
            else
            {
                okButton.Bounds = new Rectangle((Width - ButtonWidth) / 2, top, ButtonWidth, ButtonHeight);
            }
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            // Enter always means OK; Escape means Cancel only while a Cancel button is shown,
            // otherwise the key stays unhandled.
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                OnResult(DialogResult.OK);
            }
            else if (e.KeyCode == Keys.Escape && cancelButton.Text != null)
            {
                e.Handled = true;
                OnResult(DialogResult.Cancel);
            }
        }

        private void OnResult(DialogResult result)
        {
            // The dialog is closed before handlers run, so a handler that disposes it, as the
            // static Show does, acts on a panel that is already closed.
            Close(ShowTransition.None);
            if (Result != null)
                Result(this, new DialogEventArgs(result));
        }

        public static void Show(string message)
        {
            Show(message, "OK");
        }

        public static void Show(string message, string okText)
        {
            Show(message, okText, null);
        }

        public static void Show(string message, string okText, string cancelText)
        {
            // Color.Empty means the dark default background is kept.
            Show(message, okText, cancelText, Color.Empty);
        }

        /// <summary>
        /// Shows a modal message; the dialog disposes itself once a button closed it.
        /// </summary>
        public static void Show(string message, string okText, string cancelText, Color backColor)
        {
            MessageDialog dialog = new MessageDialog();
            dialog.Message = message;
            dialog.OkText = okText;
            dialog.CancelText = cancelText;
            if (!backColor.IsEmpty)
                dialog.BackColor = backColor;
            // Each dialog from this overload lives until a button or key closes it, then disposes
            // itself.
            dialog.Result += delegate { dialog.Dispose(); };
            dialog.ShowModal(ShowTransition.Popup);
        }
    }
}
