/*
 * A dialog for entering a category's name, description and default unit, offering every distinct
 * unit already used in the shopping list as a choice. OK closes it only when the name and unit are
 * filled in, while Cancel closes it without checks.
 */
using System;
using System.Windows.Forms;
using SenseSDK.Util;
using LocalizeUtil;

namespace PocketShopping
{
	public partial class frmCategory : SenseForm
	{
      protected LocalizedForm localizedForm = new LocalizedForm();

      public frmCategory()
		{
			InitializeComponent();

         this.localizedForm.AddMenuName(this.menuItemOK, "OK");
         this.localizedForm.AddMenuName(this.menuItemCancel, "Cancel");
         this.localizedForm.Localize(this);

			this.UpdateUnits();
			this.ShowSeparators = false;
			this.UpdateListControl();
			// The form's own title must be copied into the header before the caption is
			// overwritten with the main form's text.
			base.HeaderText = this.Text;
			this.Text = MainForm.Instance.Text;
		}

		public void UpdateUnits()
		{
			this.tbDefaultUnit.Items.Clear();
			foreach (ShoppingList.Category category in ListBuilder.Instance.ShoppingList.Categories)
			{
				// Units are collected from category defaults and product units in list order,
				// skipping empty and repeated ones, and the first one found is preselected.
				if (category.DefaultUnitType.Length > 0 && !this.tbDefaultUnit.Items.Contains(category.DefaultUnitType))
					this.tbDefaultUnit.Items.Add(category.DefaultUnitType);

				foreach (ShoppingList.Product p in category.Products)
				{
					if (p.UnitType.Length > 0 && !this.tbDefaultUnit.Items.Contains(p.UnitType))
						this.tbDefaultUnit.Items.Add(p.UnitType);
				}
			}

			if (this.tbDefaultUnit.Items.Count > 0)
				this.tbDefaultUnit.SelectedIndex = 0;
		}

		private void menuItemOK_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void menuItemCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void frmCategory_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.DialogResult == DialogResult.OK)
			{
				if (this.tbName.Text.Length == 0)
					e.Cancel = true;
				if (this.tbDefaultUnit.Text.Length == 0)
					e.Cancel = true;
			}
		}
	}
}
