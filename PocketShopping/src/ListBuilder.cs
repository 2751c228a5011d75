/*
 * Builds the three list pages (shops, categories, products) from the ShoppingList model and keeps
 * the model in step when rows are added, deleted or moved. GetShops is called first and sets up
 * the page list of shops. GetCategories then records the current shop. GetProducts reads that shop
 * to fill the products page. Each page list reports edits through ModifyChanged into the Modified
 * setter, which refreshes the totals and, in shopping mode, goes back or announces the end of
 * shopping. Filter narrows the products page by phone-keypad digits, taking rows from a snapshot
 * saved when the page was built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using LocalizeUtil;
using Fluid;
using Fluid.Controls;

namespace PocketShopping
{
    /// <summary>
    /// Also acts as the sort comparer for products and categories. The order comes from a
    /// category's position in ShoppingList.Categories, so sorting follows the user's category order
    /// rather than the alphabet.
    /// </summary>
    public class ListBuilder :
        IComparer<ShoppingList.Product>,
        IComparer<ShoppingList.Category>
    {
        /// <summary>
        /// The model behind every page. It is set once by the constructor, and page changes are
        /// written back to it.
        /// </summary>
        private ShoppingList list;
        /// <summary>
        /// Shops page list. It is created by GetShops and refilled in place by UpdateShops, so
        /// MoveShop, AddShop and DeleteShop need GetShops to have run.
        /// </summary>
        private NotifyList listBoxShops;
        /// <summary>
        /// Lazily built copy of the model's categories, used for name lookups. It is filled once
        /// and not refreshed afterwards.
        /// </summary>
        private List<ShoppingList.Category> categories;
        private NotifyList currentCategories;
        /// <summary>
        /// Synthetic shop whose categories and products are the whole model's. It is recreated on
        /// each shops rebuild in selecting mode.
        /// </summary>
        private ShoppingList.Shop allShops;
        /// <summary>
        /// Synthetic category heading the categories page. Its products are the whole shop's
        /// products.
        /// </summary>
        private ShoppingList.Category allProducts;
        private List<ShoppingList.Product> products;
        /// <summary>
        /// Stays true only while the setter runs, since the setter resets it to false. Each
        /// assignment of true therefore fires the change logic again.
        /// </summary>
        private bool modified;
        /// <summary>
        /// Set by GetCategories and cleared by GetShops/UpdateShops. GetProducts and the delete and
        /// move methods act on this shop.
        /// </summary>
        private ShoppingList.Shop currentShop;
        private ShoppingList.Category currentCategory;
        private NotifyList currentProducts;
        public static ListBuilder Instance;
        /// <summary>
        /// Non-null while the shopping-finished dialog is open, which stops it from being shown
        /// twice.
        /// </summary>
        MessageDialog dlgShoppingFinished;
        /// <summary>
        /// Lookup table from character codes 0–255 to phone-keypad digits, built on first use by
        /// EnsureMatrix.
        /// </summary>
        char[] matrix;

        public ShoppingList ShoppingList { get { return list; } }

        /// <summary>
        /// Snapshot of the categories page as built. It is refilled on each GetCategories call.
        /// </summary>
        private List<object> categoryCopy = new List<object>();
        /// <summary>
        /// Full products page as built, headers included. Filter always selects from this, so a
        /// narrowed page can be restored. Adds and deletes keep it in step.
        /// </summary>
        private List<object> productCopy = new List<object>();

        public ListBuilder(ShoppingList list)
        {
            this.list = list;
            // Lets OnLanguageChanged rename the all-products entry when the UI language switches.
            LangManager.Instance.CurrentLanguageChanged += OnLanguageChanged;
        }

        public IEnumerable<ShoppingList.Shop> Shops
        {
           // Yields every Shop on the shops page, including the synthetic all-products shop when
           // present, and skips group headers. It reads listBoxShops, so GetShops must have built
           // it first.
           get
            {
                foreach (var item in this.listBoxShops)
                {
                    ShoppingList.Shop shop = item as ShoppingList.Shop;
                    if (shop != null)
                    {
                        yield return shop;
                    }
                }
            }
        }
        public NotifyList ListBoxShops
        {
            get
            {
                // Each read builds a new list and resets the current shop and category.
                return GetShops();
            }
        }

        public NotifyList GetShops()
        {
            // Leaving the shops page makes any earlier shop and category choice stale.
            currentShop = null;
            currentCategory = null;
            
            listBoxShops = new NotifyList();
            foreach (ShoppingList.Shop shop in list.Shops)
            {
                // In shopping mode, shops with nothing to buy are hidden.
                if (list.Mode == ShoppingList.ModeType.Shopping &&
                    shop.GetBuyProductCount() == 0)
                {
                    continue;
                }
                listBoxShops.Add(shop);
            }
            // In selecting mode, the synthetic all-products shop goes at index 0, followed by a
            // header at index 1. MoveShop relies on this so that neither row can be moved.
            if (this.ShoppingList.Mode == ShoppingList.ModeType.SelectingProducts)
            {
                allShops = new ShoppingList.Shop();
                allShops.Name = LangManager.GetString("AllProducts");
                allShops.Categories = this.ShoppingList.Categories;
                allShops.Products = this.ShoppingList.Products;
                listBoxShops.Insert(0, allShops);
                listBoxShops.Insert(1, new GroupHeader());
            }
            // Any change on this page list sets Modified, which refreshes the totals.
            listBoxShops.ModifyChanged += ListModifyChanged;
            MainForm.Instance.UpdateTotalCounters();
            return listBoxShops;
        }

        /// <summary>
        /// Rebuilds the existing shops list rather than creating a new one, so controls bound to it
        /// keep working. The ModifyChanged subscription made in GetShops also stays attached.
        /// </summary>
        public void UpdateShops()
        {
            currentShop = null;
            currentCategory = null;
            // Rows are removed one at a time from the front until the list is empty.
            while (listBoxShops.Count > 0)
            {
                listBoxShops.RemoveAt(0);
            }
            // The synthetic entries are inserted before the loop here, so the shops still follow
            // them at index 2 onward.
            if (this.ShoppingList.Mode == ShoppingList.ModeType.SelectingProducts)
            {
                allShops = new ShoppingList.Shop();
                allShops.Name = LangManager.GetString("AllProducts");
                allShops.Categories = this.ShoppingList.Categories;
                allShops.Products = this.ShoppingList.Products;
                listBoxShops.Insert(0, allShops);
                listBoxShops.Insert(1, new GroupHeader());
            }
            foreach (ShoppingList.Shop shop in list.Shops)
            {
                if (list.Mode == ShoppingList.ModeType.Shopping &&
                    shop.GetBuyProductCount() == 0)
                {
                    continue;
                }
                listBoxShops.Add(shop);
            }
            MainForm.Instance.UpdateTotalCounters();
        }

        /// <summary>
        /// Builds the categories page for a shop and makes that shop current. GetProducts later
        /// reads currentShop, so this must run first.
        /// </summary>
        public NotifyList GetCategories(ShoppingList.Shop shop)
        {
            bool hideBought = AppSettings.GetValue("HideBoughtProducts", false);

            currentShop = shop;
            currentCategory = null;
            NotifyList categories = new NotifyList();
            foreach (ShoppingList.Category category in shop.Categories)
            {
                // For the synthetic all-shops entry, null is passed, so counts cover the product
                // in every shop.
                int buyCount = category.GetBuyProductCount(IsAllShops(shop) ? null : shop);
                if (list.Mode == ShoppingList.ModeType.Shopping &&
                    buyCount == 0)
                {
                    continue;
                }
                int boughtCount = category.GetBoughtProductCount(IsAllShops(shop) ? null : shop);
                // With HideBoughtProducts on, a category whose wanted products are all bought is
                // dropped. For example, buyCount 3 and boughtCount 3 gives an equal count, so the
                // category is skipped.
                if (hideBought &&
                   list.Mode == ShoppingList.ModeType.Shopping && buyCount == boughtCount)
                {
                    continue;
                }
                categories.Add(category);
            }
            // The all-products row and its header are added only outside edit mode, so edit mode
            // lists real categories only.
            if (!MainForm.Instance.Browser.Pages.EditMode)
            {
                allProducts = new ShoppingList.Category();
                allProducts.Name = LangManager.GetString("AllProducts");
                allProducts.Products = shop.Products;
                categories.Insert(0, allProducts);
                categories.Insert(1, new GroupHeader());
            }
            categories.ModifyChanged += ListModifyChanged;
            currentCategories = categories;
            categoryCopy.Clear();
            foreach (object o in categories)
            {
                categoryCopy.Add(o);
            }
            MainForm.Instance.UpdateTotalCounters();
            return categories;
        }

        /// <summary>
        /// Returns the lazily built copy of the model's categories, which is not the current page
        /// list.
        /// </summary>
        public List<ShoppingList.Category> Categories
        {
            get
            {
                EnsureCategoryList();
                return categories;
            }
        }
        public bool IsAllCategory(ShoppingList.Category category)
        {
            return category == allProducts;
        }
        public bool IsAllShops(ShoppingList.Shop shop)
        {
            // A null shop is treated as the all-shops view too, so callers passing null act on the
            // whole model.
            return shop == allShops || shop == null;
        }
        public ShoppingList.Shop AllShops
        {
            get
            {
                return allShops;
            }
        }
        public ShoppingList.Category AllProducts
        {
            get
            {
                return allProducts;
            }
        }
        public List<ShoppingList.Product> Products
        {
            get
            {
                EnsureProductList();
                return products;
            }
        }

        public bool Modified
        {
            get { return modified; }
            // Setting true fires ModifiedChanged, runs the shopping-mode checks and refreshes the
            // totals, then resets the flag to false. Setting false while it is already false does
            // nothing.
            set
            {
                if (modified != value)
                {
                    modified = value;
                    OnModifiedChanged();
                    if (list.Mode == ShoppingList.ModeType.Shopping && currentShop != null)
                    {
                        bool everyBought = true;
                        bool allBoughtInShop = true;
                        // everyBought tracks the whole shop, while allBoughtInShop tracks only the
                        // current category (or the whole shop under all-products). The loop stops
                        // at the first unbought product inside the current category, and by then
                        // both flags are already false.
                        foreach (ShoppingList.Product p in currentShop.Products)
                        {
                            if (p.Buy && !p.Bought)
                            {
                                everyBought = false;
                                if (IsAllCategory(CurrentCategory) || CurrentCategory == p.Category)
                                {
                                    allBoughtInShop = false;
                                    break;
                                }
                            }
                        }
                        // When nothing is left to buy in the current category, that category's
                        // page is done, so the browser goes back one page.
                        if (allBoughtInShop)
                        {
                            MainForm.Instance.Browser.Pages.GoBack();
                        }
                        // The finished message appears only when the whole shop is bought. The
                        // null check keeps a second dialog from opening while one is still shown.
                        if (everyBought && dlgShoppingFinished == null)
                        {
                            dlgShoppingFinished = new MessageDialog();
                            // The localized text takes the shop name as its argument, and a '|' in
                            // the text becomes a line break.
                            dlgShoppingFinished.Message = string.Format(
                                LangManager.GetString("MsgBox_ShoppingFinalished"),
                                currentShop.Name).
                                Replace('|', '\n');
                            dlgShoppingFinished.OkText = LangManager.GetString("OK");
                            dlgShoppingFinished.CancelText = null;
                            dlgShoppingFinished.Result += ShoppingFinished_Result;
                            dlgShoppingFinished.ShowModal(ShowTransition.FlipLeft);
                        }
                    }
                    MainForm.Instance.UpdateTotalCounters();
                    // Reset so the next change flips the value again and fires once more.
                    modified = false;
                }
            }
        }

        /// <summary>
        /// Disposes the finished dialog and clears the field so it can be shown again on a later
        /// finish.
        /// </summary>
        private void ShoppingFinished_Result(object sender, Fluid.Classes.DialogEventArgs e)
        {
            MessageDialog d = sender as MessageDialog;
            if (d != null)
            {
                d.Dispose();
            }
            dlgShoppingFinished = null;
        }

        private void OnModifiedChanged()
        {
            EventHandler h = this.ModifiedChanged;
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
        }

        public event EventHandler ModifiedChanged;

        /// <summary>
        /// The list is copied and sorted on first access only. The sort uses whatever
        /// bSortByCategory holds at that moment.
        /// </summary>
        private void EnsureProductList()
        {
            if (products == null)
            {
                products = new List<ShoppingList.Product>();
                foreach (ShoppingList.Product product in list.Products)
                {
                    products.Add(product);
                }
                products.Sort(this);
            }
        }

        private void EnsureCategoryList()
        {
            if (categories == null)
            {
                categories = new List<ShoppingList.Category>();
                foreach (ShoppingList.Category category in list.Categories)
                {
                    categories.Add(category);
                }
            }
        }

        public ShoppingList.Shop CurrentShop
        {
            get { return currentShop; }
        }

        public ShoppingList.Category CurrentCategory
        {
            get { return currentCategory; }
        }

        /// <summary>
        /// Builds the products page for a category of currentShop, which GetCategories must have
        /// set; otherwise currentShop is null here. The page is sorted, and headers are added if
        /// enabled.
        /// </summary>
        public NotifyList GetProducts(ShoppingList.Category category)
        {
            // Sorting by category is on when the "sort alphabetically" setting is off. AddHeaders
            // may still force alphabetical order for a single category.
            bSortByCategory = AppSettings.GetValue("SortProductsAlphabetically", true) == false;
            bool showHeaders = AppSettings.GetValue("ShowAlphabeticalHeaders", true);
            bool hideBought = AppSettings.GetValue("HideBoughtProducts", false);

            currentCategory = category;
            List<ShoppingList.Product> products = new List<ShoppingList.Product>();
            foreach (ShoppingList.Product p in currentShop.Products)
            {
                if (IsAllCategory(category) || p.Category == category)
                {
                    // In shopping mode only products marked for buying are listed. With
                    // HideBoughtProducts on, those already bought are left out as well.
                    if (list.Mode == ShoppingList.ModeType.Shopping && !p.Buy)
                    {
                        continue;
                    }
                    if (hideBought &&
                        list.Mode == ShoppingList.ModeType.Shopping &&
                        p.Buy && p.Bought)
                    {
                        continue;
                    }
                    products.Add(p);
                }
            }
            // This local list shadows the products field. Here it is sorted through this class's
            // product comparer and then emptied after being copied into the page list.
            products.Sort(this);
            NotifyList productList = new NotifyList();
            foreach (ShoppingList.Product p in products)
            {
                productList.Add(p);
            }
            products.Clear();
            if (showHeaders)
            {
                productList = AddHeaders(productList);
            }
            productList.ModifyChanged += ListModifyChanged;
            currentProducts = productList;
            // Snapshot of the full page, headers included, which Filter later selects from.
            productCopy.Clear();
            foreach (object o in productList)
            {
                productCopy.Add(o);
            }
            return productList;
        }

        private void ListModifyChanged(object sender, EventArgs e)
        {
            this.Modified = true;
        }

        /// <summary>
        /// Chooses between category order and name order for the product comparer and the headers.
        /// GetProducts sets it on each call.
        /// </summary>
        protected bool bSortByCategory = true;

        /// <summary>
        /// Inserts a GroupHeader each time the header text changes between consecutive products.
        /// The input must already be sorted the same way, or headers would repeat.
        /// </summary>
        private NotifyList AddHeaders(NotifyList products)
        {
            // Category headers make sense only on the all-products page. For a single category the
            // grouping switches to first letters, which also changes the next comparison this
            // instance performs.
            if (!IsAllCategory(CurrentCategory))
            {
                bSortByCategory = false;
            }
            // Short alphabetical lists get no headers. For example, 3 products come back
            // unchanged, while 4 products get letter headers.
            if (!bSortByCategory && products.Count <= 3)
            {
                return products;
            }
            NotifyList withHeaders = new NotifyList();
            string prevHeaderText = "";
            string thisHeaderText;
            foreach (ShoppingList.Product product in products)
            {
                // With category sort, the header is the category name. Otherwise it is the
                // upper-cased first letter, so "apple" and "Avocado" share the header "A".
                thisHeaderText = bSortByCategory ? product.Category.Name : product.Name.Substring(0, 1).ToUpper();
                if (prevHeaderText != thisHeaderText)
                {
                    prevHeaderText = thisHeaderText;
                    withHeaders.Add(new GroupHeader(thisHeaderText));
                }
                withHeaders.Add(product);
            }
            return withHeaders;
        }

        /// <summary>
        /// With category sort, products are ordered by their category's index in the model and then
        /// by name within one category. For example, if Categories is [Dairy, Fruit], then milk in
        /// Dairy (index 0) sorts before apple in Fruit (index 1). A category missing from the model
        /// keeps index -1 and sorts first.
        /// </summary>
        int IComparer<ShoppingList.Product>.Compare(ShoppingList.Product x, ShoppingList.Product y)
        {
            if (this.bSortByCategory)
            {
                if (x.Category == y.Category)
                {
                    return x.Name.CompareTo(y.Name);
                }
                else
                {
                    int xInd = -1, yInd = -1;
                    for (int i = 0; i < this.ShoppingList.Categories.Count; i++)
                    {
                        ShoppingList.Category c = this.ShoppingList.Categories[i];
                        if (c == x.Category)
                        {
                            xInd = i;
                        }
                        if (c == y.Category)
                        {
                            yInd = i;
                        }
                    }
                    // When both categories are missing, both indexes are -1, so the two compare
                    // equal.
                    if (xInd < yInd)
                        return -1;
                    else if (xInd > yInd)
                        return 1;
                    else
                        return 0;
                }
            }
            else
            {
                return x.Name.CompareTo(y.Name);
            }
        }
        /// <summary>
        /// Categories are ordered by their index in the model's Categories list, and one not found
        /// there counts as -1.
        /// </summary>
        int IComparer<ShoppingList.Category>.Compare(ShoppingList.Category x, ShoppingList.Category y)
        {
            int xInd = -1, yInd = -1;
            for (int i = 0; i < this.ShoppingList.Categories.Count; i++)
            {
                ShoppingList.Category c = this.ShoppingList.Categories[i];
                if (c == x)
                {
                    xInd = i;
                }
                if (c == y)
                {
                    yInd = i;
                }
            }
            if (xInd < yInd)
                return -1;
            else if (xInd > yInd)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Under the all-shops view the category is removed from the whole model. Otherwise it is
        /// removed only from the current shop. The page row goes either way.
        /// </summary>
        public void DeleteCategory(ShoppingList.Category category)
        {
            if (currentShop != null && currentCategories != null)
            {
                if (IsAllShops(currentShop))
                {
                    this.ShoppingList.RemoveCategory(category);
                }
                else
                {
                    currentShop.RemoveCategory(category);
                }
                currentCategories.Remove(category);
            }
        }

        /// <summary>
        /// Removing the product from productCopy too keeps a later Filter from bringing the deleted
        /// row back.
        /// </summary>
        public void DeleteProduct(ShoppingList.Product product)
        {
            if (currentCategory != null && currentProducts != null)
            {
                if (IsAllShops(currentShop))
                {
                    this.ShoppingList.RemoveProduct(product);
                }
                else
                {
                    currentShop.RemoveProduct(product);
                }
                currentProducts.Remove(product);
                productCopy.Remove(product);
            }
        }

        public void DeleteShop(ShoppingList.Shop shop)
        {
            this.ShoppingList.RemoveShop(shop);
            listBoxShops.Remove(shop);
        }

        public void AddShop(ShoppingList.Shop shop)
        {
            this.ShoppingList.AddShop(shop);
            listBoxShops.Add(shop);
        }

        /// <summary>
        /// The category always joins the model's list. It is added to the current shop alone, or to
        /// every shop when no real shop is current.
        /// </summary>
        public void AddCategory(ShoppingList.Category category)
        {
            if (currentCategories != null)
            {
                currentCategories.Add(category);
                this.ShoppingList.AddCategory(category);
                if (currentShop != null && !IsAllShops(currentShop))
                {
                    currentShop.AddCategory(category);
                }
                else
                {
                    foreach (ShoppingList.Shop shop in this.ShoppingList.Shops)
                    {
                        shop.AddCategory(category);
                    }
                }
            }
        }

        /// <summary>
        /// The caller links the product to its shops first. Nothing happens unless a product page
        /// has been built.
        /// </summary>
        public void AddProduct(ShoppingList.Product product)
        {
            if (currentCategory != null && currentProducts != null)
            {
                this.ShoppingList.AddProduct(product);
                // Added to the page last: the change it signals updates the totals, which must
                // already count the product in its shops.
                currentProducts.Add(product);
                productCopy.Add(product);
            }
        }

        /// <summary>
        /// Case-insensitive name match over the lazily built category copy, so "milk" and "Milk"
        /// count as the same name.
        /// </summary>
        private bool IsCategoryUsed(string categoryName)
        {
            foreach (ShoppingList.Category category in Categories)
            {
                if (category.Name.Equals(categoryName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves a category row on the page, then mirrors the move in the model by placing the
        /// category just before the one it displaced. For example, with page [All, header, A, B, C]
        /// and model [A, B, C], moving index 4 to 2 displaces A (model index 0). The page becomes
        /// [All, header, C, A, B] and the model becomes [C, A, B].
        /// </summary>
        public void MoveCategory(int index, int newIndex)
        {
            if (index == newIndex || newIndex < 0 || newIndex > currentCategories.Count)
            {
                return;
            }
            if (currentCategories == null)
            {
                return;
            }
            // Only category rows can be moved or displaced, so the all-products entry and headers
            // stay in place. A newIndex equal to the count appends at the end.
            if (!(currentCategories[index] is ShoppingList.Category) ||
                (newIndex < currentCategories.Count && !(currentCategories[newIndex] is ShoppingList.Category)))
            {
                return;
            }
            ShoppingList.Category category = (ShoppingList.Category)currentCategories[index];
            ShoppingList.Category displacedCategory = newIndex < currentCategories.Count ? (ShoppingList.Category)currentCategories[newIndex] : null;

            // After the row is removed, a newIndex at or past the shorter count appends the row
            // instead of inserting it.
            currentCategories.RemoveAt(index);
            if (newIndex >= currentCategories.Count)
            {
                currentCategories.Add(category);
            }
            else
            {
                currentCategories.Insert(newIndex, category);
            }
            // Selects the moved row on the categories page and scrolls it into view.
            FluidListBox listBox = Browser.Instance.Pages.CategoriesPage.Control as FluidListBox;
            listBox.SelectedItemIndex = newIndex;
            if (!listBox.IsItemVisible(newIndex))
            {
                listBox.EnsureVisible(newIndex);
            }
            List<ShoppingList.Category> shopCategories;
            // The model list to reorder is the whole model's under the all-shops view, and the
            // shop's own list otherwise.
            if (IsAllShops(currentShop))
            {
                shopCategories = this.ShoppingList.Categories;
            }
            else
            {
                shopCategories = currentShop.Categories;
            }
            int i;
            // The displaced category's position is found before the moved category is removed.
            // Without a displaced category the move appends at the end.
            int posInd = -1;
            if (displacedCategory != null)
            {
                for (i = 0; i < shopCategories.Count; i++)
                {
                    if (shopCategories[i] == displacedCategory)
                    {
                        posInd = i;
                        break;
                    }
                }
            }
            shopCategories.Remove(category);
            if (posInd >= 0)
            {
                shopCategories.Insert(posInd, category);
            }
            else
            {
                shopCategories.Add(category);
            }
        }

        /// <summary>
        /// Same move logic as MoveCategory for the shops page. The all-products shop and headers
        /// can neither move nor be displaced, and the result is mirrored in ShoppingList.Shops.
        /// </summary>
        public void MoveShop(int index, int newIndex)
        {
            if (listBoxShops == null)
            {
                return;
            }
            if (index == newIndex || newIndex < 0 || newIndex > listBoxShops.Count)
            {
                return;
            }
            if (!(listBoxShops[index] is ShoppingList.Shop) || listBoxShops[index] == allShops
                 || (newIndex < listBoxShops.Count &&
                     (!(listBoxShops[newIndex] is ShoppingList.Shop) || listBoxShops[newIndex] == allShops)))
            {
                return;
            }
            ShoppingList.Shop shop = (ShoppingList.Shop)listBoxShops[index];
            ShoppingList.Shop displacedShop = newIndex < listBoxShops.Count ?
                (ShoppingList.Shop)listBoxShops[newIndex] : null;

            listBoxShops.RemoveAt(index);
            if (newIndex >= listBoxShops.Count)
            {
                listBoxShops.Add(shop);
            }
            else
            {
                listBoxShops.Insert(newIndex, shop);
            }
            FluidListBox listBox = Browser.Instance.Pages.ShopsPage.Control as FluidListBox;
            listBox.SelectedItemIndex = newIndex;
            if (!listBox.IsItemVisible(newIndex))
            {
                listBox.EnsureVisible(newIndex);
            }

            int i;
            int posInd = -1;
            if (displacedShop != null)
            {
                for (i = 0; i < this.ShoppingList.Shops.Count; i++)
                {
                    if (this.ShoppingList.Shops[i] == displacedShop)
                    {
                        posInd = i;
                        break;
                    }
                }
            }
            this.ShoppingList.Shops.Remove(shop);
            if (posInd >= 0)
            {
                this.ShoppingList.Shops.Insert(posInd, shop);
            }
            else
            {
                this.ShoppingList.Shops.Add(shop);
            }
        }

        /// <summary>
        /// Returns the first category whose name matches case-insensitively, or null if there is
        /// none.
        /// </summary>
        private ShoppingList.Category GetCategory(string name)
        {
            foreach (ShoppingList.Category category in Categories)
            {
                if (category.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return category;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps each character code to its phone-keypad key, so 'a'–'c' become '2', 'w'–'z' become
        /// '9', a space becomes '#' and '+' becomes '0'. Upper case folds through ToLower, and all
        /// other codes map to '\0', which means skip.
        /// </summary>
        private char[] EnsureMatrix()
        {
            if (matrix == null)
            {
                matrix = new char[256];
                for (int i = 0; i <= 255; i++)
                {
                    char c = char.ToLower(Convert.ToChar(i));
                    if ("1".IndexOf(c) >= 0)
                        c = '1';
                    else if ("2abc".IndexOf(c) >= 0)
                        c = '2';
                    else if ("3def".IndexOf(c) >= 0)
                        c = '3';
                    else if ("4ghi".IndexOf(c) >= 0)
                        c = '4';
                    else if ("5jkl".IndexOf(c) >= 0)
                        c = '5';
                    else if ("6mno".IndexOf(c) >= 0)
                        c = '6';
                    else if ("7pqrs".IndexOf(c) >= 0)
                        c = '7';
                    else if ("8tuv".IndexOf(c) >= 0)
                        c = '8';
                    else if ("9wxyz".IndexOf(c) >= 0)
                        c = '9';
                    else if ("# ".IndexOf(c) >= 0)
                        c = '#';
                    else if ("0+".IndexOf(c) >= 0)
                        c = '0';
                    else if (c == '*')
                        c = '*';
                    else c = '\0';
                    matrix[i] = c;
                }
            }
            return matrix;
        }

        /// <summary>
        /// Turns a name into the keypad digits that would type it, so "Milk" becomes "6455". Codes
        /// above 255 are clamped to the last table entry, which maps to '\0', so such characters
        /// are dropped.
        /// </summary>
        private string MakeSearchable(string text)
        {
            StringBuilder sb = new StringBuilder();
            char[] mat = EnsureMatrix();
            foreach (char c in text)
            {
                int code = c;
                if (code > 255)
                    code = 255;
                char keypadKey = mat[code];
                if (keypadKey != '\0')
                {
                    sb.Append(keypadKey);
                }
            }
            return sb.ToString();

        }

        /// <summary>
        /// Keeps products whose keypad form starts with the typed digits, so "64" matches "Milk"
        /// ("6455"). Header rows are kept only when the text is empty, which restores the full
        /// page.
        /// </summary>
        public void Filter(string text)
        {
            if (currentProducts == null)
                return;

            // Filtering rewrites the page list, and the saved value is put back afterwards so the
            // setter's logic runs again only if it was set.
            bool wasModified = Modified;
            bool showAll = string.IsNullOrEmpty(text);
            List<object> newList = new List<object>();
            foreach (object o in productCopy)
            {
                bool include = showAll;
                if (!include)
                {
                    ShoppingList.Product p = o as ShoppingList.Product;
                    if (p != null)
                    {
                        string name = MakeSearchable(p.Name);
                        include = name.IndexOf(text) == 0;
                    }
                }
                if (include)
                {
                    newList.Add(o);
                }
            }
            // List events are suspended during the refill, and a single reset afterwards redraws
            // the bound control once.
            currentProducts.RaiseListChangedEvents = false;
            currentProducts.Clear();
            foreach (object p in newList)
            {
                currentProducts.Add(p);
            }
            currentProducts.RaiseListChangedEvents = true;
            currentProducts.ResetBindings();
            Modified = wasModified;
        }

        public void UnModified()
        {
            Modified = false;
        }

        /// <summary>
        /// Renames the synthetic all-products category in place so it shows in the new language.
        /// </summary>
        protected void OnLanguageChanged (object sender, EventArgs e)
        {
            if (allProducts != null)
                allProducts.Name = LangManager.GetString("AllProducts");
        }
    }
}
