/*
 * Draws one shopping-list category row in a CategoriesListBox and handles its actions. InitControl
 * builds the labels, the move, edit and checkbox buttons, and two context menus. OnBindValue and
 * OnItemUpdate then fill these for the bound category from ListBuilder.Instance and AppSettings.
 * EditMode switches the row between showing counts and prices and showing the move, edit and
 * selection buttons, and relays it out through LayoutTemplate. Moves, deletes and edits go through
 * ListBuilder.Instance. OnContextMenu picks the press-and-hold menu by whether the current shop is
 * the all-shops entry.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Fluid.Controls;
using System.Drawing;
using Fluid;
using LocalizeUtil;

namespace PocketShopping.Templates
{
    public class CategoryTemplate : BaseTemplate
    {
        /// <summary>
        /// Shared by every row. The strikeout font marks a category whose products are all bought
        /// in shopping mode.
        /// </summary>
        private static Font normalFont = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
        private static Font strikeoutFont = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold | FontStyle.Strikeout);
        private static Font countFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
        private static Font priceFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);

        private FluidLabel label;
        private FluidLabel priceLabel;
        private FluidLabel descriptionLabel;
        private FluidButton editBtn;
        private FluidLabel countLabel;
        private FluidButton upBtn;
        private FluidButton downBtn;
        private FluidButton chkBtn_checked;
        private FluidButton chkBtn_unchecked;
        /// <summary>
        /// m_ctxMenu1 is used while all shops are shown. m_ctxMenu2 adds "Remove From This Shop"
        /// for a single shop.
        /// </summary>
        protected ContextMenu m_ctxMenu1;
        protected ContextMenu m_ctxMenu2;
        private Boolean editMode = false;
        /// <summary>
        /// Setting ButtonStretch to a new value relays out the row.
        /// </summary>
        private int buttonStretch = 100;


        public CategoryTemplate()
        {

        }

        public CategoryTemplate(Boolean showCounter)
        {
            ShowCounter = showCounter;
        }

        /// <summary>
        /// Frees both menus built in InitControl. The base then frees the hold timer.
        /// </summary>
        public override void Dispose()
        {
            m_ctxMenu1.Dispose();
            m_ctxMenu2.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// All positions are pixels inside a 240x32 row. The right-hand controls overlap the name
        /// label and are shown or hidden in turn.
        /// </summary>
        protected override void InitControl()
        {
            base.InitControl();

            ShowCounter = true;
            ButtonStretch = 100;

            // ShowCategoryDescription is read only here, so the description label exists only if
            // it was on when the row was built. ShowPrices is read again in OnItemUpdate.
            Boolean showDescription = AppSettings.GetValue("ShowCategoryDescription", false);
            Boolean showPrices = AppSettings.GetValue("ShowPrices", true);

            Bounds = new Rectangle(0, 0, 240, 32);

            // The name label spans nearly the whole row, so long names run under the right-hand
            // controls.
            label = new FluidLabel("", 8, 0, 219, 32);
            label.LineAlignment = StringAlignment.Center;
            label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            label.Font = normalFont;
            Controls.Add(label);

            if (showDescription)
            {
                // Sits at y 18 under the name. It stays hidden until a category with a description
                // is bound.
                descriptionLabel = new FluidLabel("", 8, 18, 155, 14);
                descriptionLabel.LineAlignment = StringAlignment.Center;
                descriptionLabel.Alignment = StringAlignment.Near;
                descriptionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                descriptionLabel.Font = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular);
                descriptionLabel.ForeColor = Theme.Current.ListSecondaryForeColor;
                descriptionLabel.Visible = false;
                Controls.Add(descriptionLabel);
            }

            // Up, down and edit buttons sit at x 127, 151 and 179, and the checkbox at 207. Each
            // is 24 pixels square with a 4-pixel top margin. All stay hidden until edit mode.
            upBtn = new FluidButton("", 127, 4, 24, 24);
            upBtn.ImageData = MainForm._getImageDataFromResource("up");
            upBtn.BackColor = Theme.Current.ItemButtonColor;
            upBtn.ForeColor = Color.White;
            upBtn.Visible = false;
            upBtn.Click += upBtnClick;
            upBtn.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            Controls.Add(upBtn);

            downBtn = new FluidButton("", 151, 4, 24, 24);
            downBtn.ImageData = MainForm._getImageDataFromResource("down");
            downBtn.BackColor = Theme.Current.ItemButtonColor;
            downBtn.ForeColor = Color.White;
            downBtn.Visible = false;
            downBtn.Click += downBtnClick;
            downBtn.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            Controls.Add(downBtn);

            if (ShowCounter == true)
            {
                // With prices on, the counter takes the top half (y 2, height 14) and the price
                // sits below it. With prices off, the counter fills the full 32-pixel height.
                countLabel = new FluidLabel("", 170, (showPrices == true) ? 2 : 0, 65, (showPrices == true) ? 14 : 32);
                countLabel.Alignment = StringAlignment.Far;
                countLabel.LineAlignment = StringAlignment.Center;
                countLabel.ForeColor = Theme.Current.ListSecondaryForeColor;
                countLabel.Font = countFont;
                countLabel.Anchor = AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
                Controls.Add(countLabel);
            }

            // With the counter shown, the price uses y 16 and height 14. Without it, the price
            // starts at y 2 with height 32.
            priceLabel = new FluidLabel("", 170, (ShowCounter == true) ? 16 : 2, 65, (ShowCounter == true) ? 14 : 32);
            priceLabel.Alignment = StringAlignment.Far;
            priceLabel.LineAlignment = StringAlignment.Center;
            priceLabel.Anchor = AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            priceLabel.Font = priceFont;
            priceLabel.ForeColor = Theme.Current.ListSecondaryForeColor;
            priceLabel.Visible = showPrices;
            Controls.Add(priceLabel);

            editBtn = new FluidButton("", 179, 4, 24, 24);
            editBtn.ImageData = MainForm._getImageDataFromResource("edit");
            editBtn.BackColor = Theme.Current.ItemButtonColor;
            editBtn.ForeColor = Color.White;
            editBtn.Visible = false;
            editBtn.Click += this.editBtn_Click;
            editBtn.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            Controls.Add(editBtn);

            // Two buttons at the same spot act as one checkbox. LayoutTemplate and chkBtnClick
            // keep only one of them visible, and both toggle through chkBtnClick.
            chkBtn_checked = new FluidButton("", 207, 4, 24, 24);
            chkBtn_checked.Image = PocketShopping.Properties.Resources.checkbox_checked;
            chkBtn_checked.BackColor = Theme.Current.ItemButtonColor;
            chkBtn_checked.ForeColor = Color.White;
            chkBtn_checked.Visible = true;
            chkBtn_checked.Click += chkBtnClick;
            chkBtn_checked.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            Controls.Add(chkBtn_checked);

            chkBtn_unchecked = new FluidButton("", 207, 4, 24, 24);
            chkBtn_unchecked.Image = PocketShopping.Properties.Resources.checkbox_unchecked;
            chkBtn_unchecked.BackColor = Theme.Current.ItemButtonColor;
            chkBtn_unchecked.ForeColor = Color.White;
            chkBtn_unchecked.Visible = true;
            chkBtn_unchecked.Click += chkBtnClick;
            chkBtn_unchecked.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            Controls.Add(chkBtn_unchecked);

            // Each menu gets its own MenuItem objects, because a WinForms MenuItem belongs to one
            // parent menu at a time.
            m_ctxMenu1 = new ContextMenu();
            m_ctxMenu2 = new ContextMenu();

            MenuItem mniUp = new MenuItem();
            mniUp.Text = "Move Up";
            mniUp.Click += new EventHandler(upBtnClick);

            MenuItem mniUp2 = new MenuItem();
            mniUp2.Text = "Move Up";
            mniUp2.Click += new EventHandler(upBtnClick);

            MenuItem mniDown = new MenuItem();
            mniDown.Text = "Move Down";
            mniDown.Click += new EventHandler(downBtnClick);

            MenuItem mniDown2 = new MenuItem();
            mniDown2.Text = "Move Down";
            mniDown2.Click += new EventHandler(downBtnClick);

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

            m_ctxMenu1.MenuItems.Add(mniUp);
            m_ctxMenu1.MenuItems.Add(mniDown);
            m_ctxMenu1.MenuItems.Add(mniDelete);
            m_ctxMenu1.MenuItems.Add(mniProperties);

            m_ctxMenu2.MenuItems.Add(mniUp2);
            m_ctxMenu2.MenuItems.Add(mniDown2);
            m_ctxMenu2.MenuItems.Add(mniRemoveFromShop);
            m_ctxMenu2.MenuItems.Add(mniDelete2);
            m_ctxMenu2.MenuItems.Add(mniProperties2);

            // Localizes only when a language is loaded. Otherwise the English texts set above
            // remain.
            if (LangManager.Instance.Current != null)
            {
                LangManager.Instance.Current.Localize(mniUp, "MoveUp");
                LangManager.Instance.Current.Localize(mniDown, "MoveDown");
                LangManager.Instance.Current.Localize(mniRemoveFromShop, "RemoveFromThisShop");
                LangManager.Instance.Current.Localize(mniDelete, "Delete");
                LangManager.Instance.Current.Localize(mniProperties, "Properties");

                LangManager.Instance.Current.Localize(mniUp2, "MoveUp");
                LangManager.Instance.Current.Localize(mniDown2, "MoveDown");
                LangManager.Instance.Current.Localize(mniDelete2, "Delete");
                LangManager.Instance.Current.Localize(mniProperties2, "Properties");
            }
        }

        private CategoriesListBox ListBox { get { return this.Parent as CategoriesListBox; } }

        public bool ShowCounter { get; set; }

        /// <summary>
        /// Called when a category is bound to this row. LayoutTemplate sets button visibility
        /// first, then the labels and styling are filled.
        /// </summary>
        protected override void OnBindValue(object value)
        {
            ShoppingList.Category category = value as ShoppingList.Category;
            if (category != null)
            {
                LayoutTemplate(category);
                label.Text = category.Name;

                if (descriptionLabel != null)
                {
                    descriptionLabel.Text = category.Description;
                    // With a description, the name label shrinks to height descriptionLabel.Top +
                    // 2 = 20 so the description shows at y 18. Without one, the name uses the full
                    // row height.
                    if (descriptionLabel.Text.Length > 0)
                    {
                        descriptionLabel.Visible = true;
                        label.Bounds = new Rectangle(label.Left, label.Top, label.Width, descriptionLabel.Top + 2);
                    }
                    else
                    {
                        descriptionLabel.Visible = false;
                        label.Bounds = new Rectangle(label.Left, label.Top, label.Width, Height);
                    }
                }

                upBtn.Visible = editMode;
                downBtn.Visible = editMode;

                if (ShowCounter)
                {
                    // The all-shops entry is replaced by null before the per-shop counts are asked
                    // for.
                    ShoppingList.Shop currentShop = ListBuilder.Instance.IsAllShops(ListBuilder.Instance.CurrentShop) == true ? null : ListBuilder.Instance.CurrentShop;
                    // In shopping mode the row shows bought/to-buy. Otherwise it shows to-buy/all
                    // products. For example, 2 bought of 5 to buy shows "2/5".
                    int bought = ListBuilder.Instance.ShoppingList.Mode == ShoppingList.ModeType.Shopping ? category.GetBoughtProductCount(currentShop) : category.GetBuyProductCount(currentShop);
                    int count = ListBuilder.Instance.ShoppingList.Mode == ShoppingList.ModeType.Shopping ? category.GetBuyProductCount(currentShop) : category.GetProductCount(currentShop);

                    label.ForeColor = (count == 0) ? Theme.Current.GrayTextColor : Color.Empty;

                    countLabel.Text = bought.ToString() + "/" + count.ToString();

                    editBtn.Visible = editMode;
                    countLabel.Visible = !editMode;

                    if (ListBuilder.Instance.ShoppingList.Mode == ShoppingList.ModeType.Shopping)
                    {
                        // Equal counts, including 0/0, mean nothing is left to buy, so the name is
                        // struck out and greyed.
                        if (bought == count)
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
                        // A category with no counted products stays greyed.
                        label.Font = normalFont;
                        label.ForeColor = (count == 0) ? Theme.Current.GrayTextColor : Color.Empty;
                    }
                }

                // In edit mode names always show plain, whatever the counts.
                if (editMode)
                {
                    label.Font = normalFont;
                    label.ForeColor = Color.Empty;
                }
            }
            else
            {
                // A value that is not a category only clears the name.
                label.Text = "";
            }
        }

        public CategoriesListBox CategoryListBox { get { return this.Parent as CategoriesListBox; } }

        /// <summary>
        /// Runs on item updates. It colours the counter by whether this row is selected and
        /// refreshes the price, reading ShowPrices on each call.
        /// </summary>
        protected override void OnItemUpdate(object value)
        {
            base.OnItemUpdate(value);

            if (ShowCounter)
            {
                Boolean selected = (CategoryListBox.SelectedItemIndex == this.ItemIndex);
                countLabel.ForeColor = (selected == true) ? Theme.Current.ListSecondarySelectedForeColor : Theme.Current.ListSecondaryForeColor;
            }

            Boolean showPrices = AppSettings.GetValue("ShowPrices", true);
            if (showPrices == true)
            {
                priceLabel.Text = this.GetPriceLabel(value as ShoppingList.Category);
                // The price shows only outside edit mode, where the edit buttons take its place.
                priceLabel.Visible = !editMode;
            }
            else
                priceLabel.Visible = false;
        }

        /// <summary>
        /// Toggles selection only in edit mode and swaps which checkbox button shows. It marks
        /// ListBuilder as modified and lets MainForm refresh its edit buttons.
        /// </summary>
        private void chkBtnClick(object sender, EventArgs e)
        {
            ShoppingList.Category category = this.Item as ShoppingList.Category;
            if (category != null && editMode == true)
            {
                category.Selected = !category.Selected;
                chkBtn_checked.Visible = category.Selected;
                chkBtn_unchecked.Visible = !category.Selected;
                ListBuilder.Instance.Modified = true;
                MainForm.Instance.UpdateEditButtons();
            }
        }

        /// <summary>
        /// Outside edit mode, both checkbox buttons are hidden and the counter shows. In edit mode,
        /// the edit button and the checkbox that matches category.Selected show.
        /// </summary>
        private void LayoutTemplate(ShoppingList.Category category)
        {
            if (category != null)
            {
                editBtn.Visible = editMode;
                countLabel.Visible = !editMode;
                if (editMode)
                {
                    chkBtn_checked.Visible = (category != null) ? category.Selected : false;
                    chkBtn_unchecked.Visible = (category == null || !category.Selected);
                }
                else
                {
                    chkBtn_checked.Visible = false;
                    chkBtn_unchecked.Visible = false;
                }
            }
        }

        private void upBtnClick(Object sender, EventArgs e)
        {
            // The first row cannot move up. Otherwise the category moves from ItemIndex to the
            // index above.
            if (ItemIndex <= 0)
                return;

            ListBuilder.Instance.MoveCategory(ItemIndex, ItemIndex - 1);
        }

        private void downBtnClick(Object sender, EventArgs e)
        {
            // The last row, at ItemCount - 1, cannot move down.
            if (ItemIndex >= CategoryListBox.ItemCount - 1)
                return;

            ListBuilder.Instance.MoveCategory(ItemIndex, ItemIndex + 1);
        }

        public override void OnContextMenu(object item)
        {
            ShoppingList.Category category = item as ShoppingList.Category;

            // The all-categories entry gets no menu, so the base call shows nothing.
            if (ListBuilder.Instance.IsAllCategory(category) == true)
                ContextMenu = null;
            else
                if (ListBuilder.Instance.IsAllShops(ListBuilder.Instance.CurrentShop) == true)
                    ContextMenu = m_ctxMenu1;
                else
                    ContextMenu = m_ctxMenu2;

            base.OnContextMenu(item);
        }

        /// <summary>
        /// Removes the category.
        /// </summary>
        private void removeBtn_Click(object sender, EventArgs e)
        {
            ShoppingList.Category category = this.Item as ShoppingList.Category;

            ListBuilder.Instance.DeleteCategory(category);
        }

        /// <summary>
        /// Deletes category.
        /// </summary>
        private void deleteBtn_Click(object sender, EventArgs e)
        {
            ShoppingList.Category category = this.Item as ShoppingList.Category;

            MessageDialog dialog = new MessageDialog();
            // The localized message takes the category name. Any '|' in it becomes a line break.
            // The delete itself happens in deleteBtn_Result.
            dialog.Message = String.Format(LangManager.GetString("MsgBox_Delete"), category.Name).Replace('|', '\n');
            dialog.OkText = LangManager.GetString("Yes");
            dialog.CancelText = LangManager.GetString("No");
            dialog.Result += new EventHandler<Fluid.Classes.DialogEventArgs>(this.deleteBtn_Result);
            dialog.ShowModal(ShowTransition.FromBottom);
        }

        /// <summary>
        /// Frees the dialog whatever the answer. Only OK goes on to delete the category from
        /// ListBuilder and from the shopping list.
        /// </summary>
        private void deleteBtn_Result(object sender, Fluid.Classes.DialogEventArgs e)
        {
            MessageDialog dialog = sender as MessageDialog;
            if (dialog != null)
                dialog.Dispose();

            if (e.Result != DialogResult.OK)
                return;

            ListBuilder.Instance.DeleteCategory(this.Item as ShoppingList.Category);
            ListBuilder.Instance.ShoppingList.RemoveCategory(this.Item as ShoppingList.Category);
        }

        /// <summary>
        /// Edits category.
        /// </summary>
        private void editBtn_Click(object sender, EventArgs e)
        {
            // Opens frmCategory filled from the category. MainForm.FocusedForm points to it while
            // it is open and is cleared afterwards. Changes are copied back, and the label
            // renamed, only on OK.
            ShoppingList.Category category = this.Item as ShoppingList.Category;

            frmCategory form = new frmCategory();
            MainForm.Instance.FocusedForm = form;
            form.tbName.Text = category.Name;
            form.tbDescription.Text = category.Description;
            form.tbDefaultUnit.Text = category.DefaultUnitType;

            if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                category.Name = form.tbName.Text;
                category.Description = form.tbDescription.Text;
                category.DefaultUnitType = form.tbDefaultUnit.Text;
                label.Text = form.tbName.Text;
            }
            MainForm.Instance.FocusedForm = null;
            form.Dispose();
        }

        private string GetPriceLabel(ShoppingList.Category category)
        {
            // Prices the products to buy in the current shop, or null in place of the all-shops
            // entry. "C" formats the result as currency in the current culture.
            ShoppingList.Shop shop = ListBuilder.Instance.IsAllShops(ListBuilder.Instance.CurrentShop) == true ? null : ListBuilder.Instance.CurrentShop;
            double price = category.GetBuyPrice(shop);
            return price.ToString("C");
        }

        /// <summary>
        /// Gets or sets whether check box is visible.
        /// </summary>
        public Boolean EditMode
        {
            get { return editMode; }
            // Relays out only when the value really changes.
            set
            {
                if (editMode != value)
                {
                    editMode = value;
                    OnEditModeChanged();
                }
            }
        }

        public int ButtonStretch
        {
            get { return buttonStretch; }
            set
            {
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

        private void LayoutTemplate()
        {
            // BeginInit and EndInit wrap the visibility changes so the row is updated as one
            // batch.
            this.BeginInit();

            LayoutTemplate(this.Item as ShoppingList.Category);

            this.EndInit();
        }
    }
}
