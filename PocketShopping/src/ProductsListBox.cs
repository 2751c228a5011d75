/*
 * Shows a NotifyList of shopping products as 32-pixel rows, each drawn by a ProductTemplate. A
 * click or NavigateForward stores the chosen Product in SelectedProduct and raises
 * ProductSelected. Enter toggles the selected row's check state through that row's template.
 * EditMode is passed on to the template, and UpdateTemplate swaps in a new template that takes the
 * current edit mode with it.
 */
using System;
using Fluid.Controls;
using Fluid.Classes;
using PocketShopping.Templates;

namespace PocketShopping
{
	public class ProductsListBox : ListBoxBase
	{
		ProductTemplate template = null;
		NotifyList products = null;
		EventHandler m_productSelected = null;
		private bool editMode = false;

		protected override void InitControl()
		{
			base.InitControl();

			// Row height matches the 240x32 bounds that ProductTemplate gives itself.
			ItemHeight = 32;
			template = new ProductTemplate();
			Template = template;
		}

		public void UpdateTemplate()
		{
            if (template != null)
            {
                template.Dispose();
            }
            template = new ProductTemplate();
			// The edit mode is set before the template is assigned, so rows built from it are laid
			// out for the current mode.
			template.EditMode = editMode;
			Template = template;
		}

		public NotifyList Products
		{
			get
			{
				return products;
			}
			set
			{
				if (products != value)
				{
					products = value;
					// DataSource is rebound only for a different list; assigning the same list
					// again does nothing.
					DataSource = value;
				}
			}
		}

		protected override void OnItemClick(int index)
		{
			base.OnItemClick(index);
			SelectedItemIndex = index;
			NavigateForward();
		}

		public override bool NavigateForward()
		{
			// An index outside the list returns false and leaves SelectedProduct unchanged.
			if (products.Count == 0 || SelectedItemIndex < 0 || SelectedItemIndex >= products.Count)
				return false;
			ShoppingList.Product selectedProduct = products[SelectedItemIndex] as ShoppingList.Product;
			SelectedProduct = selectedProduct;
			// The event is raised only when the row holds a Product and at least one handler is
			// attached.
			if (selectedProduct != null && m_productSelected != null)
				m_productSelected(this, EventArgs.Empty);
			return true;
		}

		public ShoppingList.Product SelectedProduct
		{
			get;
			private set;
		}

		public event EventHandler ProductSelected
		{
			add
			{
				m_productSelected += value;
			}
			remove
			{
				m_productSelected -= value;
			}
		}

		public override void AddItem()
		{
		}

		public bool EditMode
		{
			get
			{
				return editMode;
			}
			set
			{
				if (editMode != value)
				{
					editMode = value;
					OnEditModeChanged();
				}
			}
		}

		private void OnEditModeChanged()
		{
			// Updates the existing template in place; its EditMode setter re-runs its layout.
			template.EditMode = editMode;
		}

		public override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			base.OnKeyDown(e);
			switch (e.KeyCode)
			{
				case System.Windows.Forms.Keys.Enter:
					if (products.Count != 0 && SelectedItemIndex >= 0 && SelectedItemIndex < products.Count)
					{
						// Setting Checked on the row's template writes the product flag for the
						// current mode and switches the check images.
						FluidTemplate rowTemplate = GetTemplate(SelectedItemIndex);
						if (rowTemplate != null)
						{
							ProductTemplate productTemplate = rowTemplate as ProductTemplate;
							productTemplate.Checked = !productTemplate.Checked;
						}
					}
					break;
			}
		}
	}
}
