/*
 * Full-screen panel showing a title, an explanatory message and a continue button over a gradient
 * background. Clicking the button closes the panel and then raises Continue. OnSizeChanged keeps
 * the button horizontally centred.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Fluid.Controls;

namespace TravelLite.UIControl
{
    public class AboutmeScreen : FluidPanel
    {
        /// <summary>
        /// The initializer means okBtn is set even if OnSizeChanged runs before InitControl
        /// replaces it with the real button.
        /// </summary>
        private FluidButton okBtn = new FluidButton();

        public event EventHandler Continue;

        protected override void InitControl()
        {
            base.InitControl();
            
            this.Bounds = new Rectangle(0, 0, 240, 300);
            this.BackColor = MobileUtility.MobileColor.GetColor("#489148");
            this.GradientFill = true;
            this.GradientFillOffset = 30;

            this.ForeColor = Color.White;

            FluidLabel _aboutmeTitleLab = new FluidLabel("關於 TravelLite",
                0, 0, 240, 40);
            _aboutmeTitleLab.ForeColor = Color.Black;

            _aboutmeTitleLab.Alignment = StringAlignment.Center;
            _aboutmeTitleLab.LineAlignment = StringAlignment.Center;
                        
            _aboutmeTitleLab.Font = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold);
            _aboutmeTitleLab.Anchor = AnchorStyles.Top | AnchorStyles.Left
                | AnchorStyles.Right;

            this.Controls.Add(_aboutmeTitleLab);

            string _msg = "哈囉，歡迎您使用 TravelLite 軟體，此軟體為" +
                "個人研發所製，可以讓您旅行中多一個方便的工具。\n\n" +
                "有任何軟體問題，可直接電郵與我聯略\n" +
                "My email : developer@mail.example \n\n" +
                "資料提供為 台灣鐵路管理局 非官方授權。\n\n" +
                "使用時，會因為需要即時資料而使用到 Wifi or 3.5G " +
                "等付費型網路連線。";

            FluidLabel _contextLab = new FluidLabel(_msg,
                3, 40, 234, 320);
            _contextLab.ForeColor = Color.White;
            _contextLab.Font = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular);
            _contextLab.Alignment = StringAlignment.Near;
            _contextLab.LineAlignment = StringAlignment.Near;

            // Clears every StringFormatFlags bit on the message label's format.
            _contextLab.Format.FormatFlags = 0;
            _contextLab.Anchor = AnchorStyles.Top | AnchorStyles.Left
                | AnchorStyles.Right;
            this.Controls.Add(_contextLab);

            // Starts centred on the 240-wide panel: 70 + 100/2 = 120. OnSizeChanged recomputes
            // Left on each resize.
            okBtn = new FluidButton("繼續使用", 70, 260, 100, 32);
            okBtn.BackColor = MobileUtility.MobileColor.GetColor("#1338B9");
            okBtn.Click += new EventHandler(okBtn_Click);
            okBtn.ForeColor = Color.White;

            okBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            this.Controls.Add(okBtn);
        }

        /// <summary>
        /// Closes before raising Continue, so MainForm's handler re-enables its menu only after
        /// this screen is gone.
        /// </summary>
        void okBtn_Click(object sender, EventArgs e)
        {
            this.Close();
            if (Continue != null)
                Continue(this, e);
        }

        /// <summary>
        /// Re-centres the button on resize: a width of 240 gives (240-100)/2 = 70, matching its
        /// starting position.
        /// </summary>
        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);

            this.okBtn.Left = (this.Width - this.okBtn.Width) / 2;
        }
    }
}
