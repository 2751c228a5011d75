/*
 * Edit-row template for a details list. Each row shows a small title label over a bold text box
 * bound to a ProductNameValue, and typing writes straight back to its Value. Only the parent
 * list's selected row can be edited. When this template holds a different row, the focus, bind and
 * key handlers rebind it to the selected index, so typing always goes to the selected item.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Fluid;
using Fluid.Controls;

namespace PocketShopping.Templates
{
    public class DetailTemplate : FluidTemplate
    {
        FluidLabel nameLabel;
        FluidTextBox valueTb;
        /// <summary>
        /// Rows are 240 by 40 pixels. The text box sits below the label and stretches with the
        /// width.
        /// </summary>
        protected override void InitControl()
        {
            base.InitControl();
            
            Editable = true;
            
            this.Bounds = new Rectangle(0, 0, 240, 40);

            valueTb = new FluidTextBox("", 3,17, this.Width - 6 - 6, 24);
            valueTb.LineAlignment = StringAlignment.Near;
            valueTb.Alignment = StringAlignment.Near;
            valueTb.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            valueTb.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
            valueTb.ShowBorder = false;
            valueTb.BackColor = Color.Transparent;
            valueTb.TextChanged += new EventHandler(tb_TextChanged);
            valueTb.FocusChanged += tb_FocusChanged;
            valueTb.Bind += tb_Bind;
            Controls.Add(valueTb);

            nameLabel = new FluidLabel("", 3, 3, 240 - 6 - 6, 14);
            nameLabel.LineAlignment = StringAlignment.Near;
            nameLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            nameLabel.Font = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular);
            nameLabel.ForeColor = Theme.Current.ListSecondaryForeColor;
            Controls.Add(nameLabel);
        }

        void tb_FocusChanged(object sender, EventArgs e)
        {
            EnsureBound();
        }
        /// <summary>
        /// Rebinds to the selected row when this template currently shows another one.
        /// </summary>
        void EnsureBound()
        {
            if (ItemIndex != SelectedItemIndex)
            {
                Bind(SelectedItemIndex);
            }
        }
        void tb_Bind(object sender, EventArgs e)
        {
            
            if (ItemIndex != SelectedItemIndex)
            {
                BindData();
            }
        }

        /// <summary>
        /// Expects the parent to be a FluidListBox.
        /// </summary>
        public int SelectedItemIndex
        {
            get
            {
                var ctl = this.Parent as FluidListBox;
                return ctl.SelectedItemIndex;
            }
        }

        /// <summary>
        /// Copies every text change into the bound value at once, so no separate save step is
        /// needed.
        /// </summary>
        void tb_TextChanged(object sender, EventArgs e)
        {
            
            var val = Item as ProductNameValue;
            if (val != null)
            {
                val.Value = valueTb.Text;
            }
        }

        public bool Editable { get; set; }

        protected override void OnBindValue(object value)
        {
            ProductNameValue val = value as ProductNameValue;
            if (val != null)
            {
                nameLabel.Text = val.Title;
                valueTb.Text = val.Value;
            }
            else
            {
                nameLabel.Text = "";
                valueTb.Text = "";
            }
        }

        public DetailListBox DetailListBox
        {
            get
            {
                return this.Parent as DetailListBox;
            }
        }
        /// <summary>
        /// Highlights the label on the selected row, and allows editing only when Editable is set
        /// and this row is the selected one.
        /// </summary>
        protected override void OnItemUpdate(object value)
        {
            DetailListBox detailList = this.DetailListBox;
            bool isSel = detailList.SelectedItemIndex == ItemIndex;
            nameLabel.ForeColor = isSel ?
                Theme.Current.ListSecondarySelectedForeColor:
                Theme.Current.ListSecondaryForeColor;

            valueTb.AllowEdit = Editable && SelectedItemIndex == ItemIndex;
        }

        public void BindData()
        {
            
            Bind((Parent as DetailListBox).SelectedItemIndex);
        }

        /// <summary>
        /// Enter moves focus into the text box, or back to the list when the box already has it.
        /// </summary>
        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    if (!valueTb.Focused)
                    {
                        valueTb.Focus();
                    }
                    else
                    {
                        Parent.Focus();
                    }
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Sends a typed character to the text box, binding to the selected row first. Enter is
        /// ignored here because OnKeyDown handles it. If the box is not yet focused, Focus selects
        /// its text so the forwarded key replaces the old value.
        /// </summary>
        public void InsertKey(KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                return;
            }
            else
            {
                if (ItemIndex != this.SelectedItemIndex)
                {
                    BindData();
                }
                if (!valueTb.Focused)
                {
                    Focus();
                    if (valueTb.Focused)
                    {
                        valueTb.OnKeyPress(e);
                    }
                }
            }
        }
        public bool IsFocused
        {
            get
            {
                return valueTb.Focused;
            }
        }

        public bool GetFocus { get; set; }

        /// <summary>
        /// Selecting all text on focus means the first key typed overwrites the existing value.
        /// </summary>
        public override void Focus()
        {
            if (!valueTb.Focused)
            {
                valueTb.Focus();
                valueTb.SelectAll();
            }
        }
    }
}
