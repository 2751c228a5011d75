/*
 * Renders one shop as a 240×32 list row with the name, an optional description, a counter, the
 * price and the edit-mode buttons. InitControl builds the controls once and sets up a
 * Delete/Properties context menu. OnBindValue fills in the text and does the layout when a shop is
 * bound. OnItemUpdate refreshes the counter, colors, strikeout and price based on the shopping
 * list's mode. Changing EditMode re-runs LayoutTemplate, which shows the edit controls for every
 * row except the all-shops entry. Deleting, moving and modifying shops all go through the
 * ListBuilder.Instance singleton.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using Fluid;
using Fluid.Classes;
using Fluid.Controls;
using static PocketShopping.ShoppingList;

namespace PocketShopping.Templates
{
	/// <summary>
	/// шаблон списка магазинов
	/// </summary>
	public class ShopTemplate : BaseTemplate
	{
		/// <summary>
		/// Name label. It spans the full row height unless a non-empty description is shown, in
		/// which case OnBindValue shrinks it.
		/// </summary>
		private FluidLabel label;
		private FluidLabel descriptionLabel;
		private FluidButton editBtn;
		private FluidLabel countLabel;
		private FluidLabel priceLabel;
		private FluidButton upBtn;
		private FluidButton downBtn;

		/// <summary>
		/// These two overlapping buttons sit at the same spot. The checkbox state is shown by which
		/// one is visible, and LayoutTemplate and chkBtnClick never show both.
		/// </summary>
		private FluidButton chkBtn_checked;
		private FluidButton chkBtn_unchecked;

		/// <summary>
		/// Change this only through EditMode, so that the row layout is refreshed.
		/// </summary>
		private bool editMode = false;
		private int buttonStretch = 100;

		/// <summary>
		/// The fonts are static and shared by every row. OnItemUpdate swaps normalFont for
		/// strikeoutFont to mark a fully bought shop.
		/// </summary>
		private static Font normalFont = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
		private static Font strikeoutFont = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold | FontStyle.Strikeout);
		private static Font countFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
		private static Font priceFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);


		public ShopTemplate()
		{
		}

		public ShopTemplate(bool showCounter)
		{
			this.ShowCounter = showCounter;
		}

		protected override void InitControl()
		{
			base.InitControl();

			// Because this is forced to true, the counter branch below always runs.
			this.ShowCounter = true;
			this.ButtonStretch = 100;

			// The description setting is read only here, so the description label exists only if
			// the setting was on when the row was built. ShowPrices is read again in OnItemUpdate.
			bool showDescription = AppSettings.GetValue("ShowShopDescription", false);
			bool showPrice = AppSettings.GetValue("ShowPrices", true);
			
			// Child positions below are absolute within this 240×32 row, and their anchors make
			// them follow resizing.
			this.Bounds = new Rectangle(0, 0, 240, 32);

			//-------
			label = new FluidLabel("", 8, 0, 219, 32);
			// The name covers x 8 to 227 at full height. Edit buttons drawn on the right overlap
			// it.
			label.LineAlignment = StringAlignment.Center;
			label.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
			label.Font = normalFont;
			this.Controls.Add(label);

			//-------
			if (showDescription)
			{
				// The description occupies the lower strip (y 18, height 14) under the name. It
				// stays hidden until a shop with a non-empty description is bound.
				descriptionLabel = new FluidLabel("", 8, 18, 155, 14);
				descriptionLabel.LineAlignment = StringAlignment.Center;
				descriptionLabel.Alignment = StringAlignment.Near;
				descriptionLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
				descriptionLabel.Font = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular);
				descriptionLabel.ForeColor = Theme.Current.ListSecondaryForeColor;
				descriptionLabel.Visible = false;
				this.Controls.Add(descriptionLabel);
			}

			//--------
			if (this.ShowCounter)
			{
				// With prices on, the counter takes the top line (y 2, height 14) so the price
				// fits below it. Otherwise it fills the whole 32 px height.
				countLabel = new FluidLabel("", 170, showPrice? 2 : 0, 65, showPrice ? 14 : 32);
				countLabel.Alignment = StringAlignment.Far;
				countLabel.LineAlignment = StringAlignment.Center;
				countLabel.ForeColor = Theme.Current.ListSecondaryForeColor;
				countLabel.Font = countFont;
				countLabel.Anchor = AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
				this.Controls.Add(countLabel);
			}

			//------
			priceLabel = new FluidLabel("", 170, this.ShowCounter ? 16 : 2, 65, this.ShowCounter ? 14 : 32);
			priceLabel.Alignment = StringAlignment.Far;
			priceLabel.LineAlignment = StringAlignment.Center;
			priceLabel.Anchor = AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
			priceLabel.Font = priceFont;
			priceLabel.ForeColor = Theme.Current.ListSecondaryForeColor;
			// This is only the initial visibility. OnItemUpdate re-reads ShowPrices and hides the
			// price in edit mode.
			priceLabel.Visible = showPrice;
			this.Controls.Add(priceLabel);

			//--------
			editBtn = new FluidButton("", 179, 4, 24, 24);
			editBtn.ImageData = MainForm._getImageDataFromResource("edit");
			editBtn.BackColor = Theme.Current.ItemButtonColor;
			editBtn.ForeColor = Color.White;
			// The up (x 127), down (x 151), edit (x 179) and checkbox (x 207) buttons are each 24
			// px wide and anchored right. All start hidden until LayoutTemplate runs in edit mode.
			editBtn.Visible = false;
			editBtn.Click += new EventHandler(editBtn_Click);
			editBtn.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			this.Controls.Add(editBtn);

			//-------
			upBtn = new FluidButton("", 127, 4, 24, 24);
			upBtn.ImageData = MainForm._getImageDataFromResource("up");
			upBtn.BackColor = Theme.Current.ItemButtonColor;
			upBtn.ForeColor = Color.White;
			upBtn.Visible = false;
			upBtn.Click += new EventHandler(upBtnClick);
			upBtn.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			this.Controls.Add(upBtn);

			//-----
			downBtn = new FluidButton("", 151, 4, 24, 24);
			downBtn.ImageData = MainForm._getImageDataFromResource("down");
			downBtn.BackColor = Theme.Current.ItemButtonColor;
			downBtn.ForeColor = Color.White;
			downBtn.Visible = false;
			downBtn.Click += new EventHandler(downBtnClick);
			downBtn.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			this.Controls.Add(downBtn);

			//-----
			chkBtn_checked = new FluidButton("", 207, 4, 24, 24);
			chkBtn_checked.Image = global::PocketShopping.Properties.Resources.checkbox_checked;
			chkBtn_checked.BackColor = Theme.Current.ItemButtonColor;
			chkBtn_checked.ForeColor = Color.White;
			// Both checkboxes start visible. The first bind outside edit mode hides them through
			// LayoutTemplate.
			chkBtn_checked.Visible = true;
			chkBtn_checked.Click += new EventHandler(chkBtnClick);
			chkBtn_checked.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			this.Controls.Add(chkBtn_checked);

			//-----
			chkBtn_unchecked = new FluidButton("", 207, 4, 24, 24);
			chkBtn_unchecked.Image = global::PocketShopping.Properties.Resources.checkbox_unchecked;
			chkBtn_unchecked.BackColor = Theme.Current.ItemButtonColor;
			chkBtn_unchecked.ForeColor = Color.White;
			chkBtn_unchecked.Visible = true;
			chkBtn_unchecked.Click += new EventHandler(chkBtnClick);
			chkBtn_unchecked.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			this.Controls.Add(chkBtn_unchecked);


			//-----
			ContextMenu menu = new ContextMenu();

			// Properties reuses editBtn_Click, so the menu and the edit button behave the same.
			MenuItem menuItemDelete = new MenuItem();
			menuItemDelete.Text = "Delete";
			menuItemDelete.Click += new EventHandler(deleteBtn_Click);

			MenuItem menuItemEdit = new MenuItem();
			menuItemEdit.Text = "Properties";
			menuItemEdit.Click += new EventHandler(editBtn_Click);

			menu.MenuItems.Add(menuItemDelete);
			menu.MenuItems.Add(menuItemEdit);

			//Localize
			if (LocalizeUtil.LangManager.Instance.Current != null)
			{
				// Localization runs only when a language is loaded. Otherwise the English menu
				// texts stay.
				LocalizeUtil.LangManager.Instance.Current.Localize(menuItemDelete, "Delete");
				LocalizeUtil.LangManager.Instance.Current.Localize(menuItemEdit, "Properties");
			}

			this.ContextMenu = menu;
		}

		/// <summary>
		/// The all-shops aggregate entry gets no menu, so it cannot be deleted or edited from here.
		/// </summary>
		public override void OnContextMenu(object item)
		{
			//no Menu for group AllShops
			if (!ListBuilder.Instance.IsAllShops(item as ShoppingList.Shop))
			{
				base.OnContextMenu(item);
			}
		}

		private ShopsListBox ListBox
		{
			get { return this.Parent as ShopsListBox; }
		}

		/// <summary>
		/// This only asks for confirmation. Deletion happens in deleteBtn_Result. The shop name
		/// fills the localized message, and '|' in that text becomes a line break.
		/// </summary>
		private void deleteBtn_Click(object sender, EventArgs e)
		{
			ShoppingList.Shop shop = this.Item as ShoppingList.Shop;
			
			MessageDialog dialog = new MessageDialog();
			dialog.Message = string.Format(LocalizeUtil.LangManager.GetString("MsgBox_Delete"), shop.Name).Replace('|', '\n');
			dialog.OkText = LocalizeUtil.LangManager.GetString("Yes");
			dialog.CancelText = LocalizeUtil.LangManager.GetString("No");
			dialog.Result += new EventHandler<Fluid.Classes.DialogEventArgs>(deleteBtn_Result);
			dialog.ShowModal(ShowTransition.Popup);

		}

		void deleteBtn_Result(object sender, Fluid.Classes.DialogEventArgs e)
		{
			// The dialog is disposed whatever the answer, before the result is acted on.
			MessageDialog dialog = sender as MessageDialog;
			if (dialog != null)
				dialog.Dispose();

			// Any answer other than OK cancels the deletion.
			if (e.Result != DialogResult.OK) return;

			//delete shop
			ListBuilder.Instance.DeleteShop(this.Item as ShoppingList.Shop);

		}


		/// <summary>
		/// Opens frmShop modally, prefilled with the shop's values, and writes them back only on
		/// OK. FocusedForm is set for the dialog's lifetime and cleared afterwards, and the form is
		/// disposed in both outcomes.
		/// </summary>
		private void editBtn_Click(object sender, EventArgs e)
		{
			ShoppingList.Shop shop = this.Item as ShoppingList.Shop;

			frmShop frm = new frmShop();
			MainForm.Instance.FocusedForm = frm;
			frm.tbName.Text = shop.Name;
			frm.tbDescription.Text = shop.Description;			

			if (frm.ShowDialog() == DialogResult.OK)
			{
				shop.Name = frm.tbName.Text;
				shop.Description = frm.tbDescription.Text;
				
				// Only the name label is updated here.
				label.Text = shop.Name;
			}

			MainForm.Instance.FocusedForm = null;
			frm.Dispose();

		}



		private void upBtnClick(object sender, EventArgs e)
		{
			// The first row cannot move up. Index 0 returns, while index 3 swaps with 2.
			if (this.ItemIndex <= 0)
				return;

			ListBuilder.Instance.MoveShop(this.ItemIndex, this.ItemIndex - 1);
		}

		private void downBtnClick(object sender, EventArgs e)
		{
			// The last row cannot move down. With 5 items, index 4 ≥ 4 returns.
			if (this.ItemIndex >= ShopListBox.ItemCount -1)
				return;

			ListBuilder.Instance.MoveShop(this.ItemIndex, this.ItemIndex + 1);
		}

		public bool ShowCounter
		{
			get;
			set;
		}

		/// <summary>
		/// Layout runs first, then the text. With a description, the name label's height becomes
		/// descriptionLabel.Top + 2 = 20, leaving the lower strip for the description. Otherwise
		/// the name fills the row height.
		/// </summary>
		protected override void OnBindValue(object value)
		{
			ShoppingList.Shop shop = value as ShoppingList.Shop;

			if(shop != null)
			{
				//Layout
				LayoutTemplate(shop);

				label.Text = shop.Name;

				if (descriptionLabel != null)
				{
					descriptionLabel.Text = shop.Description;

					if (descriptionLabel.Text.Length > 0)
					{
						//Show label
						descriptionLabel.Visible = true;
						label.Bounds = new Rectangle(label.Left, label.Top, label.Width, descriptionLabel.Top + 2);
					}
					else
					{
						//Do not show ShopDescription-Label
						descriptionLabel.Visible = false;
						label.Bounds = new Rectangle(label.Left, label.Top, label.Width, this.Height);
					}
				}

				if (this.ShowCounter)
				{
					// The counter is hidden in edit mode because the edit buttons use that space.
					countLabel.Visible = !editMode;
				}

				
				// Clears any strikeout or gray color left from OnItemUpdate.
				if (editMode)
				{
					label.Font = normalFont;
					label.ForeColor = Color.Empty;
				}
			}
			else
			{
				// Only the name is cleared. The other labels keep their previous text.
				label.Text = "";
			}
		}

		public ShopsListBox ShopListBox
		{
			get { return this.Parent as ShopsListBox; }
		}

		/// <summary>
		/// What the counter shows depends on the list mode. In Shopping mode it is bought/to-buy,
		/// so 3 bought of 5 to buy shows "3/5". In other modes it is to-buy/all products.
		/// </summary>
		protected override void OnItemUpdate(object value)
		{
			base.OnItemUpdate(value);

			ShoppingList.Shop shop = value as ShoppingList.Shop;
			if(shop != null)
			{
				if(this.ShowCounter)
				{
					//--alle Angezeigten Artikel
					bool selected = (ShopListBox.SelectedItemIndex == this.ItemIndex);
					countLabel.ForeColor = selected ? Theme.Current.ListSecondarySelectedForeColor : Theme.Current.ListSecondaryForeColor;
					int bought = ListBuilder.Instance.ShoppingList.Mode == ShoppingList.ModeType.Shopping ? shop.GetBoughtProductCount() : shop.GetBuyProductCount();
					int all = ListBuilder.Instance.ShoppingList.Mode == ShoppingList.ModeType.Shopping ? shop.GetBuyProductCount() : shop.GetProductCount();

					label.ForeColor = all == 0 ? Theme.Current.GrayTextColor : Color.Empty;

					countLabel.Text = bought.ToString() + "/" + all.ToString();


					if (ListBuilder.Instance.ShoppingList.Mode == ShoppingList.ModeType.Shopping)
					{
						// bought == all also holds for 0/0, so in Shopping mode a shop with
						// nothing to buy is struck out and grayed.
						if (bought == all)
						{
							label.Font = strikeoutFont;
							label.ForeColor = Theme.Current.GrayTextColor;
						}
						else
						{
							label.Font = normalFont;
							label.ForeColor = Color.Empty;
						}
					}
					else
					{
						// A shop with no counted products stays grayed, except in edit mode.
						label.Font = normalFont;
						label.ForeColor = (all == 0 && !editMode) ? Theme.Current.GrayTextColor : Color.Empty;
					}
				}

				// Reading the setting on each update lets a settings change take effect without
				// rebuilding rows.
				bool showPrice = AppSettings.GetValue("ShowPrices", true);
				
				if(showPrice)
				{
					//--Preis
					priceLabel.Text = GetPriceLabel(shop);

					// The price is hidden in edit mode, like the counter.
					priceLabel.Visible = !editMode;
				}
				else
				{
					priceLabel.Visible = false;
				}
				
			}
		}

		/// <summary>
		/// Clicks are ignored outside edit mode. A click toggles Selected, swaps which checkbox is
		/// visible, marks the list modified and refreshes the main form's edit buttons.
		/// </summary>
		private void chkBtnClick(object sender, EventArgs e)
		{
			ShoppingList.Shop shop = this.Item as ShoppingList.Shop;
			
			if (shop != null && editMode)
			{
				shop.Selected = !shop.Selected;
				chkBtn_checked.Visible = shop.Selected;
				chkBtn_unchecked.Visible = !shop.Selected;
				ListBuilder.Instance.Modified = true;

				//update buttons in EditForm
				MainForm.Instance.UpdateEditButtons();
			}
		}

		/// <summary>
		/// The all-shops flag is passed to GetBuyPrice. The "C" format uses the current culture's
		/// currency.
		/// </summary>
		private string GetPriceLabel(ShoppingList.Shop shop)
		{
			bool allshops = ListBuilder.Instance.IsAllShops(shop);
			double price = shop.GetBuyPrice(allshops);
			return price.ToString("C");
		}

		

		/// <summary>
		/// Layout the template
		/// </summary>
		/// <param name="shop"></param>
		private void LayoutTemplate(ShoppingList.Shop shop)
		{
			if (shop != null)
			{
				bool isAllShops = ListBuilder.Instance.IsAllShops(shop);
				// The all-shops entry never gets edit, move or checkbox controls.
				editBtn.Visible = editMode && !isAllShops;
				countLabel.Visible = !editMode;

				//checkBtn
				if (editMode)
				{
					chkBtn_checked.Visible = (shop != null && shop.Selected && !isAllShops);
					chkBtn_unchecked.Visible = !(shop != null && shop.Selected) && !isAllShops;
				}
				else
				{
					chkBtn_checked.Visible = false;
					chkBtn_unchecked.Visible = false;
				}

				upBtn.Visible = (editMode && !isAllShops);
				downBtn.Visible = (editMode && !isAllShops);
			}
		}

		/// <summary>
		/// The layout is refreshed only when the value actually changes. Assigning the same value
		/// does nothing.
		/// </summary>
		public bool EditMode
		{
			get { return editMode; }
			set
			{
				if (editMode != value)
				{
					editMode = value;
					this.OnEditModeChanged();
				}
			}
		}

		public int ButtonStretch
		{
			get { return buttonStretch; }
			set
			{
				// Any new value triggers a relayout through LayoutTemplate().
				if (buttonStretch != value)
				{
					buttonStretch = value;
					LayoutTemplate();

				}
			}
		}

		private void OnEditModeChanged()
		{
			LayoutTemplate();
		}

		/// <summary>
		/// The visibility changes run between BeginInit and EndInit. If no shop is bound, nothing
		/// changes.
		/// </summary>
		private void LayoutTemplate()
		{
			this.BeginInit();
			LayoutTemplate(Item as ShoppingList.Shop);
			this.EndInit();
		}



	}
}
