/*
 * Displays a modal progress panel with a title icon, a title, a thin divider, a message line and a
 * cancel button. The static methods share one dialog held in a static field: Show creates it on
 * first use or reuses it, UpdateTitle and UpdateMessage change its text while it is open, and
 * CloseShow disposes it and clears the field. LayoutParts centres the parts against the divider's
 * width before an instance is shown. Pressing the cancel button raises ClickClose, and a Result
 * event shows the dialog again without a transition and then hides it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Collections.Generic;
using Fluid.Classes;
using MobileUtility;

namespace Fluid.Controls
{
    public class ProgressDialog : FluidPanel
    {
        private FluidLabel textLabel;
        private FluidLabel lblLine;
        private FluidLabel lblMessage;
        private FluidButton lblTitleImage;
        private FluidButton cancelBtn;

        /// <summary>
        /// Builds a 240×100 gradient panel holding the title icon, the title label, a 1-px grey
        /// divider, the message label and a red cancel button; LayoutParts sets their final
        /// positions later.
        /// </summary>
        protected override void InitControl()
        {
            base.InitControl();

            this.Bounds = new System.Drawing.Rectangle(0, 0, 240, 100);
            this.BackColor = System.Drawing.Color.Black;
            this.ForeColor = System.Drawing.Color.White;
            this.GradientFill = true;
            this.GradientFillOffset = 14;
            this.EnableDoubleBuffer = true;
            
            Image image_title = Resource.search;
            lblTitleImage = new FluidButton("", 4, 15, image_title.Width, image_title.Height);
            lblTitleImage.Image = image_title;
            lblTitleImage.Enabled = false;
            lblTitleImage.LineAlignment = StringAlignment.Center;
            lblTitleImage.Alignment = StringAlignment.Near;
            lblTitleImage.Anchor = AnchorStyles.None;
            lblTitleImage.Shape = ButtonShape.Flat;
            this.Controls.Add(lblTitleImage);

            textLabel = new FluidLabel("請稍候片刻...", 4, 15, this.Width - 8, 30);
            textLabel.Format.FormatFlags = 0;
            textLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            textLabel.Alignment = System.Drawing.StringAlignment.Near;
            textLabel.Font = new System.Drawing.Font(FontFamily.GenericSerif, 10, FontStyle.Regular);
            textLabel.ForeColor = System.Drawing.Color.White;
            this.Controls.Add(textLabel);

            // The divider's width, the panel width minus 40 (200 at the default size), is the
            // reference that LayoutParts centres every part against.
            lblLine = new FluidLabel(" ", 4, textLabel.Bottom + 1, this.Width - 40, 1);
            lblLine.Format.FormatFlags = 0;
            lblLine.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblLine.LineAlignment = StringAlignment.Center;
            lblLine.Alignment = StringAlignment.Center;
            lblLine.ForeColor = System.Drawing.Color.White;
            lblLine.BackColor = MobileColor.GetColor("#666666");
            this.Controls.Add(lblLine);

            lblMessage = new FluidLabel("", 4, 10, 200, 30);
            lblMessage.Format.FormatFlags = 0;
            lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left; 
            lblMessage.Alignment = System.Drawing.StringAlignment.Near;
            lblMessage.Font = new System.Drawing.Font(FontFamily.GenericSerif, 9, FontStyle.Regular);
            lblMessage.ForeColor = System.Drawing.Color.Gray;
            this.Controls.Add(lblMessage);

            // The starting left of lblLine.Left - 100, which is -96 here, puts the button outside
            // the panel until LayoutParts moves it near the divider's right end.
            cancelBtn = new FluidButton("X", lblLine.Left-100, 15, 20,20);
            cancelBtn.ForeColor = System.Drawing.Color.White;
            cancelBtn.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            cancelBtn.BackColor = Color.Red;
            cancelBtn.Click += new EventHandler(cancelBtn_Click);
            cancelBtn.Font = new System.Drawing.Font(FontFamily.GenericSerif, 9, FontStyle.Regular);
            cancelBtn.Visible = true;
            cancelBtn.Shape = ButtonShape.Rectangle;
            this.Controls.Add(cancelBtn);
        }

        /// <summary>
        /// Backing store for ClickClose; the cancel button is what raises it.
        /// </summary>
        private event EventHandler m_ClickClose;
        public event EventHandler ClickClose
        {
            add { m_ClickClose += value; }
            remove { m_ClickClose -= value; }
        }
        /// <summary>
        /// Raises ClickClose with this dialog as sender, and only when at least one handler is
        /// attached.
        /// </summary>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            if (m_ClickClose != null)
            {
                m_ClickClose(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 抬頭
        /// </summary>
        public string Title
        {
            // Null or blank text is replaced by the default waiting text, which is written back to
            // the label, so reading Title can change it.
            get
            {
                if (this.textLabel.Text==null || this.textLabel.Text.Trim() == "")
                {
                    this.textLabel.Text = "請稍候片刻...";
                }

                return this.textLabel.Text;
            }
            set
            {
                // Multi-line titles are aligned to the top, and single-line or null titles are
                // centred vertically.
                this.textLabel.Text = value;
                if (value != null && value.IndexOf('\n') >= 0)
                    this.textLabel.LineAlignment = System.Drawing.StringAlignment.Near;
                else
                    this.textLabel.LineAlignment = System.Drawing.StringAlignment.Center;
            }
        }
        /// <summary>
        /// 訊息提醒
        /// </summary>
        public string Message
        {
            get
            {
                return this.lblMessage.Text;
            }
            set
            {
                this.lblMessage.Text = value;
                if (value != null && value.IndexOf('\n') >= 0)
                    this.lblMessage.LineAlignment = System.Drawing.StringAlignment.Near;
                else
                    this.lblMessage.LineAlignment = System.Drawing.StringAlignment.Center;
            }
        }

        /// <summary>
        /// Applies the stored backColor when it isn't empty, lays the parts out and shows the panel
        /// modally, sliding up from the bottom; the cancel button keeps its current visibility.
        /// </summary>
        public void Show()
        {
            if (!backColor.IsEmpty)
                this.BackColor = this.backColor;

            this.LayoutParts();

            this.ShowModal(ShowTransition.FromBottom);
        }

        /// <summary>
        /// Lays the parts out first so they are already in place when the base class displays the
        /// panel.
        /// </summary>
        public override void Show(ShowTransition transition)
        {
            this.LayoutParts();

            base.Show(transition);
        }

        /// <summary>
        /// Example at the default size: cx = (240 - 200) / 2 = 20, so the icon, divider and message
        /// all start at x = 20. The title sits 7 px right of the icon and the divider 10 px below
        /// it, the message 7 px below the divider, and the cancel button at 220 - 20 = 200.
        /// </summary>
        private void LayoutParts()
        {
            int cx = (this.Width - this.lblLine.Width) / 2;
            this.lblTitleImage.Left = cx;
            this.textLabel.Left = this.lblTitleImage.Right + 7;
            
            
            this.lblLine.Top = this.lblTitleImage.Bottom+10;
            this.lblLine.Left = cx;
            this.lblMessage.Top = this.lblLine.Bottom + 7;
            this.lblMessage.Left = cx;

            this.cancelBtn.Left = this.lblLine.Right - 20;
        }
        /// <summary>
        /// Changes the title of the tracked dialog; with no dialog open it does nothing.
        /// </summary>
        public static void UpdateTitle(string sTitle)
        {
            if (dialog != null)
            {
                dialog.Title = sTitle;
            }
        }

        /// <summary>
        /// Changes the message of the tracked dialog; with no dialog open it does nothing.
        /// </summary>
        public static void UpdateMessage(string msg)
        {
            if (dialog != null)
            {
                dialog.Message = msg;
            }
        }
        /// <summary>
        /// Closes, hides and disposes the tracked dialog and clears the field, so the next static
        /// Show creates a new one.
        /// </summary>
        public static void CloseShow()
        {
            if (dialog != null)
            {
                dialog.Close(ShowTransition.None);
                dialog.Visible = false;
                dialog.Dispose();
                ProgressDialog.dialog = null;
            }
        }
        /// <summary>
        /// Uses the default waiting text as the title and leaves the background colour unchanged.
        /// </summary>
        public static void Show(string message)
        {
            ProgressDialog.Show("請稍候片刻...", message, Color.Empty);
        }
        /// <summary>
        /// The one dialog shared by the static methods: created by the first static Show and
        /// cleared by CloseShow.
        /// </summary>
        private static ProgressDialog dialog;

        private event EventHandler<DialogEventArgs> m_Result;
        public event EventHandler<DialogEventArgs> Result
        {
            add { m_Result += value; }
            remove { m_Result -= value; }
        }
        /// <summary>
        /// Reuses the tracked dialog if there is one, so a colour set earlier stays unless a
        /// non-empty one is passed. Each call attaches dialog_Result to Result, shows the panel
        /// modally from the bottom, focuses it and then hides the cancel button, so dialogs opened
        /// this way have no cancel button.
        /// </summary>
        public static void Show(string title, string message, Color backColor)
        {
            if (dialog == null)
                dialog = new ProgressDialog();
            if (!backColor.IsEmpty)
                dialog.BackColor = backColor;

            dialog.Message = message;
            dialog.Title = title;

            dialog.m_Result +=new EventHandler<DialogEventArgs>(dialog_Result);
            dialog.ShowModal(ShowTransition.FromBottom);
            dialog.Focus();
            dialog.Visible = true;

            dialog.HideCloseButton();
        }
        public void HideCloseButton()
        {
            cancelBtn.Visible = false;
        }

        /// <summary>
        /// On a Result event, shows the tracked dialog modally with no transition and then hides
        /// it; with no tracked dialog it does nothing.
        /// </summary>
        private static void dialog_Result(object sender, DialogEventArgs e)
        {
            if (dialog != null)
            {
                    dialog.ShowModal(ShowTransition.None);
                    dialog.Visible = false;
            }
        }
    }
}
