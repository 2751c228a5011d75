/*
 * A dialog for editing a product. One tab holds the name, description and unit, another has one
 * radio button per category, and a third has one check box per shop. The Category and Shops
 * properties translate between those controls and list objects by matching control text against
 * names through FindCategory and FindShop. The unit box offers every distinct unit in the list,
 * and OK is refused while the name or unit is empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SenseSDK.Util;
using LocalizeUtil;

namespace PocketShopping
{
	public partial class frmProduct : SenseForm
	{
      protected LocalizedForm localizedForm = new LocalizedForm();

      public frmProduct()
		{
			InitializeComponent();

			RadioButton radio;
			foreach (ShoppingList.Category category in ListBuilder.Instance.ShoppingList.Categories)
			{
				radio = new RadioButton();
				// The visible text is exactly the category name, because the Category property
				// finds the selection by that text.
				radio.Name = "_" + category.Name + "_";
				radio.Text = category.Name;
				radio.Visible = true;

				this.ChangeCategory.Controls.Add(radio);
			}

			CheckBox check;
			foreach (ShoppingList.Shop shop in ListBuilder.Instance.ShoppingList.Shops)
			{
				check = new CheckBox();
				check.Name = "_" + shop.Name + "_";
				check.Text = shop.Name;
				check.Visible = true;

				this.SetShops.Controls.Add(check);
			}

         this.localizedForm.AddMenuName(this.menuItemOK, "OK");
         this.localizedForm.AddMenuName(this.menuItemCancel, "Cancel");
         this.localizedForm.Localize(this);

			this.UpdateUnits();
			this.ShowSeparators = false;
			this.UpdateListControl();
			base.HeaderText = this.Text;
			this.Text = MainForm.Instance.Text;
		}

		public ShoppingList.Category Category
		{
			get
			{
				// The loop casts every control on the tab to RadioButton, so the tab must hold
				// only the radios added in the constructor. The first checked radio wins, and null
				// means none is checked.
				foreach (RadioButton rb in this.ChangeCategory.Controls)
				{
					if (rb.Checked)
						return ListBuilder.Instance.ShoppingList.FindCategory(rb.Text);
				}

				return null;
			}

			// Null leaves the selection unchanged. The category's default unit is filled in only
			// when the unit box is empty or holds the first unit that UpdateUnits preselected, so
			// set the product's own unit after the category if that unit should win.
			set
			{
            if (value == null)
               return;
            
				foreach (RadioButton rb in this.ChangeCategory.Controls)
				{
					if (value.Name == rb.Text)
						rb.Checked = true;
				}

				if (string.IsNullOrEmpty(this.tbUnitType.Text) || this.tbUnitType.Items.IndexOf(this.tbUnitType.Text) == 0)
					this.tbUnitType.Text = value.DefaultUnitType;
			}
		}

		public List<ShoppingList.Shop> Shops
		{
			get
			{
				List<ShoppingList.Shop> list = new List<ShoppingList.Shop>();
				foreach (CheckBox cb in this.SetShops.Controls)
				{
					if (cb.Checked)
						list.Add(ListBuilder.Instance.ShoppingList.FindShop(cb.Text));
				}
				return list;
			}

			set
			{
				// Each box is checked exactly when the given list contains the shop found by the
				// box's text, compared through List.Contains; a shop missing from the list
				// unchecks its box.
				foreach (CheckBox cb in this.SetShops.Controls)
				{
					cb.Checked = value.Contains(ListBuilder.Instance.ShoppingList.FindShop(cb.Text));
				}
			}
		}

		public void UpdateUnits()
		{
			// The current text is kept across the rebuild. If it was non-empty, it is selected
			// again and the first-item default is skipped, so a unit already chosen survives a
			// refresh.
			string text = this.tbUnitType.Text;
			this.tbUnitType.Items.Clear();
			foreach (ShoppingList.Category category in ListBuilder.Instance.Categories)
			{
				if (category.DefaultUnitType.Length > 0 && !this.tbUnitType.Items.Contains(category.DefaultUnitType))
					this.tbUnitType.Items.Add(category.DefaultUnitType);

				foreach (ShoppingList.Product p in category.Products)
				{
					if (p.UnitType.Length > 0 && !this.tbUnitType.Items.Contains(p.UnitType))
						this.tbUnitType.Items.Add(p.UnitType);
				}
			}

			if (!string.IsNullOrEmpty(text))
			{
				this.tbUnitType.SelectedItem = text;
				return;
			}

			if (this.tbUnitType.Items.Count > 0)
				this.tbUnitType.SelectedIndex = 0;
		}

		private void menuItemOK_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void menuItemCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void frmProduct_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.DialogResult == DialogResult.OK)
			{
				if (this.tbName.Text.Length == 0)
					e.Cancel = true;
				if (this.tbUnitType.Text.Length == 0)
					e.Cancel = true;
			}
		}

		private void frmProduct_Load(object sender, EventArgs e)
		{
		}
	}
}
