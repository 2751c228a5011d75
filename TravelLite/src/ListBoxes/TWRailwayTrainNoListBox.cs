/*
 * Shows one train's details as a grouped list with a fixed first header, the Train object itself,
 * an icon row when the data is online, a second header with the train type and end stations, and
 * then every TrainNo in the given list. SetDataSource switches the template between online and
 * offline before it builds the rows, and it swaps in the new list in one step. The template's
 * icon-description event is raised again from the list box. InitControl must run before
 * SetDataSource, because it creates the template that SetDataSource reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TravelLiteLib.DAO;
using TravelLite.AppCode;
using Fluid.Controls;
using TravelLiteLib.ValueObject;
using TravelLiteLib.AppCode;

namespace TravelLite.ListBoxes
{
    public class TWRailwayTrainNoListBox : ListBoxBase
    {
        private TravelLite.Templates.TWRailwayTrainNoTemplate _template;
        private NotifyList _dataSource;

        protected override void InitControl()
        {
            base.InitControl();

            this.ItemHeight = 40;
            // Indices 1 and 2 are the Train row and, when online, the icon row that SetDataSource
            // builds; offline, index 2 is the second header.
            this.NotSelectedItem = new int[] { 1, 2 };

            this._template = new TravelLite.Templates.TWRailwayTrainNoTemplate();

            this.Template = this._template;

            this._template.ViewICONDescription += new EventHandler(_template_ViewICONDescription);

            this.EnableInsertDeleteAnimation = true;
        }


        public event EventHandler ViewICONDescription;


        private void _template_ViewICONDescription(object sender, EventArgs e)
        {
            if (this.ViewICONDescription != null)
            {
                // The template's sender is dropped, so subscribers see the list box as the sender.
                this.ViewICONDescription(this, EventArgs.Empty);
            }
        }

        public void SetDataSource(Train trainItem, IList<TrainNo> listSource)
        {
            // Only Offline maps to false; every other DataType value is treated as online.
            if (trainItem.QueryDataType == Train.DataType.Offline)
            {
                this._template.IsOnline = false;
            }
            else
            {
                this._template.IsOnline = true;
            }

            NotifyList dataSource = new NotifyList();
            GroupHeader itemHeader = null;

            itemHeader = new GroupHeader("列車資訊");
            dataSource.Add(itemHeader);
            dataSource.Add(trainItem);

            // Offline lists lack this row, so the second header moves from index 3 to index 2.
            if (this._template.IsOnline)
            {
                KeyValueItem icons = new KeyValueItem();
                icons.ItemKey = "ICON";
                icons.ItemValue3 = trainItem.IconList;
                dataSource.Add(icons);
            }

            // Example: TypeName "X", Type "T" and SEStation "A至B" give "車種:X (T) [ A - B ]"; with
            // an empty Type the parentheses are left out.
            string groupName = "車種:" + trainItem.TypeName + this.getTrainType(trainItem.Type) + "[ " + trainItem.SEStation.Replace("至", " - ") + " ]";
            itemHeader = new GroupHeader(groupName);
            dataSource.Add(itemHeader);

            foreach (TrainNo item in listSource)
            {
                dataSource.Add(item);
            }

            this.setDataSource(dataSource);
        }

        private string getTrainType(string trainType)
        {
            // Only the empty string is caught; a null type still yields " () ".
            if (trainType == "")
            {
                return string.Empty;
            }
            return " (" + trainType + ") ";
        }

        private void setDataSource(NotifyList listSource)
        {
            this._dataSource = listSource;

            this.DataSource = this._dataSource;
            // -1 clears the selection, because indices from the previous list no longer match
            // these rows.
            this.SelectedItemIndex = -1;
        }

        protected override void OnItemClick(int index)
        {
            base.OnItemClick(index);
        }
    }
}
