/*
 * Drives the shopping list app end to end through a PocketShoppingApp harness. Each test builds a
 * fresh app, taps buttons and list rows, and then checks the ShoppingList model and the pages.
 * Dialogs are answered by handlers registered with OnDialog before the action that shows them, and
 * message boxes by AnswerMessage or OnMessageBox. Private members of forms and controls are
 * reached by name through Field and Call. The private helpers wrap the common steps: opening a row
 * and settling, ticking a row, clicking a menu item, reading the totals bar and opening a row's
 * context menu entry.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Fluid.Controls;
using PocketShopping;
using PocketShopping.Templates;
using Xunit;
using static PocketShopping.Tests.PocketShoppingApp;

namespace PocketShopping.Tests
{
    /// <summary>
    /// One test per job group of the main window, on two stores, three categories and several
    /// products, through MainForm, its pages and its dialogs.
    /// </summary>
    [Collection("PocketShopping")]
    public class JobsTests
    {
        /// <summary>
        /// Accepts a dialog the way its OK button would; on a form shown with ShowDialog, setting
        /// DialogResult also ends the modal loop.
        /// </summary>
        private static void Ok(Form form)
        {
            form.DialogResult = DialogResult.OK;
        }

        [Fact]
        public void StoresCategoriesAndProductsAreAddedBrowsedEditedAndDeleted()
        {
            // The class belongs to the PocketShopping xUnit collection, so its tests run one after
            // another, each disposing its app before the next starts.
            using (PocketShoppingApp app = new PocketShoppingApp())
            {
                // A new store through its dialog.
                OnDialog<frmShop>(f => { f.tbName.Text = "Kiosk"; f.tbDescription.Text = "station"; Ok(f); });
                // This tap must show frmShop, which meets the handler registered just above; the
                // store is then found in the model by its typed name.
                app.Tap(app.Pages.ShopsPage.Buttons[0]);
                ShoppingList.Shop kiosk = app.List.FindShop("Kiosk");
                Assert.Equal("station", kiosk.Description);
                // The new store must appear in the page's list as well as in the model.
                Assert.Contains(kiosk, app.Pages.Shops.Cast<object>());

                // Market's categories, with "All Products" first.
                ShoppingList.Shop market = app.List.FindShop("Market");
                // Opening Market's row moves the pager to index 1, the categories page.
                app.TapRow(app.PageList(0), app.Row(app.PageList(0), market));
                Assert.Equal(1, app.Pages.SelectedIndex);
                // Group headers are filtered out, so only the AllProducts entry followed by
                // Market's categories, in this order, are compared.
                Assert.Equal(new object[] { ListBuilder.Instance.AllProducts, app.List.FindCategory("Dairy"), app.List.FindCategory("Fruit") },
                    app.Pages.Categories.Cast<object>().Where(o => !(o is GroupHeader)));
                // Clearing the category list empties the page; Right then opens nothing.
                CategoriesListBox categoriesList = (CategoriesListBox)app.PageList(1);
                NotifyList shown = categoriesList.Categories;
                // A null Categories must give zero items rather than throw, and a Right key on the
                // empty list must not open a page; the original list is put back so the later
                // steps see Market's categories again.
                categoriesList.Categories = null;
                Assert.Equal(0, categoriesList.ItemCount);
                categoriesList.OnKeyDown(new KeyEventArgs(Keys.Right));
                categoriesList.Categories = shown;

                // A new category in this store, its default unit typed in.
                OnDialog<frmCategory>(f => { f.tbName.Text = "Snacks"; f.tbDefaultUnit.Text = "bag"; Ok(f); });
                // The category is created inside the store whose page is open, as the check on
                // market.Categories shows.
                app.Tap(app.Pages.CategoriesPage.Buttons[0]);
                ShoppingList.Category snacks = app.List.FindCategory("Snacks");
                Assert.Equal("bag", snacks.DefaultUnitType);
                Assert.Contains(snacks, market.Categories);

                // A new product, sold in the store it is added in, with the category's unit.
                app.TapRow(app.PageList(1), app.Row(app.PageList(1), snacks));
                Assert.Equal(2, app.Pages.SelectedIndex);
                // The dialog's Shops starts as the open store alone, Market.
                OnDialog<frmProduct>(f => { Assert.Equal(new[] { market }, f.Shops); f.tbName.Text = "Chips"; Ok(f); });
                app.Tap(app.Pages.ProductsPage.Buttons[0]);
                ShoppingList.Product chips = snacks.FindProduct("Chips");
                // No unit is typed, so the product takes its category's default unit, bag.
                Assert.Equal("bag", chips.UnitType);
                Assert.Contains(chips, market.Products);
                Assert.Contains(chips, app.Pages.Products.Cast<object>());
                // The category and store chosen in the dialog decide, not the page open.
                OnDialog<frmProduct>(f => { f.tbName.Text = "Pretzel"; f.Category = app.List.FindCategory("Bread"); f.Shops = new System.Collections.Generic.List<ShoppingList.Shop> { kiosk }; Ok(f); });
                // Although Snacks in Market is open, Pretzel lands in Bread and is sold only in
                // the kiosk, as set in the dialog; the ?. turns a missing product into a failed
                // assert instead of an exception.
                app.Tap(app.Pages.ProductsPage.Buttons[0]);
                Assert.Equal(new[] { kiosk }, app.List.FindCategory("Bread").FindProduct("Pretzel")?.Shops);

                // Its properties: renamed, also sold in the kiosk, moved to Fruit.
                OnDialog<frmProduct>(f =>
                {
                    f.tbName.Text = "Crisps";
                    f.Shops = new System.Collections.Generic.List<ShoppingList.Shop> { market, kiosk };
                    f.Category = app.List.FindCategory("Fruit");
                    Ok(f);
                });
                // ShowProductProperties returns true once the dialog is accepted, and the rename,
                // the added store and the new category all apply to the same chips object.
                Assert.True(app.Form.ShowProductProperties(chips));
                Assert.Equal("Crisps", chips.Name);
                Assert.Same(app.List.FindCategory("Fruit"), chips.Category);
                Assert.Contains(chips, kiosk.Products);
                // Moved to Fruit, the product drops off the Snacks product page that is still
                // shown.
                Assert.DoesNotContain(chips, app.Pages.Products.Cast<object>());

                // Remove a product from this store only; delete one after confirming.
                ShoppingList.Category dairy = app.List.FindCategory("Dairy");
                // Going back to the categories page lets the row lookups in list 1 find Dairy.
                app.Pages.GoBack();
                AssertMenuAction(app, app.PageList(1), dairy, "removeBtn_Click");
                // Removing it from Market leaves the category in Bakery and in the model.
                Assert.DoesNotContain(dairy, market.Categories);
                Assert.Contains(dairy, app.List.FindShop("Bakery").Categories);
                app.TapRow(app.PageList(1), app.Row(app.PageList(1), app.List.FindCategory("Fruit")));
                ShoppingList.Product apple = app.List.FindCategory("Fruit").FindProduct("Apple");
                AssertMenuAction(app, app.PageList(2), apple, "deleteBtn_Click");
                // The delete asks first, and the asserts after it show that the given answer lets
                // it proceed.
                Assert.Equal("Delete Apple?", app.AnswerMessage());
                Assert.Null(app.List.FindCategory("Fruit").FindProduct("Apple"));
                // Apple goes from Fruit and from Market's products alike.
                Assert.DoesNotContain(apple, market.Products);
            }
        }

        /// <summary>
        /// Joins the totals bar's count and price labels with a space, giving the form the asserts
        /// expect, such as 1/3 followed by a currency amount.
        /// </summary>
        private static string Counters(PocketShoppingApp app)
        {
            TotalCountersPanel panel = app.Form.Browser.TotalCountersPanel;
            return Field<FluidLabel>(panel, "countLabel").Text + " " + Field<FluidLabel>(panel, "priceLabel").Text;
        }

        /// <summary>
        /// Taps the item's row on the given page's list and settles, so the next page is ready
        /// before the caller looks up rows in it.
        /// </summary>
        private static void Open(PocketShoppingApp app, int page, object item)
        {
            app.TapRow(app.PageList(page), app.Row(app.PageList(page), item));
            Settle();
        }

        /// <summary>
        /// Taps the row with 219 as TapRow's extra argument, which the tests use to tick an item,
        /// as milk.Buy turning true afterwards shows; unlike Open it does not settle.
        /// </summary>
        private static void TapCheckbox(PocketShoppingApp app, int page, object item)
        {
            app.TapRow(app.PageList(page), app.Row(app.PageList(page), item), 219);
        }

        /// <summary>
        /// Finds the form's private MenuItem field by name, clicks it, then calls Pump before the
        /// caller's next step.
        /// </summary>
        private static void Menu(PocketShoppingApp app, string name)
        {
            Field<MenuItem>(app.Form, name).PerformClick();
            Pump();
        }

        [Fact]
        public void TickingPricesAndTotals()
        {
            using (PocketShoppingApp app = new PocketShoppingApp())
            {
                ShoppingList.Shop market = app.List.FindShop("Market");
                ShoppingList.Product milk = app.List.FindCategory("Dairy").FindProduct("Milk");
                // Market, then Dairy, so that page 2 lists Dairy's products in Market.
                Open(app, 0, market);
                Open(app, 1, app.List.FindCategory("Dairy"));

                // A tick puts the product on the list and the totals bar follows.
                TapCheckbox(app, 2, milk);
                Assert.True(milk.Buy);
                // One of the three listed products is ticked at 1.5, so the bar reads 1/3 and the
                // price in the current culture's currency format.
                Assert.Equal("1/3 " + (1.5).ToString("C"), Counters(app));

                // The price dialog, its spin button and its numeric pad.
                app.TapRow(app.PageList(2), app.Row(app.PageList(2), milk), 120);
                PriceDialog dlg = FluidHost.Current.FluidControls.OfType<PriceDialog>().Last();
                // This single spin-button tap is what leaves the quantity at 2 below.
                app.Tap(Field<FluidControl>(dlg, "plusBtn"));
                System.Drawing.Rectangle price1 = Field<FluidControl>(dlg, "price1TextBox").ScreenBounds;
                app.Tap(price1.Right - 4, price1.Y + price1.Height / 2);   // on its digits, beside the decimal point
                NumericPad pad = Field<NumericPad>(dlg, "numericPad");
                // Tapping on the price box's digits brings up the numeric pad.
                Assert.True(pad.Visible);
                app.Tap(pad.Buttons[15]);   // its Close key; the next tap on a box opens it again
                app.Tap(Field<FluidControl>(dlg, "price1TextBox"));
                // With the pad showing again, this key must turn the price from 1.5 into 3.5.
                app.Tap(pad.Buttons[2]);
                Assert.Equal(2, dlg.Quantity);
                Assert.Equal(3.5, dlg.Price);   // the typed digits replace the whole part only

                // The product's properties from inside the dialog.
                OnDialog<frmProduct>(f => { f.tbDescription.Text = "fresh"; Ok(f); });
                // propertiesBtn opens frmProduct from within the price dialog, and the handler
                // above accepts it with a new description.
                app.Tap(Field<FluidControl>(dlg, "propertiesBtn"));
                Assert.Equal("fresh", milk.Description);

                // okBtn writes the dialog's quantity and price into the model.
                app.Tap(Field<FluidControl>(dlg, "okBtn"));
                Assert.Equal(2, milk.Quantity);
                // Prices are per store: Market gets 3.5 while Bakery keeps 2.
                Assert.Equal(3.5, milk.GetPrice(market));
                Assert.Equal(2, milk.GetPrice(app.List.FindShop("Bakery")));
                // Two units at 3.5 give 7.0, with still one of three products ticked.
                Assert.Equal("1/3 " + (7.0).ToString("C"), Counters(app));
            }
        }

        [Fact]
        public void ShoppingFinishCancelAndNewShopping()
        {
            using (PocketShoppingApp app = new PocketShoppingApp())
            {
                // With HideBoughtProducts set to True, the step after milk is bought can expect it
                // to have left the page.
                SetSetting("HideBoughtProducts", "True");
                ShoppingList.Shop market = app.List.FindShop("Market");
                ShoppingList.Category dairy = app.List.FindCategory("Dairy");
                ShoppingList.Product milk = dairy.FindProduct("Milk"), cheese = dairy.FindProduct("Cheese");
                Open(app, 0, market);
                Open(app, 1, dairy);
                TapCheckbox(app, 2, milk);
                TapCheckbox(app, 2, cheese);

                // Only stores and products to buy; a bought product is hidden; the store is done.
                Menu(app, "menuItemGoShopping");
                // In shopping mode the stores page lists just Market and Bakery, with no AllShops
                // row.
                Assert.Equal(new object[] { market, app.List.FindShop("Bakery") }, app.Pages.Shops.Cast<object>());
                Open(app, 0, market);
                Open(app, 1, dairy);
                // In shopping mode a tick marks the product as bought rather than as to buy.
                TapCheckbox(app, 2, milk);
                Assert.True(milk.Bought);
                Settle();
                Settle();
                Assert.DoesNotContain(milk, app.Pages.Products.Cast<object>());
                TapCheckbox(app, 2, cheese);
                // Milk and Cheese were the only ticks, so once Cheese is bought as well, shopping
                // in Market is reported finished.
                Assert.Equal("Shopping in Market is finished.", app.AnswerMessage());

                // Finishing clears the bought products.
                Menu(app, "menuItemFinish");
                // Finishing returns to SelectingProducts and clears Buy and Bought on the products
                // that were bought.
                Assert.Equal(ShoppingList.ModeType.SelectingProducts, app.List.Mode);
                Assert.False(milk.Buy || milk.Bought || cheese.Buy);

                // Cancelling keeps the ticks.
                ShoppingList.Product roll = app.List.FindCategory("Bread").FindProduct("Roll");
                // Roll's flags are set on the model directly rather than through the pages.
                roll.Buy = true;
                Menu(app, "menuItemGoShopping");
                roll.Bought = true;
                // Cancelling returns to SelectingProducts but keeps both Buy and Bought.
                Menu(app, "menuItemCancelShopping");
                Assert.Equal(ShoppingList.ModeType.SelectingProducts, app.List.Mode);
                Assert.True(roll.Buy && roll.Bought);

                // A new shopping for one store from the toolbar, then for all from the menu.
                milk.Buy = true;
                Open(app, 0, app.List.FindShop("Bakery"));
                // btnNew on Bakery's categories page asks first, then unticks only the products of
                // that store, Roll and Milk here.
                app.Tap(app.Form.Browser.ButtonPanel.btnNew);
                Assert.Equal("Start a new shopping in Bakery?\nEvery product of this store will be unticked.", app.AnswerMessage());
                Assert.False(roll.Buy || milk.Buy);
                cheese.Buy = true;
                // The menu entry covers the whole list, so Cheese is unticked too.
                Menu(app, "menuItemNewShopping");
                Assert.Equal("Start a new shopping?\nEvery product of the list will be unticked.", app.AnswerMessage());
                Assert.False(cheese.Buy);
            }
        }

        [Fact]
        public void SearchInABoughtCategoryWithHeadersGoesBackOnePage()
        {
            using (PocketShoppingApp app = new PocketShoppingApp())
            {
                ShoppingList.Category bread = app.List.FindCategory("Bread");
                // Every Bread product starts both to buy and bought, so in shopping mode nothing
                // in Bread is left to buy.
                bread.Products.ForEach(p => p.Buy = p.Bought = true);
                Menu(app, "menuItemGoShopping");
                Open(app, 0, app.List.FindShop("Bakery"));
                Open(app, 1, bread);
                app.Tap(app.Form.Browser.ButtonPanel.btnSearch);
                app.Tap(SearchPanel.Instance.Buttons[1]);   // "2" = A B C: the list changes once
                Settle();
                // The change to the list sends the pager back one page, from products to
                // categories, and Bakery is reported finished.
                Assert.Equal(1, app.Pages.SelectedIndex);
                Assert.Equal("Shopping in Bakery is finished.", app.AnswerMessage());
                // Opening it again: the hidden search panel leaves the new list alone.
                Open(app, 1, bread);
                // Landing on page 2 after reopening Bread shows the closed search panel neither
                // filtered nor moved the new list.
                Assert.Equal(2, app.Pages.SelectedIndex);
            }
        }

        [Fact]
        public void ReorderAndEditModeCopyPasteDelete()
        {
            using (PocketShoppingApp app = new PocketShoppingApp())
            {
                ShoppingList.Shop market = app.List.FindShop("Market"), bakery = app.List.FindShop("Bakery");
                ShoppingList.Category bread = app.List.FindCategory("Bread");
                // btnEditMode switches the pages into edit mode, where row taps at other points
                // move or select items.
                app.Tap(app.Form.Browser.ButtonPanel.btnEditMode);
                Assert.True(app.Pages.EditMode, "edit mode");

                // A store moved down, a category moved up.
                app.TapRow(app.PageList(0), app.Row(app.PageList(0), market), 163);
                // At 163 the tap moves Market down past Bakery; Skip(1) leaves out the first
                // Shop-typed row before comparing.
                Assert.Equal(new[] { bakery, market }, app.Pages.Shops.Cast<object>().OfType<ShoppingList.Shop>().Skip(1));
                Open(app, 0, bakery);
                // At 139 the tap moves Dairy up, ahead of Bread, in Bakery's categories.
                app.TapRow(app.PageList(1), app.Row(app.PageList(1), app.List.FindCategory("Dairy")), 139);
                // The whole category list is compared, so in edit mode it holds no AllProducts row
                // or headers.
                Assert.Equal(new object[] { app.List.FindCategory("Dairy"), bread }, app.Pages.Categories.Cast<object>());

                // Bread copied from all stores and pasted into Market, then deleted there.
                app.Pages.GoBack();
                Settle();
                // Opening AllShops makes the copy come from the list of all stores.
                Open(app, 0, ListBuilder.Instance.AllShops);
                // In edit mode the tick selects the category instead of marking it to buy.
                TapCheckbox(app, 1, bread);
                Assert.True(bread.Selected, "bread selected");
                app.Tap(app.Form.Browser.ButtonPanel.btnCopy);
                app.Pages.GoBack();
                Settle();
                Open(app, 0, market);
                // After the copy, paste must be enabled once another store is open.
                Assert.True(app.Form.Browser.ButtonPanel.btnPaste.Enabled, "paste");
                app.Tap(app.Form.Browser.ButtonPanel.btnPaste);
                // Pasting a category adds both it and its products to the store.
                Assert.Contains(bread, market.Categories);
                Assert.Contains(bread.FindProduct("Roll"), market.Products);

                TapCheckbox(app, 1, bread);
                Assert.True(bread.Selected);
                // Deleting in Market takes Bread out of Market only: Roll stays sold in Bakery,
                // and the selection is cleared.
                app.Tap(app.Form.Browser.ButtonPanel.btnDelete);
                Assert.Equal("Delete Bread?", app.AnswerMessage());
                Assert.DoesNotContain(bread, market.Categories);
                Assert.DoesNotContain(bread.FindProduct("Roll"), market.Products);
                Assert.Contains(bread.FindProduct("Roll"), bakery.Products);
                Assert.False(bread.Selected, "bread still ticked after delete");

                // A paste leaves nothing ticked either: Bagel cut in Bakery, pasted into Market.
                ShoppingList.Product bagel = bread.FindProduct("Bagel");
                app.Pages.GoBack();
                Settle();
                Open(app, 0, bakery);
                Open(app, 1, bread);
                TapCheckbox(app, 2, bagel);
                // btnCut on the selected Bagel in Bakery's Bread marks it for the paste into
                // Market.
                app.Tap(app.Form.Browser.ButtonPanel.btnCut);
                app.Pages.GoBack();
                Settle();
                // Two steps back lead from the products page to the stores page.
                app.Pages.GoBack();
                Settle();
                Open(app, 0, market);
                app.Tap(app.Form.Browser.ButtonPanel.btnPaste);
                Assert.Contains(bagel, market.Products);
                Assert.False(bagel.Selected, "bagel still ticked after paste");

                // Bread ticked in Bakery's category list copies all its products in Bakery.
                app.Pages.GoBack();
                Settle();
                Open(app, 0, bakery);
                // This time Bread is ticked in Bakery's own category list, so the copy carries the
                // products sold in Bakery.
                TapCheckbox(app, 1, bread);
                app.Tap(app.Form.Browser.ButtonPanel.btnCopy);
                app.Pages.GoBack();
                Settle();
                Open(app, 0, market);
                app.Tap(app.Form.Browser.ButtonPanel.btnPaste);
                // Every Bread product must end up in Market's products.
                Assert.All(bread.Products, p => Assert.Contains(p, market.Products));
            }
        }

        [Fact]
        public void KeypadSearchFiltersProducts()
        {
            using (PocketShoppingApp app = new PocketShoppingApp())
            {
                Open(app, 0, ListBuilder.Instance.AllShops);
                Open(app, 1, ListBuilder.Instance.AllProducts);
                // All seven products are listed under AllProducts in all stores before any filter.
                Assert.Equal(7, app.Pages.Products.Cast<object>().OfType<ShoppingList.Product>().Count());
                app.Tap(app.Form.Browser.ButtonPanel.btnSearch);
                app.Tap(SearchPanel.Instance.Buttons[6]);   // "6" = M N O
                // Milk is the only product the key's letters match.
                Assert.Equal(new[] { "Milk" }, app.Pages.Products.Cast<object>().OfType<ShoppingList.Product>().Select(p => p.Name));
                app.Tap(SearchPanel.Instance.Buttons[3]);   // Clear
                Assert.Equal(7, app.Pages.Products.Cast<object>().OfType<ShoppingList.Product>().Count());
                // The same key is tapped after each search below to leave the panel.
                app.Tap(SearchPanel.Instance.Buttons[15]);

                // A deleted product stays away when the filter is typed and cleared again.
                ShoppingList.Product apple = app.List.FindCategory("Fruit").FindProduct("Apple");
                // Apple is deleted from the products page while no filter is set, and the next
                // line answers the confirmation.
                AssertMenuAction(app, app.PageList(2), apple, "deleteBtn_Click");
                app.AnswerMessage();
                app.Tap(app.Form.Browser.ButtonPanel.btnSearch);
                // A key is typed and cleared again, which rebuilds the list; the deleted Apple
                // must not come back, leaving six products.
                app.Tap(SearchPanel.Instance.Buttons[1]);
                app.Tap(SearchPanel.Instance.Buttons[3]);
                Assert.DoesNotContain(apple, app.Pages.Products.Cast<object>());
                Assert.Equal(6, app.Pages.Products.Cast<object>().OfType<ShoppingList.Product>().Count());
                app.Tap(SearchPanel.Instance.Buttons[15]);

                // On a screen of twice the density the panel is twice as wide and high.
                System.Reflection.FieldInfo scale = typeof(FluidControl).GetField("ScaleFactor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                object oldScale = scale.GetValue(null);
                scale.SetValue(null, new System.Drawing.SizeF(2, 2));
                try { app.Tap(app.Form.Browser.ButtonPanel.btnSearch); }
                finally { scale.SetValue(null, oldScale); }
                // The 480 by 240 bounds at scale 2 correspond to 240 by 120 at scale 1, while the
                // panel keeps its own Top.
                Assert.Equal(new System.Drawing.Rectangle(0, SearchPanel.Instance.Top, 480, 240), SearchPanel.Instance.Bounds);
                // The panel is closed without a transition before the app is disposed.
                SearchPanel.Instance.Close(ShowTransition.None);
            }
        }

        [Fact]
        public void SettingsDataFolderAndLanguage()
        {
            using (PocketShoppingApp app = new PocketShoppingApp())
            {
                // A subfolder of the app's folder is created to become the new data folder.
                string moved = Path.Combine(app.Folder, "moved");
                Directory.CreateDirectory(moved);
                // Prices off, the data folder picked in the folder dialog, German.
                OnDialog<frmConfig>(f =>
                {
                    Assert.IsNotType<StedySoft.SenseSDK.SensePanelTextboxItem>(((StedySoft.SenseSDK.SensePanelComboItem)f.FindItem(Field<ComboBox>(f, "cbLanguage"))).Tag);   // a pick list, no typing box
                    Field<CheckBox>(f, "ShowPrices").Checked = false;
                    Field<ComboBox>(f, "cbLanguage").SelectedItem = LocalizeUtil.LangManager.Instance.LangPacks.Single(p => p.ShortName == "de");
                    // This nested handler answers the folder dialog opened by
                    // btnBrowseFolder_Click, and the selected path is what lands in the data
                    // folder box.
                    OnDialog<SenseSDK.Util.FileDialog>(d => { d.SelectedFolder = app.Folder; d.SelectedFile = moved; Ok(d); });
                    Call(f, "btnBrowseFolder_Click", f, EventArgs.Empty);
                    Assert.Equal(moved, Field<TextBox>(f, "tbDataFolder").Text);
                    // OnOK is invoked by reflection to accept the form with these settings.
                    Call(f, "OnOK", f, EventArgs.Empty);
                });
                Menu(app, "menuItemConfig");
                // The new folder becomes ConfigFolder, and the list is written there as
                // ShoppingList.xml.
                Assert.Equal(moved, app.Form.ConfigFolder);
                Assert.True(File.Exists(Path.Combine(moved, "ShoppingList.xml")));
                Assert.False(Field<FluidLabel>(app.Form.Browser.TotalCountersPanel, "priceLabel").Visible);
                // The German pack renames the menu, the page titles, the SenseSDK file dialog
                // strings and labels in dialogs opened later.
                Assert.Equal("Einkaufen", Field<MenuItem>(app.Form, "menuItemGoShopping").Text);
                Assert.Equal("Geschäfte", app.Pages.ShopsPage.Title);
                Assert.Equal("Datei speichern", SenseSDK.Util.Localization.SenseUtilStrings.SaveFile);
                // The cancelled frmShop only checks a label in German, so no store is added.
                OnDialog<frmShop>(f => { Assert.Equal("Beschreibung:", Field<Label>(f, "Description").Text); f.DialogResult = DialogResult.Cancel; });
                app.Tap(app.Pages.ShopsPage.Buttons[0]);

                // ... and back to English with prices in the first folder, whose list replaces the one in memory.
                ListBuilder.Instance.AddShop(new ShoppingList.Shop { Name = "Kiosk" });
                // This time the data folder box is typed into directly, without the folder dialog.
                OnDialog<frmConfig>(f =>
                {
                    Field<TextBox>(f, "tbDataFolder").Text = app.Folder;
                    Field<CheckBox>(f, "ShowPrices").Checked = true;
                    Field<ComboBox>(f, "cbLanguage").SelectedItem = LocalizeUtil.LangManager.Instance.LangPacks.Single(p => p.ShortName == "en");
                    Call(f, "OnOK", f, EventArgs.Empty);
                });
                app.Form.ShowConfig();
                Assert.Equal(new[] { "Market", "Bakery" }, app.List.Shops.Select(s => s.Name));
                Assert.Equal("Go Shopping", Field<MenuItem>(app.Form, "menuItemGoShopping").Text);
                Assert.Equal("Stores", app.Pages.ShopsPage.Title);
                Assert.Equal("Save File", SenseSDK.Util.Localization.SenseUtilStrings.SaveFile);
                Assert.True(Field<FluidLabel>(app.Form.Browser.TotalCountersPanel, "priceLabel").Visible);
            }
        }

        [Fact]
        public void BackupRestoreTextExportImportAndMail()
        {
            using (PocketShoppingApp app = new PocketShoppingApp())
            {
                // The import and export form is created directly, and its private handlers are
                // invoked by name rather than through its buttons.
                frmImportExport dlg = new frmImportExport();
                string message = null;
                // The backup goes to the data folder under the offered name.
                OnDialog<SenseSDK.Util.FileDialog>(d => Ok(d));
                // The message box text is kept in message rather than answered, so each handler's
                // outcome can be checked.
                OnMessageBox(m => message = m);
                Call(dlg, "OnExportShoppingListFile");
                Assert.Equal("The file was exported successfully.", message);
                // Single fails unless exactly one file matching ShoppingList_*.xml exists in the
                // folder.
                string backup = Directory.GetFiles(app.Folder, "ShoppingList_*.xml").Single();

                // Restore without merge replaces the list; with merge it adds to it.
                ListBuilder.Instance.AddShop(new ShoppingList.Shop { Name = "Kiosk" });
                // Without merge the restore replaces the list, so the added Kiosk is gone.
                Field<CheckBox>(dlg, "MergeShoppingList").Checked = false;
                OnDialog<SenseSDK.Util.FileDialog>(d => { d.SelectedFolder = app.Folder; d.SelectedFile = backup; Ok(d); });
                OnMessageBox(m => message = m);
                Call(dlg, "OnImportShoppingListFile");
                Assert.Equal("The file was imported successfully.", message);
                // After an import, the form's DialogResult is Yes.
                Assert.Equal(DialogResult.Yes, dlg.DialogResult);
                Assert.Equal(new[] { "Market", "Bakery" }, app.List.Shops.Select(s => s.Name));

                // CSV export (Apple in no store: empty cells), then import merged into a list that lost a store.
                app.List.FindShop("Market").RemoveProduct(app.List.FindCategory("Fruit").FindProduct("Apple"));
                string csv = Path.Combine(app.Folder, "list.csv");
                OnDialog<SenseSDK.Util.FileDialog>(d => { d.SelectedFolder = app.Folder; d.SelectedFile = csv; Ok(d); });
                OnMessageBox(m => message = m);
                Call(dlg, "OnExportTextFile", true);
                // Only the start of the header line is checked.
                Assert.StartsWith("Product;Measure;Quantity;Category;Stores;Price", File.ReadAllLines(csv)[0]);
                // Bakery is removed so that the merged import must bring it back, together with
                // Roll's Bakery price of 0.5.
                app.List.RemoveShop(app.List.FindShop("Bakery"));
                Field<CheckBox>(dlg, "MergeShoppingList").Checked = true;
                OnDialog<SenseSDK.Util.FileDialog>(d => { d.SelectedFolder = app.Folder; d.SelectedFile = csv; Ok(d); });
                OnMessageBox(m => message = m);
                Call(dlg, "OnImportTextFile", true);
                Assert.Equal("The file was imported successfully.", message);
                Assert.Equal(new[] { "Market", "Bakery" }, app.List.Shops.Select(s => s.Name));
                Assert.Equal(0.5, app.List.FindCategory("Bread").FindProduct("Roll").GetPrice(app.List.FindShop("Bakery")));

                // The list is mailed through the e-mail client stand-in.
                StringWriter output = new StringWriter();
                TextWriter stdout = Console.Out;
                Console.SetOut(output);
                // Console output is captured and restored in finally, so a failing call cannot
                // leave Console.Out redirected for later tests.
                try { Call(dlg, "OnExportEMail"); }
                finally { Console.SetOut(stdout); }
                // The mail is checked by its logged subject and attachment, the app's shopping
                // list file.
                Assert.Contains("subject \"Shopping List\", attachment " + app.Form.ShoppingListFile, output.ToString());
                // The form created at the start is disposed by hand here.
                dlg.Dispose();
            }
        }

        [Fact]
        public void AboutBoxShowsTitleVersionCopyright()
        {
            using (PocketShoppingApp app = new PocketShoppingApp())
            {
                string[] texts = null;
                OnDialog<frmAboutBox>(f =>
                {
                    // The labels are read inside the handler while the form is still open, before
                    // it closes.
                    texts = new[] { "ProductName", "Copyright", "WebSite" }.Select(n => Field<Control>(f, n).Text).ToArray();
                    f.Close();
                });
                Menu(app, "menuItemAbout");
                Assert.Equal(new[] { "PocketShopping 1.0", "Copyright © the PocketShopping authors", "https://example.org/" }, texts);
            }
        }

        /// <summary>A press held on the row of item (no click), then the context menu entry's handler.</summary>
        private static void AssertMenuAction(PocketShoppingApp app, ListBoxBase list, object item, string handler)
        {
            // A row below zero means the item is not in the list, and the message then names
            // everything the data source holds.
            int row = app.Row(list, item);
            Assert.True(row >= 0, item + " not in " + string.Join(",", list.DataSource.Cast<object>()));
            app.PressRow(list, row);
            FluidTemplate template = list.Template;
            Field<Timer>(template, "m_timer").Enabled = false;   // as the long press fires: the menu opens
            // The template must point at the pressed item, so the handler called next sees that
            // item.
            Assert.Same(item, template.Item);
            // The menu entry's handler is called by reflection with the template as sender, not
            // through the menu itself.
            Call(template, handler, template, EventArgs.Empty);
            Settle();
        }
    }
}
