/*
 * Lays out and binds one product row: name, an optional description, quantity and price labels,
 * and check, plus/minus and edit buttons on the right. What is visible depends on AppSettings, on
 * edit mode and on the shopping list's mode, and both OnBindValue and LayoutTemplate set
 * visibility. Checked ties the check button to a different Product flag in each mode: Selected in
 * edit mode, Buy while selecting products and Bought while shopping. A tap in the middle of the
 * row opens a price dialog and swaps the main form's menu until the dialog returns. The context
 * menus delete a product, remove it from a shop or open its properties.
 */
using System;
using System.Text;
using Fluid.Controls;
using System.Drawing;
using Fluid.Classes;
using System.Windows.Forms;
using LocalizeUtil;

namespace PocketShopping.Templates
{
	public class ProductTemplate : BaseTemplate
	{
		/// <summary>
		/// These fonts are static and shared by every row. The strikeout variant marks bought
		/// products while shopping.
		/// </summary>
		private static Font normalFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
		private static Font strikeoutFont = new Font(FontFamily.GenericSansSerif, 10, 
			FontStyle.Strikeout | FontStyle.Bold);
		private static Font countFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
		private static Font priceFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);

		private FluidLabel nameLabel = null;
		private FluidLabel descriptionLabel = null;
		private FluidLabel priceLabel = null;
		private FluidLabel qtyLabel = null;
		private FluidButton chkBtn_checked = null;
		private FluidButton chkBtn_unchecked = null;
		private FluidButton plusBtn = null;
		private FluidButton minusBtn = null;
		private FluidButton editBtn = null;
		/// <summary>
		/// m_ctxMenu1 is used while the all-shops entry is current, and m_ctxMenu2, which adds the
		/// remove item, for a single shop. Both are created in InitControl and released in Dispose.
		/// </summary>
		protected ContextMenu m_ctxMenu1 = null;
		protected ContextMenu m_ctxMenu2 = null;

		/// <summary>
		/// Static menu shown on the main form while a price dialog is open. m_prevMenu holds the
		/// menu to put back in PriceDialog_Result, and both are shared by all rows.
		/// </summary>
		protected static MainMenu m_menu = new MainMenu();
		protected static MainMenu m_prevMenu = null;

		private bool editMode = false;

		#region BaseTemplate Members

		public override void Dispose()
		{
			m_ctxMenu1.Dispose();
			m_ctxMenu2.Dispose();
			base.Dispose();
		}

		protected override void InitControl()
		{
			base.InitControl();
			// Child coordinates below assume a 240x32 row. The anchors keep the right-hand
			// controls at the right edge and let the name stretch when the width changes.
			Bounds = new Rectangle(0, 0, 240, 32);

			// Settings are read once here to build the layout. OnBindValue reads ShowUnits and
			// ShowPrices again on every bind, but ShowProductDescription only matters when a
			// template is created.
			bool showDescription = AppSettings.GetValue("ShowProductDescription", false);
			bool showUnits = AppSettings.GetValue("ShowUnits", true);
			bool showPrices = AppSettings.GetValue("ShowPrices", true);

			nameLabel = new FluidLabel("", 3, 0, 223, 32);
			nameLabel.Font = normalFont;
			nameLabel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
					| AnchorStyles.Top);
			nameLabel.LineAlignment = StringAlignment.Center;
			Controls.Add(nameLabel);

