/*
 * A bottom-anchored toolbar for the map view with six icon buttons, each carrying a Command string
 * for its action. InitControl builds the buttons at fixed pixel positions. PhoneNumberAvailable,
 * CanSendEMail and SetWikiMode show or hide buttons and keep m_ButtonCount in step. LayoutButtons
 * then places the visible buttons left to right with equal gaps across the panel width, and
 * OnSizeChanged repeats that layout whenever the panel is resized.
 */
using System.Windows.Forms;
using Fluid.Controls;
using System.Drawing;
using Next2Me.Properties;
using Fluid;

namespace Next2Me {
    class MapViewToolbar : FluidPanel {
        FluidButton m_PhoneCallButton;
        FluidButton m_AddContactButton;
        FluidButton m_EMailButton;
        FluidButton m_SMSButton;
        FluidButton m_InfoButton;
        FluidButton m_InternetButton;
        /// <summary>
        /// Number of buttons LayoutButtons divides the width among; the gaps only fill the panel
        /// evenly while this equals the number of visible buttons.
        /// </summary>
        int m_ButtonCount;

        /// <summary>
        /// Sets the panel styling and creates the buttons; five start visible and the website
        /// button starts hidden.
        /// </summary>
        protected override void InitControl() {
            base.InitControl();

            BackColor = Color.SlateGray;
            ForeColor = Color.White;
            GradientFill = true;
            Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            m_ButtonCount = 5;
            // Gap between buttons for the initial unscaled layout: with 5 buttons, (236 - 150) / 4
            // = 21 after integer division, leaving a 2-pixel margin at each side of the 240-pixel
            // panel.
            int offs = (236 - m_ButtonCount * 30) / (m_ButtonCount - 1);
            Bounds = new Rectangle(0, 0, 240, 34);

            m_PhoneCallButton = new FluidButton("", 2, 2, 30, 30);
            m_PhoneCallButton.Command = "PHONE_CALL";
            m_PhoneCallButton.ButtonSize = new Size(30, 30);
            m_PhoneCallButton.Anchor = AnchorStyles.None;
            m_PhoneCallButton.Shape = ButtonShape.TextIconLeft;
            m_PhoneCallButton.BackColor = Color.SlateGray;
            m_PhoneCallButton.ForeColor = Color.White;
            m_PhoneCallButton.Image = Resources.PHONE_CALL;

            // Each button starts at the previous one's right edge plus the gap, so the 30-pixel
            // buttons land at x = 2, 53, 104 and so on.
            m_AddContactButton = new FluidButton("", m_PhoneCallButton.Bounds.Right + offs, 2, 30, 30);
            m_AddContactButton.Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
            m_AddContactButton.Command = "ADD_CONTACT";
            m_AddContactButton.ButtonSize = new Size(30, 30);
            m_AddContactButton.Anchor = AnchorStyles.None;
            m_AddContactButton.Shape = ButtonShape.TextIconLeft;
            m_AddContactButton.BackColor = Color.SlateGray;
            m_AddContactButton.ForeColor = Color.White;
            m_AddContactButton.Image = Resources.ADD_CONTACT;

            m_EMailButton = new FluidButton("", m_AddContactButton.Bounds.Right + offs, 2, 30, 30);
            m_EMailButton.Command = "SEND_EMAIL";
            m_EMailButton.ButtonSize = new Size(30, 30);
            m_EMailButton.Anchor = AnchorStyles.None;
            m_EMailButton.Shape = ButtonShape.TextIconLeft;
            m_EMailButton.BackColor = Color.SlateGray;
            m_EMailButton.ForeColor = Color.White;
            m_EMailButton.Image = Resources.SEND_EMAIL;

            m_SMSButton = new FluidButton("", m_EMailButton.Bounds.Right + offs, 2, 30, 30);
            m_SMSButton.Command = "SEND_SMS";
            m_SMSButton.ButtonSize = new Size(30, 30);
            m_SMSButton.Anchor = AnchorStyles.None;
            m_SMSButton.Shape = ButtonShape.TextIconLeft;
            m_SMSButton.BackColor = Color.SlateGray;
            m_SMSButton.ForeColor = Color.White;
            m_SMSButton.Image = Resources.SEND_SMS;

            m_InfoButton = new FluidButton("", m_SMSButton.Bounds.Right + offs, 2, 30, 30);
            m_InfoButton.Font = new Font(FontFamily.GenericSerif, 12, FontStyle.Bold);
            m_InfoButton.Command = "SHOW_INFO";
            m_InfoButton.ButtonSize = new Size(30, 30);
            m_InfoButton.Anchor = AnchorStyles.None;
            m_InfoButton.Shape = ButtonShape.TextIconLeft;
            m_InfoButton.BackColor = Color.SlateGray;
            m_InfoButton.ForeColor = Color.White;
            m_InfoButton.Image = Resources.INFORMATION;

            m_InternetButton = new FluidButton("", m_SMSButton.Bounds.Right + offs, 2, 30, 30);
            m_InternetButton.Font = new Font(FontFamily.GenericSerif, 12, FontStyle.Bold);
            m_InternetButton.Command = "SHOW_WEBSITE";
            m_InternetButton.ButtonSize = new Size(30, 30);
            m_InternetButton.Anchor = AnchorStyles.None;
            m_InternetButton.Shape = ButtonShape.TextIconLeft;
            m_InternetButton.BackColor = Color.SlateGray;
            m_InternetButton.ForeColor = Color.White;
            m_InternetButton.Image = Resources.GO_WEBSITE;
            // Stays hidden until SetWikiMode(true) shows it.
            m_InternetButton.Visible = false;

            Controls.Add(m_SMSButton);
            Controls.Add(m_EMailButton);

            Controls.Add(m_PhoneCallButton);
            Controls.Add(m_AddContactButton);
            Controls.Add(m_InfoButton);
            Controls.Add(m_InternetButton);
        }

