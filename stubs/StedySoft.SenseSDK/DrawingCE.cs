// Stand-in for StedySoft.SenseSDK.DrawingCE.Resolution, ...DrawingCE.SenseAPIs.SenseMessageBox and
// StedySoft.SenseSDK.Localization.SenseStrings of the outside StedySoft.SenseSDK library.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace StedySoft.SenseSDK.DrawingCE
{
    public static class Resolution
    {
        /// <summary>True on a high-density screen (VGA on a phone, 192 dpi or more here).</summary>
        public static bool ScreenIsVGA
        {
            get
            {
                using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                    return g.DpiX >= 192;
            }
        }
    }
}

namespace StedySoft.SenseSDK.DrawingCE.SenseAPIs
{
    using StedySoft.SenseSDK.Localization;

    public static class SenseMessageBox
    {
        /// <summary>Modal box with the text and the buttons captioned from SenseStrings.</summary>
        public static DialogResult Show(string text, string caption, SenseMessageBoxButtons buttons)
        {
            using (Form form = new Form())
            {
                form.Text = caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                Size textSize = TextRenderer.MeasureText(text, form.Font, new Size(420, 0), TextFormatFlags.WordBreak);
                form.ClientSize = new Size(Math.Max(240, textSize.Width + 24), Math.Min(500, textSize.Height + 24) + 40);

                Label label = new Label();
                label.Text = text;
                label.Dock = DockStyle.Fill;
                label.Padding = new Padding(8);
                FlowLayoutPanel bar = new FlowLayoutPanel();
                bar.Dock = DockStyle.Bottom;
                bar.Height = 38;
                bar.FlowDirection = FlowDirection.RightToLeft;
                if (buttons == SenseMessageBoxButtons.YesNo)
                {
                    form.CancelButton = AddButton(bar, SenseStrings.No, DialogResult.No);
                    form.AcceptButton = AddButton(bar, SenseStrings.Yes, DialogResult.Yes);
                }
                else
                    form.AcceptButton = form.CancelButton = AddButton(bar, SenseStrings.Ok, DialogResult.OK);
                form.Controls.Add(label);
                form.Controls.Add(bar);
                return form.ShowDialog();
            }
        }

        private static Button AddButton(Control bar, string text, DialogResult result)
        {
            Button button = new Button();
            button.Text = text;
            button.DialogResult = result;
            bar.Controls.Add(button);
            return button;
        }
    }
}

namespace StedySoft.SenseSDK.Localization
{
    /// <summary>The library's own button captions; the host program may replace them.</summary>
    public static class SenseStrings
    {
        public static string Ok = "OK";
        public static string Cancel = "Cancel";
        public static string Yes = "Yes";
        public static string No = "No";
    }
}
