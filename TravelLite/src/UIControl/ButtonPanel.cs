/*
 * A themed strip of four image buttons carrying the commands "A" to "D". InitControl creates and
 * styles them. OnSizeChanged relays them, in a row when the panel is wider than tall and in a
 * column otherwise. The array and the btn1 to btn4 fields refer to the same four buttons: styling
 * loops over the array, while layout goes through the fields.
 */
namespace TravelLite.UIControl
{
    using Fluid;
    using Fluid.Controls;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using TravelLite;
    using TravelLite.AppCode;
    using TravelLite.ListBoxes;
    using TravelLite.MPages;
    using TravelLite.Themes;
    using TravelLiteLib.AppCode;
    using TravelLiteLib.ValueObject;

    public class ButtonPanel : FluidPanel
    {
        /// <summary>
        /// Holds the same objects as btn1 to btn4 and is filled in InitControl.
        /// </summary>
        private FluidButton[] buttons = new FluidButton[4];
        public const int ButtonWidth = 50;
        public const int ButtonHeight = 36;
        private const int ButtonTop = 8;
        private const int Space = 8;
        private FluidButton btn1;
        private FluidButton btn2;
        private FluidButton btn3;
        private FluidButton btn4;

        protected override void InitControl()
        {
            Theme theme = Theme.Current;
            base.InitControl();
            base.Bounds = new Rectangle(0, 0, 240, 40);
            this.BackColor = theme.ButtonsBackColor;
            base.GradientFill = theme.ButtonsGradianted;
            base.GradientFillOffset = 25;
            // Left edges follow Space + (Space + ButtonWidth) * i = 8 + 58 * i, giving 8, 66, 124
            // and 182. The last button ends at 232, inside the 240-wide bounds.
            this.buttons[0] = this.btn1 = new FluidButton("", Space, ButtonTop, ButtonWidth, ButtonHeight);
            this.buttons[1] = this.btn2 = new FluidButton("", Space + (Space + ButtonWidth), ButtonTop, ButtonWidth, ButtonHeight);
            this.buttons[2] = this.btn3 = new FluidButton("", Space + (Space + ButtonWidth) * 2, ButtonTop, ButtonWidth, ButtonHeight);
            this.buttons[3] = this.btn4 = new FluidButton("", Space + (Space + ButtonWidth) * 3, ButtonTop, ButtonWidth, ButtonHeight);
            this.buttons[0].Image = ImageResource.getImage("props.bmp");
            this.buttons[1].Image = ImageResource.getImage("testMoney01.png");
            // Button two also gets centred bold text settings; the other buttons show only an
            // image.
            this.buttons[1].LineAlignment = StringAlignment.Center;
            this.buttons[1].Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            this.buttons[2].Image = ImageResource.FunBtn03;
            this.buttons[3].Image = ImageResource.FunBtn04;
            this.btn1.Command = "A";
            this.btn2.Command = "B";
            this.btn3.Command = "C";
            this.btn4.Command = "D";
            Color bgColor = theme.ButtonsButtonBackColor;
            // Shared look for all four buttons. Anchor None leaves positioning entirely to
            // OnSizeChanged.
            foreach (FluidButton b in this.buttons)
            {
                b.Anchor = AnchorStyles.None;
                b.Shape = ButtonShape.Custom;
                b.BackColor = bgColor;
                b.ForeColor = Color.White;
            }
            base.Controls.Add(this.btn1);
            base.Controls.Add(this.btn2);
            base.Controls.Add(this.btn3);
            base.Controls.Add(this.btn4);
            this.MakeButtonsGlowing();
        }

        /// <summary>
        /// Gives every button the same dark blue pressed color.
        /// </summary>
        private void MakeButtonsGlowing()
        {
            FluidButton[] buttons = this.buttons;
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].PressedBackColor = Color.DarkBlue;
            }
        }

        private void Instance_ModifiedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns the internal array itself, so callers reach the live buttons, for example to
        /// hook Click or read Command.
        /// </summary>
        public FluidButton[] Buttons
        {
            get
            {
                return this.buttons;
            }
        }

        /// <summary>
        /// Skips layout until btn1 exists, that is, until InitControl has created the buttons.
        /// Sizes and gaps are scaled through ScaleX and ScaleY before use.
        /// </summary>
        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
            if (this.btn1 != null)
            {
                int buttonWidth = this.ScaleX(ButtonWidth);
                int buttonHeight = this.ScaleY(ButtonHeight);
                int buttonTop = this.ScaleY(ButtonTop);
                // Landscape: buttons sit side by side with the same 8 + 58 * i pattern as
                // InitControl, in scaled units.
                if (base.Width > base.Height)
                {
                    int itemspace = this.ScaleX(Space);
                    this.btn1.Bounds = new Rectangle(itemspace, buttonTop, buttonWidth, buttonHeight);
                    this.btn2.Bounds = new Rectangle(itemspace + (itemspace + buttonWidth), buttonTop, buttonWidth, buttonHeight);
                    this.btn3.Bounds = new Rectangle(itemspace + (itemspace + buttonWidth) * 2, buttonTop, buttonWidth, buttonHeight);
                    this.btn4.Bounds = new Rectangle(itemspace + (itemspace + buttonWidth) * 3, buttonTop, buttonWidth, buttonHeight);
                }
                else
                {
                    // Portrait: buttons stack at one left position. Tops are 8 + 44 * i unscaled,
                    // giving 8, 52, 96 and 140, so the column ends at 176.
                    int itemspace2 = this.ScaleY(Space);
                    this.btn1.Bounds = new Rectangle(this.ScaleY(Space), buttonTop, buttonWidth, buttonHeight);
                    this.btn2.Bounds = new Rectangle(this.ScaleY(Space), buttonTop + (itemspace2 + buttonHeight), buttonWidth, buttonHeight);
                    this.btn3.Bounds = new Rectangle(this.ScaleY(Space), buttonTop + (itemspace2 + buttonHeight) * 2, buttonWidth, buttonHeight);
                    this.btn4.Bounds = new Rectangle(this.ScaleY(Space), buttonTop + (itemspace2 + buttonHeight) * 3, buttonWidth, buttonHeight);
                }
            }

        }

    }
}
