/*
 * Shows one translucent, centred text notice at a time through static Show and removes it through
 * CloseShow; both work on the instance kept in a static field. Show first closes any earlier
 * notice, then builds a new panel and sets its colour and text. It sizes the label from the
 * message length and displays the panel anchored to all edges. When the panel's size changes,
 * OnSizeChanged shrinks it to a small box centred in the new size.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Fluid.Controls
{
    /// <summary>
    /// Translucent notice shown centred on screen until CloseShow is called or another is shown;
    /// the notice shown is tracked in the static field.
    /// </summary>
    public class FunctionMessage : FluidPanel
    {
        /// <summary>
        /// Passed to ScaleX when the panel is resized into its centred box.
        /// </summary>
        private const int ButtonPanelSize = 48;

        private static FunctionMessage funMsg = null;

        private static ModalBackground modalBackground;
        
        private FluidLabel textLabel;

        

        /// <summary>
        /// Sets up a 240×300 black panel at alpha 80 and adds the one label that Message reads and
        /// writes.
        /// </summary>
        protected override void InitControl()
        {
            base.InitControl();

            this.Bounds = new System.Drawing.Rectangle(0, 0, 240, 300);
            this.BackColor = System.Drawing.Color.Black;
            this.ForeColor = System.Drawing.Color.White;
            this.GradientFill = false;
            this.GradientFillOffset = 14;
            this.EnableDoubleBuffer = true;
            this.Alpha = 80;

            textLabel = new FluidLabel("", 0, 0, 85, 20);
            textLabel.Text = "我是天才";
            textLabel.Font = new Font(FontFamily.GenericSerif, 11, FontStyle.Bold);
            textLabel.ForeColor = System.Drawing.Color.White;
            textLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.Controls.Add(textLabel);
        }
        /// <summary>
        /// 訊息提醒
        /// </summary>
        public string Message
        {

            get
            {
                return textLabel.Text;
            }
            // Text that contains a line break is aligned to the top of the label; any other text,
            // including null, is centred vertically.
            set
            {
                textLabel.Text = value;
                if (value != null && value.IndexOf('\n') >= 0)
                    textLabel.LineAlignment = System.Drawing.StringAlignment.Near;
                else
                    textLabel.LineAlignment = System.Drawing.StringAlignment.Center;
            }
        }

        public void SetFontBounds(int x, int y, int width, int height)
        {
            this.textLabel.Bounds = new System.Drawing.Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Does nothing when no notice is tracked, so it can be called repeatedly; otherwise it
        /// closes, hides and disposes the notice and clears the field so the next Show starts
        /// fresh.
        /// </summary>
        public static void CloseShow()
        {
            if (funMsg != null)
            {
                funMsg.Close(ShowTransition.None);
                funMsg.Visible = false;
                funMsg.Dispose();
                funMsg = null;
            }
        }

        public static void Show(string message)
        {
            FunctionMessage.Show(message, Color.Empty);

        }
        public static void Show(string message, Color backColor)
        {
            // A notice still shown is closed first, so only one is ever on screen and tracked.
            CloseShow();
            funMsg = new FunctionMessage();
            
            if (!backColor.IsEmpty)
                funMsg.BackColor = backColor;
            
            funMsg.Visible = true;
            funMsg.Message = message;

            // The message must not be null here, since its Length is read. Example: with a panel
            // width of 240 and a 4-character message, the label is 68 px wide and starts at 120 -
            // 34 = 86.
            int PreLength = getMsgPixSize(message);

            int iPanelX = (funMsg.Bounds.Width / 2) - (PreLength / 2);
            int iPanelY = 0;
            funMsg.SetFontBounds(iPanelX, iPanelY, PreLength, 20);
            funMsg.ShowAnchored(ShowTransition.None);

        }
        /// <summary>
        /// Estimates text width at a fixed 17 px per character, whatever the font or glyph.
        /// </summary>
        private static int getMsgPixSize(string sMessage)
        {
            return sMessage.Length * 17;
        }
        public void ShowAnchored(ShowTransition transition)
        {
            this.Show(transition);

            this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }

        /// <summary>
        /// When its size changes, the panel becomes an 86×20 box centred in the new size, but only
        /// if both offsets are positive. Example: at 240×300, iX = 120 - 43 = 77 and iY = 150 - 25
        /// = 125, giving bounds (77, 125, 86, 20).
        /// </summary>
        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);

            int nWidth = this.Width;
            int nHeight = this.Height;

            int iX = ((nWidth / 2) - (86 / 2));
            int iY = ((nHeight / 2) - (50 / 2));

            if ((iX > 0) && (iY > 0))
            {
                this.ScaleX(FunctionMessage.ButtonPanelSize);
                this.Bounds = new Rectangle(iX, iY, 86, 20);
                
            }
        }
    }
}
