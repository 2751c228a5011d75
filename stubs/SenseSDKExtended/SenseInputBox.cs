// Stand-in for SenseSDKExtended.DrawingCEEx.SenseAPIsEx.SenseInputBox of the outside "SenseSDK
// Extended" add-on library: a small modal box asking for one line (HTCStyle1) or several (HTCStyle2).
using System;
using System.Drawing;
using System.Windows.Forms;

using StedySoft.SenseSDK.Localization;

namespace SenseSDKExtended.DrawingCEEx.SenseAPIsEx
{
    public static class SenseInputBox
    {
        public static class HTCStyle1
        {
            /// <summary>Returns the text entered, or null when cancelled.</summary>
            public static string InputBox(string message, string title, string defaultResponse)
            {
                return Ask(message, title, defaultResponse, false);
            }
        }

        public static class HTCStyle2
        {
            /// <summary>Returns the lines entered, or null when cancelled.</summary>
            public static string InputBox(string message, string title, string defaultResponse)
            {
                return Ask(message, title, defaultResponse, true);
            }
        }

        private static string Ask(string message, string title, string defaultResponse, bool multiline)
        {
            using (Form form = new Form())
            {
                form.Text = title;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                form.ClientSize = new Size(260, multiline ? 170 : 100);

                Label label = new Label();
                label.Text = message;
                label.SetBounds(8, 8, 244, 18);
                TextBox box = new TextBox();
                box.Multiline = multiline;
                box.AcceptsReturn = multiline;
                box.ScrollBars = multiline ? ScrollBars.Vertical : ScrollBars.None;
                box.Text = defaultResponse;
                box.SetBounds(8, 30, 244, multiline ? 90 : 20);
                Button ok = new Button();
                ok.Text = SenseStrings.Ok;
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(96, form.ClientSize.Height - 34, 75, 26);
                Button cancel = new Button();
                cancel.Text = SenseStrings.Cancel;
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(177, form.ClientSize.Height - 34, 75, 26);
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                if (!multiline)
                    form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        }
    }
}