        /// <summary>
        /// Acts only when the visibility really changes, so repeating the same value does not push
        /// m_ButtonCount further up or down.
        /// </summary>
        public void PhoneNumberAvailable(bool isPhoneNumberAvailable) {
            if (m_PhoneCallButton.Visible != isPhoneNumberAvailable) {
                m_PhoneCallButton.Visible = isPhoneNumberAvailable;

                if (isPhoneNumberAvailable)
                    m_ButtonCount++;
                else
                    m_ButtonCount--;

                LayoutButtons();
            }
        }

        /// <summary>
        /// Same pattern for the e-mail button: the count moves by one only on an actual change, and
        /// then the layout is redone.
        /// </summary>
        public void CanSendEMail(bool canSendEMail) {
            if (m_EMailButton.Visible != canSendEMail) {
                m_EMailButton.Visible = canSendEMail;

                if (canSendEMail)
                    m_ButtonCount++;
                else
                    m_ButtonCount--;

                LayoutButtons();
            }
        }

        /// <summary>
        /// Wiki mode leaves only the website and info buttons; otherwise the four contact buttons
        /// and info show. The count is set outright, which discards earlier adjustments made by
        /// PhoneNumberAvailable and CanSendEMail.
        /// </summary>
        public void SetWikiMode(bool isWikiMode) {
            m_SMSButton.Visible = !isWikiMode;
            m_EMailButton.Visible = !isWikiMode;
            m_PhoneCallButton.Visible = !isWikiMode;
            m_AddContactButton.Visible = !isWikiMode;
            m_InternetButton.Visible = isWikiMode;
            m_InfoButton.Visible = true;
            m_ButtonCount = isWikiMode ? 2 : 5;

            LayoutButtons();
        }

        /// <summary>
        /// Redoes the layout so the gaps match the new width.
        /// </summary>
        protected override void OnSizeChanged(Size oldSize, Size newSize) {
            base.OnSizeChanged(oldSize, newSize);

            // Skips layout until InitControl has created the buttons, since its Bounds assignment
            // comes before them.
            if (m_PhoneCallButton == null)
                return;

            LayoutButtons();
        }

        /// <summary>
        /// Places the visible buttons in the fixed order phone, add contact, e-mail, SMS, website,
        /// info, whatever order they were added to Controls in.
        /// </summary>
        private void LayoutButtons() {
            int buttonWidth = ScaleX(30);
            int buttonHeight = ScaleY(30);
            int buttonTop = ScaleY(2);
            int buttonLeft = ScaleX(2);
            int spaceSize = 1;

            // The gap is the width left after two margins and all buttons, shared among the spaces
            // between buttons. In wiki mode on a 240-wide panel, if the scaling keeps 30 and 2
            // unchanged, (240 - 4 - 60) / 1 = 176. That puts the website button at x = 2 and info
            // at x = 208. With one button or none, the gap stays 1 and no division by zero occurs.
            if (m_ButtonCount > 1)
                spaceSize = (Width - buttonLeft * 2 - m_ButtonCount * buttonWidth) / (m_ButtonCount - 1);

            int nextLeft = buttonLeft;

            if (m_PhoneCallButton.Visible) {
                m_PhoneCallButton.Bounds = new Rectangle(nextLeft, buttonTop, buttonWidth, buttonHeight);
                nextLeft += spaceSize + buttonWidth;
            }

            if (m_AddContactButton.Visible) {
                m_AddContactButton.Bounds = new Rectangle(nextLeft, buttonTop, buttonWidth, buttonHeight);
                nextLeft += spaceSize + buttonWidth;
            }

            if (m_EMailButton.Visible) {
                m_EMailButton.Bounds = new Rectangle(nextLeft, buttonTop, buttonWidth, buttonHeight);
                nextLeft += spaceSize + buttonWidth;
            }

            if (m_SMSButton.Visible) {
                m_SMSButton.Bounds = new Rectangle(nextLeft, buttonTop, buttonWidth, buttonHeight);
                nextLeft += spaceSize + buttonWidth;
            }

            if (m_InternetButton.Visible) {
                m_InternetButton.Bounds = new Rectangle(nextLeft, buttonTop, buttonWidth, buttonHeight);
                nextLeft += spaceSize + buttonWidth;
            }

            if (m_InfoButton.Visible) {
                m_InfoButton.Bounds = new Rectangle(nextLeft, buttonTop, buttonWidth, buttonHeight);
                nextLeft += spaceSize + buttonWidth;
            }
        }
    }
}