			// With both labels on, quantity fills the top half (y 2, height 14) and price the
			// bottom (y 16). If one is off, the other takes the whole height: with ShowPrices
			// false, qtyLabel sits at y 0 with height 32.
			qtyLabel = new FluidLabel("", 150, showPrices ? 2 : 0, 55, showPrices ? 14 : 32);
			qtyLabel.LineAlignment = StringAlignment.Center;
			qtyLabel.Alignment = StringAlignment.Far;
			qtyLabel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right | AnchorStyles.Top);
			qtyLabel.Font = countFont;
			qtyLabel.ForeColor = Theme.Current.ListSecondaryForeColor;
			qtyLabel.Visible = showUnits;
			Controls.Add(qtyLabel);

			priceLabel = new FluidLabel("", 150, showUnits ? 16 : 2, 55, showUnits ? 14 : 32);
			priceLabel.LineAlignment = StringAlignment.Center;
			priceLabel.Alignment = StringAlignment.Far;
			priceLabel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right | AnchorStyles.Top);
			priceLabel.Font = priceFont;
			priceLabel.ForeColor = Theme.Current.ListSecondaryForeColor;
			priceLabel.Visible = showPrices;
			Controls.Add(priceLabel);

			if (showDescription)
			{
				// The description goes in the lower strip, left of the quantity column (x 3 to
				// 150, y 18 to 32).
				descriptionLabel = new FluidLabel("", 3, 18, 147, 14);
				descriptionLabel.LineAlignment = StringAlignment.Near;
				descriptionLabel.Alignment = StringAlignment.Near;
				descriptionLabel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
					| AnchorStyles.Top);
				descriptionLabel.Font = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular);
				descriptionLabel.ForeColor = Theme.Current.ListSecondaryForeColor;
				descriptionLabel.Visible = true;
				Controls.Add(descriptionLabel);
			}

			// Both check buttons sit at the same spot and share one click handler. Binding and
			// Checked show one and hide the other, so the pair acts as a single checkbox.
			chkBtn_checked = new FluidButton("", 207, 4, 24, 24);
			chkBtn_checked.Image = Properties.Resources.checkbox_checked;
			chkBtn_checked.BackColor = Theme.Current.ItemButtonColor;
			chkBtn_checked.ForeColor = Color.White;
			chkBtn_checked.Visible = true;
			chkBtn_checked.Click += new EventHandler(chkBtnClick);
			chkBtn_checked.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
			Controls.Add(chkBtn_checked);

			chkBtn_unchecked = new FluidButton("", 207, 4, 24, 24);
			chkBtn_unchecked.Image = Properties.Resources.checkbox_unchecked;
			chkBtn_unchecked.BackColor = Theme.Current.ItemButtonColor;
			chkBtn_unchecked.ForeColor = Color.White;
			chkBtn_unchecked.Visible = true;
			chkBtn_unchecked.Click += new EventHandler(chkBtnClick);
			chkBtn_unchecked.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
			Controls.Add(chkBtn_unchecked);

			// Plus and minus are stacked in the x 179 column, the same spot as editBtn, and start
			// hidden. OnBindValue and OnItemUpdate hide them again.
			plusBtn = new FluidButton("", 179, 2, 24, 14);
			plusBtn.Image = Properties.Resources.plus;
			plusBtn.BackColor = Theme.Current.ItemButtonColor;
			plusBtn.ForeColor = Color.White;
			plusBtn.Visible = false;
			plusBtn.Click += new EventHandler(plusBtnClick);
			plusBtn.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
			Controls.Add(plusBtn);

			minusBtn = new FluidButton("", 179, 17, 24, 14);
			minusBtn.Image = Properties.Resources.minus;
			minusBtn.BackColor = Theme.Current.ItemButtonColor;
			minusBtn.ForeColor = Color.White;
			minusBtn.Visible = false;
			minusBtn.Click += new EventHandler(minusBtnClick);
			minusBtn.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
			Controls.Add(minusBtn);

			// editBtn is shown only in edit mode, in place of the quantity and price area.
			editBtn = new FluidButton("", 179, 4, 24, 24);
			editBtn.ImageData = MainForm._getImageDataFromResource("edit");
			editBtn.BackColor = Theme.Current.ItemButtonColor;
			editBtn.ForeColor = Color.White;
			editBtn.Visible = false;
			editBtn.Click += new EventHandler(editBtn_Click);
			editBtn.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
			Controls.Add(editBtn);

            m_ctxMenu1 = new ContextMenu();
            m_ctxMenu2 = new ContextMenu();
            // Each menu gets its own MenuItem objects, so no item object is shared between the two
            // menus.
            MenuItem mniRemoveFromShop = new MenuItem();
            mniRemoveFromShop.Text = "Remove From This Shop";
            mniRemoveFromShop.Click += new EventHandler(removeBtn_Click);
            MenuItem mniDelete = new MenuItem();
            mniDelete.Text = "Delete";
            mniDelete.Click += new EventHandler(deleteBtn_Click);
            MenuItem mniDelete2 = new MenuItem();
            mniDelete2.Text = "Delete";
            mniDelete2.Click += new EventHandler(deleteBtn_Click);
            MenuItem mniProperties = new MenuItem();
            mniProperties.Text = "Properties";
            mniProperties.Click += new EventHandler(editBtn_Click);
            MenuItem mniProperties2 = new MenuItem();
            mniProperties2.Text = "Properties";
            mniProperties2.Click += new EventHandler(editBtn_Click);
            m_ctxMenu1.MenuItems.Add(mniDelete);
            m_ctxMenu1.MenuItems.Add(mniProperties);
            m_ctxMenu2.MenuItems.Add(mniRemoveFromShop);
            m_ctxMenu2.MenuItems.Add(mniDelete2);
            m_ctxMenu2.MenuItems.Add(mniProperties2);

            // Without a current language, the English texts set above stay.
            if (LangManager.Instance.Current != null)
            {
                LangManager.Instance.Current.Localize(mniRemoveFromShop, "RemoveFromThisShop");
                LangManager.Instance.Current.Localize(mniDelete, "Delete");
                LangManager.Instance.Current.Localize(mniProperties, "Properties");
                LangManager.Instance.Current.Localize(mniDelete2, "Delete");
                LangManager.Instance.Current.Localize(mniProperties2, "Properties");
            }
		}

		protected override void OnBindValue(object value)
		{
			ShoppingList.Product product = value as ShoppingList.Product;
			if (product != null)
			{
				nameLabel.Text = product.Name;

				if (descriptionLabel != null)
				{
					descriptionLabel.Text = product.Description;
					// A non-empty description limits the name to the area above it (height =
					// descriptionLabel.Top + 2 = 20). An empty one gives the name the full row
					// height.
					if (descriptionLabel.Text.Length > 0)
					{
						descriptionLabel.Visible = true;
						nameLabel.Bounds = new Rectangle(nameLabel.Left, nameLabel.Top,
							nameLabel.Width, descriptionLabel.Top + 2);
					}
					else
					{
						descriptionLabel.Visible = false;
						nameLabel.Bounds = new Rectangle(nameLabel.Left, nameLabel.Top,
							nameLabel.Width, Height);
					}
				}

				bool showUnits = AppSettings.GetValue("ShowUnits", true);
				bool showPrices = AppSettings.GetValue("ShowPrices", true);

				if (showUnits)
				{
					qtyLabel.Text = GetQtyLabel(product);
					// Quantity and price are hidden in edit mode, where editBtn takes their place.
					qtyLabel.Visible = !editMode;
				}
				else
				{
					qtyLabel.Visible = false;
				}
				if (showPrices)
				{
					priceLabel.Text = GetPriceLabel(product);
					priceLabel.Visible = !editMode;
				}
				else
				{
					priceLabel.Visible = false;
				}

				editBtn.Visible = editMode;
				minusBtn.Visible = false;
				plusBtn.Visible = false;
				// Outside edit mode the check shows Buy while selecting products and Bought while
				// shopping. Bought names are struck out and grayed.
				if (!editMode)
				{
					if (ListBuilder.Instance.ShoppingList.Mode == ShoppingList.ModeType.SelectingProducts)
					{
						chkBtn_checked.Visible = product.Buy;
						chkBtn_unchecked.Visible = !product.Buy;
					}
					if (ListBuilder.Instance.ShoppingList.Mode == ShoppingList.ModeType.Shopping)
					{
						chkBtn_checked.Visible = product.Bought;
						chkBtn_unchecked.Visible = !product.Bought;

						if (product.Bought)
						{
                            nameLabel.Font = strikeoutFont;
                            nameLabel.ForeColor = Theme.Current.GrayTextColor;
						}
						else
						{
							nameLabel.Font = normalFont;
							nameLabel.ForeColor = Color.Empty;
						}
					}
					else
					{
						// Any mode other than Shopping resets the name style, so a strikeout left
						// by an earlier bind does not stay.
						nameLabel.Font = normalFont;
						nameLabel.ForeColor = Color.Empty;
					}
				}
				else
				{
					chkBtn_checked.Visible = product.Selected;
					chkBtn_unchecked.Visible = !product.Selected;
					nameLabel.Font = normalFont;
					nameLabel.ForeColor = Color.Empty;
				}
			}
			else
			{
				// A value that is not a Product clears only the name and quantity texts. The other
				// controls keep their earlier state.
				nameLabel.Text = "";
				qtyLabel.Text = "";
			}
		}

		private string GetQtyLabel(ShoppingList.Product product)
		{
			// Whole quantities print without decimals and others with three. 2 gives "2 " plus
			// UnitType, and 1.5 gives 1.500 with the culture's decimal separator.
			if (Convert.ToDouble(Convert.ToInt32(product.Quantity)) == product.Quantity)
				return product.Quantity.ToString() + " " + product.UnitType;
			else
				return product.Quantity.ToString("F03") + " " + product.UnitType;
		}

		private string GetPriceLabel(ShoppingList.Product product)
		{
			// While the all-shops entry is current, the price comes from GetPrice(null); otherwise
			// it is the current shop's price. It is formatted as currency for the current culture.
			ShoppingList.Shop shop = ListBuilder.Instance.IsAllShops(ListBuilder.Instance.CurrentShop) ?
					null : ListBuilder.Instance.CurrentShop;
			return product.GetPrice(shop).ToString("C");
		}

		protected override void OnItemUpdate(object value)
		{
			ProductsListBox listBox = Parent as ProductsListBox;
			// Only the selected row uses the selected secondary color. Rows that are not selected
			// also hide plus and minus.
			qtyLabel.ForeColor = listBox.SelectedItemIndex == ItemIndex ? Theme.Current.ListSecondarySelectedForeColor :
				Theme.Current.ListSecondaryForeColor;
			if (listBox.SelectedItemIndex != ItemIndex)
			{
				plusBtn.Visible = false;
				minusBtn.Visible = false;
			}
		}

		public override bool OnClick(PointEventArgs p)
		{
			bool ret = base.OnClick(p);
			if (!editMode && p.Gesture == Gesture.Click)
			{
                if (AppSettings.GetValue("ShowPrices", true) ||
					AppSettings.GetValue("ShowUnits", true))
				{ // Display/edit price
					// The tap's position as a percentage of the width. On a 240-wide row, x 120
					// gives 50 and opens the dialog, while x 21 or less (8 or under) and x 192 or
					// more (80 or over) do not. The check button at x 207 therefore falls outside.
					int xPercent = p.X * 100 / Width;

					if (xPercent > 8 && xPercent < 80)
					{ // price
						ShoppingList.Product product = Item as ShoppingList.Product;
						PriceDialog dlg = new PriceDialog();
						dlg.Product = product;
						ShoppingList.Shop shop = ListBuilder.Instance.IsAllShops(ListBuilder.Instance.CurrentShop) ?
								null : ListBuilder.Instance.CurrentShop;
						dlg.Price = product.GetPrice(shop);
						dlg.Result += new EventHandler<DialogEventArgs>(PriceDialog_Result);

						// The menu is swapped before the dialog is shown and restored in
						// PriceDialog_Result.
						m_prevMenu = MainForm.Instance.Menu;
						MainForm.Instance.Menu = m_menu;

						dlg.ShowModal(ShowTransition.Slide);
					}
				}
			}
			return ret;
		}

		private void PriceDialog_Result(object sender, DialogEventArgs e)
		{
			// The menu is restored whatever the result.
			MainForm.Instance.Menu = m_prevMenu;

			PriceDialog dlg = sender as PriceDialog;
			if (dlg != null)
			{
				ShoppingList.Product product = Item as ShoppingList.Product;
				// Only OK refreshes the price and marks the list modified. Quantity, name and
				// description are reloaded from the product in both cases, and the dialog is then
				// disposed.
				if (e.Result == DialogResult.OK)
				{
					priceLabel.Text = GetPriceLabel(product);
					ListBuilder.Instance.Modified = true;
				}
				qtyLabel.Text = GetQtyLabel(product);
				nameLabel.Text = product.Name;
				if (descriptionLabel != null)
				{
					descriptionLabel.Text = product.Description;
				}
				dlg.Dispose();
			}
		}

		#endregion

		public bool Checked
		{
			get
			{
				// A missing product, or a mode other than selecting or shopping outside edit mode,
				// reads as unchecked.
				ShoppingList.Product product = Item as ShoppingList.Product;
				if (product == null)
					return false;
				if (editMode)
					return product.Selected;
				else
				{
					if (ListBuilder.Instance.ShoppingList.Mode == ShoppingList.ModeType.SelectingProducts)
						return product.Buy;
					else if (ListBuilder.Instance.ShoppingList.Mode == ShoppingList.ModeType.Shopping)
						return product.Bought;
					return false;
				}
			}
			set
			{
				ShoppingList.Product product = Item as ShoppingList.Product;
				// Edit mode writes Selected and refreshes the main form's edit buttons. While
				// selecting, clearing Buy also clears Bought. While shopping, a bought product is
				// struck out and, with HideBoughtProducts on, passed to RemoveElapsedProduct.
				// Modified is set in every branch.
				if (editMode)
				{
					product.Selected = value;
					chkBtn_checked.Visible = product.Selected;
					chkBtn_unchecked.Visible = !product.Selected;
					MainForm.Instance.UpdateEditButtons();
				}
				else if (ListBuilder.Instance.ShoppingList.Mode == ShoppingList.ModeType.SelectingProducts)
				{
					product.Buy = value;
					if (!product.Buy)
						product.Bought = false;
					chkBtn_checked.Visible = product.Buy;
					chkBtn_unchecked.Visible = !product.Buy;
				}
				else if (ListBuilder.Instance.ShoppingList.Mode == ShoppingList.ModeType.Shopping)
				{
					product.Bought = value;
					chkBtn_checked.Visible = product.Bought;
					chkBtn_unchecked.Visible = !product.Bought;
					if (product.Bought)
					{
						nameLabel.Font = strikeoutFont;
						nameLabel.ForeColor = Theme.Current.GrayTextColor;
					}
					else
					{
						nameLabel.Font = normalFont;
						nameLabel.ForeColor = Color.Empty;
					}

					bool hideBought = AppSettings.GetValue("HideBoughtProducts", false);
					if (hideBought && product.Bought)
						MainForm.Instance.RemoveElapsedProduct(product);
				}
				ListBuilder.Instance.Modified = true;
			}
		}

		private void chkBtnClick(object sender, EventArgs e)
		{
			// The toggle goes through the property so the same mode-dependent side effects run as
			// for Enter in the list box.
			Checked = !Checked;
		}

		private void plusBtnClick(object sender, EventArgs e)
		{
			ShoppingList.Product product = Item as ShoppingList.Product;
			product.Quantity++;
			qtyLabel.Text = GetQtyLabel(product);
		}

		private void minusBtnClick(object sender, EventArgs e)
		{
			ShoppingList.Product product = Item as ShoppingList.Product;
			product.Quantity--;
			// Quantity never goes below 1. 1 becomes 0 and is reset to 1, and 0.5 becomes -0.5 and
			// is also reset to 1.
			if (product.Quantity <= 0)
				product.Quantity = 1;
			qtyLabel.Text = GetQtyLabel(product);
		}

		private void removeBtn_Click(object sender, EventArgs e)
		{
			ShoppingList.Product product = Item as ShoppingList.Product;
            // This calls only ListBuilder.DeleteProduct. A confirmed delete also calls
            // ShoppingList.RemoveProduct.
            ListBuilder.Instance.DeleteProduct(product);
		}

		private void deleteBtn_Click(object sender, EventArgs e)
		{
			ShoppingList.Product product = Item as ShoppingList.Product;

			MessageDialog dlg = new MessageDialog();
			// The product name is the format's first argument, and each '|' in the localized text
			// becomes a line break.
			dlg.Message = string.Format(LangManager.GetString("MsgBox_Delete"), product.Name).Replace('|', '\n');
			dlg.OkText = LangManager.GetString("Yes");
			dlg.CancelText = LangManager.GetString("No");
			dlg.Result += new EventHandler<Fluid.Classes.DialogEventArgs>(deleteBtn_Result);
			dlg.ShowModal(ShowTransition.Slide);
		}

		private void deleteBtn_Result(object sender, Fluid.Classes.DialogEventArgs e)
		{
			// The dialog is disposed before the result is checked, so it is released on both Yes
			// and No.
			MessageDialog dlg = sender as MessageDialog;
			if (dlg != null)
				dlg.Dispose();

			ShoppingList.Product product = Item as ShoppingList.Product;
			if (e.Result != DialogResult.OK)
				return;
            ListBuilder.Instance.DeleteProduct(product);
            ListBuilder.Instance.ShoppingList.RemoveProduct(product);
		}

		private void editBtn_Click(object sender, EventArgs e)
		{
			ShoppingList.Product product = Item as ShoppingList.Product;
			// The row is rebound only when the properties form reports true.
			if (MainForm.Instance.ShowProductProperties(product))
				OnBindValue(Item);
		}

		public override void OnContextMenu(object item)
		{
            // The menu is chosen on each request, so it follows the shop that is current when the
            // menu opens.
            if (ListBuilder.Instance.IsAllShops(ListBuilder.Instance.CurrentShop))
            {
                ContextMenu = m_ctxMenu1;
            }
            else
            {
                ContextMenu = m_ctxMenu2;
            }
			base.OnContextMenu(item);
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
			LayoutTemplate();
		}

		private void LayoutTemplate()
		{
			// BeginInit and EndInit bracket the visibility changes. Leaving edit mode resets only
			// editBtn and the two labels. The check buttons keep their edit-mode state until the
			// next bind or Checked change.
			BeginInit();
			if (editMode)
			{
				editBtn.Visible = true;
				qtyLabel.Visible = false;
				priceLabel.Visible = false;
				ShoppingList.Product product = Item as ShoppingList.Product;
				// With no bound product, the unchecked image is shown.
				chkBtn_checked.Visible = product != null && product.Selected;
				chkBtn_unchecked.Visible = product == null || !product.Selected;
				minusBtn.Visible = false;
				plusBtn.Visible = false;
			}
			else
			{
				editBtn.Visible = false;
				qtyLabel.Visible = AppSettings.GetValue("ShowUnits", true);
				priceLabel.Visible = AppSettings.GetValue("ShowPrices", true);
			}
			EndInit();
		}
	}
}
