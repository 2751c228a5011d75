/*
 * Page container for station search; its initialization runs the base setup and then selects page
 * index 0.
 */
using Fluid.Controls;
using TravelLite.ListBoxes;
using TravelLiteLib.DAO;
using TravelLiteLib.ValueObject;
using TravelLiteLib.AppCode;
using MobileUtility;
using TravelLite.Themes;

namespace TravelLite.MPages
{
    public class PagesTWRailwayStationSearch : basePages
    {
        private PageControl twrailwayGroupStationPage;
        private TWRailwayGroupStationListBox twrailwayGroupStationListBox;
        private PageControl simpledateTimePage;
        private SimpleDateTimeListBox simpledateTimeListBox;

        private PageControl twStationCommusePage;
        private TWRailwayCommuseStationListBox twStationCommuseListBox;

        private StationItem startStationItem;

        protected override void InitControl()
        {
            base.InitControl();

            // Runs after base.InitControl, so the base setup is done before the first page is
            // selected.
            this.SelectedIndex = 0;
        }
    }
}
