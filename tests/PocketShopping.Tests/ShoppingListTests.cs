/*
 * Tests ShoppingList without any form, writing its files to a temp folder that belongs to each
 * test. MakeList builds a small list in memory. The tests save and load both XML files, import a
 * backup either merged into the list or replacing it, export to separated text and import it back,
 * and reset the shopping of one shop or of the whole list. The class shares the non-parallel
 * collection with the UI tests.
 */
using System;
using System.IO;
using PocketShopping;
using Xunit;

namespace PocketShopping.Tests
{
    /// <summary>
    /// The rules of ShoppingList that the jobs rest on: the XML files, import with and without
    /// merge, the text and CSV columns, and resetting a shopping.
    /// </summary>
    [Collection("PocketShopping")]
    public class ShoppingListTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ps-list-" + Guid.NewGuid().ToString("N"));

        public ShoppingListTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Writes the text to a file of that name in the test's folder and returns its full path.
        /// </summary>
        private string WriteFile(string name, string text)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>Two stores, two categories, three products; milk is sold in both stores.</summary>
        private static ShoppingList MakeList()
        {
            ShoppingList list = new ShoppingList();
            list.Clear();
            ShoppingList.Shop market = new ShoppingList.Shop { Name = "Market", Description = "corner" };
            ShoppingList.Shop bakery = new ShoppingList.Shop { Name = "Bakery" };
            list.AddShop(market);
            list.AddShop(bakery);
            ShoppingList.Category dairy = new ShoppingList.Category { Name = "Dairy", DefaultUnitType = "l" };
            ShoppingList.Category bread = new ShoppingList.Category { Name = "Bread", DefaultUnitType = "pc" };
            list.AddCategory(dairy);
            list.AddCategory(bread);
            // DefaultQty 2 and Quantity 3 differ so each test can tell which value it sees: save
            // and load keep 3, the export writes 2, and a reset restores 2.
            ShoppingList.Product milk = new ShoppingList.Product { Name = "Milk", DefaultQty = 2, Quantity = 3 };
            milk.Category = dairy;
            list.AddProduct(milk);
            market.AddProduct(milk);
            bakery.AddProduct(milk);
            // Milk is priced in both shops, at 1.5 and 2. Cheese has no price, and roll is sold
            // and priced only at the bakery.
            milk.SetPrice(market, 1.5);
            milk.SetPrice(bakery, 2);
            ShoppingList.Product cheese = new ShoppingList.Product { Name = "Cheese" };
            cheese.Category = dairy;
            list.AddProduct(cheese);
            market.AddProduct(cheese);
            ShoppingList.Product roll = new ShoppingList.Product { Name = "Roll" };
            roll.Category = bread;
            list.AddProduct(roll);
            bakery.AddProduct(roll);
            roll.SetPrice(bakery, 0.5);
            // Milk is both to buy and already bought, roll is only to buy, and cheese is neither.
            milk.Buy = true;
            milk.Bought = true;
            roll.Buy = true;
            return list;
        }

        [Fact]
        public void SaveAndLoadKeepListPricesAndCurrentShopping()
        {
            ShoppingList list = MakeList();
            // The list and the current shopping are saved to two files, and Load and then
            // LoadCurrentShopping read them back in that order.
            list.Save(Path.Combine(folder, "ShoppingList.xml"));
            list.SaveCurrentShopping(Path.Combine(folder, "CurrentShoppingList.xml"));

            ShoppingList read = new ShoppingList();
            read.Load(Path.Combine(folder, "ShoppingList.xml"));
            read.LoadCurrentShopping(Path.Combine(folder, "CurrentShoppingList.xml"));

            Assert.Equal(new[] { "Market", "Bakery" }, read.Shops.ConvertAll(s => s.Name));
            Assert.Equal("corner", read.FindShop("Market").Description);
            Assert.Equal(new[] { "Dairy", "Bread" }, read.Categories.ConvertAll(c => c.Name));
            ShoppingList.Product milk = read.FindCategory("Dairy").FindProduct("Milk");
            // Milk has no unit of its own, so it shows l from the Dairy category.
            Assert.Equal("l", milk.UnitType);
            Assert.Equal(2, milk.DefaultQty);
            Assert.Equal(3, milk.Quantity);
            Assert.True(milk.Buy && milk.Bought);
            Assert.Equal(1.5, milk.GetPrice(read.FindShop("Market")));
            Assert.Equal(2, milk.GetPrice(read.FindShop("Bakery")));
            // With a null shop, GetPrice gives 1.5 here, which is Market's price.
            Assert.Equal(1.5, milk.GetPrice(null));
            Assert.Equal(2, read.FindShop("Bakery").Products.Count);
            // A product with no price in a shop gives 0.
            Assert.Equal(0, read.FindCategory("Dairy").FindProduct("Cheese").GetPrice(read.FindShop("Market")));
            Assert.False(read.FindCategory("Dairy").FindProduct("Cheese").Buy);
            // A missing file leaves an empty list instead of failing.
            ShoppingList empty = new ShoppingList();
            empty.Load(Path.Combine(folder, "none.xml"));
            Assert.Empty(empty.Shops);
        }

