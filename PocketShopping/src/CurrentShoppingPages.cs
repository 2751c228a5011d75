/*
 * Implements a three-page drill-down: shops, then the categories of the chosen shop, then the
 * products of the chosen category. InitControl builds the pages, each with its list box and a plus
 * button, and wires the lists' selection events. Picking an item reloads the next page's list from
 * ListBuilder.Instance and moves forward. The plus buttons open modal dialogs that create or
 * update a shop, category or product through ListBuilder.Instance, and
 * MainForm.Instance.FocusedForm points at the dialog while it is open. On back navigation, the
 * page being returned to is reloaded when the list beyond it was marked Modified or edit mode is
 * on.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Fluid.Controls;
using System.Drawing;
using System.Windows.Forms;
using static PocketShopping.ShoppingList;
using LocalizeUtil;

namespace PocketShopping
{
    public class CurrentShoppingPages : NavigationPanel
    {
        private FluidButton newShopButton;
        private FluidButton newCategoryButton;
        private FluidButton newProductButton;

        ShopsListBox shopsListBox;
        CategoriesListBox categoriesListBox;
        ProductsListBox productsListBox;
        SearchPanel searchPanel;

        /// <summary>
        /// These last chosen objects let CheckShopsList and CheckCategoriesList reselect the same
        /// item after a list is rebuilt.
        /// </summary>
        Product selectedProduct = null;
        Category selectedCategory = null;
        Shop selectedShop = null;

        // Страницы управления
        private PageControl shopsPage;
        private PageControl categoriesPage;
        private PageControl productsPage;

        private bool editMode;

        protected override void InitControl()
        {
            base.InitControl();

            BackColor = Color.Empty;

            // создаем страницы
            shopsPage = new PageControl(LocalizeUtil.LangManager.GetString("Stores"));
            categoriesPage = new PageControl(LocalizeUtil.LangManager.GetString("Categories"));
            // This generic title is replaced by the chosen category's name once products are
            // loaded.
            productsPage = new PageControl(LocalizeUtil.LangManager.GetString("Category"));

            // задаем контролы для страниц
            shopsPage.Control = new ShopsListBox();
            categoriesPage.Control = new CategoriesListBox();
            productsPage.Control = new ProductsListBox();

            // создаем кнопки для страниц
            newShopButton = new FluidButton(Properties.Resources.plus);
            newShopButton.Click += new EventHandler(newShopButton_Click);
            newShopButton.Visible = true;
            shopsPage.Buttons.Add(newShopButton);

            newCategoryButton = new FluidButton(Properties.Resources.plus);
            newCategoryButton.Click += new EventHandler(newCategoryButton_Click);
            newCategoryButton.Visible = true;
            categoriesPage.Buttons.Add(newCategoryButton);

            newProductButton = new FluidButton(Properties.Resources.plus);
            newProductButton.Click += new EventHandler(newProductButton_Click);
            newProductButton.Visible = true;
            productsPage.Buttons.Add(newProductButton);

            // добавление страниц в панель управления
            Pages.Add(shopsPage);
            Pages.Add(categoriesPage);
            Pages.Add(productsPage);
            // Pages are indexed in the order they were added: 0 shops, 1 categories, 2 products.
            // BeforeNavigate and ShowSearchPanel depend on these numbers.
            SelectedIndex = 0;

            // получаем ссылки на контролы составляющих страниц
            shopsListBox = shopsPage.Control as ShopsListBox;
            categoriesListBox = categoriesPage.Control as CategoriesListBox;
            productsListBox = productsPage.Control as ProductsListBox;

            // присваиваем обработчики навигации списков
            shopsListBox.ShopSelected += new EventHandler(shopsListBox_ShopSelected);
            categoriesListBox.CategorySelected += new EventHandler(categoriesListBox_CategorySelected);
            productsListBox.ProductSelected += new EventHandler(productsListBox_ProductSelected);

            // регистрируем обработчик смены языка
            LangManager.Instance.CurrentLanguageChanged += new EventHandler(OnLanguageChanged);
        }

        /// <summary>
        /// These properties return whatever list the list boxes currently hold, and that may be
        /// null before the first load.
        /// </summary>
        public NotifyList Shops
        {
            get { return shopsListBox.Shops; }
        }

        public NotifyList Categories
        {
            get { return categoriesListBox.Categories; }
        }

        public NotifyList Products
        {
            get { return productsListBox.Products; }
        }

        private void newProductButton_Click(object sender, EventArgs e)
        {
            frmProduct form = new frmProduct();
            MainForm.Instance.FocusedForm = form;

            // The dialog starts on the category that ListBuilder has open and takes that
            // category's default unit type.
            if (ListBuilder.Instance.CurrentCategory != null)
            {
                form.Category = ListBuilder.Instance.CurrentCategory;
                form.tbUnitType.Text = form.Category.DefaultUnitType;
            }
            // если магазин выбирали все 
            if (ListBuilder.Instance.IsAllShops(ListBuilder.Instance.CurrentShop))
            {
                // передаем в форму все магазины для отметки
                form.Shops = ListBuilder.Instance.ShoppingList.Shops;
            }
            else
            {
                // иначе только тот магазин который выбран
                form.Shops = new List<Shop> { ListBuilder.Instance.CurrentShop };
            }

            // Nothing below runs when the dialog is cancelled; the cleanup at the end runs either
            // way.
            if (form.ShowDialog() == DialogResult.OK)
            {
                Product product = new Product();
                // The category chosen in the dialog, or the open one when none is chosen.
                Category category = form.Category ?? ListBuilder.Instance.CurrentCategory;
                // A product with the same name in that category is removed first, so adding
                // it again replaces it instead of duplicating it.
                Product existingProduct = 
                    category.FindProduct(form.tbName.Text);
                if (existingProduct != null)
                {
                    ListBuilder.Instance.ShoppingList.RemoveProduct(existingProduct);
                }
                product.Name = form.tbName.Text;
                product.Description = form.tbDescription.Text;
                product.UnitType = form.tbUnitType.Text;
                product.Category = category;
                // In shopping mode a newly added product is marked to buy at once.
                if (ListBuilder.Instance.ShoppingList.Mode == ModeType.Shopping)
                {
                    product.Buy = true;
                }
                List<Shop> shops = form.Shops;
                // The product is attached to every shop the dialog returns. That is the full shop
                // list when the current shop is the all-shops entry, otherwise just the current
                // shop, unless the dialog changes the list.
                foreach (Shop shop in shops)
                {
                    shop.AddProduct(product);
                }
                ListBuilder.Instance.AddProduct(product);
                // The reload uses the category selected in the list box, not the category chosen
                // in the dialog.
                UpdateProducts();
            }

            // The focused form is cleared and the dialog disposed whether it was confirmed or
            // cancelled.
            MainForm.Instance.FocusedForm = null;
            form.Dispose();
        }

        public void NavigateForward()
        {
        }

        private void newShopButton_Click(object sender, EventArgs e)
        {
            frmShop form = new frmShop();
            MainForm.Instance.FocusedForm = form;

            if (form.ShowDialog() == DialogResult.OK)
            {
                Shop shop;
                // Names are matched through FindShop. On a match the existing shop's name and
                // description are overwritten in place and it is not added again, so confirming a
                // known name edits that shop.
                Shop existingShop = ListBuilder.Instance.ShoppingList.FindShop(form.tbName.Text);

                if (existingShop != null)
                {
                    shop = existingShop;
                }
				else
				{
					shop = new Shop();
				}
				
                    shop.Name = form.tbName.Text;
                    shop.Description = form.tbDescription.Text;
				
                if (existingShop == null)
				{
                    ListBuilder.Instance.AddShop(shop);
				}
            }

            MainForm.Instance.FocusedForm = null;
            form.Dispose();
        }

        private void newCategoryButton_Click(object sender, EventArgs e)
        {
            frmCategory form = new frmCategory();
            MainForm.Instance.FocusedForm = form;
            if (form.ShowDialog() == DialogResult.OK)
            {
                Category cat;
                // Like shops, a category with a matching name is edited in place, including its
                // default unit, instead of being added a second time.
                Category existingCategory = ListBuilder.Instance.ShoppingList.FindCategory(form.tbName.Text);

                if (existingCategory != null)
                {
                    cat = existingCategory;
                }
                else
                {
                    cat = new Category();
                }
                    cat.Name = form.tbName.Text;
                    cat.Description = form.tbDescription.Text;
                    cat.DefaultUnitType = form.tbDefaultUnit.Text;
				
                if (existingCategory == null)
				{
                    ListBuilder.Instance.AddCategory(cat);
				}
            }

            MainForm.Instance.FocusedForm = null;
            form.Dispose();
        }

        private void shopListBox_ShopSelected(object sender, EventArgs e)
        {
            selectedShop = shopsListBox.SelectedShop;
            if (UpdateCategories())
                Forward();
        }

        private void productsListBox_ProductSelected(object sender, EventArgs e)
        {
            // Keeps the chosen product before the details step runs.
            selectedProduct = productsListBox.SelectedProduct;
            UpdateDetails();
        }

        private void UpdateDetails()
        {
        }

        private void shopsListBox_ShopSelected(object sender, EventArgs e)
        {
            // Moves to the categories page only when a shop is actually selected and its
            // categories were loaded.
            selectedShop = shopsListBox.SelectedShop;
            if(UpdateCategories())
                Forward();
        }

        private void categoriesListBox_CategorySelected(object sender, EventArgs e)
        {
            selectedCategory = categoriesListBox.SelectedCategory;
            // In shopping mode the plus button always shows. Otherwise it is hidden for the
            // all-categories entry, so adding a product outside shopping mode needs a concrete
            // category.
            newProductButton.Visible = 
                ((ListBuilder.Instance.ShoppingList.Mode == ModeType.Shopping) || (!ListBuilder.Instance.IsAllCategory(selectedCategory)));
            if (UpdateProducts())
                Forward();
        }

        /// <summary>
        /// Создает список продуктов, в зависимости от выбранной категории
        /// </summary>
        /// <returns></returns>
        private NotifyList GetProductList()
        {
            // Besides building the product list, this sets the products page title to the category
            // name, and it returns null when no category is selected.
            Category category = categoriesListBox.SelectedCategory;
            if (category != null)
            {
                productsPage.Title = category.Name;
                return ListBuilder.Instance.GetProducts(category);
            }
            return null;
        }

        private NotifyList GetCategoryList()
        {
            Shop shop = shopsListBox.SelectedShop;
            if (shop != null)
            {
                categoriesPage.Title = shop.Name;
                return ListBuilder.Instance.GetCategories(shop);
            }
            return null;
        }

        public void ShowSearchPanel()
        {
            // The search panel is offered only on the products page. Keeping the reference lets
            // BeforeNavigate close it.
            if (SelectedIndex == 2 /* Products */)
            {
                searchPanel = SearchPanel.Instance;
                searchPanel.Show(ShowTransition.FromBottom);
            }
        }

        protected override void BeforeNavigate(int index, bool back)
        {
            // An open search panel is closed without animation before any page change.
            if (searchPanel != null)
                searchPanel.Close(ShowTransition.None);
            base.BeforeNavigate(index, back);
            // Only back navigation reloads here, keyed by the target page index; forward moves
            // reload in the selection handlers instead.
            if (back)
            {
                switch (index)
                {
                    case 0 /* shopsPage */:
                        CheckShopsList();
                        break;
                    case 1 /* categoriesPage */:
                        CheckCategoriesList();
                        break;
                    case 2 /* Products */:
                        CheckProductsList();
                        break;
                    case 3 /* Details */:
                        CheckDetailsList();
                        break;
                    default:
                        break;
                }
            }
        }

        private void CheckShopsList()
        {
            // The categories list is marked Modified by any change NotifyList sees, such as a
            // category added on that page. Returning to shops then rebuilds the shop list, clears
            // the flag first and reselects the previously chosen shop. In edit mode the reload
            // always happens.
            if (categoriesListBox.Categories.Modified || editMode)
            {
                categoriesListBox.Categories.Modified = false;
                // Обновляем список
                UpdateShops();
                if (selectedShop != null)
                    shopsListBox.SelectedItemIndex = shopsListBox.Shops.IndexOf(selectedShop);
                // Scrolls the reselected row into view.
                shopsListBox.EnsureVisible(shopsListBox.SelectedItemIndex);
            }
        }

        private void CheckCategoriesList()
        {
            // Same rule one level down: changes to the products list, or edit mode, rebuild the
            // categories when returning to them.
            if (productsListBox.Products.Modified || editMode)
            {
                productsListBox.Products.Modified = false;
                // Обновляем список
                UpdateCategories();
                if (selectedCategory != null)
                    categoriesListBox.SelectedItemIndex = categoriesListBox.Categories.IndexOf(selectedCategory);
                categoriesListBox.EnsureVisible(categoriesListBox.SelectedItemIndex);
            }
        }

        private void UpdateShops()
        {
            // Every shop in the fresh list has its Selected flag cleared, so no row keeps the
            // sky-blue highlight that ListBoxBase paints for selected items.
            NotifyList list = ListBuilder.Instance.GetShops();
            Shop shop;
            foreach (object item in list)
            {
                if (item is Shop)
                {
                    shop = item as Shop;
                    shop.Selected = false;
                }
            }
            shopsListBox.Shops = list;
        }

        private bool UpdateCategories()
        {
            // Reads the list box's current selection rather than the remembered selectedShop
            // field.
            Shop shop = shopsListBox.SelectedShop;
            if (shop != null)
            {
                categoriesPage.Title = shop.Name;
                NotifyList list = ListBuilder.Instance.GetCategories(shop);
                foreach (object item in list)
                {
                    if (item is Category)
                        (item as Category).Selected = false;
                }
                // If ListBuilder returns the same list instance, the Categories setter skips
                // rebinding, but the Selected flags above are cleared anyway.
                categoriesListBox.Categories = list;
                // True tells the selection handler to move forward; false, when no shop is
                // selected, keeps the panel on the current page.
                return true;
            }
            return false;
        }

        private void CheckDetailsList()
        {
        }

        public void UpdateIcon()
        {
        }

        private bool UpdateProducts()
        {
            Category category = categoriesListBox.SelectedCategory;
            if (category != null)
            {
                productsPage.Title = category.Name;

                // Same as UpdateCategories but for products: it sets the title, clears the
                // Selected flags, rebinds, and returns false when no category is selected.
                NotifyList list = ListBuilder.Instance.GetProducts(category);
                foreach (object item in list)
                {
                    if (item is Product)
                        (item as Product).Selected = false;
                }
                productsListBox.Products = list;
                return true;
            }
            return false;
        }

        private void CheckProductsList()
        {
        }

        public PageControl ShopsPage
        {
            get { return shopsPage; }
        }

        public PageControl CategoriesPage
        {
            get { return categoriesPage; }
        }

        public PageControl ProductsPage
        {
            get { return productsPage; }
        }

        /// <summary>
        /// Получает или задает признак редактирования списка
        /// </summary>
        /// <remarks>
        /// При переключении признака отображаются/пропадают кнопки множественного выбора, издения и удаления
        /// </remarks>
        public bool EditMode
        {
            get { return editMode; }
            set
            {
                if (editMode != value)
                {
                    editMode = value;
                    OnEditModeChanged();
                }
            }
        }

        /// <summary>
        /// Вызывается при изменении признака множественного выбора
        /// </summary>
        private void OnEditModeChanged()
        {
            // The main form is told first, then each list box, and only then is the visible page
            // reloaded.
            MainForm.Instance.CheckEditMode(editMode);

            shopsListBox.EditMode = editMode;
            categoriesListBox.EditMode = editMode;
            productsListBox.EditMode = editMode;

            if (SelectedPage == shopsPage)
                UpdateShops();
            else if (SelectedPage == categoriesPage)
                UpdateCategories();
            else if (SelectedPage == productsPage)
            {
                // The products page cannot stay open when no category is current or the current
                // one is the all-products entry, matched by its localized name. The panel goes
                // back instead of reloading.
                if (ListBuilder.Instance.CurrentCategory == null
                    || ListBuilder.Instance.CurrentCategory.Name == LangManager.GetString("AllProducts"))
                    GoBack();
                else
                    UpdateProducts();
            }
            // SelectedPage.Control is refreshed after the reload.
            SelectedPage.Control.Refresh();
        }

        /// <summary>
        /// Обновляет текущую страницу (используется, например, при изменении шаблона)
        /// </summary>
        public void UpdateCurrentPage()
        {
            // Reloads the visible page the same way edit-mode changes do, without the step back
            // from the products page.
            if (SelectedPage == shopsPage)
                UpdateShops();
            else if (SelectedPage == categoriesPage)
                UpdateCategories();
            else if (SelectedPage == productsPage)
                UpdateProducts();
            SelectedPage.Control.Refresh();
        }

        protected void OnLanguageChanged(object sender, EventArgs e)
        {
            // Restores the generic titles in the new language, replacing any shop or category
            // names set during loading until the next reload.
            shopsPage.Title = LangManager.GetString("Stores");
            categoriesPage.Title = LangManager.GetString("Categories");
            productsPage.Title = LangManager.GetString("Category");
        }
    }
}
