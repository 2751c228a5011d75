/*
 * Shows a list of Train objects, drawing each 60-pixel row with a TWRailwayTimeTableTemplate, and
 * reports which train the user opens. Callers pass a list to SetDataSource, which copies it into a
 * NotifyList and clears the selection. Clicking a row runs NavigateForward, which stores the
 * selected Train in SelectItem and then raises SelectedItemChanged, so handlers can read
 * SelectItem.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;


using TravelLite.Templates;

using TravelLiteLib.AppCode;
using TravelLiteLib.ValueObject;
using TravelLite.AppCode;

namespace TravelLite.ListBoxes
{
    public class TWRailwayTimeTableListBox : ListBoxBase
    {
        private TWRailwayTimeTableTemplate _template;
        private NotifyList _dataSource;
        public event EventHandler SelectedItemChanged;
        private Train _item;


        protected override void InitControl()
        {
            base.InitControl();
            this.ItemHeight = 60;
            _template = new TWRailwayTimeTableTemplate();
            // The template gets a back reference to this list box.
            _template.listBox = this;
            this.Template = _template;

            this.EnableInsertDeleteAnimation = true;

        }

        public void SetDataSource(System.Collections.Generic.IList<Train> listSource) {
            NotifyList list = new NotifyList();
            foreach (Train member in listSource)
            {
                list.Add(member);
            }

            setDataSource(list);
        }
        private void setDataSource(NotifyList listSource)
        {
            _dataSource = listSource;
            this.DataSource = _dataSource;

            // Resetting to -1 means NavigateForward returns false until a row is selected again.
            this.SelectedItemIndex = -1;
            
        }

        public Train SelectItem {
            get {
                return _item;
            }
            private set {
                _item = value;
            }
        }

        protected override void OnItemClick(int index)
        {
            base.OnItemClick(index);
            this.NavigateForward();
        }

        public override bool NavigateForward()
        {
            if (_dataSource == null || _dataSource.Count == 0 || this.SelectedItemIndex == -1)
                return false;

            Train item = _dataSource[this.SelectedItemIndex] as Train;
            this.SelectItem = item;

            // An entry that is not a Train leaves SelectItem null and raises no event, yet the
            // method still returns true.
            if (item != null && SelectedItemChanged != null)
                SelectedItemChanged(this, EventArgs.Empty);

            return true;
        }
    }
}
