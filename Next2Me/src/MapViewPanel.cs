/*
 * Lays out a page of header, map area and toolbar, and draws a simple map with two round marks for
 * the searched position and the found item. SetBusinessItem stores the position and item, sets the
 * header and the toolbar buttons for the kind of item, and calls LayoutMap, which places the
 * marks. OnSizeChanged re-lays the three areas and then calls LayoutMap again. OnToolbarCommand
 * turns each toolbar command into a call, contact, mail, text message, details page or browser,
 * asking first where Confirm is used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DeviceStandIns;
using Fluid.Classes;
using Fluid.Controls;
using GeoFramework;
using Next2Me.Classes;

namespace Next2Me
{
    /// <summary>
    /// Map page: the name of the item, a plain map with the searched position and the item as two
    /// marks placed to scale, and the toolbar to call, add, mail, text, show details or open the
    /// article.
    /// </summary>
    class MapViewPanel : FluidPanel
    {
        private const int HEADER_HEIGHT = 24;
        private const int TOOLBAR_HEIGHT = 34;
        private const int MARK_SIZE = 12;
        private const int MAP_MARGIN = 24;

        private MapViewHeader m_Header;
        private FluidPanel m_Map;
        private FluidButton m_OwnMark;
        private FluidButton m_ItemMark;
        private FluidLabel m_OwnLabel;
        private FluidLabel m_DistanceLabel;
        private MapViewToolbar m_Toolbar;

        /// <summary>
        /// Invalid until SetBusinessItem runs, which keeps LayoutMap from placing marks before a
        /// search position is known.
        /// </summary>
        private Position m_UsedPosition = Position.Invalid;
        private BusinessDetailItem m_Item;

        protected override void InitControl()
        {
            base.InitControl();

            this.Bounds = new Rectangle(0, 0, 240, 300);
            this.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;

            m_Header = new MapViewHeader();
            m_Header.Bounds = new Rectangle(0, 0, this.Width, HEADER_HEIGHT);
            m_Header.Anchor = AnchorStyles.None;

            m_Map = new FluidPanel();
            // The map takes the height the header and toolbar leave: 300 - 24 - 34 = 242 at design
            // size.
            m_Map.Bounds = new Rectangle(0, HEADER_HEIGHT, this.Width, this.Height - HEADER_HEIGHT - TOOLBAR_HEIGHT);
            m_Map.Anchor = AnchorStyles.None;
            m_Map.BackColor = Color.Beige;

            // The marks are disabled buttons, used only as round coloured dots.
            m_OwnMark = new FluidButton("", 0, 0, MARK_SIZE, MARK_SIZE);
            m_OwnMark.Shape = ButtonShape.Ellipse;
            m_OwnMark.BackColor = Color.RoyalBlue;
            m_OwnMark.Anchor = AnchorStyles.None;
            m_OwnMark.Enabled = false;

            m_ItemMark = new FluidButton("", 0, 0, MARK_SIZE, MARK_SIZE);
            m_ItemMark.Shape = ButtonShape.Ellipse;
            m_ItemMark.BackColor = Color.Red;
            m_ItemMark.Anchor = AnchorStyles.None;
            m_ItemMark.Enabled = false;

            // Labels the searched-position mark; LayoutMap moves it beside that mark.
            m_OwnLabel = new FluidLabel("You", 0, 0, 40, 14);
            m_OwnLabel.Anchor = AnchorStyles.None;
            m_OwnLabel.Font = new Font(FontFamily.GenericSansSerif, 7.0f, FontStyle.Bold);
            m_OwnLabel.ForeColor = Color.RoyalBlue;

            m_DistanceLabel = new FluidLabel("", 4, 2, 200, 14);
            m_DistanceLabel.Anchor = AnchorStyles.None;
            m_DistanceLabel.Font = new Font(FontFamily.GenericSansSerif, 7.0f, FontStyle.Regular);
            m_DistanceLabel.ForeColor = Color.Black;

            m_Map.Controls.Add(m_DistanceLabel);
            m_Map.Controls.Add(m_OwnLabel);
            m_Map.Controls.Add(m_OwnMark);
            m_Map.Controls.Add(m_ItemMark);

            m_Toolbar = new MapViewToolbar();
            m_Toolbar.Bounds = new Rectangle(0, this.Height - TOOLBAR_HEIGHT, this.Width, TOOLBAR_HEIGHT);
            m_Toolbar.Anchor = AnchorStyles.None;
            // Every toolbar button arrives here as a command string.
            m_Toolbar.Command += OnToolbarCommand;

            this.Controls.Add(m_Header);
            this.Controls.Add(m_Map);
            this.Controls.Add(m_Toolbar);
        }

        /// <summary>
        /// Shows the item found at usedPosition; a null item leaves the page as it was.
        /// </summary>
        public void SetBusinessItem(Position usedPosition, BusinessDetailItem item)
        {
            if (item == null) return;
            m_UsedPosition = usedPosition;
            m_Item = item;

            m_Header.SetHeaderText(item.Name);

            // Wiki mode first, since leaving it shows every button again.
            m_Toolbar.SetWikiMode(item is WikipediaDetailItem);
            // Phone and mail buttons follow whether the item has those values; for an article, the
            // wiki mode alone decides the buttons.
            if (!(item is WikipediaDetailItem))
            {
                m_Toolbar.PhoneNumberAvailable(!String.IsNullOrEmpty(item.PhoneNumber));
                m_Toolbar.CanSendEMail(!String.IsNullOrEmpty(item.EMail));
            }
            LayoutMap();
        }

        /// <summary>
        /// Places the two marks around the middle of the map at one scale for both axes, so that
        /// the larger of the east and north offsets fills the map less its margin.
        /// </summary>
        private void LayoutMap()
        {
            // Nothing can be placed without both an item and a valid search position.
            if (m_Item == null || m_UsedPosition.IsInvalid) return;

            double lat0 = m_UsedPosition.Latitude.DecimalDegrees;
            // Offsets of the item from the search position, with the longitude difference shrunk
            // by the cosine of the search latitude so both axes use one unit.
            double east = (m_Item.Position.Longitude.DecimalDegrees - m_UsedPosition.Longitude.DecimalDegrees) * 111320.0 * Math.Cos(lat0 * Math.PI / 180);
            double north = (m_Item.Position.Latitude.DecimalDegrees - lat0) * 110540.0;

            int margin = this.ScaleX(MAP_MARGIN);
            // Half the map less the margin, at least 1, gives the room on each side of the centre.
            double halfWidth = Math.Max(1, m_Map.Width / 2 - margin);
            double halfHeight = Math.Max(1, m_Map.Height / 2 - margin);
            // The centre lies halfway between the two points, so each mark sits half an offset
            // from it. At design size, halves of 96 by 97 with east 400 and north -100 give 96/200
            // = 0.48 against 97/50 = 1.94, so the scale is 0.48. Offsets under 2 count as 2, so
            // close points stay near the centre.
            double scale = Math.Min(halfWidth / Math.Max(1, Math.Abs(east / 2)), halfHeight / Math.Max(1, Math.Abs(north / 2)));

            int centerX = m_Map.Width / 2, centerY = m_Map.Height / 2;
            int mark = this.ScaleX(MARK_SIZE);
            // Screen y grows downward, so north is added for the own mark and subtracted for the
            // item. With the example above, the own mark lands at (24, 97) and the item at (216,
            // 145).
            Point own = new Point(centerX - (int)(east / 2 * scale), centerY + (int)(north / 2 * scale));
            Point item = new Point(centerX + (int)(east / 2 * scale), centerY - (int)(north / 2 * scale));

            // Bounds are shifted by half the mark, so each dot is centred on its point.
            m_OwnMark.Bounds = new Rectangle(own.X - mark / 2, own.Y - mark / 2, mark, mark);
            m_ItemMark.Bounds = new Rectangle(item.X - mark / 2, item.Y - mark / 2, mark, mark);
            // The label goes on the side of the mark that has room.
            int labelWidth = this.ScaleX(40);
            // A mark left of centre gets its label on the right, otherwise on the left,
            // right-aligned against the dot. With the own mark at x 24 and a 12-pixel mark, the
            // label starts at 32.
            int labelLeft = own.X < centerX ? own.X + mark / 2 + 2 : own.X - mark / 2 - 2 - labelWidth;
            m_OwnLabel.Alignment = own.X < centerX ? StringAlignment.Near : StringAlignment.Far;
            m_OwnLabel.Bounds = new Rectangle(labelLeft, own.Y - mark / 2, labelWidth, this.ScaleY(14));
            m_Map.Invalidate();
        }

        public override void OnPaint(FluidPaintEventArgs e)
        {
            // Set at each paint, so the distance follows the unit chosen in the menu at once.
            string distance = m_Item == null ? "" : Properties.Resources.DETAIL_FIELD_DISTANCE + " " + m_Item.GetFormattedDistance();
            // Assigned only when the text differs from what the label already holds.
            if (m_DistanceLabel.Text != distance) m_DistanceLabel.Text = distance;
            base.OnPaint(e);
        }

        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
            // A size change arriving before InitControl has built the children has nothing to
            // place.
            if (m_Header == null) return;

            // Heights are scaled here, unlike in InitControl, and the map again gets what remains
            // between header and toolbar.
            int headerHeight = this.ScaleY(HEADER_HEIGHT), toolbarHeight = this.ScaleY(TOOLBAR_HEIGHT);
            m_Header.Bounds = new Rectangle(0, 0, this.Width, headerHeight);
            m_Map.Bounds = new Rectangle(0, headerHeight, this.Width, this.Height - headerHeight - toolbarHeight);
            m_Toolbar.Bounds = new Rectangle(0, this.Height - toolbarHeight, this.Width, toolbarHeight);
            m_DistanceLabel.Bounds = new Rectangle(this.ScaleX(4), this.ScaleY(2), this.Width - this.ScaleX(8), this.ScaleY(14));
            // The marks depend on the new map size, so they are placed again.
            LayoutMap();
        }

        private void OnToolbarCommand(object sender, CommandEventArgs e)
        {
            // Copied to a local, so the confirm actions below act on this item even if
            // SetBusinessItem changes the page before the user answers.
            BusinessDetailItem item = m_Item;
            if (item == null) return;

            switch (e.Command)
            {
                case "PHONE_CALL":
                    // Calling and texting both need a phone number and stop with an error without
                    // one.
                    if (String.IsNullOrEmpty(item.PhoneNumber))
                    {
                        ShowError(Properties.Resources.ERROR_NO_MOBILE_PHONENUMBER_FOUND);
                        break;
                    }
                    // INSERT-NAME in the resource text is replaced by the item name; the call
                    // starts only on Yes.
                    Confirm(Properties.Resources.MESSAGE_CALL.Replace("INSERT-NAME", item.Name),
                        delegate { Phone.Talk(item.PhoneNumber); });
                    break;

                case "ADD_CONTACT":
                    Contacts.Add(item.Name, item.Street, item.City, item.Region, item.Country, item.PhoneNumber, item.EMail);
                    MessageDialog.Show(Properties.Resources.CONTACT_ADDED, "Ok", null);
                    break;

                case "SEND_EMAIL":
                    // Mailing needs at least one mail account on the device.
                    if (EMail.AccountCount == 0)
                    {
                        ShowError(Properties.Resources.ERROR_NO_EMAIL_ACCOUNT_FOUND);
                        break;
                    }
                    Confirm(Properties.Resources.MESSAGE_SUBJECT.Replace("INSERT-NAME", item.Name).Replace("INSERT-EMAIL", item.EMail),
                        delegate { EMail.Send(item.EMail, item.Name, GetMessageBody(item)); });
                    break;

                case "SEND_SMS":
                    if (String.IsNullOrEmpty(item.PhoneNumber))
                    {
                        ShowError(Properties.Resources.ERROR_NO_MOBILE_PHONENUMBER_FOUND);
                        break;
                    }
                    // A failure to send shows an error, and the break inside the catch skips the
                    // sent message.
                    try
                    {
                        Sms.Send(item.PhoneNumber, GetMessageBody(item));
                    }
                    catch (Exception)
                    {
                        ShowError(Properties.Resources.ERROR_SEND_SMS);
                        break;
                    }
                    MessageDialog.Show(Properties.Resources.SMS_SENT + " " + item.PhoneNumber, "Ok", null);
                    break;

                case "SHOW_INFO":
                    Pages.Instance.ShowBusinessItemDetails(item);
                    break;

                case "SHOW_WEBSITE":
                    WikipediaDetailItem article = item as WikipediaDetailItem;
                    // Only articles carry a URL; for other items this command does nothing.
                    if (article != null) Browser.Open(article.Url);
                    break;
            }
        }

        private static string GetMessageBody(BusinessDetailItem item)
        {
            // Fills the placeholders of the body resource with name, street, city and phone
            // number; used by both mail and text message.
            return Properties.Resources.MESSAGE_BODY.Replace("INSERT-NAME", item.Name).Replace("INSERT-STREET", item.Street)
                .Replace("INSERT-CITY", item.City).Replace("INSERT-PHONE", item.PhoneNumber);
        }

        private static void ShowError(string message)
        {
            MessageDialog.Show(message, Properties.Resources.ERROR_CLOSE, null);
        }

        /// <summary>
        /// Asks with Yes and No and runs the action on Yes.
        /// </summary>
        private void Confirm(string message, MethodInvoker onYes)
        {
            MessageDialog dialog = new MessageDialog();
            dialog.Message = message;
            dialog.OkText = Properties.Resources.BUTTON_YES;
            dialog.CancelText = Properties.Resources.BUTTON_NO;
            // The handler disposes the dialog before running the action, and any answer other than
            // OK only closes it.
            dialog.Result += delegate(object sender, DialogEventArgs e)
            {
                dialog.Dispose();
                if (e.Result == DialogResult.OK) onYes();
            };
            dialog.ShowModal(ShowTransition.None);
        }
    }
}
