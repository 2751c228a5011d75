/*
 * Hosts five pages (main menu, search results, map view, details, summary) and moves forward
 * through them as the user drills down. GPS and GSM events from PositionDetection store the latest
 * fix and its source, update the shared indicator image and enable the main menu. Choosing a main
 * menu entry searches for local businesses around a snapshot of that fix, fills the result list
 * and moves forward. Choosing a result passes the same snapshot and the item to the map page. The
 * public Show methods fill the details or summary page and move forward. The static Instance is
 * set in the constructor.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using Fluid.Controls;
using GeoFramework;

namespace Next2Me
{
    class Pages : NavigationPanel
    {
        /// <summary>
        /// PT_NONE until the first position event; each handler sets its own value, and the
        /// indicator click chooses its message from it.
        /// </summary>
        enum POSITIONTYPE { PT_NONE, PT_GSM, PT_GPS };

        /// <summary>
        /// Assigned in the constructor, so it is null until a Pages is built and then refers to the
        /// most recently constructed one.
        /// </summary>
        private static Pages m_Instance;
        public static Pages Instance { get { return m_Instance; } }

        /// <summary>
        /// Latest fix from either source. It stays Position.Invalid until a handler runs, and while
        /// invalid ItemSelected ignores every selection.
        /// </summary>
        private Position m_CurrentPosition = Position.Invalid;

        /// <summary>
        /// Snapshot taken in PerformSearch and later passed to the map page with the chosen result.
        /// The map therefore uses the position the search used, even if m_CurrentPosition has
        /// changed since.
        /// </summary>
        private Position m_UsedPosition = Position.Invalid;

        /// <summary>
        /// One button instance sits in every page's button bar, so an image change from a handler
        /// shows on all five pages.
        /// </summary>
        private FluidButton m_PositionQualityIndicator;
        private PageControl m_MainMenuPage;
        private PageControl m_SearchResultPage;
        private PageControl m_MapViewPage;
        private PageControl m_DetailsPage;
        private PageControl m_SummaryPage;

        private Next2Me.ListBoxes.CommonListBox m_MainMenuListBox;
        private Next2Me.ListBoxes.BusinessListBox m_SearchResultListBox;

        private POSITIONTYPE m_PositionType = POSITIONTYPE.PT_NONE;

        public Pages()
        {
            m_Instance = this;
        }

        protected override void InitControl()
        {
            base.InitControl();
            this.BackColor = System.Drawing.Color.Empty;

            m_MainMenuPage = new PageControl("Next2Me");
            m_SearchResultPage = new PageControl("SearchResults");
            m_MapViewPage = new PageControl(Properties.Resources.HEADER_MAPVIEW_TAB);
            m_DetailsPage = new PageControl(Properties.Resources.HEADER_DETAILS_TAB);
            m_SummaryPage = new PageControl(Properties.Resources.HEADER_SUMMARY_TAB);

            m_MainMenuPage.Control = new Next2Me.ListBoxes.CommonListBox();
            // Stays disabled until the first GPS or GSM event enables it, so no search can start
            // without a fix.
            m_MainMenuPage.Control.Enabled = false;
            m_SearchResultPage.Control = new Next2Me.ListBoxes.BusinessListBox();
            m_MapViewPage.Control = new Next2Me.MapViewPanel();
            m_DetailsPage.Control = new Next2Me.DetailViewPanel();
            m_SummaryPage.Control = new Next2Me.SummaryViewPanel();

            this.BackButton.Font = new Font(FontFamily.GenericSansSerif, 7.0f, FontStyle.Regular);

            // Starts with the "not available" image, which a handler replaces with the GPS or GSM
            // image.
            m_PositionQualityIndicator = new FluidButton(Properties.Resources.POSITION_NA);
            m_PositionQualityIndicator.Enabled = true;
            m_PositionQualityIndicator.Click += OnPositionQualityIndicatorClick;
            m_MainMenuPage.Buttons.Add(m_PositionQualityIndicator);
            m_SearchResultPage.Buttons.Add(m_PositionQualityIndicator);
            m_MapViewPage.Buttons.Add(m_PositionQualityIndicator);
            m_DetailsPage.Buttons.Add(m_PositionQualityIndicator);
            m_SummaryPage.Buttons.Add(m_PositionQualityIndicator);

            m_MainMenuPage.Buttons.Width = 27;
            m_SearchResultPage.Buttons.Width = 27;
            m_MapViewPage.Buttons.Width = 27;
            m_DetailsPage.Buttons.Width = 27;
            m_SummaryPage.Buttons.Width = 27;

            // These casts cannot yield null because the controls were created above with exactly
            // these types.
            m_MainMenuListBox = m_MainMenuPage.Control as Next2Me.ListBoxes.CommonListBox;
            m_SearchResultListBox = m_SearchResultPage.Control as Next2Me.ListBoxes.BusinessListBox;
            // Both lists share one handler, which tells them apart by sender.
            m_MainMenuListBox.ItemSelected += ItemSelected;
            m_SearchResultListBox.ItemSelected += ItemSelected;

            m_MainMenuListBox.Items = Next2Me.Classes.ListBuilder.GetMainMenuList();

            // Pages get their indices in the order they are added, which puts the main menu at
            // index 0.
            this.Pages.Add(m_MainMenuPage);
            this.Pages.Add(m_SearchResultPage);
            this.Pages.Add(m_MapViewPage);
            this.Pages.Add(m_DetailsPage);
            this.Pages.Add(m_SummaryPage);

            this.SelectedIndex = 0;

            // Subscribed only after the pages and indicator exist, because the handlers write to
            // both.
            PositionDetection.Instance.OnGPSPositionDetected += new PositionDetected(OnGPSPositionDetected);
            PositionDetection.Instance.OnGSMPositionDetected += new PositionDetected(OnGSMPositionDetected);
        }

        /// <summary>
        /// Any type other than NONE or GSM falls into the GPS branch, and both branches format the
        /// stored latitude and longitude into a resource template.
        /// </summary>
        private void OnPositionQualityIndicatorClick(object sender, EventArgs e)
        {
            String message = "";
            if (m_PositionType == POSITIONTYPE.PT_NONE)
            {
                message = Properties.Resources.MESSAGE_POSITION_NA;
            }
            else if (m_PositionType == POSITIONTYPE.PT_GSM)
            {
                message = String.Format(Properties.Resources.MESSAGE_POSITION_GSM, m_CurrentPosition.Latitude.ToString(), m_CurrentPosition.Longitude.ToString());
            }
            else
            {
                message = String.Format(Properties.Resources.MESSAGE_POSITION_GPS, m_CurrentPosition.Latitude.ToString(), m_CurrentPosition.Longitude.ToString());
            }
            MessageDialog.Show(message, "Ok", null, Color.Black);
        }

        /// <summary>
        /// Same as the GSM handler except for the type and image. Whichever source fires last wins,
        /// so a GSM fix arriving after a GPS fix replaces it.
        /// </summary>
        private void OnGPSPositionDetected(Position position)
        {
            m_PositionType = POSITIONTYPE.PT_GPS;
            m_CurrentPosition = position;
            m_PositionQualityIndicator.Image = Properties.Resources.POSITION_GPS;
            m_MainMenuPage.Control.Enabled = true;
        }

        private void OnGSMPositionDetected(Position position)
        {
            m_PositionType = POSITIONTYPE.PT_GSM;
            m_CurrentPosition = position;
            m_PositionQualityIndicator.Image = Properties.Resources.POSITION_GSM;
            m_MainMenuPage.Control.Enabled = true;
        }

        /// <summary>
        /// Shows an error dialog but still returns the invalid position, so callers must check
        /// IsInvalid themselves.
        /// </summary>
        private Position GetCurrentPosition()
        {
            Position position = m_CurrentPosition;
            if (position.IsInvalid)
            {
                MessageDialog.Show(Properties.Resources.ERROR_INVALID_POSITION, "Ok", null);
            }
            return position;
        }

        /// <summary>
        /// Disposes the shared PositionDetection singleton before the panel's own disposal.
        /// </summary>
        public override void Dispose()
        {
            PositionDetection.Instance.Dispose();
            base.Dispose();
        }

        private void ItemSelected(object sender, EventArgs e)
        {
            if (m_CurrentPosition.IsInvalid) return;
            if (sender == m_MainMenuListBox)
            {
                // SearchItem entries in the main menu are skipped here and start no search.
                if (m_MainMenuListBox.SelectedItem is Next2Me.Classes.SearchItem)
                {
                    return;
                }
                Next2Me.Classes.MainMenuItem selItem = m_MainMenuListBox.SelectedItem as Next2Me.Classes.MainMenuItem;

                if (selItem == null)
                {
                    // No item selected
                    return;
                }

                // The entry's Title becomes the result page header and its Tag the search string.
                PerformSearch(selItem.Title, selItem.Tag);
            }
            else if (sender == m_SearchResultListBox)
            {
                Next2Me.Classes.BusinessDetailItem item = m_SearchResultListBox.SelectedItem as Next2Me.Classes.BusinessDetailItem;

                // The wait cursor covers the map setup and the page change and is reset
                // afterwards.
                Cursor.Current = Cursors.WaitCursor;

                (m_MapViewPage.Control as Next2Me.MapViewPanel).SetBusinessItem(m_UsedPosition, item);
                this.Forward();

                Cursor.Current = Cursors.Default;
            }
        }

        public Next2Me.Classes.BusinessDetailItem GetSelectedBusiness()
        {
            return (m_SearchResultPage.Control as Next2Me.ListBoxes.BusinessListBox).SelectedItem as Next2Me.Classes.BusinessDetailItem;
        }

        public void ShowBusinessItemDetails(Next2Me.Classes.BusinessDetailItem item)
        {
            (m_DetailsPage.Control as Next2Me.DetailViewPanel).SetItem(item);
            this.Forward();
        }

        public void ShowWikipediaSummary(Next2Me.Classes.WikipediaDetailItem item)
        {
            (m_SummaryPage.Control as Next2Me.SummaryViewPanel).SetItem(item);
            this.Forward();
        }

        /// <summary>
        /// If the list builder returns null, the view stays on the current page with no message.
        /// Both exit paths restore the default cursor.
        /// </summary>
        public void PerformSearch(String header, String searchString)
        {
            Cursor.Current = Cursors.WaitCursor;

            m_UsedPosition = GetCurrentPosition();
            // GetCurrentPosition has already shown the error, so this path only restores the
            // cursor.
            if (m_UsedPosition.IsInvalid)
            {
                Cursor.Current = Cursors.Default;
                return;
            }
            Next2Me.Classes.NotifyList itemsList = Next2Me.Classes.ListBuilder.GetLocalBusinessList(m_UsedPosition, searchString);

            if (itemsList != null)
            {
                m_SearchResultPage.Title = header;
                m_SearchResultListBox.Items = itemsList;
                this.Forward();
            }

            Cursor.Current = Cursors.Default;
        }
    }
}
