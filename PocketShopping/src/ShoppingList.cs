/*
 * Keeps an in-memory shopping catalogue of products, categories and shops, and moves it to and
 * from XML and delimited text files. Products and categories link through Product.Category and
 * Category.Products. Products and shops link through Product.Shops, Shop.Products and
 * Shop.Categories, and each product holds its own per-shop prices. The outer list owns flat
 * Products, Categories and Shops lists and merges incoming data into them by name, so names act as
 * keys for shops, categories and products within a category. The catalogue file (Load/Save) holds
 * structure and prices, while the current-shopping file (LoadCurrentShopping/SaveCurrentShopping)
 * holds only trip state, matched back by name, so the catalogue has to be loaded first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LocalizeUtil;

namespace PocketShopping
{
    /// <summary>
    /// The three top-level lists start out null, and methods such as AddShop or FindCategory use
    /// them directly. Clear, Load or Import therefore has to run first.
    /// </summary>
    public class ShoppingList
    {
        /// <summary>
        /// A catalogue item. The Category setter keeps its category link in step with
        /// Category.Products. Shop.AddProduct and Shop.RemoveProduct, which AssignShop and
        /// DeassignShop call, keep its shop links in step with Shop.Products.
        /// </summary>
        public class Product
        {
            // Vlastnosti
            protected Category category;
            public string Name = "";
            public string Description = "";
            public string UnitType = "";
            /// <summary>
            /// DefaultQty is the amount restored by the Reset methods and by a missing quantity in
            /// the current-shopping file. Quantity is the amount for the current trip, and the
            /// price sums multiply by it.
            /// </summary>
            public double DefaultQty = 1;
            public double Quantity = 1;

            /// <summary>
            /// Prices per shop. SetPrice never stores a zero, so a missing key and a zero price
            /// mean the same thing, and GetPrice returns 0 for both.
            /// </summary>
            protected Dictionary<Shop, double> Prices;
            public List<Shop> Shops;
            /// <summary>
            /// Buy marks the product for the current trip and Bought marks it as taken.
            /// LoadCurrentShopping clears Bought whenever Buy is false, and the Reset methods clear
            /// both.
            /// </summary>
            public bool Buy;
            public bool Bought;

            public bool Selected;

            public Product()
            {
                category = null;
                Shops = new List<Shop>();
                Prices = new Dictionary<Shop, double>();
            }

            public override string ToString()
            {
                return Name;
            }

            public Category Category
            {
                get { return category; }
                // The product is taken off the old category's list before it is placed in the new
                // one, so this setter never leaves it listed in two categories.
                set
                {
                    // Reassigning the same category returns at once, so the same-name replacement
                    // below doesn't run.
                    if (category == value)
                        return;
                    // Odebrani z puvodni kategorie
                    if(category != null)
                        category.Products.Remove(this);
                    // Nastaveni nove kategorie
                    category = value;
                    // Zarazeni do seznamu kategorie
                    if (category != null)
                    {
                        // Proverit, zda tam neni
                        Product p = category.FindProduct(this.Name);
                        // Any product already listed there under the same name is dropped, which
                        // keeps names unique within a category. If the match is this product
                        // itself, it is removed here and added back by the next step.
                        if (p != null)
                            category.RemoveProduct(p);
                        if(!category.Products.Contains(this))
                            category.Products.Add(this);
                        // An empty unit type is filled from the new category's default, so a
                        // product loaded without unit_type takes the category's default_unit.
                        if(string.IsNullOrEmpty(UnitType))
                            UnitType = category.DefaultUnitType;
                    }
                    // Kontrola produktu v obchodech
                    foreach (Shop shop in Shops)
                    {
                        // Each shop that already carries the product gets the new category in its
                        // Categories list. Save walks shop.Categories, so without this the product
                        // would not be written under that shop.
                        if(!shop.Categories.Contains(this.category))
                            shop.Categories.Add(this.category);
                    }
                }
            }

            /// <summary>
            /// Shop.AddProduct links both directions and also adds the product's current category
            /// to the shop, so the category has to be set before shops are assigned.
            /// </summary>
            public void AssignShop(Shop shop)
            {
                shop.AddProduct(this);
            }

            /// <summary>
            /// Unlinks both directions and drops this shop's price. The shop's Categories list is
            /// left as it is.
            /// </summary>
            public void DeassignShop(Shop shop)
            {
                shop.RemoveProduct(this);
            }

            /// <summary>
            /// With a shop, returns the price stored for it, or 0 when none is stored. With null,
            /// returns the lowest price stored for any shop, or 0 when there are none.
            /// </summary>
            public double GetPrice(Shop shop)
            {
                if (shop == null)
                {
                    if (Prices.Count> 0)
                    {
                        // lastPrice starts at 0, and the lastPrice <= 0 test lets the first price
                        // seen replace it whatever its size; after that only smaller prices
                        // replace it. For prices 12 and 8 it takes 12, then 8 because 8 < 12, and
                        // returns 8.
                        double lastPrice = 0;
                        foreach (Shop pricedShop in Prices.Keys)
                        {
                            double thisPrice = Prices[pricedShop];
                            if (lastPrice <= 0 || thisPrice < lastPrice)
                                lastPrice = thisPrice;
                        }
                        return lastPrice;
                    }
                    else
                        return 0;
                }
                else
                    if (Prices.ContainsKey(shop))
                        return Prices[shop];
                    else
                        return 0;
            }

            /// <summary>
            /// A price of 0 removes the shop's entry instead of storing it. Shop.RemoveProduct
            /// clears a price this way, and a price of 0 read from a file ends up as no price.
            /// </summary>
            public void SetPrice(Shop shop, double price)
            {
                if (price == 0)
                    Prices.Remove(shop);
                else
                    Prices[shop] = price;
            }

            /// <summary>
            /// Builds a copy for the given category. Prices and Shops are new containers holding
            /// the same Shop objects, but those shops' own Products lists don't gain the copy.
            /// Quantity, Buy and Bought are not carried over, so the copy starts with Quantity 1
            /// from the field initialiser.
            /// </summary>
            public Product Clone(Category category)
            {
                Product product = new Product();
                product.DefaultQty = this.DefaultQty;
                product.Name = this.Name.Substring(0);
                product.Description = this.Description.Substring(0);
                product.UnitType = this.UnitType.Substring(0);
                product.Prices = new Dictionary<Shop, double>();
                foreach (KeyValuePair<Shop, double> pairs in this.Prices)
                    product.Prices.Add(pairs.Key, pairs.Value);
                product.Shops = new List<Shop>();
                foreach (Shop shop in this.Shops)
                    product.Shops.Add(shop);
                // Category is set last, after Shops is filled. The setter therefore adds the
                // target category to each copied shop's Categories and drops any same-named
                // product already in the target.
                product.Category = category;
                return product;
            }

            public bool Load(XmlNode node)
            {
                try
                {
                    this.Name = node.Attributes["name"].Value;
                    if (node.Attributes["description"] != null)
                        this.Description = node.Attributes["description"].Value;
                    if (node.Attributes["unit_type"] != null)
                        this.UnitType = node.Attributes["unit_type"].Value;
                    if (node.Attributes["default_qty"] != null)
                        this.DefaultQty = Convert.ToDouble(node.Attributes["default_qty"].Value);
                    else
                        DefaultQty = 1;
                    // Quantity starts at the default, so a freshly loaded product plans its
                    // default amount. ShoppingList.Load copies this value onto an already known
                    // product.
                    this.Quantity = DefaultQty;
                    return true;
                }
                catch (Exception) { return false; }
            }

        }

        /// <summary>
        /// A named group of products. Products is the list that the Product.Category setter
        /// maintains.
        /// </summary>
        public class Category
        {
            // Vlastnosti
            public string Name= "";
            public string Description = "";
            public string DefaultUnitType = "";
            public List<Product> Products = new List<Product>();

            // Prvek
            public bool Selected;

            public Category()
            {
                Products = new List<Product>();
            }

            public override string ToString()
            {
                return Name;
            }

            /// <summary>
            /// Copies the texts and clones each product into the new category. The copy owns fresh
            /// Product objects that still point at the same Shop objects.
            /// </summary>
            public Category Clone()
            {
                Category category = new Category();
                category.Name = this.Name.Substring(0);
                category.Description = this.Description.Substring(0);
                category.DefaultUnitType = this.DefaultUnitType.Substring(0);
                // Product.Clone sets the clone's category, whose setter adds it to
                // category.Products.
                foreach (Product product in this.Products)
                    product.Clone(category);
                return category;
            }

            /// <summary>
            /// Goes through the Product.Category setter, so the product leaves its previous
            /// category and any same-named product here is replaced.
            /// </summary>
            public void AddProduct(Product product)
            {
                product.Category = this;
            }

            /// <summary>
            /// Only takes the product off this list; the product's own category reference still
            /// points here.
            /// </summary>
            public void RemoveProduct(Product product)
            {
                Products.Remove(product);
            }

            /// <summary>
            /// Follows the same pattern as Product.Load: name is required, description and
            /// default_unit are optional, and a failure returns false instead of throwing.
            /// </summary>
            public bool Load(XmlNode node)
            {
                try
                {
                    this.Name = node.Attributes["name"].Value;
                    if (node.Attributes["description"] != null)
                        this.Description = node.Attributes["description"].Value;
                    if (node.Attributes["default_unit"] != null)
                        this.DefaultUnitType = node.Attributes["default_unit"].Value;
                    return true;
                }
                catch (Exception) { return false; }
            }

            /// <summary>
            /// Linear search with an exact, case-sensitive comparison. Returns the first match, or
            /// null when there is none.
            /// </summary>
            public Product FindProduct(string name)
            {
                foreach (Product product in this.Products)
                    if (product.Name == name)
                        return product;
                return null;
            }

            /// <summary>
            /// A null shop counts every product in the category; otherwise only products whose
            /// Shops list holds that shop are counted.
            /// </summary>
            public int GetProductCount(Shop shop)
            {
                if (shop == null)
                    return Products.Count;

                int count = 0;
                foreach (Product product in Products)
                    if (product.Shops.Contains(shop))
                        count++;
                return count;
            }

            public int GetBuyProductCount()
            {
                return GetBuyProductCount(null);
            }

            public int GetBoughtProductCount()
            {
                return GetBoughtProductCount(null);
            }

            /// <summary>
            /// Counts products marked Buy, limited to those linked to the shop when one is given.
            /// The parameterless overload passes null to count across all shops, and the Bought
            /// counters below work the same way.
            /// </summary>
            public int GetBuyProductCount(Shop shop)
            {
                int count = 0;
                foreach (Product product in Products)
                    if (product.Buy)
                        if (shop == null || product.Shops.Contains(shop))
                            count++;
                return count;
            }

            public int GetBoughtProductCount(Shop shop)
            {
                int count = 0;
                foreach (Product product in Products)
                    if (product.Bought)
                        if (shop == null || product.Shops.Contains(shop))
                            count++;
                return count;
            }

            /// <summary>
            /// Sums price times Quantity over all products. With a null shop each product is priced
            /// at its cheapest shop, so Quantity 2 with prices 12 and 8 adds 16. With a shop,
            /// products that have no price there add 0.
            /// </summary>
            public double GetTotalPrice(Shop shop)
            {
                double price = 0;
                foreach (Product product in Products)
                    price = price + product.GetPrice(shop) * product.Quantity;
                return price;
            }

            /// <summary>
            /// The same sum limited to products marked Buy. GetBoughtPrice below does the same for
            /// Bought.
            /// </summary>
            public double GetBuyPrice(Shop shop)
            {
                double price = 0;
                foreach (Product product in Products)
                    if (product.Buy)
                        price = price + product.GetPrice(shop) * product.Quantity;
                return price;
            }

            public double GetBoughtPrice(Shop shop)
            {
                double price = 0;
                foreach (Product product in Products)
                    if (product.Bought)
                        price = price + product.GetPrice(shop) * product.Quantity;
                return price;
            }


        }

        /// <summary>
        /// A store. Products lists what the shop carries, and Categories lists the categories Save
        /// writes under it. Product.Shops mirrors Products, and AddProduct and RemoveProduct keep
        /// the two in step.
        /// </summary>
        public class Shop
        {
            // Vlastnosti
            public string Name = "";
            public string Description = "";
            public List<Category> Categories;
            public List<Product> Products;

            // Prvek
            public bool Selected;

            public Shop()
            {
                Categories = new List<Category>();
                Products = new List<Product>();
            }

            public override string ToString()
            {
                return Name;
            }

            /// <summary>
            /// Resets only the products carried by this shop. ShoppingList.Reset does the same for
            /// every product in every category.
            /// </summary>
            public void Reset()
            {
                foreach (Product product in Products)
                {
                    product.Buy = false;
                    product.Bought = false;
                    product.Quantity = product.DefaultQty;
                }
            }

            /// <summary>
            /// Copies name and description and shares the same Product objects. Those products'
            /// Shops lists don't gain the copy, and the copy's Categories list starts empty.
            /// </summary>
            public Shop Clone()
            {
                Shop shop = new Shop();
                shop.Name = this.Name.Substring(0);
                shop.Description = this.Description.Substring(0);
                foreach (Product product in this.Products)
                    shop.Products.Add(product);
                return shop;
            }

            /// <summary>
            /// Each step checks for presence first, so a repeated call for the same product adds
            /// nothing twice. The product's category is read at call time, so it has to be set
            /// before the call for the right category to be listed.
            /// </summary>
            public void AddProduct(Product product)
            {
                if(!Products.Contains(product))
                    Products.Add(product);
                if(!product.Shops.Contains(this))
                    product.Shops.Add(this);
                if (!Categories.Contains(product.Category))
                    Categories.Add(product.Category);
            }

            /// <summary>
            /// Unlinks both sides and clears this shop's price through SetPrice(this, 0). The
            /// category stays in Categories even when none of its products remain here.
            /// </summary>
            public void RemoveProduct(Product product)
            {
                Products.Remove(product);
                product.Shops.Remove(this);
                product.SetPrice(this, 0);
            }

            /// <summary>
            /// Registers the category, then links every product it holds at this moment. Products
            /// added to the category later are not linked.
            /// </summary>
            public void AddCategory(Category category)
            {
                if (!Categories.Contains(category))
                    Categories.Add(category);
                foreach (Product product in category.Products)
                    AddProduct(product);
            }

            /// <summary>
            /// Unlinks every product of the category from this shop, clearing their prices here,
            /// and then drops the category.
            /// </summary>
            public void RemoveCategory(Category category)
            {
                foreach (Product product in category.Products)
                    RemoveProduct(product);
                Categories.Remove(category);
            }

            /// <summary>
            /// Reads only name (required) and description. ShoppingList.Load reads the shop's
            /// categories and products.
            /// </summary>
            public bool Load(XmlNode node)
            {
                try
                {
                    this.Name = node.Attributes["name"].Value;
                    if (node.Attributes["description"] != null)
                        this.Description = node.Attributes["description"].Value;
                    return true;
                }
                catch (Exception) { return false; }
            }

            /// <summary>
            /// Searches through the shop's products rather than Categories. A category listed in
            /// Categories but with no product in this shop therefore gives null.
            /// </summary>
            public Category FindCategory(string name)
            {
                foreach (Product product in Products)
                    if (product.Category.Name == name)
                        return product.Category;
                return null;
            }

            public int GetProductCount()
            {
                return this.Products.Count;
            }

            public int GetBuyProductCount()
            {
                int count = 0;
                foreach (Product product in Products)
                    if (product.Buy)
                        count++;
                return count;
            }

            /// <summary>
            /// The dictionary serves as a set of categories. A category is counted once if at least
            /// one of its products in this shop is marked Buy, and GetBoughtCategoryCount below
            /// counts Bought the same way.
            /// </summary>
            public int GetBuyCategoryCount()
            {
                Dictionary<Category, int> categories = new Dictionary<Category, int>();
                foreach (Product product in Products)
                    if (!categories.ContainsKey(product.Category) && product.Buy)
                        categories[product.Category] = 1;
                return categories.Count;
            }

            public int GetBoughtProductCount()
            {
                int count = 0;
                foreach (Product product in Products)
                    if (product.Bought)
                        count++;
                return count;
            }

            public int GetBoughtCategoryCount()
            {
                Dictionary<Category, int> categories = new Dictionary<Category, int>();
                foreach (Product product in Products)
                    if (!categories.ContainsKey(product.Category) && product.Bought)
                        categories[product.Category] = 1;
                return categories.Count;
            }

            /// <summary>
            /// With minPrice true, each product is priced at its cheapest shop anywhere. With
            /// false, it is priced at this shop only, where an unpriced product adds 0. For
            /// Quantity 3 with 10 here and 9 elsewhere, true adds 27 and false adds 30.
            /// </summary>
            public double GetTotalPrice(bool minPrice)
            {
                double price = 0;
                foreach (Product product in Products)
                {
                    price = price + product.GetPrice(minPrice ? null : this) * product.Quantity;
                }
                return price;
            }

            /// <summary>
            /// Same as GetTotalPrice but only over products marked Buy. GetBoughtPrice below does
            /// the same for Bought.
            /// </summary>
            public double GetBuyPrice(bool minPrice)
            {
                double price = 0;
                foreach (Product product in Products)
                    if (product.Buy)
                        price = price + product.GetPrice(minPrice ? null : this) * product.Quantity;
                return price;
            }

            public double GetBoughtPrice(bool minPrice)
            {
                double price = 0;
                foreach (Product product in Products)
                    if (product.Bought)
                        price = price + product.GetPrice(minPrice ? null : this) * product.Quantity;
                return price;
            }

        }

        // Vlastnosti
        public List<Product> Products;                          // Seznam vsech produktu
        /// <summary>
        /// All categories. This list is also the name index for FindCategory and sets the order in
        /// which Save and SaveCurrentShopping write.
        /// </summary>
        public List<Category> Categories;
        public List<Shop> Shops;                                // Seznam vsech obchodu

        /// <summary>
        /// Mode is only stored and returned by the Mode property; nothing in this class reads it to
        /// change behaviour.
        /// </summary>
        public enum ModeType { SelectingProducts, Shopping };
        protected ModeType mode;

        // Metody pro spravu
        public void Clear()
        {
            // Replaces the lists with new empty ones rather than emptying them. Objects still
            // referenced elsewhere keep their links to each other.
            Products = new List<Product>();
            Categories = new List<Category>();
            Shops = new List<Shop>();
        }

        /// <summary>
        /// Merges by name. When a shop of that name exists, only its description is updated and the
        /// passed object is not kept, so a caller needing the stored instance looks it up again
        /// with FindShop.
        /// </summary>
        public void AddShop(Shop shop)
        {
            Shop currentShop = FindShop(shop.Name);
            if (currentShop != null)
                currentShop.Description = shop.Description;
            else
                Shops.Add(shop);
        }

        /// <summary>
        /// The loop always takes the first product because RemoveProduct shrinks shop.Products, and
        /// a foreach over that list would throw on the change. Each product also loses its price at
        /// this shop.
        /// </summary>
        public void RemoveShop(Shop shop)
        {
            while(shop.Products.Count>0)
                shop.RemoveProduct(shop.Products[0]);
            Shops.Remove(shop);
        }

        /// <summary>
        /// Same merge by name as AddShop: an existing category takes the new description and
        /// default unit but keeps its own products.
        /// </summary>
        public void AddCategory(Category category)
        {
            Category current = FindCategory(category.Name);
            if (current != null)
            {
                current.Description = category.Description;
                current.DefaultUnitType = category.DefaultUnitType;
            }
            else
                Categories.Add(category);
        }

        /// <summary>
        /// For every product in the category, unlinks it from each shop and drops it from Products.
        /// shop.RemoveCategory runs once per product and shop pair, and after the first run it
        /// finds nothing left to unlink. The products keep their Category reference and stay in
        /// category.Products.
        /// </summary>
        public void RemoveCategory(Category category)
        {
            foreach (Product product in category.Products)
            {
                foreach (Shop shop in Shops)
                {
                    shop.RemoveProduct(product);
                    shop.RemoveCategory(category);
                }
                Products.Remove(product);
            }
            Categories.Remove(category);
        }

        /// <summary>
        /// Adds the product and its current category to the flat lists without touching shops. Load
        /// and ImportTextFile set product.Category before calling it.
        /// </summary>
        public void AddProduct(Product product)
        {
            if (!Categories.Contains(product.Category))
                Categories.Add(product.Category);
            if (!Products.Contains(product))
                Products.Add(product);
        }

        /// <summary>
        /// The product needs a category, since product.Category is dereferenced first. The product
        /// is then taken off its category and every shop, losing its prices, and finally off the
        /// flat list.
        /// </summary>
        public void RemoveProduct(Product product)
        {
            product.Category.RemoveProduct(product);
            foreach (Shop shop in Shops)
                shop.RemoveProduct(product);
            Products.Remove(product);
        }

        /// <summary>
        /// Exact, case-sensitive name match that returns the first hit or null. AddShop and Load
        /// rely on it to keep shop names unique.
        /// </summary>
        public Shop FindShop(string name)
        {
            foreach (Shop shop in Shops)
                if (shop.Name == name)
                    return shop;
            return null;
        }

        public Category FindCategory(string name)
        {
            foreach (Category category in Categories)
                if (category.Name == name)
                    return category;
            return null;
        }

        // Metody pro praci se soubory
        public void Load(string file)
        {
            // Lists are created only when null, so Load merges into whatever is already held.
            // Import calls Clear first when no merge is wanted.
            if (Products == null)
                Products = new List<Product>();
            if (Categories == null)
                Categories = new List<Category>();
            if (Shops == null)
                Shops = new List<Shop>();

            FileStream f = null;
            try
            {
                // Otevrit soubor a nacist jej do XML objektu
                f = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
                XmlDocument xml = new XmlDocument();
                // With no resolver, the document doesn't fetch external DTDs or entities while
                // loading.
                xml.XmlResolver = null;
                xml.Load(f);
                // The stream is closed as soon as the document is parsed. The Close after the
                // outer try covers a parse that throws, and closing a FileStream twice has no
                // further effect.
                f.Close();

                // Procist kategorie
                try
                {
                    // First pass: categories and their products from the products section. An
                    // exception here ends this pass, but the shops pass below still runs and
                    // whatever was merged so far is kept.
                    XmlNodeList categoryListNodes = xml.SelectNodes("/shopping_list/products/category");
                    if (categoryListNodes != null)
                    {
                        foreach (XmlNode categoryListNode in categoryListNodes)
                        {
                            Category category = new Category();
                            if (category.Load(categoryListNode))
                            {
                                XmlNodeList productNodes = categoryListNode.SelectNodes("product");

                                AddCategory(category);
                                // A category already in the list was updated in place; its
                                // products are merged into that one.
                                category = FindCategory(category.Name);

                                if (productNodes != null)
                                    foreach (XmlNode node in productNodes)
                                    {
                                        Product product = new Product();
                                        if (product.Load(node))
                                        {
                                            // A product already known by name in the category
                                            // keeps its identity, links and prices. Only Quantity,
                                            // UnitType and Description are copied. The file's
                                            // default_qty reaches it as Quantity because
                                            // Product.Load sets Quantity from it, while its
                                            // DefaultQty stays.
                                            Product currentProduct = category.FindProduct(product.Name);
                                            if (currentProduct != null)
                                            {
                                                currentProduct.Quantity = product.Quantity;
                                                currentProduct.UnitType = product.UnitType;
                                                currentProduct.Description = product.Description;
                                            }
                                            else
                                            {
                                                // Assigning the category lists the product in the
                                                // category, and AddProduct then adds it to the flat
                                                // Products list.
                                                product.Category = category;
                                                AddProduct(product);
                                            }
                                        }
                                    }
                            }
                        }

                    }
                }
                catch (Exception ex) { }
                // Procist obchody
                try
                {
                    // Second pass: shops, the categories listed under each, and per-shop prices.
                    // An unknown shop is added, and a known one is reused so its existing links
                    // stay.
                    XmlNodeList shopListNodes = xml.SelectNodes("/shopping_list/shops/shop");
                    if (shopListNodes != null)
                    {
                        foreach (XmlNode shopListNode in shopListNodes)
                        {
                            Shop shop = new Shop();
                            if (shop.Load(shopListNode))
                            {
                                XmlNodeList categoryListNodes = shopListNode.SelectNodes("categories/category");

                                // Nacist obchod
                                Shop currentShop = FindShop(shop.Name);
                                if (currentShop == null)
                                    AddShop(shop);
                                else
                                    shop = currentShop;

                                if (categoryListNodes != null)
                                    foreach (XmlNode categoryListNode in categoryListNodes)
                                    {
                                        Category category = new Category();
                                        if (category.Load(categoryListNode))
                                        {
                                            // A category named only under a shop is created here
                                            // from that element, which Save writes with just a
                                            // name attribute.
                                            Category currentCategory = FindCategory(category.Name);
                                            if (currentCategory == null)
                                                AddCategory(category);
                                            else
                                                category = currentCategory;

                                            if (!Categories.Contains(category))
                                                Categories.Add(category);

                                            XmlNodeList productNodes = categoryListNode.SelectNodes("product");

                                            if (productNodes != null)
                                                foreach (XmlNode node in productNodes)
                                                {
                                                    Product product = new Product();
                                                    if (product.Load(node))
                                                    {
                                                        // A product not yet in the category is created and
                                                        // added, and a known one is reused, so a shop entry
                                                        // never duplicates a product.
                                                        Product currentProduct = category.FindProduct(product.Name);
                                                        if (currentProduct == null)
                                                        {
                                                            product.Category = category;
                                                            AddProduct(product);
                                                        }
                                                        else
                                                        {
                                                            product = currentProduct;
                                                        }

                                                        // Cena produktu v obchode
                                                        if (node.Attributes["price"] != null)
                                                            product.SetPrice(shop, Convert.ToDouble(node.Attributes["price"].Value));

                                                        // The price, when present, is set before linking,
                                                        // and a price of 0, which Save writes for unpriced
                                                        // products, removes the entry. AddProduct then links
                                                        // product and shop both ways and adds the category
                                                        // to the shop.
                                                        shop.AddProduct(product);
                                                    }
                                                }

                                        }
                                    }
                            }
                        }

                    }
                }
                catch (Exception ex) { }
            }
            catch (Exception ex) { }
            // Covers a parse failure before the inner Close. Every exception above is swallowed,
            // so a missing or malformed file leaves the lists as they were, apart from anything
            // merged before the failure.
            if (f != null)
                f.Close();
        }

        /// <summary>
        /// Writes the catalogue as shopping_list in the shape Load reads back. A products section
        /// holds each category with its products, and a shops section holds each shop with its
        /// categories and the prices of the products it carries. Quantity, Buy and Bought are not
        /// written here; SaveCurrentShopping holds them.
        /// </summary>
        public void Save(string filename)
        {
            // Vytvorit novy XML dokument
            XmlDocument xml = new XmlDocument();
            xml.AppendChild(xml.CreateXmlDeclaration("1.0", "utf-8", null));

            // Vytvorit zakladni element
            XmlAttribute attribute;
            XmlNode root = xml.CreateElement("shopping_list");
            xml.AppendChild(root);

            // Vytvorit podrizeny element produktu
            XmlNode products = xml.CreateElement("products");
            root.AppendChild(products);
                                    
            // Vytvorit podrizene prvky produktu
            XmlNode categoryListNode, categoryNode;
            XmlElement productNode;
            foreach (Category category in Categories)
            {
                // Vytvorit kategorii
                categoryListNode = xml.CreateElement("category");

                // Nastavit atributy
                attribute = xml.CreateAttribute("name");
                attribute.Value = category.Name;
                categoryListNode.Attributes.Append(attribute);
                attribute = xml.CreateAttribute("description");
                attribute.Value = category.Description;
                categoryListNode.Attributes.Append(attribute);
                attribute = xml.CreateAttribute("default_unit");
                attribute.Value = category.DefaultUnitType;
                categoryListNode.Attributes.Append(attribute);

                // Prihlasit kategorii k produktum
                products.AppendChild(categoryListNode);

                foreach (Product product in category.Products)
                {
                    productNode = xml.CreateElement("product");
                    // Nastavit atributy
                    attribute = xml.CreateAttribute("name");
                    attribute.Value = product.Name;
                    productNode.Attributes.Append(attribute);
                    attribute = xml.CreateAttribute("description");
                    attribute.Value = product.Description;
                    productNode.Attributes.Append(attribute);
                    attribute = xml.CreateAttribute("unit_type");
                    attribute.Value = product.UnitType;
                    productNode.Attributes.Append(attribute);
                    attribute = xml.CreateAttribute("default_qty");
                    attribute.Value = Convert.ToString(product.DefaultQty);
                    productNode.Attributes.Append(attribute);

                    // Prihlasit produkt k listu kategorie
                    categoryListNode.AppendChild(productNode);
                }
            }

            // Vytvorit podrizeny element obchodu
            XmlNode shops = xml.CreateElement("shops");
            root.AppendChild(shops);

            // Vytvorit podrizene prvky obchodu
            XmlNode shopLink, shopListNode;
            foreach (Shop shop in Shops)
            {
                // Vytvorit obchod
                shopListNode = xml.CreateElement("shop");

                // Nastavit atributy
                attribute = xml.CreateAttribute("name");
                attribute.Value = shop.Name;
                shopListNode.Attributes.Append(attribute);
                attribute = xml.CreateAttribute("description");
                attribute.Value = shop.Description;
                shopListNode.Attributes.Append(attribute);

                // Prihlasit obchod k seznamu obchodu
                shops.AppendChild(shopListNode);

                // Vytvorit element pro podrizene kategorie
                XmlNode categoryList = xml.CreateElement("categories");
                shopListNode.AppendChild(categoryList);

                // Vytvorit podrizene prvky kategorie
                foreach (Category category in shop.Categories)
                {
                    // Vytvorit kategorii
                    categoryNode = xml.CreateElement("category");

                    // Nastavit atributy
                    attribute = xml.CreateAttribute("name");
                    attribute.Value = category.Name;
                    categoryNode.Attributes.Append(attribute);

                    // Prihlasit kategorii ke spravnemu obchodu
                    categoryList.AppendChild(categoryNode);

                    // Nastavit produkty kategorii
                    foreach (Product product in category.Products)
                    {
                        // Only products linked to this shop are listed, so a category in
                        // shop.Categories with no such product is written empty. GetPrice(shop)
                        // gives 0 for an unpriced product, which Load turns back into no price.
                        if (product.Shops.Contains(shop))
                        {
                            // Ulozit produkt
                            productNode = xml.CreateElement("product");

                            // Nastavit atributy
                            attribute = xml.CreateAttribute("name");
                            attribute.Value = product.Name;
                            productNode.Attributes.Append(attribute);
                            attribute = xml.CreateAttribute("price");
                            attribute.Value = Convert.ToString(product.GetPrice(shop));
                            productNode.Attributes.Append(attribute);

                            // Prihlasit produkt k listu kategorie
                            categoryNode.AppendChild(productNode);
                        }
                    }
                }
            }

            // Ulozit XML strukturu
            // The stream is opened with FileMode.Create, so an existing file is overwritten. It is
            // closed even when writing fails.
            using (FileStream f = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
                xml.Save(f);
        }

        /// <summary>
        /// Applies Buy, Quantity and Bought from a current_shopping_list file onto products already
        /// in the catalogue, matched by category and product name. Entries naming an unknown
        /// category or product are ignored, and products without an entry keep their current state.
        /// </summary>
        public void LoadCurrentShopping(string filename)
        {
            FileStream f = null;
            try
            {
                // Otevrit soubor XML
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                f = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
                xml.Load(f);
                f.Close();

                // Cesta k elementum
                XmlNodeList itemList = xml.SelectNodes("/current_shopping_list/products/product");

                // Cyklicky proiterovat a nastavit vlastnosti produktu
                if (itemList != null)
                    foreach (XmlNode productNode in itemList)
                    {
                        // Each entry has its own try, so a missing category or product attribute,
                        // or a value Convert can't parse, skips only that entry.
                        try
                        {
                            string category = productNode.Attributes["category"].Value;
                            string product = productNode.Attributes["product"].Value;

                            Category cat = FindCategory(category);
                            if (cat != null)
                            {
                                Product prod = cat.FindProduct(product);
                                if (prod != null)
                                {
                                    // A missing attribute resets the field: buy and bought become
                                    // false and quantity becomes DefaultQty. An entry with only
                                    // the two names returns the product to its default state.
                                    if (productNode.Attributes["buy"] != null)
                                        prod.Buy = Convert.ToBoolean(productNode.Attributes["buy"].Value);
                                    else
                                        prod.Buy = false;

                                    if (productNode.Attributes["quantity"] != null)
                                        prod.Quantity = Convert.ToDouble(productNode.Attributes["quantity"].Value);
                                    else
                                        prod.Quantity = prod.DefaultQty;

                                    if (productNode.Attributes["bought"] != null)
                                        prod.Bought = Convert.ToBoolean(productNode.Attributes["bought"].Value);
                                    else
                                        prod.Bought = false;

                                    // Pokud se nema koupit, pak musel byt zmeneny favorit
                                    if (!prod.Buy)
                                        prod.Bought = false;
                                }
                            }
                        }
                        catch (Exception ex) { }
                    }
            }
            catch (Exception ex) { }
            // Closes the stream when loading threw before the inner Close. All file and parse
            // errors are swallowed here.
            if (f!=null)
                f.Close();
        }

        /// <summary>
        /// Writes one product element per product in each category, carrying the category and
        /// product names with Quantity, Buy and Bought. LoadCurrentShopping matches them back by
        /// those names. Products are taken from Categories, not from the flat Products list.
        /// </summary>
        public void SaveCurrentShopping(string filename)
        {
            // Vytvorit novy XML dokument
            XmlDocument xml = new XmlDocument();
            xml.AppendChild(xml.CreateXmlDeclaration("1.0", "utf-8", null));

            // Vytvorit zakladni element
            XmlNode root = xml.CreateElement("current_shopping_list");
            xml.AppendChild(root);

            // Vytvorit podrizeny element produktu
            XmlNode products = xml.CreateElement("products");
            root.AppendChild(products);

            // Vytvorit podrizene prvky produktu
            XmlElement productNode;
            XmlAttribute attribute;
            foreach (Category category in Categories)
            {
                foreach (Product product in category.Products)
                {
                    productNode = xml.CreateElement("product");
                    attribute = xml.CreateAttribute("category");
                    attribute.Value = category.Name;
                    productNode.Attributes.Append(attribute);
                    attribute = xml.CreateAttribute("product");
                    attribute.Value = product.Name;
                    productNode.Attributes.Append(attribute);
                    attribute = xml.CreateAttribute("quantity");
                    attribute.Value = Convert.ToString(product.Quantity);
                    productNode.Attributes.Append(attribute);
                    attribute = xml.CreateAttribute("buy");
                    // Convert.ToString gives True or False, which Convert.ToBoolean in
                    // LoadCurrentShopping accepts.
                    attribute.Value = Convert.ToString(product.Buy);
                    productNode.Attributes.Append(attribute);
                    attribute = xml.CreateAttribute("bought");
                    attribute.Value = Convert.ToString(product.Bought);
                    productNode.Attributes.Append(attribute);

                    // Prihlasit produkt k listu produktu
                    products.AppendChild(productNode);
                }
            }
            // Ulozit XML strukturu
            using (FileStream f = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
                xml.Save(f);
        }

        public ModeType Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>
        /// Clears the trip state of every product reachable through Categories: Buy and Bought
        /// become false and Quantity goes back to DefaultQty.
        /// </summary>
        public void Reset()
        {
            foreach (Category category in Categories)
                foreach (Product product in category.Products)
                {
                    product.Buy = false;
                    product.Bought = false;
                    product.Quantity = product.DefaultQty;
                }
        }

        /// <summary>
        /// Without merge the catalogue is cleared first and the file replaces it; with merge, Load
        /// merges by shop, category and product names. Load swallows errors, so a bad file with
        /// merge false leaves an empty catalogue.
        /// </summary>
        public void Import(string filePath, bool merge)
        {
            // Nahrat predefinovany seznam
            if (!merge)
                Clear();
            Load(filePath);
        }

        /// <summary>
        /// Writes the same catalogue format that Import reads.
        /// </summary>
        public void Export(string filePath)
        {
            Save(filePath);
        }

        /// <summary>
        /// Reads a delimited text file whose first line names the columns and each further line is
        /// one product. Columns are found by comparing lower-cased header cells to LangManager's
        /// localized names, so their order is free, unknown columns are ignored, and the header
        /// must use that language's names. Unlike Load, a conversion error is not swallowed: it
        /// ends the import and reaches the caller, with earlier rows already merged.
        /// </summary>
        public void ImportTextFile(string filePath, bool merge)
        {
            // Inicializace
            if(!merge)
                Clear();

            // Encoding.Default is used unless a byte order mark says otherwise, since detection is
            // turned on.
            StreamReader file = new StreamReader(filePath, System.Text.Encoding.Default, true);
            string line = null;

            // Nacist prvni radek s popisem sloupcu
            char[] splitCharacter = new char[] { '\t', ';' };
            line = file.ReadLine();
            // An empty file imports nothing, though with merge false the catalogue has already
            // been cleared.
            if (line == null)
            {
                // Zavrit a ukoncit
                file.Dispose();
                return;
            }

            // Nacist typy sloupcu
            string productColumn = LangManager.GetString("Product").ToLower();
            string measureColumn = LangManager.GetString("Measure").ToLower();
            string quantityColumn = LangManager.GetString("Quantity").ToLower();
            string categoryColumn = LangManager.GetString("Category").ToLower();
            string storesColumn = LangManager.GetString("Stores").ToLower();
            string pricesColumn = LangManager.GetString("Price").ToLower();

            // Header and rows are split on tab and ';' alike, so either separator works, and so
            // does a mix of both.
            string[] columns = line.Split(splitCharacter);

            // The reader is closed also when a malformed cell makes a conversion throw.
            try
            {
                while ((line = file.ReadLine()) != null)
                {
                    string[] rawContents = line.Split(splitCharacter);

                    // Nacist produkt
                    ShoppingList.Product product = new ShoppingList.Product();
                    string[] shops = null;
                    string[] prices = null;

                    // Cells beyond the header are not visited, and a short row leaves later fields
                    // at their defaults. Cells are handled left to right, so the product name and
                    // measure have to come before the category column to be used there.
                    for (int i = 0; i < rawContents.Length && i < columns.Length; i++)
                    {
                        string type = columns[i].ToLower();
                        string value = rawContents[i];

                        // Analyzovat prvek
                        if (type == productColumn)
                            product.Name = value;
                        else if (type == measureColumn)
                            product.UnitType = value;
                        else if (type == quantityColumn)
                        {
                            product.Quantity = Convert.ToDouble(value);
                            product.DefaultQty = product.Quantity;
                        }
                        else if (type == categoryColumn)
                        {
                            // Zjistit, zda kategorie existuje
                            Category category = FindCategory(value);
                            if(category == null)
                            {
                                category = new Category();
                                category.Name = value;
                                // A new category takes the unit type read so far on this row as
                                // its default unit; with Measure to the right of Category it is
                                // empty.
                                category.DefaultUnitType = product.UnitType;
                                AddCategory(category);
                            }

                            // Vlozit produkt do kategorie
                            Product currentProduct = category.FindProduct(product.Name);
                            if (currentProduct != null)
                            {
                                // Prepsat hodnoty v aktualnim
                                currentProduct.UnitType = product.UnitType;
                                // For a product already in the category only the unit type is
                                // copied, and the row continues on the existing object. Columns to
                                // the right of Category, such as Quantity, then change that
                                // product directly.
                                product = currentProduct;
                            }
                            else
                                product.Category = category;
                        }
                        else if (type == storesColumn && value.Length > 0)
                        {
                            // Shop names split on '|' or ',', prices only on '|', and price i belongs
                            // to shop i. For example, "A,B" with "12|8" gives 12 at A and 8 at B. An
                            // empty cell means no stores or no prices.
                            shops = value.Split(new char[] { '|', ',' });
                        }
                        else if (type == pricesColumn && value.Length > 0)
                        {
                            prices = value.Split(new char[] { '|' });
                        }
                    }

                    // Overit zda je definovana kategorie
                    if (product.Category == null && Categories.Count > 0)
                    {
                        // A row without a category goes into the first category in the list. When
                        // there are no categories at all, the check below skips the row.
                        Category category = Categories[0];
                        // Vlozit produkt do kategorie
                        Product currentProduct = category.FindProduct(product.Name);
                        if (currentProduct != null)
                        {
                            // Prepsat hodnoty v aktualnim
                            currentProduct.UnitType = product.UnitType;
                            product = currentProduct;
                        }
                        else
                            product.Category = category;
                    }

                    // Importovat produkt
                    if (!string.IsNullOrEmpty(product.Name) && product.Category != null)
                    {
                        // Vlozit ho do seznamu
                        AddProduct(product);

                        // Vyskytnuti produktu v obchodech
                        if(shops != null)
                            for(int i=0;i<shops.Length;i++)
                            {
                                // Missing shops are created with only a name. With fewer prices
                                // than shops, the extra shops are linked without a price: shops
                                // North and South with the single price 5 give North 5 and South
                                // none.
                                string shopName = shops[i];
                                Shop shop = FindShop(shopName);
                                if(shop == null)
                                {
                                    shop = new Shop();
                                    shop.Name = shopName;
                                    AddShop(shop);
                                }

                                // Ulozit produkt
                                shop.AddProduct(product);

                                // Nastavit ceny
                                if(prices!=null && i< prices.Length)
                                {
                                    // A price that isn't a number throws and ends the import, and
                                    // a price of 0 leaves the shop without a price.
                                    product.SetPrice(shop, Convert.ToDouble(prices[i]));
                                }
                            }
                    }
                }
            }
            finally
            {
                // Zavrit soubor
                file.Dispose();
            }
        }

        /// <summary>
        /// Writes one line per product in the flat Products list, in the column layout
        /// ImportTextFile reads, with localized header names. It writes DefaultQty rather than the
        /// current Quantity and needs every product to have a category.
        /// </summary>
        public void ExportTextFile(string filePath)
        {
            // A .csv extension, in any letter case, gives ';' as the separator and any other
            // extension gives a tab; ImportTextFile accepts both.
            char splitCharacter = Path.GetExtension(filePath).ToLower() == ".csv" ? ';' : '\t';

            // Passing false for append means an existing file is overwritten.
            StreamWriter file = new StreamWriter(filePath, false, System.Text.Encoding.UTF8);

            string line = LangManager.GetString("Product") + splitCharacter + LangManager.GetString("Measure") + splitCharacter +
                LangManager.GetString("Quantity") + splitCharacter + LangManager.GetString("Category") + splitCharacter +
                LangManager.GetString("Stores") + splitCharacter + LangManager.GetString("Price");
            file.WriteLine(line);

            // Produkty
            foreach(Product product in Products)
            {
                // Priprava
                string storeList = "";
                string priceList = "";
                foreach(Shop shop in product.Shops)
                {
                    // The first shop starts each list without a separator, so shops North and
                    // South priced 5 and 7 give North,South and 5|7. A shop with no price
                    // contributes 0.
                    if (storeList.Length == 0)
                    {
                        storeList = storeList + shop.Name;
                        priceList = priceList + product.GetPrice(shop).ToString();
                    }
                    else
                    {
                        storeList = storeList + ',' + shop.Name;
                        priceList = priceList + '|' + product.GetPrice(shop).ToString();
                    }
                }


                line = product.Name + splitCharacter + product.UnitType + splitCharacter + product.DefaultQty + splitCharacter + 
                    product.Category.Name + splitCharacter +
                    storeList + splitCharacter + priceList;
                file.WriteLine(line);
            }

            // Zavrit soubor
            file.Flush();
            file.Dispose();
        }

    }
}