        [Fact]
        public void ImportMergesOrReplaces()
        {
            // Compared with MakeList, the backup gives Milk its own unit bottle and adds Yogurt to
            // Dairy, a Fruit category with Apple priced 3 at Market, and an empty shop Kiosk.
            string backup = WriteFile("backup.xml",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><shopping_list><products>" +
                "<category name=\"Dairy\" default_unit=\"l\"><product name=\"Milk\" unit_type=\"bottle\" /><product name=\"Yogurt\" /></category>" +
                "<category name=\"Fruit\"><product name=\"Apple\" /></category></products>" +
                "<shops><shop name=\"Market\"><categories><category name=\"Fruit\"><product name=\"Apple\" price=\"3\" /></category></categories></shop>" +
                "<shop name=\"Kiosk\" /></shops></shopping_list>");

            ShoppingList merged = MakeList();
            // With merge (true), the existing shops and categories stay and the new ones are
            // appended. Dairy then holds Milk, Cheese and Yogurt, 3 products, and Milk takes the
            // backup's unit.
            merged.Import(backup, true);
            Assert.Equal(new[] { "Market", "Bakery", "Kiosk" }, merged.Shops.ConvertAll(s => s.Name));
            Assert.Equal(new[] { "Dairy", "Bread", "Fruit" }, merged.Categories.ConvertAll(c => c.Name));
            ShoppingList.Category dairy = merged.FindCategory("Dairy");
            Assert.Equal(3, dairy.Products.Count);
            Assert.Equal("bottle", dairy.FindProduct("Milk").UnitType);
            ShoppingList.Product apple = merged.FindCategory("Fruit").FindProduct("Apple");
            Assert.Equal(3, apple.GetPrice(merged.FindShop("Market")));
            Assert.Contains(apple, merged.FindShop("Market").Products);

            ShoppingList replaced = MakeList();
            // Without merge (false), the list becomes the backup's content: Bakery and Bread are
            // gone, and Dairy holds only Milk and Yogurt.
            replaced.Import(backup, false);
            Assert.Equal(new[] { "Market", "Kiosk" }, replaced.Shops.ConvertAll(s => s.Name));
            Assert.Null(replaced.FindCategory("Bread"));
            Assert.Equal(2, replaced.FindCategory("Dairy").Products.Count);
        }

        [Fact]
        public void TextAndCsvExportReadBackWithColumnsAndPrices()
        {
            foreach (string name in new[] { "list.csv", "list.txt" })
            {
                string path = Path.Combine(folder, name);
                // The same export writes semicolons for a .csv path and tabs otherwise.
                MakeList().ExportTextFile(path);
                string[] lines = File.ReadAllLines(path);
                char separator = name.EndsWith(".csv") ? ';' : '\t';
                Assert.Equal(string.Join(separator.ToString(), new[] { "Product", "Measure", "Quantity", "Category", "Stores", "Price" }), lines[0]);
                // Each product gets one row. Milk's row shows DefaultQty 2 and not Quantity 3, its
                // stores are joined by commas, and its prices are joined by | in store order.
                // (1.5).ToString() follows the current culture, as the export does.
                Assert.Equal(string.Join(separator.ToString(), new[] { "Milk", "l", "2", "Dairy", "Market,Bakery", (1.5).ToString() + "|2" }), lines[1]);
                // One header line plus three product rows.
                Assert.Equal(4, lines.Length);

                ShoppingList read = new ShoppingList();
                read.Clear();
                // The file is read back into a cleared list, with false passed for the merge flag.
                read.ImportTextFile(path, false);
                Assert.Equal(new[] { "Market", "Bakery" }, read.Shops.ConvertAll(s => s.Name));
                ShoppingList.Product milk = read.FindCategory("Dairy").FindProduct("Milk");
                Assert.Equal(2, milk.DefaultQty);
                Assert.Equal(1.5, milk.GetPrice(read.FindShop("Market")));
                Assert.Equal(2, milk.GetPrice(read.FindShop("Bakery")));
                // Roll's unit pc comes back from the Measure column.
                Assert.Equal("pc", read.FindCategory("Bread").FindProduct("Roll").UnitType);
                // Market sells only milk and cheese, so after the import it has only the Dairy
                // category.
                Assert.Single(read.FindShop("Market").Categories);
            }
            // Rows without a category go to the first category.
            string loose = WriteFile("loose.txt", "Product\tPrice\nSalt\t\n");
            // The file has only Product and Price columns. Salt, which has no category, goes into
            // Dairy, the first category, and merging it with the three existing products gives 4.
            ShoppingList list = MakeList();
            list.ImportTextFile(loose, true);
            Assert.NotNull(list.FindCategory("Dairy").FindProduct("Salt"));
            Assert.Equal(4, list.Products.Count);
        }

        [Fact]
        public void ResetOfOneShopLeavesTheOthers()
        {
            ShoppingList list = MakeList();
            list.FindShop("Bakery").FindCategory("Bread").FindProduct("Roll").Quantity = 5;
            // Resetting Market clears Buy and Bought on milk and sets its Quantity back to
            // DefaultQty 2. Roll, which only Bakery sells, keeps Buy.
            list.FindShop("Market").Reset();
            ShoppingList.Product milk = list.FindCategory("Dairy").FindProduct("Milk");
            ShoppingList.Product roll = list.FindCategory("Bread").FindProduct("Roll");
            Assert.False(milk.Buy || milk.Bought);
            Assert.Equal(2, milk.Quantity);
            Assert.True(roll.Buy);
            // The list-wide reset also clears roll. Roll was given no DefaultQty, and its Quantity
            // goes from 5 to 1.
            list.Reset();
            Assert.False(roll.Buy);
            Assert.Equal(1, roll.Quantity);
        }
    }
}
