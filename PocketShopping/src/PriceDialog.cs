/*
 * Shows a panel for editing one shopping-list product's quantity and price. Each value is split
 * into an integer box and a fractional box on either side of the culture's decimal separator, with
 * a running total below. Tapping a box selects it through SelectTextBox, which points the plus and
 * minus spin buttons at that box's range and text; spin changes are written back into the box and
 * the total is recomputed. Turning on the soft input panel is intercepted to slide a NumericPad in
 * or out and to move this panel up or back, with the earlier position kept in _sipOffset. OK,
 * Cancel and loss of focus close the panel through OnResult, which on OK copies the edited values
 * into the product.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Fluid.Controls;
using Microsoft.WindowsCE.Forms;
using System.Collections.Generic;
using System.Globalization;
using LocalizeUtil;

namespace PocketShopping
{
  public class PriceDialog : FluidPanel
  {
    /// <summary>
    /// Product being edited: the Product setter fills the name, unit and quantity boxes from it,
    /// and OnResult writes back into it on OK.
    /// </summary>
    protected ShoppingList.Product product;

    FluidLabel nameLabel;
    FluidLabel unitTypeLabel;
    FluidLabel currencyLabel;
    FluidLabel qtyDotLabel;
    FluidLabel currencyDotLabel;
    FluidLabel totalLabel;
    /// <summary>
    /// The four value boxes are buttons; in this class their text is changed by the Quantity and
    /// Price setters and by the spin button events.
    /// </summary>
    FluidButton qty1TextBox;
    FluidButton qty2TextBox;
    FluidButton price1TextBox;
    FluidButton price2TextBox;
    FluidLabel xLabel;
    SpinButton plusBtn;
    SpinButton minusBtn;
    FluidButton propertiesBtn;
    FluidButton okBtn;
    FluidButton cancelBtn;
    /// <summary>
    /// Box that the spin buttons and numeric pad currently edit; it is assigned only in
    /// SelectTextBox.
    /// </summary>
    FluidButton textBoxSelected;
    /// <summary>
    /// Holds the four value boxes so SelectTextBox can highlight one and reset the rest, and so
    /// InitControl can wire each one to TextBox_Click.
    /// </summary>
    List<FluidButton> textBoxes = new List<FluidButton>();

    /// <summary>
    /// Static, so a single font instance is shared by the boxes, labels and buttons of every
    /// dialog.
    /// </summary>
    static private Font textFont = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold);

    protected NumericPad numericPad;
    private InputPanel sip;

    /// <summary>
    /// True while the product properties dialog is open, so that sip_EnabledChanged leaves the
    /// input panel on for that dialog instead of toggling the numeric pad.
    /// </summary>
    private bool m_bPropertiesDisplayed = false;
    
    protected override void InitControl()
    {
      base.InitControl();
      // Fixed 240 by 170 layout; the child coordinates below are absolute pixels inside this
      // rectangle.
      Bounds = new Rectangle(0, 0, 240, 170);
      BackColor = Theme.Current.TabHeaderBackColor;
      ForeColor = Theme.Current.TabHeaderButtonForeColor;

      GradientFill = true;
      GradientFillOffset = 24;
      EnableDoubleBuffer = true;

      // lost focus = cancel
      this.LostFocus += new EventHandler(cancelBtn_Click);

      okBtn = new FluidButton(LocalizeUtil.LangManager.GetString("OK"), 13, 138, 100, 24);
      okBtn.ForeColor = Color.White;
      okBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      okBtn.BackColor = Color.Green;
      okBtn.Click += new EventHandler(okBtn_Click);

      cancelBtn = new FluidButton(LocalizeUtil.LangManager.GetString("Cancel"), 127, 138, 100, 24);
      cancelBtn.ForeColor = Color.White;
      cancelBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      cancelBtn.BackColor = Color.Red;
      cancelBtn.Click += new EventHandler(cancelBtn_Click);

      this.Visible = false;

      nameLabel = new FluidLabel("", 0, 2, 240, 25);
      nameLabel.Format.FormatFlags = 0;
      nameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      nameLabel.Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
      nameLabel.LineAlignment = StringAlignment.Center;
      nameLabel.Alignment = StringAlignment.Center;

      xLabel = new FluidLabel("X", 3, 46, 20, 29);
      xLabel.Format.FormatFlags = 0;
      xLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      xLabel.Font = textFont;
      xLabel.LineAlignment = StringAlignment.Center;
      xLabel.Alignment = StringAlignment.Center;
      unitTypeLabel = new FluidLabel("", 139, 32, 95, 29);
      unitTypeLabel.Format.FormatFlags = 0;
      unitTypeLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      unitTypeLabel.Font = textFont;
      unitTypeLabel.LineAlignment = StringAlignment.Center;
      unitTypeLabel.Alignment = StringAlignment.Near;
      currencyLabel = new FluidLabel(NumberFormatInfo.CurrentInfo.CurrencySymbol,
                                139, 68, 95, 29);
      currencyLabel.Format.FormatFlags = 0;
      currencyLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      currencyLabel.Font = textFont;
      currencyLabel.LineAlignment = StringAlignment.Center;
      currencyLabel.Alignment = StringAlignment.Near;
      // The separator labels come from the current culture, so the strings that the Quantity and
      // Price getters build by concatenation use that culture's separators.
      currencyDotLabel = new FluidLabel(NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator,
                                   68, 75, 35, 25);
      currencyDotLabel.Format.FormatFlags = 0;
      currencyDotLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      currencyDotLabel.Font = textFont;
      currencyDotLabel.LineAlignment = StringAlignment.Far;
      currencyDotLabel.Alignment = StringAlignment.Center;
      qtyDotLabel = new FluidLabel(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator,
                              68, 39, 35, 25);
      qtyDotLabel.Format.FormatFlags = 0;
      qtyDotLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      qtyDotLabel.Font = textFont;
      qtyDotLabel.LineAlignment = StringAlignment.Far;
      qtyDotLabel.Alignment = StringAlignment.Center;
      totalLabel = new FluidLabel("", 30, 97, 179, 41);
      totalLabel.Format.FormatFlags = 0;
      totalLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      totalLabel.Font = textFont;
      totalLabel.LineAlignment = StringAlignment.Center;
      totalLabel.Alignment = StringAlignment.Near;

      // The integer part is right-aligned so it sits against the separator, while the fractional
      // box on the other side is left-aligned.
      qty1TextBox = new FluidButton("0", 27, 32, 51, 29);
      qty1TextBox.Format.FormatFlags = 0;
      qty1TextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      qty1TextBox.Font = textFont;
      qty1TextBox.BackColor = BackColor;
      qty1TextBox.ForeColor = ForeColor;
      qty1TextBox.PressedBackColor = BackColor;
      qty1TextBox.PressedForeColor = ForeColor;
      qty1TextBox.LineAlignment = StringAlignment.Center;
      qty1TextBox.Alignment = StringAlignment.Far;
      qty1TextBox.Shape = ButtonShape.Rectangle;

      qty2TextBox = new FluidButton("0", 91, 32, 42, 29);
      qty2TextBox.Format.FormatFlags = 0;
      qty2TextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      qty2TextBox.Font = textFont;
      qty2TextBox.BackColor = BackColor;
      qty2TextBox.ForeColor = ForeColor;
      qty2TextBox.PressedBackColor = BackColor;
      qty2TextBox.PressedForeColor = ForeColor;
      qty2TextBox.LineAlignment = StringAlignment.Center;
      qty2TextBox.Alignment = StringAlignment.Near;

      price1TextBox = new FluidButton("0", 27, 68, 51, 29);
      price1TextBox.Format.FormatFlags = 0;
      price1TextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      price1TextBox.Font = textFont;
      price1TextBox.BackColor = BackColor;
      price1TextBox.ForeColor = ForeColor;
      price1TextBox.PressedBackColor = BackColor;
      price1TextBox.PressedForeColor = ForeColor;
      price1TextBox.LineAlignment = StringAlignment.Center;
      price1TextBox.Alignment = StringAlignment.Far;

      price2TextBox = new FluidButton("0", 91, 68, 42, 29);
      price2TextBox.Format.FormatFlags = 0;
      price2TextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      price2TextBox.Font = textFont;
      price2TextBox.BackColor = BackColor;
      price2TextBox.ForeColor = ForeColor;
      price2TextBox.PressedBackColor = BackColor;
      price2TextBox.PressedForeColor = ForeColor;
      price2TextBox.LineAlignment = StringAlignment.Center;
      price2TextBox.Alignment = StringAlignment.Near;

      // Both spin buttons share one ValueChanged handler and one Click handler; which box they
      // change depends on textBoxSelected.
      plusBtn = new SpinButton("+", 195, 32, 37, 32);
      plusBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      plusBtn.BackColor = Theme.Current.TabHeaderButtonBackColor;
      plusBtn.ForeColor = Theme.Current.TabHeaderButtonForeColor;
      plusBtn.Font = textFont;
      plusBtn.Increment = true;
      plusBtn.ValueChanged += new EventHandler<ValueChangedEventArgs>(spinBtn_ValueChanged);
      plusBtn.Click += new EventHandler(spinBtn_Click);

      minusBtn = new SpinButton("-", 195, 66, 37, 32);
      minusBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      minusBtn.BackColor = Theme.Current.TabHeaderButtonBackColor;
      minusBtn.ForeColor = Theme.Current.TabHeaderButtonForeColor;
      minusBtn.Font = textFont;
      minusBtn.Increment = false;
      minusBtn.ValueChanged += new EventHandler<ValueChangedEventArgs>(spinBtn_ValueChanged);
      minusBtn.Click += new EventHandler(spinBtn_Click);

      propertiesBtn = new FluidButton();
      propertiesBtn.ImageData = MainForm._getImageDataFromResource("edit");
      propertiesBtn.Bounds = new Rectangle(195, 100, 37, 32);
      propertiesBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      propertiesBtn.BackColor = Theme.Current.TabHeaderButtonBackColor;
      propertiesBtn.ForeColor = Theme.Current.TabHeaderButtonForeColor;
      propertiesBtn.Font = textFont;
      propertiesBtn.Click += new EventHandler(propertiesBtn_Click);

      // Outside the properties dialog, sip_EnabledChanged turns this input panel straight back off
      // and uses the event as a toggle for the numeric pad.
      sip = new InputPanel();
      sip.EnabledChanged += new EventHandler(sip_EnabledChanged);

      Controls.Add(nameLabel);
      Controls.Add(xLabel);
      Controls.Add(qtyDotLabel);
      Controls.Add(currencyDotLabel);
      Controls.Add(qty1TextBox);
      Controls.Add(qty2TextBox);
      Controls.Add(price1TextBox);
      Controls.Add(price2TextBox);
      Controls.Add(unitTypeLabel);
      Controls.Add(currencyLabel);
      Controls.Add(plusBtn);
      Controls.Add(minusBtn);
      Controls.Add(propertiesBtn);
      Controls.Add(totalLabel);
      Controls.Add(okBtn);
      Controls.Add(cancelBtn);

      textBoxes.Add(qty1TextBox);
      textBoxes.Add(qty2TextBox);
      textBoxes.Add(price1TextBox);
      textBoxes.Add(price2TextBox);

      for (int i = 0; i < textBoxes.Count; ++i)
        textBoxes[i].Click += new EventHandler(TextBox_Click);

      // The pad must exist before the SelectTextBox call at the end of this method, which reads
      // its Visible flag.
      numericPad = new NumericPad();
      numericPad.EnableDoubleBuffer = true;
      numericPad.Visible = false;
      numericPad.Enter += new EventHandler(numericPad_Enter);
      numericPad.Clear += new EventHandler(numericPad_Clear);
      numericPad.TextChanged += new EventHandler(numericPad_TextChanged);

      FluidButton[] buttons = numericPad.Buttons;

      // Digit labels go on indices 0-2, 4-6, 8-10 and 13; indices 3, 7 and 15 get localized
      // command labels, and 11, 12 and 14 are left blank.
      buttons[0].Text = "1 ";
      buttons[1].Text = "2 ";
      buttons[2].Text = "3 ";
      buttons[4].Text = "4 ";
      buttons[5].Text = "5 ";
      buttons[6].Text = "6 ";
      buttons[8].Text = "7 ";
      buttons[9].Text = "8 ";
      buttons[10].Text = "9 ";
      buttons[13].Text = "0 ";
      buttons[11].Text = "";
      buttons[12].Text = "";
      buttons[14].Text = "";
      buttons[3].Text = LocalizeUtil.LangManager.GetString("Clear");
      buttons[7].Text = LocalizeUtil.LangManager.GetString("Back");
      buttons[15].Text = LocalizeUtil.LangManager.GetString("Close");

      foreach (FluidButton btn in buttons)
        btn.PressedBackColor = Color.DarkBlue;

      // Set after the loop so the Close button ends up green instead of the dark blue given to
      // every pad button.
      buttons[15].PressedBackColor = Color.Green;

      // Starts with the integer quantity box selected, which configures the spin buttons for 0 to
      // 9999.
      SelectTextBox(qty1TextBox);
    }

    public ShoppingList.Product Product 
    {
      get 
      {
        return this.product; 
      }
      // Price is not touched here, so the price boxes keep the value from the last Price
      // assignment, or 0 on a new dialog. A null value throws on product.Name. The Quantity
      // assignment also recomputes the total.
      set 
      {
        this.product = value;
        this.Title = product.Name;
        this.UnitTypeText = product.UnitType;
        this.Quantity = product.Quantity;
      }
    }

    /// <summary>
    /// The input panel is switched off, if it is on, before it is disposed, and the pad is disposed
    /// along with it.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      
      // release resources
      if (this.sip != null)
      {
        if (this.sip.Enabled)
          this.sip.Enabled = false;
        this.sip.Dispose();
      }
      if (this.numericPad != null)
        this.numericPad.Dispose();
    }

    public string Title 
    {
      get 
      {
        return this.nameLabel.Text; 
      }
      set 
      {
        this.nameLabel.Text = value; 
      }
    }

    public string UnitTypeText 
    {
      get 
      {
        return this.unitTypeLabel.Text; 
      }
      set 
      {
        this.unitTypeLabel.Text = value; 
      }
    }

    public double Quantity
    {
      get
      {
        // Joins the integer box, the culture separator and the fractional box, then parses the
        // result with the current culture: boxes 2 and 500 give 2.500, which reads as 2.5.
        return Convert.ToDouble(qty1TextBox.Text + qtyDotLabel.Text + qty2TextBox.Text);
      }
      set
      {
        // Splits the culture's text for the value at its last decimal separator: 2.5 gives 2 and
        // 5, and the 5 is then padded to 500. The value 3 has no separator and gets 000.
        string text = value.ToString(NumberFormatInfo.CurrentInfo);
        int separatorIndex = text.LastIndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);

        if (separatorIndex >= 0)
        {
          qty1TextBox.Text = text.Substring(0, separatorIndex);
          qty2TextBox.Text = text.Substring(separatorIndex + 1);
        } 
        else
        {
          qty1TextBox.Text = text;
          qty2TextBox.Text = "000";
        }

        // The fraction is right-padded to three digits to match the 0-999 range the spin buttons
        // use for this box.
        if (qty2TextBox.Text.Length == 2)        
          qty2TextBox.Text = qty2TextBox.Text + "0";
        else if (qty2TextBox.Text.Length == 1)        
          qty2TextBox.Text = qty2TextBox.Text + "00";

        this.UpdateTotal();

        // Reselecting a selected quantity box reloads the spin buttons' TextValue from the new
        // text; a selected price box is left alone.
        if (this.textBoxSelected == qty1TextBox || 
            this.textBoxSelected == qty2TextBox)
          this.SelectTextBox(textBoxSelected);
      }
    }

    public double Price
    {
      get
      {
        return Convert.ToDouble(price1TextBox.Text + currencyDotLabel.Text + price2TextBox.Text);
      }
      set
      {
        // Same split as Quantity, but with the currency separator and two digits: 4.5 gives 4 and
        // 50, and 7 gives 7 and 00.
        string text = value.ToString(NumberFormatInfo.CurrentInfo);
        int separatorIndex = text.LastIndexOf(NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator);

        if (separatorIndex >= 0)
        {
          price1TextBox.Text = text.Substring(0, separatorIndex);
          price2TextBox.Text = text.Substring(separatorIndex + 1);
        }
        else
        {
          price1TextBox.Text = text;
          price2TextBox.Text = "00";
        }

        if (price2TextBox.Text.Length == 1)
          price2TextBox.Text = price2TextBox.Text + "0";       

        this.UpdateTotal();

        if (this.textBoxSelected == price1TextBox ||
            this.textBoxSelected == price2TextBox)
          this.SelectTextBox(this.textBoxSelected);
      }
    }

    protected void UpdateTotal()
    {
      // Recomputed from both getters on every call. For example, quantity 2.500 and price 3.40
      // give 8.5, shown in the culture's currency format as 8.50 with its symbol.
      double total = this.Quantity * this.Price;
      string strTotal = total.ToString("C");

      totalLabel.Text = LocalizeUtil.LangManager.GetString("TotalPrice") + " " + strTotal;
    }

    /// <summary>
    /// Records the box being edited, highlights it in dark blue, and gives the others back the
    /// panel color.
    /// </summary>
    protected void SelectTextBox(FluidButton control)
    {
      textBoxSelected = control;

      for (int i = 0; i < textBoxes.Count; ++i)
      {
        if (control == textBoxes[i])
        {
          textBoxes[i].BackColor = Color.DarkBlue;
        }
        else
        {
          textBoxes[i].BackColor = BackColor;
        }

        // Each box's Text is set to a different value and then set back, so every box gets a real
        // Text change while its content ends up the same.
        textBoxes[i].Text = "." + textBoxes[i].Text;
        textBoxes[i].Text = textBoxes[i].Text.Substring(1);
      }

      // up down adjusts value of the selected box
      if (this.textBoxSelected == this.qty1TextBox)
      {
        // Both integer parts use the same 0-9999 settings with a step of 1. The fractional boxes
        // differ in Max, have IncludeZeros and Rotate set, and for quantity start at a step of 50.
        plusBtn.Min = minusBtn.Min = 0;
        plusBtn.Max = minusBtn.Max = 9999;
        plusBtn.IncludeZeros = minusBtn.IncludeZeros = false;
        plusBtn.InitialIncrement = minusBtn.InitialIncrement = 1;
        plusBtn.Rotate = minusBtn.Rotate = false;
        plusBtn.TextValue = minusBtn.TextValue = qty1TextBox.Text;
      }
      else if (this.textBoxSelected == this.qty2TextBox)
      {
        plusBtn.Min = minusBtn.Min = 0;
        plusBtn.Max = minusBtn.Max = 999;
        plusBtn.IncludeZeros = minusBtn.IncludeZeros = true;
        // In the three-digit quantity fraction, a step of 50 equals 0.05 of a unit.
        plusBtn.InitialIncrement = minusBtn.InitialIncrement = 50;
        plusBtn.Rotate = minusBtn.Rotate = true;
        plusBtn.TextValue = minusBtn.TextValue = qty2TextBox.Text;
      }
      else if (this.textBoxSelected == this.price1TextBox)
      {
        plusBtn.Min = minusBtn.Min = 0;
        plusBtn.Max = minusBtn.Max = 9999;
        plusBtn.IncludeZeros = minusBtn.IncludeZeros = false;
        plusBtn.InitialIncrement = minusBtn.InitialIncrement = 1;
        plusBtn.Rotate = minusBtn.Rotate = false;
        plusBtn.TextValue = minusBtn.TextValue = price1TextBox.Text;
      }
      else if (this.textBoxSelected == this.price2TextBox)
      {
        plusBtn.Min = minusBtn.Min = 0;
        plusBtn.Max = minusBtn.Max = 99;
        plusBtn.IncludeZeros = minusBtn.IncludeZeros = true;
        plusBtn.InitialIncrement = minusBtn.InitialIncrement = 1;
        plusBtn.Rotate = minusBtn.Rotate = true;
        plusBtn.TextValue = minusBtn.TextValue = price2TextBox.Text;
      }

      // The pad text is cleared while the pad is disabled, so numericPad_TextChanged ignores the
      // reset and does not overwrite the newly selected box with an empty value.
      if (this.numericPad.Visible)
      {
        this.numericPad.Enabled = false;
        this.numericPad.Text = "";
        this.numericPad.Enabled = true;
      }
    }

    /// <summary>
    /// Closes the pad at once, slides this panel out, then reports OK; OnResult is what copies the
    /// values into the product.
    /// </summary>
    private void okBtn_Click(object sender, EventArgs e)
    {
      this.numericPad.Close(ShowTransition.None);
      Close(ShowTransition.Slide);
      OnResult(DialogResult.OK);
    }

    /// <summary>
    /// Also wired to LostFocus, so leaving the panel discards the edits the same way that pressing
    /// Cancel does.
    /// </summary>
    private void cancelBtn_Click(object sender, EventArgs e)
    {
      this.numericPad.Close(ShowTransition.None);
      Close(ShowTransition.Slide);
      OnResult(DialogResult.Cancel);
    }

    private void spinBtn_ValueChanged(object sender, ValueChangedEventArgs e)
    {
      // Copies the spin text into the selected box, keeps both spin buttons at the same Value so
      // plus and minus continue from one number, and recomputes the total.
      if (textBoxSelected != null)
      {
        textBoxSelected.Text = e.TextValue;
        plusBtn.Value = minusBtn.Value = e.Value;
        UpdateTotal();
      }
    }

    private void spinBtn_Click(object sender, EventArgs e)
    {
      // Clears the pad silently so that later pad input starts from an empty text instead of the
      // text typed before the spin.
      this.numericPad.Enabled = false;
      this.numericPad.Text = "";
      this.numericPad.Enabled = true;
    }

    private void propertiesBtn_Click(object sender, EventArgs e)
    {
      // The flag is held around the call so the properties dialog can use the input panel. The
      // name and unit are refreshed only when the call returns true.
      m_bPropertiesDisplayed = true;
      if (MainForm.Instance.ShowProductProperties(this.Product))
      {
        this.UnitTypeText = this.Product.UnitType;
        this.nameLabel.Text = this.Product.Name;
      }
      m_bPropertiesDisplayed = false;
    }

    protected virtual void OnResult(DialogResult result)
    {
      // Nothing is written to the product unless a Result handler is attached. On OK, the quantity
      // also becomes the product's default quantity.
      if (Result != null)
      {
        if (result == DialogResult.OK)
        {
          this.product.Quantity = this.Quantity;
          this.product.DefaultQty = this.Quantity;
          // In the all-shops view the price is written to every shop the product lists; otherwise
          // it goes only to the current shop.
          if (!ListBuilder.Instance.IsAllShops(ListBuilder.Instance.CurrentShop))
            this.product.SetPrice(ListBuilder.Instance.CurrentShop, this.Price);
          else
            foreach(ShoppingList.Shop shop in this.product.Shops)
              this.product.SetPrice(shop, this.Price);
        }

        // A single DialogEventArgs instance is reused for every result.
        dialogEventArgs.Result = result;
        Result(this, dialogEventArgs);
      }
    }

    public event EventHandler<DialogEventArgs> Result;
    private DialogEventArgs dialogEventArgs = new DialogEventArgs();

    protected void TextBox_Click(object control, EventArgs e)
    {
      // The sender is cast with as, so a sender that is not a FluidButton selects null and no spin
      // range is configured.
      SelectTextBox(control as FluidButton);
      // The desktop has no soft input panel button, so a tap on a value box raises the panel,
      // which opens the numeric pad.
      if (!this.numericPad.Visible) sip.Enabled = true;
    }

    protected void sip_EnabledChanged(object sender, EventArgs e)
    {
      // Turning on the input panel acts as a toggle: the panel is switched back off at once, then
      // the pad is hidden if it is shown, or shown if it is hidden. While the properties dialog is
      // open, the input panel stays on.
      if (sip.Enabled && !m_bPropertiesDisplayed)
      {
        sip.Enabled = false;

        if (this.numericPad.Visible)
        {
          this.numericPad.Close(ShowTransition.Slide);
          this.numericPad.Visible = false;

          // A zero offset is treated as no saved position, so the panel is not moved back.
          if (_sipOffset != 0)
          {
            Bounds = new Rectangle(0, _sipOffset, Width, Height);
          }
          _sipOffset = 0;
        }
        else
        {
          // Same silent pad reset as in SelectTextBox, done before the pad is shown.
          this.numericPad.Enabled = false;
          this.numericPad.Text = "";
          this.numericPad.Enabled = true;
          this.numericPad.Height = ScaleY(120);
          this.numericPad.Bounds = new Rectangle(0, 0, 240, 120);
          this.numericPad.Show(ShowTransition.Slide);

          // Saves the current Top and lifts the panel by the pad height: a panel at Top 150 moves
          // to 30 while the 120-pixel pad is showing.
          _sipOffset = this.Top;
          Bounds = new Rectangle(0, Top - this.numericPad.Bounds.Height, Width, Height);
        }
      }
    }

    protected void numericPad_Enter(object sender, EventArgs e)
    {
      // Same close-and-restore path as the hide branch of sip_EnabledChanged, reached here from
      // the pad's Enter event.
      this.numericPad.Close(ShowTransition.Slide);
      this.numericPad.Visible = false;

      if (_sipOffset != 0)
      {
        Bounds = new Rectangle(0, _sipOffset, Width, Height);
      }
      _sipOffset = 0;
    }

    protected void numericPad_Clear(object sender, EventArgs e)
    {
      // Resets the spin buttons' Value to 0; the selected box changes only through the spin or pad
      // events.
      plusBtn.Value = minusBtn.Value = 0;
    }

    protected void numericPad_TextChanged(object sender, EventArgs e)
    {
      if (this.numericPad.Enabled)
      {
        // Input is capped at the digit count of the current Max. With the quantity fraction
        // selected, Max 999 allows 3 characters, so typing 1234 is cut back to 123 and this call
        // returns without passing the text on.
        if (this.numericPad.Text.Length > this.plusBtn.Max.ToString().Length)
        {
          this.numericPad.Text = this.numericPad.Text.Substring(0, this.plusBtn.Max.ToString().Length);
          return;
        }

        // Both spin buttons get the typed text so they stay in step.
        plusBtn.TextValue = minusBtn.TextValue = this.numericPad.Text;    
      }
    }

    #region sipOffset
    /// <summary>
    /// Top of the panel before the pad lifted it; it is reset to 0 whenever the pad is hidden.
    /// </summary>
    protected int _sipOffset = 0;
    #endregion
  }
}
