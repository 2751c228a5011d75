/*
 * Starts the app with no data file and checks that it opens on an empty stores page, saves what
 * was added when it closes, and records the folder in Settings.xml. It then starts again in the
 * same folder and finds the saved shop and product.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace PocketShopping.Tests
{
    /// <summary>
    /// Joins the non-parallel collection, so no other UI test changes the same settings at the same
    /// time.
    /// </summary>
    [Collection("PocketShopping")]
    public class PocketShoppingStartTests
    {
        [Fact]
        public void SecondStartFindsTheListsTheFirstSaved()
        {
            // Passing false writes no seed file, which makes this a first start.
            using (PocketShoppingApp app = new PocketShoppingApp(false))
            {
                // First start: an empty list on the Stores page, the data folder exists.
                Assert.Empty(app.List.Shops);
                Assert.Equal(0, app.Pages.SelectedIndex);
                Assert.True(app.Form.Browser.ShowButtonPanel);

                ShoppingList.Shop shop = new ShoppingList.Shop { Name = "Market" };
                // The shop goes through ListBuilder.Instance, while the category and product are
                // added to the list directly and milk is also added to the shop.
                ListBuilder.Instance.AddShop(shop);
                ShoppingList.Category dairy = new ShoppingList.Category { Name = "Dairy", DefaultUnitType = "l" };
                app.List.AddCategory(dairy);
                ShoppingList.Product milk = new ShoppingList.Product { Name = "Milk", Buy = true, Quantity = 2 };
                milk.Category = dairy;
                app.List.AddProduct(milk);
                shop.AddProduct(milk);
                app.Close();

                Assert.True(File.Exists(Path.Combine(app.Folder, "ShoppingList.xml")));
                Assert.True(File.Exists(Path.Combine(app.Folder, "CurrentShoppingList.xml")));
                // The data folder path is stored in Settings.xml in the test binaries' base
                // directory.
                Assert.Contains(app.Folder, File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Settings.xml")));

                // Start creates a new form on the same folder, so the list is read back from the
                // files Close wrote.
                app.Start();
                Assert.Equal(new[] { "Market" }, app.List.Shops.Select(s => s.Name));
                ShoppingList.Product read = app.List.FindShop("Market").Products.Single();
                Assert.Equal("Milk", read.Name);
                Assert.True(read.Buy);
                Assert.Equal(2, read.Quantity);
                // The reloaded shop also appears in the shops page's data.
                Assert.Contains(app.List.FindShop("Market"), app.Pages.Shops.Cast<object>());
            }
        }
    }
}
