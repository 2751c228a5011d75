/*
 * Builds a scrolling finger-friendly list on top of an ordinary Windows Forms dialog, and keeps
 * the list and the dialog in sync in both directions. A derived form lays out standard controls,
 * then calls UpdateListControl; that call adds a header and a list control, walks the form's
 * controls top-to-bottom, creates one matching list item per control, and hides the original. Each
 * original control is recorded against its item in a shared map, and handlers on both sides copy
 * text, enabled state, checks, selections and values across, comparing before writing so an echoed
 * change stops. When the on-screen keyboard opens, the list scrolls so a focused text item is not
 * covered, and scrolls back when it closes.
 */
namespace SenseSDK.Util
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using System.Drawing;
    using System.Windows.Forms;

    using StedySoft.SenseSDK;
    using StedySoft.SenseSDK.DrawingCE;

    using Microsoft.WindowsCE.Forms;

    /// <summary>
    /// Converts its own child controls into list items. Derived forms design the layout normally
    /// and call UpdateListControl once the controls exist.
    /// </summary>
    public class SenseForm : Form
    {
        private IContainer components;
        private SenseHeaderControl senseHeaderCtrl;
        private SenseListControl senseListCtrl;
        private InputPanel sip;
        /// <summary>
        /// Maps each original control to the list item that mirrors it. A caption label is also
        /// mapped to the item of the control it labels, so two keys can share one item. Every
        /// control-side handler looks the sender up here and ignores controls that are not present.
        /// </summary>
        private Dictionary<Control, SenseListControl.ISenseListItem> mapControls = new Dictionary<Control, SenseListControl.ISenseListItem>();
        /// <summary>
        /// Items added through AddItem, in the order they were added. The extra text item created
        /// for an editable combo box is added straight to the list control and does not appear
        /// here.
        /// </summary>
        private List<SenseListControl.ISenseListItem> listItems = new List<SenseListControl.ISenseListItem>();
        /// <summary>
        /// Applied when each item is created; the ShowSeparators setter can change it afterwards.
        /// </summary>
        private bool showSeparators = true;
        /// <summary>
        /// Distance the list was scrolled up when the keyboard appeared, so it can be scrolled back
        /// by the same amount; zero means no scroll is pending.
        /// </summary>
        private int _sipOffset;

        public SenseForm() : base()
        {
            components = new Container();
            senseHeaderCtrl = new SenseHeaderControl();
            senseListCtrl = new SenseListControl();
            // Created inside the container so disposing components also disposes the input panel.
            sip = new InputPanel(components);
            sip.EnabledChanged += new EventHandler(sip_EnabledChanged);
        }

        /// <summary>
        /// The keyboard is switched off before the input panel and the list are disposed, so it
        /// does not stay open over whatever screen shows next.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                sip.Enabled = false;
                senseListCtrl.Dispose();
                senseHeaderCtrl.Dispose();
            }

            // The null check covers a derived form whose own designer code replaces or clears the
            // container.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }


       /// <summary>
       /// Returns the live internal list. Adding to or removing from it does not change what the
       /// list control shows; use AddItem for that.
       /// </summary>
       public List<SenseListControl.ISenseListItem> Items
       {
          get { return listItems; }
       }

       #region Header
       /// <summary>
       /// Only the empty string hides the header. Any other value, null included, shows it.
       /// CreateListControl copies the form's Text here, so a form with an empty title gets no
       /// header.
       /// </summary>
       public string HeaderText
       {
         get { return senseHeaderCtrl.Text; }
         set 
           {
             senseHeaderCtrl.Text = value;
             if (value == "")
             {
               senseHeaderCtrl.Visible = false;
             }
             else
               senseHeaderCtrl.Visible = true;
           }
       }
       #endregion       

       #region Separators
       /// <summary>
       /// Changing the value rewrites ShowSeparator on existing text box, check box and combo items
       /// only. Other item kinds keep the value they were created with. The Tag test used at
       /// creation is not applied here.
       /// </summary>
       public bool ShowSeparators
       {
         get { return showSeparators;  }
         set {
           if (showSeparators != value)
           {
             showSeparators = value;   
             foreach (SenseListControl.ISenseListItem item in listItems)
             {
                if (item is SensePanelTextboxItem)
                {
                  (item as SensePanelTextboxItem).ShowSeparator = showSeparators;
                  continue;
                }
                if (item is SensePanelCheckboxItem)
                {
                  (item as SensePanelCheckboxItem).ShowSeparator = showSeparators;
                  continue;
                }
                if (item is SensePanelComboItem)
                {
                  (item as SensePanelComboItem).ShowSeparator = showSeparators;
                  continue;
                }
              }
           }
         }
       }
       #endregion   
    
       #region ListControl  
       /// <summary>
       /// These pass straight through to the list control. CreateListControl writes fixed defaults
       /// into them (scroll indicator on, MinimumMovement 15, ThreadSleep 100, Velocity 0.9,
       /// Springback 0.35), so values set before UpdateListControl are overwritten; set them after
       /// it.
       /// </summary>
       public bool ShowScrollIndicator
       {
         get { return senseListCtrl.ShowScrollIndicator;  }
         set { senseListCtrl.ShowScrollIndicator = value; }
       }

       public int MinimumMovement
       {
         get { return senseListCtrl.MinimumMovement; }
         set { senseListCtrl.MinimumMovement = value; }
       }

       public int ThreadSleep
       {
         get { return senseListCtrl.ThreadSleep; }
         set { senseListCtrl.ThreadSleep= value; }
       }

       public float Velocity
       {
         get { return senseListCtrl.Velocity ;}
         set { senseListCtrl.Velocity = value; }
       }

       public float Springback
       {
         get { return senseListCtrl.Springback; }
         set { senseListCtrl.Springback  = value; }
       }


      #region Protected methods
      /// <summary>
      /// Hook for derived forms. It receives the Tag of the clicked item, which is the source Label
      /// or Button unless the item already had a Tag. Only plain label items and button items raise
      /// it.
      /// </summary>
      protected virtual void OnItemClick(object sender) {}
      #endregion


      #region Public methods
      /// <summary>
      /// Adds to both the list control and listItems, so FindItem(string) and ShowSeparators can
      /// see the item.
      /// </summary>
      public void AddItem(SenseListControl.ISenseListItem item)
      {
        senseListCtrl.AddItem(item);
        listItems.Add(item);
      }

      /// <summary>
      /// A later call with the same control replaces the earlier mapping. Tag is filled only when
      /// empty, so a Tag set earlier by the caller is kept. This matters for the separator rule,
      /// which tests Tag after this call.
      /// </summary>
      public void AddItem(SenseListControl.ISenseListItem item, Control attachedControl)
      {
        AddItem(item);
        mapControls[attachedControl] = item;
        if (item.Tag == null)
          item.Tag = attachedControl;
      }

      /// <summary>
      /// Caption labels resolve to the item of the control they label, not to an item of their own.
      /// </summary>
      public SenseListControl.ISenseListItem FindItem(Control ctrl)
      {
        if (mapControls.ContainsKey(ctrl))
          return mapControls[ctrl];
        return null;
      }

      /// <summary>
      /// Linear search that returns the first item whose Name matches, or null. The names come from
      /// the source controls' Name, so duplicate control names make later items unreachable here.
      /// </summary>
      public SenseListControl.ISenseListItem FindItem(string name)
      {
        foreach (SenseListControl.ISenseListItem item in listItems)
        {
          if (item.Name == name)
            return item;
        }
        return null;
      }


      /// <summary>
      /// The order of steps matters. CreateListControl must add the header and list to Controls
      /// before AddItems walks that collection, so that the walk can skip them and leave them
      /// visible while hiding every other top-level control. BeginUpdate and EndUpdate bracket the
      /// bulk additions.
      /// </summary>
      protected void UpdateListControl()
      {
        Cursor.Current = Cursors.WaitCursor;
        CreateListControl();
        senseListCtrl.BeginUpdate();
        AddItems(Controls);
        senseListCtrl.EndUpdate();
        Cursor.Current = Cursors.Default;

        // Called only after the list has been populated, passing the list control's window handle.
        SIP.Enable(senseListCtrl.Handle);
      }

      /// <summary>
      /// Recursive conversion of one control collection. Controls are visited in reading order, and
      /// a label whose text ends in ':' is held back as a caption for the next input control. A
      /// caption consumed by a text box, combo box, button, numeric, track bar or date-time control
      /// becomes that item's label. Check boxes and radio buttons clear the caption without using
      /// it. Panels and tab pages do not clear it; each nested call keeps its own caption, so a
      /// caption never crosses a container boundary.
      /// </summary>
      protected void AddItems(Control.ControlCollection controls)
      {
        // Sorting by position instead of using collection order makes the list follow the visual
        // layout regardless of the order in which the designer added the controls.
        List<Control> controlList = SortControls(controls);
		    Label captionLabel = null;

		    foreach (Control ctrl in controlList)
		    { 
          // Each page becomes a divider followed by its own controls, one page after another. Each
          // tab page's original controls are hidden by the recursive call.
          if (ctrl is TabControl)
          {
            TabControl tab= ctrl as TabControl;
            foreach (TabPage page in tab.TabPages)
            {
              AddGroupItem(page);
            }
          }
               
          if (ctrl is System.Windows.Forms.Panel)
          {
            AddGroupItem(ctrl);
          }

          // Label text can carry markup. "[Title]" becomes a divider titled "Title". "Name>"
          // becomes a drill-down item. "Main|Detail" puts "Detail" under "Main". A trailing ':'
          // marks a caption.
          if (ctrl is Label)
          {
            Label label = ctrl as Label;

            //discard labels ending in ':' for ComboBox and TextBoxes
            if (label.Text.Length > 0 && label.Text[label.Text.Length - 1] == ':')
              captionLabel = label;
            else
              AddLabelItem(label);
          }

          // The type checks are independent ifs, not else-ifs. A control that matches more than
          // one type, such as a subclass, gets one item per match.
          if (ctrl is TextBox)
          {
            AddTextBoxItem(captionLabel, ctrl as TextBox);
            captionLabel = null;
          }

          if (ctrl is CheckBox)
          {
            AddCheckBoxItem(ctrl as CheckBox);
            captionLabel = null;
          }

          if (ctrl is RadioButton)
          {
            AddRadioItem(ctrl as RadioButton);
            captionLabel = null;
          }

          if (ctrl is ComboBox)
          {
            AddComboBoxItem(captionLabel, ctrl as ComboBox);
            captionLabel = null;
          }

          if (ctrl is Button)
          {
            AddButtonItem(captionLabel, ctrl as Button);
            captionLabel = null;
          }

          if (ctrl is NumericUpDown)
          {
            AddNumericItem(captionLabel, ctrl as NumericUpDown);
            captionLabel = null;
          }

          if (ctrl is TrackBar)
          {
            AddTrackbarItem(captionLabel, ctrl as TrackBar);
            captionLabel = null;
          }

          if (ctrl is DateTimePicker)
          {
            AddDateTimeItem(captionLabel, ctrl as DateTimePicker);
            captionLabel = null;
          }
          //hide the original controls.
          if (ctrl != senseHeaderCtrl && ctrl != senseListCtrl)
          {
            // Every converted control is hidden, including containers whose children were just
            // turned into items. Controls of types not handled above are hidden too, and get no
            // item.
            ctrl.Visible = false;
          }
        }
      }

      /// <summary>
      /// The divider is mapped to the container, then the container's children are converted with
      /// the same rules, so nested panels produce nested runs of dividers and items.
      /// </summary>
      protected void AddGroupItem(Control ctrl)
      {
        SensePanelDividerItem item = new SensePanelDividerItem(ctrl.Name, ctrl.Text);
        AddItem(item, ctrl);
        AddItems(ctrl.Controls);
      }

      protected void AddLabelItem(Label label)
      {
        //Divider item
        if (label.Text.Length >= 2 && label.Text[0] == '[' && label.Text[label.Text.Length - 1] == ']')
        {
          // For "[General]" the length is 9, and Substring(1, 7) yields "General". The length
          // check of at least 2 lets "[]" become an empty divider rather than fail.
          SensePanelDividerItem item = new SensePanelDividerItem(label.Name, label.Text.Substring(1, label.Text.Length - 2));
          AddItem(item, label);
        }
        //SensePanelMore Item
        else if (label.Text.Length >= 1 && label.Text[label.Text.Length - 1] == '>')
        {
          // For "Sound|On>" the trailing '>' is removed first, giving "Sound|On". It is then split
          // at the first '|' into primary "Sound" and secondary "On". Text after a second '|'
          // stays in the secondary part.
          SensePanelMoreItem item = new SensePanelMoreItem(label.Name);
          string text = label.Text.Substring(0, label.Text.Length - 1);
          string secondaryText = "";
          int separatorIndex = text.IndexOf("|");
          if (separatorIndex >= 0)
          {
            secondaryText = text.Substring(separatorIndex + 1);
            text = text.Substring(0, separatorIndex);
          }
          item.Enabled = label.Enabled;
          item.PrimaryText = text;
          item.SecondaryText = secondaryText;
          AddItem(item, label);
          // Separator is set after AddItem because AddItem is what fills Tag with the label. It
          // comes out false when separators are off or when the item already carried a non-control
          // Tag. Every Add* method below uses the same order.
          item.ShowSeparator = showSeparators && item.Tag is Control;
        }
        //SensePanelitem
        else
        {
          string text = label.Text;
          string secondaryText = "";
          int separatorIndex = text.IndexOf("|");
          if (separatorIndex >= 0)
          {
            secondaryText = text.Substring(separatorIndex + 1);
            text = text.Substring(0, separatorIndex);
          }
          SensePanelItem item = new SensePanelItem(label.Name);
          item.Enabled = label.Enabled;
          item.PrimaryText = text;
          item.SecondaryText = secondaryText;
          AddItem(item, label);
          item.ShowSeparator = showSeparators && item.Tag is Control;
          // Only plain label items forward clicks to OnItemClick; drill-down items created from
          // labels ending in '>' are not subscribed.
          item.OnClick += new SensePanelItem.ClickEventHandler(OnSenseControlClick);
        }
        // Label text changes are re-parsed in OnControlTextChanged, so labels updated at run time
        // keep their markup behaviour.
        label.TextChanged += new EventHandler(OnControlTextChanged);
      }

      /// <summary>
      /// Without a caption the label column is 25 wide and laid out to the right. With a caption
      /// the column takes the caption's width and keeps its full text, colon included.
      /// </summary>
      protected void AddTextBoxItem(Label label, TextBox textBox)
      {
        SensePanelTextboxItem item = new SensePanelTextboxItem(textBox.Name);
        item.LayoutSytle = SenseTexboxLayoutStyle.Right;
        item.LabelWidth = 25;
        item.ShowSeparator = false;
        if (label != null)
        {
          item.LabelText = label.Text;
          item.LabelWidth = label.Width;
          // The label moves above the box when the caption is wider than half the form, or when
          // the caption sits entirely above the box (its bottom is above the box's top). Example:
          // caption 0–16 high and box starting at 20 gives Top layout.
          if (label.Width > this.Width / 2 ||
              label.Bottom < textBox.Top)
          {
            item.LayoutSytle = SenseTexboxLayoutStyle.Top;
          }
        }
        item.Text = textBox.Text;
        item.Enabled = textBox.Enabled;
        item.ReadOnly = textBox.ReadOnly;
        item.PasswordChar = textBox.PasswordChar;
        item.Multiline = textBox.Multiline;
        item.AcceptsReturn = textBox.AcceptsReturn;
        item.AcceptsTab = textBox.AcceptsTab;
        item.HideSelection = textBox.HideSelection;
        item.MaxLength = textBox.MaxLength;
        item.ScrollBars = textBox.ScrollBars;
        item.TextAlign = textBox.TextAlign;
        item.WordWrap = textBox.WordWrap;
        if (item.Multiline)
        {
          // Example: a 60-high multiline box with a 16-high caption gives an 76-high item, so
          // caption and box both fit when the caption is laid out above.
          item.Height = textBox.Height + (label != null ? label.Height : 0);
        }
        AddItem(item, textBox);
        item.ShowSeparator = showSeparators && item.Tag is Control;
        if (label != null)
        {
          // Maps the caption to the same item, so renaming the caption label updates LabelText.
          mapControls[label] = item;
          label.TextChanged += new EventHandler(OnControlTextChanged);
        }
        textBox.TextChanged += new EventHandler(OnControlTextChanged);
        textBox.EnabledChanged += new EventHandler(OnControlEnabledChanged);
        item.TextChanged += new EventHandler(OnSenseControlTextChanged);
      }

      /// <summary>
      /// A DropDownList combo becomes one combo item. An editable DropDown combo also gets a text
      /// item placed before it, holding the caption and the typed text, and the combo item's label
      /// is blanked. The text item and the combo are linked through Tag, ComboBox to text item to
      /// combo item, instead of through the map.
      /// </summary>
      protected void AddComboBoxItem(Label label, ComboBox comboBox)
      {

        SensePanelComboItem item = new SensePanelComboItem(comboBox.Name);
        if (label != null)
          item.LabelText = label.Text;
        item.SelectedIndex = 1;
        item.Enabled = comboBox.Enabled;
        foreach (object entry in comboBox.Items) 
        {
          item.Items.Add(new SensePanelComboItem.Item(entry.ToString(), entry));
        }
        item.SelectedIndex = comboBox.SelectedIndex;

        // The editable style needs a separate text field because the combo item only offers
        // choosing from its Items list.
        if (comboBox.DropDownStyle == ComboBoxStyle.DropDown)
        {
          
          // The "_TextBox" suffix gives the extra item a distinct name. It never enters listItems
          // or mapControls, so FindItem cannot return it.
          SensePanelTextboxItem textBoxItem = new SensePanelTextboxItem(comboBox.Name + "_TextBox");
          textBoxItem.LayoutSytle = SenseTexboxLayoutStyle.Right;
          textBoxItem.LabelWidth = 25;
          if (label != null)
          {
            textBoxItem.LabelText = label.Text;
            textBoxItem.LabelWidth = label.Width;
            if (label.Width > this.Width / 2 ||
                  label.Bottom < comboBox.Top)
            {
              textBoxItem.LayoutSytle = SenseTexboxLayoutStyle.Top;
            }
          }
          if (comboBox.SelectedItem != null)
          {
            textBoxItem.Text =  comboBox.SelectedItem.ToString();
          }
          textBoxItem.Enabled = comboBox.Enabled;
          textBoxItem.ShowSeparator = false;
          textBoxItem.Tag = comboBox;
          // Setting Tag before AddItem stops AddItem from putting the ComboBox there. As a result
          // the separator test below is false for editable combos, and
          // OnSenseControlSelectedIndexChanged has to reach the ComboBox through the text item.
          item.Tag = textBoxItem;
          // On a VGA screen the fixed height is doubled, 64 instead of 32. The same rule sizes
          // caption-less buttons.
          item.Height = _isVGA() ? 64 : 32;
          // Added straight to the list control before the combo item itself is added below, so it
          // is not included in listItems.
          this.senseListCtrl.AddItem(textBoxItem);
          item.LabelText = "";
          textBoxItem.TextChanged += new EventHandler(OnSenseControlTextChanged);
          // Typed text on the original combo reaches the text item through the mapped combo item's
          // Tag in OnControlTextChanged.
          comboBox.TextChanged += new EventHandler(OnControlTextChanged);
        }
        if (label != null)
        {
          mapControls[label] = item;
          label.TextChanged += new EventHandler(OnControlTextChanged);
        }                                                                      
        AddItem(item, comboBox);
        // For the editable case Tag is the text item, not a Control, so this combo item never
        // shows a separator.
        item.ShowSeparator = showSeparators && item.Tag is Control;
        comboBox.SelectedIndexChanged += new EventHandler(OnControlSelectedIndexChanged);
        comboBox.EnabledChanged += new EventHandler(OnControlEnabledChanged);
        item.OnSelectedIndexChanged += new SensePanelComboItem.SelectedIndexChangedEventHandler(OnSenseControlSelectedIndexChanged);
      }

      /// <summary>
      /// Check box text supports the same "Primary|Secondary" split as labels. For example,
      /// "Wi-Fi|Off when idle" gives primary "Wi-Fi" and secondary "Off when idle".
      /// </summary>
      protected void AddCheckBoxItem(CheckBox checkBox)
      {
        string text = checkBox.Text;
        string secondaryText = "";
        int separatorIndex = text.IndexOf("|");
        if (separatorIndex >= 0)
        {
          secondaryText = text.Substring(separatorIndex + 1);
          text = text.Substring(0, separatorIndex);
        }

        SensePanelCheckboxItem item = new SensePanelCheckboxItem(checkBox.Name);
        item.ButtonAnimation = true;
        item.ProcessEntireButton = false;
        item.Enabled = checkBox.Enabled;
        item.PrimaryText = text;
        item.SecondaryText = secondaryText;
        // Checked maps to On and unchecked to Off. An indeterminate three-state box counts as
        // checked, because only Checked is read.
        item.Status = checkBox.Checked ? ItemStatus.On : ItemStatus.Off;
        AddItem(item, checkBox);
        item.ShowSeparator = showSeparators && item.Tag is Control;
        checkBox.TextChanged += new EventHandler(OnControlTextChanged);
        checkBox.CheckedChanged += new EventHandler(OnControlCheckStateChanged);
        checkBox.EnabledChanged += new EventHandler(OnControlEnabledChanged);
        item.OnStatusChanged += new SensePanelCheckboxItem.StatusEventHandler(OnSenseControlCheckStateChanged);
      }

      /// <summary>
      /// Uses the same conversion as check boxes, but creates a radio item and uses the radio
      /// item's own status event.
      /// </summary>
      protected void AddRadioItem(RadioButton radio)
      {
        string text = radio.Text;
        string secondaryText = "";
        int separatorIndex = text.IndexOf("|");
        if (separatorIndex >= 0)
        {
          secondaryText = text.Substring(separatorIndex + 1);
          text = text.Substring(0, separatorIndex);
        }

        SensePanelRadioItem item = new SensePanelRadioItem(radio.Name);
        item.ButtonAnimation = true;
        item.ProcessEntireButton = false;
        item.Enabled = radio.Enabled;
        item.PrimaryText = text;
        item.SecondaryText = secondaryText;
        item.Status = radio.Checked ? ItemStatus.On : ItemStatus.Off;
        AddItem(item, radio);
        item.ShowSeparator = showSeparators && item.Tag is Control;
        radio.TextChanged += new EventHandler(OnControlTextChanged);
        radio.CheckedChanged += new EventHandler(OnControlCheckStateChanged);
        radio.EnabledChanged += new EventHandler(OnControlEnabledChanged);
        item.OnStatusChanged += new SensePanelRadioItem.StatusEventHandler(OnSenseControlCheckStateChanged);
      }

      /// <summary>
      /// With a caption, the caption becomes the item's label and the button text its button text.
      /// Without one, the item gets the fixed 32 or 64 height instead.
      /// </summary>
      protected void AddButtonItem(Label label,Button btn)
      {
        
        SensePanelButtonItem item = new SensePanelButtonItem(btn.Name);
        item.Enabled = btn.Enabled;
        if (label != null)
        {
          item.LabelText = label.Text;
        }
        else
        {
          item.Height = _isVGA() ? 64 : 32;
        }
        item.Text = btn.Text;
        AddItem(item,btn);
        item.ShowSeparator = showSeparators && item.Tag is Control;

        if (label != null)
        {
          mapControls[label] = item; 
          label.TextChanged += new EventHandler(OnControlTextChanged);
        }
        btn.TextChanged += new EventHandler(OnControlTextChanged);
        btn.EnabledChanged += new EventHandler(OnControlEnabledChanged);
        item.OnClick += new SensePanelButtonItem.ClickEventHandler(OnSenseControlClick);
      }



      /// <summary>
      /// The caption, not the control, supplies the texts. It is split at '|' like a label, and
      /// without a caption both texts are empty.
      /// </summary>
      protected void AddNumericItem(Label label, NumericUpDown ctrl)
      {
        string text = label != null ? label.Text : "";
        string secondaryText = "";
        int separatorIndex = text.IndexOf("|");
        if (separatorIndex >= 0)
        {
          secondaryText = text.Substring(separatorIndex + 1);
          text = text.Substring(0, separatorIndex);
        }

        SensePanelNumericItem item = new SensePanelNumericItem(ctrl.Name);
        item.Enabled = ctrl.Enabled;
        item.PrimaryText = text;
        item.SecondaryText = secondaryText;
        item.AutoShowDialog = true;
        item.ButtonAnimation = true;
        // NumericUpDown works in decimals while the item works in ints. Convert.ToInt32 rounds to
        // the nearest integer, with halves going to the even neighbour, and throws
        // OverflowException beyond the int range.
        item.Maximum = Convert.ToInt32(ctrl.Maximum);
        item.Minimum = Convert.ToInt32(ctrl.Minimum);
        item.Value = Convert.ToInt32(ctrl.Value);
        AddItem(item, ctrl);
        item.ShowSeparator = showSeparators && item.Tag is Control;
        if (label != null)
        {
          mapControls[label] = item;
          label.TextChanged += new EventHandler(OnControlTextChanged);
        }
        ctrl.ValueChanged += new EventHandler(OnControlValueChanged); 
        ctrl.EnabledChanged += new EventHandler(OnControlEnabledChanged);
        item.OnValueChanged += new SensePanelNumericItem.ValueChangedEventHandler(OnSenseControlValueChanged);
      }

      /// <summary>
      /// The caption, when present, becomes LabelText; without one the label is left as the item's
      /// default.
      /// </summary>
      protected void AddDateTimeItem(Label label, DateTimePicker ctrl)
      {
        SensePanelDateTimeItem item = new SensePanelDateTimeItem(ctrl.Name);
        item.Enabled = ctrl.Enabled;
        if (label != null)
        {
          item.LabelText = label.Text;
        }
        item.DateTime = ctrl.Value;
        // Long shows date and time, Short shows the date only, Time shows the time only. Custom
        // format matches none of these, so the item keeps its default style.
        switch(ctrl.Format)
        {
        case DateTimePickerFormat.Long: item.DisplayStyle = SensePanelDateTimeItem.Style.DateTime; break;
        case DateTimePickerFormat.Short: item.DisplayStyle = SensePanelDateTimeItem.Style.Date; break;
        case DateTimePickerFormat.Time: item.DisplayStyle = SensePanelDateTimeItem.Style.Time; break;
        }
        AddItem(item, ctrl);
        item.ShowSeparator = showSeparators && item.Tag is Control;
        if (label != null)
        {
          mapControls[label] = item;
          label.TextChanged += new EventHandler(OnControlTextChanged);
        }
        ctrl.ValueChanged += new EventHandler(OnControlValueChanged); 
        ctrl.EnabledChanged += new EventHandler(OnControlEnabledChanged);
        item.OnDateTimeChanged += new SensePanelDateTimeItem.DateTimeChangedEventHandler(OnSenseControlDateTimeChanged);
      }


      /// <summary>
      /// The item works on a 0–100 scale, while the TrackBar keeps its own Minimum..Maximum range,
      /// so values are converted as a percentage in both directions.
      /// </summary>
      protected void AddTrackbarItem(Label label, TrackBar ctrl)
      {
        SensePanelTrackbarItem item = new SensePanelTrackbarItem(ctrl.Name);
        item.Enabled = ctrl.Enabled;
        if (label != null)
        {
          item.Text= label.Text;
        }
        item.ButtonAnimation = true;
        // Integer percentage of the range, truncated toward zero. Example: Minimum 10, Maximum 60,
        // Value 35 gives (25 * 100) / 50 = 50.
        item.Value = (ctrl.Value - ctrl.Minimum) * 100 / (ctrl.Maximum - ctrl.Minimum);
        AddItem(item, ctrl);
        item.ShowSeparator = showSeparators && item.Tag is Control;
        if (label != null)
        {
          mapControls[label] = item;
          label.TextChanged += new EventHandler(OnControlTextChanged);
        }
        ctrl.ValueChanged += new EventHandler(OnControlValueChanged);
        ctrl.EnabledChanged += new EventHandler(OnControlEnabledChanged);
        item.OnValueChanged += new SensePanelTrackbarItem.ValueEventHandler(OnSenseControlValueChanged);
      }

      /// <summary>
      /// Used only to pick the doubled fixed heights for combo and button items.
      /// </summary>
      private bool _isVGA()
      {
        return Resolution.ScreenIsVGA;
      }

      #endregion
      #endregion

      #region Private methods
      /// <summary>
      /// Configures the header docked at the top and the list filling the rest, then adds both to
      /// the form. Docking overrides the fixed locations and sizes once layout resumes. The scroll
      /// settings written here replace anything set through the forwarding properties beforehand.
      /// </summary>
      protected void CreateListControl()
        {
          this.SuspendLayout();
          // 
          // senseHeaderCtrl
          // 
          this.senseHeaderCtrl.Dock = System.Windows.Forms.DockStyle.Top;
          this.senseHeaderCtrl.Location = new System.Drawing.Point(0, 0);
          this.senseHeaderCtrl.Name = "senseHeaderCtrl";
          this.senseHeaderCtrl.Size = new System.Drawing.Size(240, 25);
          this.senseHeaderCtrl.Visible = true;
          // Goes through the HeaderText setter, so an empty form title hides the header that was
          // made visible just above.
          this.HeaderText = this.Text;
          // 
          // senseListCtrl
          // 
          this.senseListCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
          // Starts the list unscrolled with no focused item.
          this.senseListCtrl.FocusedItem = null;
          this.senseListCtrl.IsSecondaryScrollType = false;
          this.senseListCtrl.Location = new System.Drawing.Point(0, 25);
          this.senseListCtrl.MinimumMovement = 15;
          this.senseListCtrl.Name = "senseListCtrl";
          this.senseListCtrl.ShowScrollIndicator = true;
          this.senseListCtrl.Size = new System.Drawing.Size(240, 243);
          this.senseListCtrl.Springback = 0.35F;
          this.senseListCtrl.ThreadSleep = 100;
          this.senseListCtrl.TopIndex = 0;
          this.senseListCtrl.Velocity =  0.9F;
          this.senseListCtrl.Visible = true;

          this.Controls.Add(this.senseListCtrl);
          this.Controls.Add(this.senseHeaderCtrl);
          this.ResumeLayout(false);
        }

      /// <summary>
      /// Insertion sort by Top, then by Left for equal Top. A control is inserted before the first
      /// entry it strictly precedes, so controls at identical positions keep their collection
      /// order. Example: (Top 10, Left 5), (10, 0), (0, 50) sorts to (0, 50), (10, 0), (10, 5).
      /// </summary>
      private List<Control> SortControls(Control.ControlCollection controls) 
      {
        List<Control> list = new List<Control>();
        foreach(Control ctrl in controls)
        {
          int index = 0;
          for(; index < list.Count; index++) 
          {
            Control otherCtrl = list[index];
            // Strict comparisons keep the sort stable. With <= a later control at the same
            // position would jump ahead of an earlier one.
            if (ctrl.Top < otherCtrl.Top || (ctrl.Top == otherCtrl.Top && ctrl.Left < otherCtrl.Left)) 
            {
              break;
            }
          }
          list.Insert(index, ctrl);
        }
        return list;
      }

      #endregion


      #region SIP
      /// <summary>
      /// Runs on every keyboard show or hide. Showing it may scroll the list up once, and hiding it
      /// undoes exactly that scroll, so the two calls must pair up through _sipOffset.
      /// </summary>
      private void sip_EnabledChanged(object sender, EventArgs e)
      { 
        if (sip.Enabled)
        {
          SenseListControl.ISenseListItem item = senseListCtrl.FocusedItem; 
          if (item != null)
          {
            // The item rectangle is shifted down by the list's top edge before comparing it with
            // the visible desktop height. Example: item bottom 230 plus list top 25 gives 255;
            // with a visible height of 180 the list scrolls by -75 and 75 is remembered.
            Rectangle itemBounds = item.ClientRectangle;
            itemBounds.Offset(0, senseListCtrl.Bounds.Top);

            // Only text items cause a scroll; other focused items may end up under the keyboard.
            if (item is SensePanelTextboxItem)
            {
              if (itemBounds.Bottom > sip.VisibleDesktop.Height)
              {
                _sipOffset = Math.Abs(sip.VisibleDesktop.Height - itemBounds.Bottom);
                senseListCtrl.ScrollList(-_sipOffset);
                senseListCtrl.Invalidate();
              }
            }
          }
        }
        else
        {
          // Reverses the earlier scroll by the stored distance, then clears it so a second hide
          // does nothing.
          if (!_sipOffset.Equals(0))
          {
            senseListCtrl.ScrollList(_sipOffset);
            senseListCtrl.Invalidate();
          }
          _sipOffset = 0;
        }
      }
      #endregion


      #region Event Handlers
      /// <summary>
      /// Copies the original control's Enabled onto its item. Only the first matching type branch
      /// runs, so the order of the checks decides which branch a type matching several of them
      /// takes. Caption labels do not subscribe here, so only the input control's Enabled is
      /// mirrored.
      /// </summary>
      private void OnControlEnabledChanged(object sender, EventArgs e)
      {
        Control ctrl = sender as Control;
        // Controls created outside the conversion, or without a mapped item, are ignored.
        if (!mapControls.ContainsKey(ctrl))
          return;
        SenseListControl.ISenseListItem item = mapControls[ctrl];
        if (item is SensePanelTextboxItem)
        {
          SensePanelTextboxItem textItem = (item as SensePanelTextboxItem);
          if (textItem.Enabled != ctrl.Enabled)
            textItem.Enabled = ctrl.Enabled;
        }
        else if (item is SensePanelCheckboxItem)
        {
          SensePanelCheckboxItem checkItem = (item as SensePanelCheckboxItem);
          if (checkItem.Enabled != ctrl.Enabled)
            checkItem.Enabled = ctrl.Enabled;
        }
        else if (item is SensePanelRadioItem)
        {
          SensePanelRadioItem radioItem = (item as SensePanelRadioItem);
          if (radioItem.Enabled != ctrl.Enabled)
            radioItem.Enabled = ctrl.Enabled;
        }
        else if (item is SensePanelButtonItem)
        {
          SensePanelButtonItem btnItem = (item as SensePanelButtonItem);
          if (btnItem.Enabled != ctrl.Enabled)
            btnItem.Enabled = ctrl.Enabled;
        }
        else if (item is SensePanelComboItem)
        {
          SensePanelComboItem comboItem = (item as SensePanelComboItem);
          if (comboItem.Enabled != ctrl.Enabled)
            comboItem.Enabled = ctrl.Enabled;
        }
        else if (item is SensePanelDateTimeItem)
        {
          SensePanelDateTimeItem dtItem = (item as SensePanelDateTimeItem);
          if (dtItem.Enabled != ctrl.Enabled)
            dtItem.Enabled = ctrl.Enabled;
        }
        else if (item is SensePanelMoreItem)
        {
          SensePanelMoreItem moreItem = (item as SensePanelMoreItem);
          if (moreItem.Enabled != ctrl.Enabled)
            moreItem.Enabled = ctrl.Enabled;
        }
        else if (item is SensePanelNumericItem)
        {
          SensePanelNumericItem numItem = (item as SensePanelNumericItem);
          if (numItem.Enabled != ctrl.Enabled)
            numItem.Enabled = ctrl.Enabled;
        }
        else if (item is SensePanelOnOffItem)
        {
          SensePanelOnOffItem onOffItem = (item as SensePanelOnOffItem);
          if (onOffItem.Enabled != ctrl.Enabled)
            onOffItem.Enabled = ctrl.Enabled;
        }
        else if (item is SensePanelTimeItem)
        {
          SensePanelTimeItem timeItem = (item as SensePanelTimeItem);
          if (timeItem.Enabled != ctrl.Enabled)
            timeItem.Enabled = ctrl.Enabled;
        }
        else if (item is SensePanelTrackbarItem)
        {
          SensePanelTrackbarItem trackbarItem = (item as SensePanelTrackbarItem);
          if (trackbarItem.Enabled != ctrl.Enabled)
            trackbarItem.Enabled = ctrl.Enabled;
        }
				else if (item is SensePanelItem)
				{
					SensePanelItem panelItem = (item as SensePanelItem);
					if (panelItem.Enabled != ctrl.Enabled)
						panelItem.Enabled = ctrl.Enabled;
				}
      }

      /// <summary>
      /// Routes by the sender's control type, then by item type. Caption labels update the label
      /// text of the item they caption, while standalone labels re-parse their markup. Each branch
      /// returns once handled, so a control is processed by one branch only.
      /// </summary>
      private void OnControlTextChanged(object sender, EventArgs e)
      {
        Control ctrl = sender as Control;
        if (!mapControls.ContainsKey(ctrl))
          return;
        
        SenseListControl.ISenseListItem item = mapControls[ctrl];
       
        // The compare-before-assign here and in the other control-side handlers lets an echo from
        // the item side stop instead of bouncing between control and item.
        if (ctrl is TextBox)
        {
          if (item is SensePanelTextboxItem)
          {
            SensePanelTextboxItem textItem = (item as SensePanelTextboxItem);
            if (textItem.Text != ctrl.Text)
              textItem.Text = ctrl.Text;
          }
          return;
        }

        if (ctrl is ComboBox)
        {
          if (item is SensePanelComboItem)
          {
            // Only editable combos have a text item in Tag; for a DropDownList combo, text changes
            // are ignored here.
            if (item.Tag is SensePanelTextboxItem)
            {
              SensePanelTextboxItem textItem = (item.Tag as SensePanelTextboxItem);
              if (textItem.Text != ctrl.Text)
                textItem.Text = ctrl.Text;
            }
          }
          return;
        }
       
        if (ctrl is Label)
        {
          // If the new text still has brackets they are removed again; otherwise the whole text
          // becomes the divider title.
          if (item is SensePanelDividerItem)
          {
            SensePanelDividerItem divider  = (item as SensePanelDividerItem);
            if (ctrl.Text.Length >= 2 && ctrl.Text[0] == '[' && ctrl.Text[ctrl.Text.Length - 1] == ']')
              divider.Text = ctrl.Text.Substring(1, ctrl.Text.Length - 2);
            else
              divider.Text = ctrl.Text;
            return;
          }

          // Unlike creation, the text is copied without checking for '>' or ':' first, then split
          // at the first '|'.
          if (item is SensePanelItem)
          {
            SensePanelItem sItem = (item as SensePanelItem);
            sItem.PrimaryText = ctrl.Text;
            sItem.SecondaryText = "";
            int separatorIndex = sItem.PrimaryText.IndexOf("|");
            if (separatorIndex >= 0)
            {
              sItem.SecondaryText = sItem.PrimaryText.Substring(separatorIndex + 1);
              sItem.PrimaryText = sItem.PrimaryText.Substring(0, separatorIndex);
            }
            return;
          }

          if (item is SensePanelMoreItem)
          {
            SensePanelMoreItem moreItem = (item as SensePanelMoreItem);
            // A trailing '>' is removed again if present, and the rest is split at '|' exactly as
            // in AddLabelItem.
            if (ctrl.Text.Length >= 1 && ctrl.Text[ctrl.Text.Length - 1] == '>')
              moreItem.PrimaryText = ctrl.Text.Substring(0, ctrl.Text.Length - 1);
            else
              moreItem.PrimaryText = ctrl.Text;
            moreItem.SecondaryText = "";
            int separatorIndex = moreItem.PrimaryText.IndexOf("|");
            if (separatorIndex >= 0)
            {
              moreItem.SecondaryText = moreItem.PrimaryText.Substring(separatorIndex + 1);
              moreItem.PrimaryText = moreItem.PrimaryText.Substring(0, separatorIndex);
            }
            return;
          }
          
          // The remaining label branches handle caption labels, which were mapped to the captioned
          // control's item. Their full new text, colon included, becomes that item's label.
          if (item is SensePanelTextboxItem)
          {
            SensePanelTextboxItem textItem = (item as SensePanelTextboxItem);
            if (textItem.LabelText != ctrl.Text)
              textItem.LabelText = ctrl.Text;
            return;
          }

          if (item is SensePanelComboItem)
          {
            SensePanelComboItem comboItem = (item as SensePanelComboItem);
            if (comboItem.LabelText != ctrl.Text)
              comboItem.LabelText = ctrl.Text;
            return;
          }

          if (item is SensePanelButtonItem)
          {
            SensePanelButtonItem btnItem = (item as SensePanelButtonItem);
            if (btnItem.LabelText != ctrl.Text)
              btnItem.LabelText = ctrl.Text;
            return;
          }

          if (item is SensePanelNumericItem)
          {
            SensePanelNumericItem numItem = (item as SensePanelNumericItem);
            numItem.PrimaryText = ctrl.Text;
            numItem.SecondaryText = "";
            int separatorIndex = numItem.PrimaryText.IndexOf("|");
            if (separatorIndex >= 0)
            {
              numItem.SecondaryText = numItem.PrimaryText.Substring(separatorIndex + 1);
              numItem.PrimaryText = numItem.PrimaryText.Substring(0, separatorIndex);
            }
            return;
          }

          if (item is SensePanelTrackbarItem)
          {
            SensePanelTrackbarItem trackbarItem = (item as SensePanelTrackbarItem);
            if (trackbarItem.Text != ctrl.Text)
              trackbarItem.Text = ctrl.Text;
            return;
          }

          if (item is SensePanelDateTimeItem)
          {
            SensePanelDateTimeItem dtItem = (item as SensePanelDateTimeItem);
            if (dtItem.LabelText != ctrl.Text)
              dtItem.LabelText = ctrl.Text;
            return;
          }
        }
        
        if (ctrl is TabPage)
        {
          if (item is SensePanelDividerItem)
          {
            SensePanelDividerItem divider = (item as SensePanelDividerItem);
            divider.Text = ctrl.Text;
            return;
          }
        }

        // Check box and radio text are re-split at '|' on every change, so "Name|Hint" keeps
        // working after run-time renames.
        if (ctrl is CheckBox)
        {
          if (item is SensePanelCheckboxItem)
          {
            SensePanelCheckboxItem cbItem = (item as SensePanelCheckboxItem);
            cbItem.PrimaryText = ctrl.Text;
            cbItem.SecondaryText = "";
            int separatorIndex = cbItem.PrimaryText.IndexOf("|");
            if (separatorIndex >= 0)
            {
              cbItem.SecondaryText = cbItem.PrimaryText.Substring(separatorIndex + 1);
              cbItem.PrimaryText = cbItem.PrimaryText.Substring(0, separatorIndex);
            }
          }
          return;
        }

        if (ctrl is RadioButton)
        {
          if (item is SensePanelRadioItem)
          {
            SensePanelRadioItem radioItem = (item as SensePanelRadioItem);
            radioItem.PrimaryText = ctrl.Text;
            radioItem.SecondaryText = "";
            int separatorIndex = radioItem.PrimaryText.IndexOf("|");
            if (separatorIndex >= 0)
            {
              radioItem.SecondaryText = radioItem.PrimaryText.Substring(separatorIndex + 1);
              radioItem.PrimaryText = radioItem.PrimaryText.Substring(0, separatorIndex);
            }
          }
          return;
        }

        if (ctrl is Button)
        {
          if (item is SensePanelButtonItem)
          {
            SensePanelButtonItem btnItem = (item as SensePanelButtonItem);
            if (btnItem.Text != ctrl.Text)
              btnItem.Text = ctrl.Text;
          }
          return;
        }
      }
     
      /// <summary>
      /// Mirrors the combo's SelectedIndex onto the combo item, for both DropDown and DropDownList
      /// styles.
      /// </summary>
      private void OnControlSelectedIndexChanged(object sender, EventArgs e)
      {
        Control ctrl = sender as Control;
        if (!mapControls.ContainsKey(ctrl))
          return;
        SenseListControl.ISenseListItem item = mapControls[ctrl];

        if (ctrl is ComboBox)
        {
          ComboBox comboBox = (ctrl as ComboBox);
         
          if (item is SensePanelComboItem)
          {
            SensePanelComboItem comboItem = (item as SensePanelComboItem);
            if (comboItem.SelectedIndex != comboBox.SelectedIndex)
              comboItem.SelectedIndex = comboBox.SelectedIndex;
          }         
          return;
        }
      }

      /// <summary>
      /// Converts each kind of value into the item's representation: integers for numerics, 0–100
      /// for track bars, and DateTime unchanged for date-time pickers.
      /// </summary>
      private void OnControlValueChanged(object sender, EventArgs e)
      {
        Control ctrl = sender as Control;
        if (!mapControls.ContainsKey(ctrl))
          return;
        SenseListControl.ISenseListItem item = mapControls[ctrl];

        if (ctrl is NumericUpDown)
        {
          NumericUpDown numericCtrl = (ctrl as NumericUpDown);
          if (item is SensePanelNumericItem)
          {
            SensePanelNumericItem numItem = (item as SensePanelNumericItem);
            // The item's int is widened to decimal for the comparison, so a fractional
            // NumericUpDown value always counts as different and is written as its rounded int.
            if ((decimal)numItem.Value != numericCtrl.Value)
              numItem.Value = Convert.ToInt32(numericCtrl.Value);
          }
          return;
        }

        if (ctrl is TrackBar)
        {
          TrackBar trackbarCtrl =(ctrl as TrackBar);

          if (item is SensePanelTrackbarItem)
          {
            SensePanelTrackbarItem trackbarItem = (item as SensePanelTrackbarItem);
            // Same percentage formula as AddTrackbarItem, so both paths produce identical values
            // for the same TrackBar state.
            int value = (trackbarCtrl.Value - trackbarCtrl.Minimum) * 100 / (trackbarCtrl.Maximum - trackbarCtrl.Minimum);
            if (trackbarItem.Value != value)
              trackbarItem.Value =value;
          }
          return;
        }

        if (ctrl is DateTimePicker)
        {
          DateTimePicker dtControl = (ctrl as DateTimePicker);
          if (item is SensePanelDateTimeItem)
          {
            SensePanelDateTimeItem dtItem = (item as SensePanelDateTimeItem);
            if (dtItem.DateTime != dtControl.Value)
              dtItem.DateTime = dtControl.Value;
          }
          return;
        }
      }

      /// <summary>
      /// CheckBox and RadioButton raise CheckedChanged (Mono raises no CheckStateChanged when Checked is set); both are routed
      /// here.
      /// </summary>
      private void OnControlCheckStateChanged(object sender, EventArgs e)
      {
        // The map lookup is done inside each type branch, so senders of other types return without
        // touching the map.
        Control ctrl = sender as Control;
        if (ctrl is CheckBox)
        {
          if (!mapControls.ContainsKey(ctrl))
            return;
          SenseListControl.ISenseListItem item = mapControls[ctrl];
          CheckBox checkbox = (ctrl as CheckBox);
          if (item is SensePanelCheckboxItem)
          {
            SensePanelCheckboxItem cbItem = (item as SensePanelCheckboxItem);

            ItemStatus status = checkbox.Checked ? ItemStatus.On : ItemStatus.Off;
            if (status != cbItem.Status)
              cbItem.Status = status;
          }
          return;
        }

        if (ctrl is RadioButton)
        {
          if (!mapControls.ContainsKey(ctrl))
            return;
          SenseListControl.ISenseListItem item = mapControls[ctrl];
          RadioButton radio = (ctrl as RadioButton);
          if (item is SensePanelRadioItem)
          {
            SensePanelRadioItem radioItem = (item as SensePanelRadioItem);
            ItemStatus status = radio.Checked ? ItemStatus.On : ItemStatus.Off;
            if (status != radioItem.Status)
              radioItem.Status = status;
          }
          return;
        }
      }
      #endregion


      #region Sense widget events
      /// <summary>
      /// Click events from label and button items are forwarded to the virtual OnItemClick with the
      /// item's Tag, which is the original control.
      /// </summary>
      private void OnSenseControlClick(object sender)
      {
        if (sender is SenseListControl.ISenseListItem)
        { 
          SenseListControl.ISenseListItem item = sender as SenseListControl.ISenseListItem;
          // The argument may be null or a non-control object if the item's Tag was set that way
          // before it was added.
          OnItemClick(item.Tag);
        }
      }

      /// <summary>
      /// Handles text items in both roles. A Tag holding a TextBox gets the typed text, and a Tag
      /// holding a ComboBox (the extra item for an editable combo) gets it as the combo's Text.
      /// </summary>
      private void OnSenseControlTextChanged(object sender, EventArgs e)
      {
        if (sender is SensePanelTextboxItem)
        {
          SensePanelTextboxItem item = sender as SensePanelTextboxItem;
          if (item.Tag != null && item.Tag is TextBox)
          {
            TextBox textbox = (item.Tag as TextBox);
            if (textbox.Text != item.Text)
              textbox.Text = item.Text;
          }
          else if (item.Tag != null && item.Tag is ComboBox)
          {
            ComboBox combo = (item.Tag as ComboBox);
            if (combo.Text != item.Text)
              combo.Text = item.Text;
          }
        }
      }

      /// <summary>
      /// The index is applied to the original combo whether the combo item links to it directly or
      /// through the text item of an editable combo.
      /// </summary>
      private void OnSenseControlSelectedIndexChanged(object sender, int index)
      {
        if (sender is SensePanelComboItem)
        {
          SensePanelComboItem item = sender as SensePanelComboItem;
          if (item.Tag != null && item.Tag is ComboBox)
          {
            ComboBox comboBox = (item.Tag as ComboBox);
            if (comboBox.SelectedIndex != index)
              comboBox.SelectedIndex = index;
          }
          else if (item.Tag != null && item.Tag is SensePanelTextboxItem && ((item.Tag as SensePanelTextboxItem).Tag is ComboBox))
          {
            // Setting SelectedIndex raises the combo's SelectedIndexChanged, which reaches
            // OnControlSelectedIndexChanged and stops there because the indexes already match.
            ComboBox comboBox = ((item.Tag as SensePanelTextboxItem).Tag as ComboBox);
            if (comboBox.SelectedIndex != index)
              comboBox.SelectedIndex = index;
          }
        }
      }


      /// <summary>
      /// The integer from a numeric item is applied as a decimal. The percentage from a track bar
      /// item is mapped back onto the TrackBar's own range.
      /// </summary>
      private void OnSenseControlValueChanged(object sender, int value)
      {
        if (sender is SensePanelNumericItem)
        {
          SensePanelNumericItem item = sender as SensePanelNumericItem;
          if (item.Tag != null && item.Tag is NumericUpDown)
          {
            NumericUpDown updown = (item.Tag as NumericUpDown);
            if (updown.Value != Convert.ToDecimal(value))
              updown.Value = Convert.ToDecimal(value);
          }
        }
        else if (sender is SensePanelTrackbarItem)
        {
          SensePanelTrackbarItem item = sender as SensePanelTrackbarItem;
          if (item.Tag != null && item.Tag is TrackBar)
          {
            TrackBar trackbar= (item.Tag as TrackBar);
            int range = (trackbar.Maximum - trackbar.Minimum);
            // Inverse of the forward formula, truncated toward zero. Example: Minimum 10, Maximum
            // 60, value 50 gives 50 * 50 / 100 + 10 = 35.
            int trackbarValue = (value * range / 100) + trackbar.Minimum;
            if (trackbar.Value != trackbarValue)
              trackbar.Value = trackbarValue;
          }
        }
      }

      /// <summary>
      /// Turns the item's On/Off status back into the Checked state of the original CheckBox or
      /// RadioButton.
      /// </summary>
      private void OnSenseControlCheckStateChanged(object sender, ItemStatus status)
      {
        if (sender is SensePanelCheckboxItem)
        {
          SensePanelCheckboxItem item = sender as SensePanelCheckboxItem;
          if (item.Tag != null && item.Tag is CheckBox)
          {
            CheckBox checkbox= (item.Tag as CheckBox);
            bool statusChecked = (status == ItemStatus.On);
            if (statusChecked != checkbox.Checked)
              checkbox.Checked = statusChecked;
          }
        }
        else if (sender is SensePanelRadioItem)
        {
          SensePanelRadioItem item = sender as SensePanelRadioItem;
          if (item.Tag != null && item.Tag is RadioButton)
          {
            RadioButton radio= (item.Tag as RadioButton);
            bool statusChecked = (status == ItemStatus.On);
            // Any CheckedChanged raised on other radio buttons as a result flows back through
            // OnControlCheckStateChanged to their own items.
            if (statusChecked != radio.Checked)
              radio.Checked = statusChecked;
          }
        }
      }

      /// <summary>
      /// Copies the picked date and time onto the original picker. The picker's ValueChanged then
      /// returns to OnControlValueChanged, where the equal values end the exchange.
      /// </summary>
      private void OnSenseControlDateTimeChanged(object sender, DateTime value)
      {
        if (sender is SensePanelDateTimeItem)
        {
          SensePanelDateTimeItem item = sender as SensePanelDateTimeItem;
          if (item.Tag != null && item.Tag is DateTimePicker)
          {
            DateTimePicker dt= (item.Tag as DateTimePicker);
            // The comparison stops the picker from being reassigned, and raising ValueChanged
            // again, when the item reports a value it already has.
            if (value != dt.Value)
              dt.Value = value;
          }
        }
      }
      #endregion
    }
}
