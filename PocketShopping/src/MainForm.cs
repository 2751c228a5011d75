/*
 * Runs the main window of a shopping-list program. The constructor finds and seeds the data
 * folder, loads the ShoppingList, builds the shared ListBuilder and shows the Browser. Menus and
 * button-panel commands switch the list between selecting products and shopping, open the settings
 * and product dialogs, and run copy, cut, paste and delete on ticked shops, categories and
 * products. The list is saved to two XML files in the data folder when the form deactivates or
 * closes. Child dialogs set FocusedForm while open so a deactivation they cause does not trigger a
 * save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SenseSDK.Util;
using SenseSDK.Util.Localization;
using StedySoft.SenseSDK;
using StedySoft.SenseSDK.DrawingCE;
using StedySoft.SenseSDK.Localization;
using System.IO;
using Microsoft.WindowsCE.Forms;
using Fluid.Classes;
using Fluid.Controls;
using LocalizeUtil;

namespace PocketShopping
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Values are CSIDL folder ids, the same numbers Environment.SpecialFolder uses.
		/// </summary>
		public enum SpecialFolder
		{
			Personal = 5, //My Documents
			AppData = 26,
			ProgramFiles = 38,
		};
		/// <summary>
		/// Casts the enum straight to Environment.SpecialFolder, so only values that exist in that
		/// enum resolve to a path.
		/// </summary>
		public static string GetSpecialFolderPath(SpecialFolder folder)
		{
			// An empty string signals failure to the caller.
			return Environment.GetFolderPath((Environment.SpecialFolder)folder);
		}
		
		/// <summary>
		/// Picks which image set _getImageDataFromResource loads.
		/// </summary>
		public static bool _isVGA()
		{
			return Resolution.ScreenIsVGA;
		}

		/// <summary>
		/// Set in the constructor and read through MainForm.Instance by the dialog helpers and by
		/// other classes that need the form.
		/// </summary>
		public static MainForm Instance = null;
		public Browser Browser;
		public ShoppingList shoppingList;
		private string configFolder;
		protected LangManager m_langManager;
		/// <summary>
		/// True when the clipboard holds a cut rather than a copy; paste then moves items instead
		/// of cloning them.
		/// </summary>
		private bool m_clipboardCut;
		/// <summary>
		/// The shop the clipboard was filled from, or null when it was filled in the all-shops
		/// view.
		/// </summary>
		private ShoppingList.Shop m_clipboardShop;
		/// <summary>
		/// Holds Product and Category objects; null means nothing to paste and keeps the Paste
		/// button disabled.
		/// </summary>
		private List<object> m_clipboardItems;
		protected LocalizedForm localizedForm = new LocalizedForm();
		protected System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
		protected string AppDataFolder = "";

		/// <summary>
		/// Keyed by the bare resource name without the resolution suffix, so the first load fixes
		/// which variant is returned.
		/// </summary>
		static Dictionary<string, byte[]> m_imageCache = null;
		public static byte[] _getImageDataFromResource(string resource)
		{
			if (m_imageCache != null && m_imageCache.ContainsKey(resource))
				return m_imageCache[resource];
			// For example, "Cart" on a VGA screen resolves to
			// "PocketShopping.Resources.Cart_vga.png".
			string resourceName = "PocketShopping.Resources." + resource +
		(_isVGA() ? "_vga" : "_qvga") +
				".png";
			using (System.IO.Stream resourceStream = Assembly.GetExecutingAssembly().
				GetManifestResourceStream(resourceName))
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{
				// A missing resource returns null and is not cached, so every later call looks it
				// up again.
				if (resourceStream == null) return null;
				resourceStream.CopyTo(stream);

				if (m_imageCache == null)
					m_imageCache = new Dictionary<string, byte[]>();

				// The same array is cached and returned, so callers share it and must not modify it.
				m_imageCache.Add(resource, stream.ToArray());
				return m_imageCache[resource];
			}
		}

		/// <summary>
		/// The order matters: Instance and the language manager come first, and the ListBuilder
		/// must exist before UpdateForm, which calls ListBuilder.Instance.UpdateShops.
		/// </summary>
		public MainForm()
		{
			Instance = this;
			m_langManager = new LangManager(Properties.Resources.ResourceManager, AppSettings.GetValue("Language"));
			Theme.Current = new Themes.DefaultTheme();

			//
			// This call is required by the Windows Form Designer.
			//
			InitializeComponent();
			// Makes the fluid host fill the client area of the form.
			Host.Bounds = Host.ClientBounds;
			Host.BackColor = Color.Empty;

			m_langManager.CurrentLanguageChanged += new EventHandler(OnLanguageChanged);

			localizedForm.AddMenuName(menuItemMenu, "Menu");
			localizedForm.AddMenuName(menuItemMenu2, "Menu");
			localizedForm.AddMenuName(menuItemMenu3, "Menu");

			localizedForm.AddMenuName(menuItemGoShopping, "GoShopping");
			localizedForm.AddMenuName(menuItemFinish, "Finish");

			localizedForm.AddMenuName(menuItemQuit, "Exit");
			localizedForm.AddMenuName(menuItemQuit2, "Exit");
			localizedForm.AddMenuName(menuItemQuit3, "Exit");
			localizedForm.AddMenuName(menuItemAbout, "About");
			localizedForm.AddMenuName(menuItemAbout2, "About");
			localizedForm.AddMenuName(menuItemAbout3, "About");
			localizedForm.AddMenuName(menuItemConfig, "Settings");
			localizedForm.AddMenuName(menuItemConfig2, "Settings");
			localizedForm.AddMenuName(menuItemConfig3, "Settings");
			localizedForm.AddMenuName(menuItemEditMode, "EditMode");
			localizedForm.AddMenuName(menuItemEditMode2, "EditMode");
			localizedForm.AddMenuName(menuItemEditMode3, "EditMode");
			localizedForm.AddMenuName(menuItemNewShopping, "NewShopping");
			localizedForm.AddMenuName(menuItemNewShopping2, "NewShopping");
			localizedForm.AddMenuName(menuItemNewShopping3, "NewShopping");

			localizedForm.AddMenuName(menuItemEdit, "Edit");
			localizedForm.AddMenuName(menuItemCopy, "Copy");
			localizedForm.AddMenuName(menuItemCut, "Cut");
			localizedForm.AddMenuName(menuItemPaste, "Paste");
			localizedForm.AddMenuName(menuItemDelete, "Delete");

			localizedForm.AddMenuName(menuItemImportExport, "ImportExport");

			localizedForm.AddMenuName(menuItemCancelShopping, "CancelShopping");



			// Run once here for the start language; OnLanguageChanged repeats it after a switch.
			this.LocalizeSenseStrings();
			//
			// Se necesitan para guardar las configuraciones y la lista
			//
			
			try
			{
				// A failed lookup leaves AppDataFolder empty and is handled just below.
				this.AppDataFolder = GetSpecialFolderPath(SpecialFolder.Personal);
			}
			catch (Exception)
			{
			}

			// This retry sits outside any try block, so an exception from it ends construction.
			if (this.AppDataFolder == "")
			{
				this.AppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}

			// Relative data folders are resolved against the program folder.
			string codebase = AppDomain.CurrentDomain.BaseDirectory;

			// The default is a ShoppingList folder under My Documents. The value is written back
			// and saved as read, so a relative setting stays relative on disk and is only resolved
			// in memory.
			this.configFolder = AppSettings.GetValue("DataFolder", Path.Combine(this.AppDataFolder, "ShoppingList"));
			AppSettings.SetValue("DataFolder", this.configFolder);
			AppSettings.Save();
			if(!Path.IsPathRooted(this.configFolder))
			{
				this.configFolder = Path.Combine(codebase, this.configFolder);
			}
			try
			{
				// Failures are ignored here; loading the list below reports the problem instead.
				Directory.CreateDirectory(this.configFolder);
			}
			catch(Exception)
			{
				
			}
			string shoppingListFile = this.ShoppingListFile;
			try
			{
				// On first run, a seed list is copied from the data folder, chosen by the parent
				// culture's name. For culture "es-ES" the parent is "es", so ShoppingList_es.xml
				// is used, and ShoppingList_en.xml if that file is missing. Copy errors are
				// swallowed.
				if(!File.Exists(shoppingListFile))
				{
					System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
					string initialFile = Path.Combine(this.configFolder,"ShoppingList_");
					if (ci.Parent != null)
					{
						initialFile += ci.Parent.Name + ".xml";

					}
					else
					{
						initialFile += ci.Name + ".xml";
					}
					if (File.Exists(initialFile))
					{
						File.Copy(initialFile, shoppingListFile);
					}
					else
					{
						initialFile = Path.Combine(this.configFolder, "ShoppingList_en.xml");
						File.Copy(initialFile, shoppingListFile);
					}	

				}

			}
			catch (Exception)
			{
				
			}

			try
			{
				// If Load or LoadCurrentShopping throws, the user sees the message and starts with
				// an empty list.
				this.shoppingList = new ShoppingList();
				this.shoppingList.Load(shoppingListFile);

				this.shoppingList.LoadCurrentShopping(this.CurrentShoppingListFile);

			}
			catch(Exception ex)
			{
				this.shoppingList = new ShoppingList();
				MessageBox.Show(ex.Message, "PocketShopping", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

			}

			// The program always starts in product selection, whatever mode the saved files held.
			this.shoppingList.Mode = ShoppingList.ModeType.SelectingProducts;

			ListBuilder.Instance = new ListBuilder(this.shoppingList);
			ListBuilder.Instance.ModifiedChanged += new EventHandler(ListBuilder_ModifiedChanged);
			this.UpdateForm();

			this.localizedForm.Localize(this);
			this.localizedForm.Localize(mainMenuShopping);
			this.localizedForm.Localize(mainMenuEditMode);

		}
		public ShoppingList ShoppingList
		{
			get
			{
				return this.shoppingList;
			}
		}
		/// <summary>
		/// Re-localizes the three menus, the attached one included.
		/// </summary>
		protected void OnLanguageChanged(object sender, EventArgs ev)
		{
			// Localizing with no current language would have nothing to apply, so the handler does
			// nothing then.
			if ((m_langManager.Current != null))
			{
				this.localizedForm.Localize(this.mainMenu);
				this.localizedForm.Localize(this.mainMenuShopping);
				this.localizedForm.Localize(this.mainMenuEditMode);
				this.LocalizeSenseStrings();
			}
		}
		/// <summary>
		/// The button and file dialog texts of the SDK and of SenseSDK.Util, at start and after a
		/// language change.
		/// </summary>
		protected void LocalizeSenseStrings()
		{
			// Each lookup passes the present text as its fallback, so a key missing from the
			// language keeps the previous text.
			SenseStrings.Ok = LangManager.GetString("OK", SenseStrings.Ok);
			SenseStrings.Cancel = LangManager.GetString("Cancel", SenseStrings.Cancel);
			SenseStrings.Yes = LangManager.GetString("Yes", SenseStrings.Yes);
			SenseStrings.No = LangManager.GetString("No", SenseStrings.No);

			SenseUtilStrings.MsgBox_OverwriteExistingFile = LangManager.GetString("MsgBox_OverwriteExistingFile", SenseUtilStrings.MsgBox_OverwriteExistingFile);
			SenseUtilStrings.FileName = LangManager.GetString("FileName", SenseUtilStrings.FileName);
			SenseUtilStrings.NewFolder = LangManager.GetString("NewFolder", SenseUtilStrings.NewFolder);
			SenseUtilStrings.FolderName = LangManager.GetString("FolderName", SenseUtilStrings.FolderName);
			SenseUtilStrings.Up = LangManager.GetString("Up", SenseUtilStrings.Up);
			SenseUtilStrings.SelectFolder = LangManager.GetString("SelectFolder", SenseUtilStrings.SelectFolder);
			SenseUtilStrings.OpenFile = LangManager.GetString("OpenFile", SenseUtilStrings.OpenFile);
			SenseUtilStrings.SaveFile = LangManager.GetString("SaveFile", SenseUtilStrings.SaveFile);
		}

		public string ConfigFolder
		{
			get
			{
				return this.configFolder;
			}
		}
		/// <summary>
		/// Rebuilt from configFolder on each read, so after ShowConfig moves the data folder it
		/// points into the new folder.
		/// </summary>
		public string ShoppingListFile
		{
			get
			{
				return Path.Combine(this.configFolder,"ShoppingList.xml");
			}
		}
		public string CurrentShoppingListFile
		{
			get
			{
				return Path.Combine(this.configFolder, "CurrentShoppingList.xml");
			}
		}
		/// <summary>
		/// Shared refresh after a mode or data change. Edit mode always wins the menu choice, and
		/// otherwise the list mode picks the menu. The Browser is created once, on the first call,
		/// so its Command handler is attached only once. Each call jumps back to the first page.
		/// </summary>
		protected void UpdateForm()
		{
			Cursor.Current = Cursors.WaitCursor;
			this.SuspendLayout();

			if (this.editMode)
			{
				this.Menu = this.mainMenuEditMode;
			}
			else
			{
				switch (this.shoppingList.Mode)
				{
					case ShoppingList.ModeType.SelectingProducts:
						this.Menu = this.mainMenu;
						break;
					case ShoppingList.ModeType.Shopping:
						this.Menu = this.mainMenuShopping;
						break;
				}
			}

			if (Browser == null)
			{
				Browser = new Browser();
				Browser.Bounds = ClientRectangle;
				Browser.ButtonPanel.Command += new EventHandler<CommandEventArgs>(OnCommand);
			}

			ListBuilder.Instance.UpdateShops();
			
			Browser.Pages.SelectedIndex = 0;
			Browser.Pages.UpdateIcon();
			Browser.TotalCountersPanel.Mode = this.ShoppingList.Mode;

			this.ResumeLayout();
			Browser.ShowMaximized(Fluid.Controls.ShowTransition.SlideLeft);

			Cursor.Current = Cursors.Default;
		}

		public void UpdateTotalCounters()
		{
			// The all-shops entry is swapped for the aggregate AllShops object so the counts cover
			// every shop.
			ShoppingList.Shop currentShop = ListBuilder.Instance.CurrentShop;
			bool allShops = ListBuilder.Instance.IsAllShops(currentShop);

			if (allShops)
			{
				currentShop = ListBuilder.Instance.AllShops;
			}

			TotalCountersPanel countersPanel = Browser.Instance.TotalCountersPanel;
			countersPanel.Text = currentShop.Name;	
			// While selecting, the panel shows all products against those marked to buy. While
			// shopping, it shows those to buy against those already bought.
			if (shoppingList.Mode == ShoppingList.ModeType.SelectingProducts)
			{
				
				countersPanel.TotalCount = currentShop.GetProductCount();
				countersPanel.PartialCount = currentShop.GetBuyProductCount();
			}
			else
			{
				countersPanel.TotalCount = currentShop.GetBuyProductCount();
				countersPanel.PartialCount = currentShop.GetBoughtProductCount();
			}
			
			countersPanel.TotalPrice = currentShop.GetBuyPrice(allShops);
		}
		/// <summary>
		/// The dialog is not blocking; the choice arrives in OnNewShopping_Result. A '|' in the
		/// localized text becomes a line break, and the store name fills {0}.
		/// </summary>
		public void NewShopping()
		{
			MessageDialog dlg = new MessageDialog();
			if (ListBuilder.Instance.CurrentShop != null)
			{
				dlg.Message = string.Format(LangManager.GetString("MsgBox_ResetShoppingListForStore").Replace('|','\n'), ListBuilder.Instance.CurrentShop.Name);
			}
			else
			{
				dlg.Message = LangManager.GetString("MsgBox_ResetShoppingList").Replace('|', '\n');
			}
			dlg.OkText = LangManager.GetString("Yes");
			dlg.CancelText = LangManager.GetString("No");

			dlg.Result += new EventHandler<Fluid.Classes.DialogEventArgs>(this.OnNewShopping_Result);
			dlg.ShowModal(ShowTransition.SlideLeft);
		}
		private void OnNewShopping(object sender, EventArgs e)
		{
			NewShopping();	
		}
		/// <summary>
		/// The dialog is disposed before the result is checked, so it is released whether or not
		/// the user confirmed.
		/// </summary>
		private void OnNewShopping_Result(object sender, Fluid.Classes.DialogEventArgs e)
		{
			MessageDialog dlg = sender as MessageDialog;
			if (dlg != null) dlg.Dispose();
			DialogResult result = e.Result;
			if (result != DialogResult.OK) return;
			// Resetting is limited to the shop being browsed; the whole list is reset only when no
			// shop is current.
			if (ListBuilder.Instance.CurrentShop != null)
			{
				ListBuilder.Instance.CurrentShop.Reset();
			}
			else
			{
				this.shoppingList.Reset();
			}

			this.shoppingList.Mode = ShoppingList.ModeType.SelectingProducts;
			this.UpdateForm();
		}
		private void OnGoShopping(object sender, EventArgs e)
		{
			this.shoppingList.Mode = ShoppingList.ModeType.Shopping;
			this.UpdateForm();

			ListBuilder.Instance.UpdateShops();
		}

		/// <summary>
		/// Only bought products lose their Buy and Bought flags. A product marked to buy but not
		/// bought stays marked, so it carries over to the next list.
		/// </summary>
		private void OnFinish(object sender, EventArgs e)
		{
			foreach (ShoppingList.Product product in this.shoppingList.Products)
			{
				if(product.Bought)
				{
					product.Buy = false;
					product.Bought = false;
				}
			}
			this.shoppingList.Mode = ShoppingList.ModeType.SelectingProducts;
			this.UpdateForm();

			ListBuilder.Instance.UpdateShops();
		}
		/// <summary>
		/// Returns to selection without touching any flags, so Bought ticks stay as they were.
		/// </summary>
		private void OnCancelShopping(object sender, EventArgs e)
		{
			this.shoppingList.Mode = ShoppingList.ModeType.SelectingProducts;
			this.UpdateForm();

			ListBuilder.Instance.UpdateShops();
		}
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			
		}
		
		/// <summary>
		/// The save errors are only reported and e.Cancel is not set, so the form still closes.
		/// </summary>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				this.shoppingList.Save(this.ShoppingListFile);
				this.shoppingList.SaveCurrentShopping(this.CurrentShoppingListFile);
				// A null list makes MainForm_Deactivate skip its save during shutdown.
				this.shoppingList = null;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "PocketShopping", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
		}
		/// <summary>
		/// Non-null while a child dialog opened by this form is showing.
		/// </summary>
		private Form focusedForm = null;
		public Form FocusedForm
		{
			set
			{
				this.focusedForm = value;
			}
		}

		/// <summary>
		/// Saves when the form loses focus to something other than its own dialogs; failures are
		/// silently dropped.
		/// </summary>
		private void MainForm_Deactivate(object sender, System.EventArgs e)
		{
			if ((!this.Focused) && (this.focusedForm == null) && (this.shoppingList != null))
			{
				try
				{
					this.shoppingList.Save(this.ShoppingListFile);
					this.shoppingList.SaveCurrentShopping(this.CurrentShoppingListFile);
				}
				catch (Exception)
				{
				}

			}
		}
		/// <summary>
		/// The folder setting is read before and after the dialog so a change of data folder can be
		/// detected.
		/// </summary>
		public void ShowConfig()
		{
			string oldConfigFolder = AppSettings.GetValue("DataFolder", Path.Combine(this.AppDataFolder, "ShoppingList"));

			frmConfig config = new frmConfig();
			// Marks the dialog as focused so the deactivation it causes does not save into the old
			// folder mid-edit.
			this.focusedForm = config;

			if (config.ShowDialog() == DialogResult.OK)
			{
				Cursor.Current = Cursors.WaitCursor;
				try
				{
					string codebase = AppDomain.CurrentDomain.BaseDirectory;

					this.configFolder = AppSettings.GetValue("DataFolder", Path.Combine(this.AppDataFolder, "ShoppingList"));
					AppSettings.SetValue("DataFolder", this.configFolder);
					// Compares the raw setting values, before relative paths are resolved,
					// ignoring case. For example, "ShoppingList" and "shoppinglist" count as the
					// same folder.
					bool changedFolder = oldConfigFolder.ToLower() != this.configFolder.ToLower();

					if(!Path.IsPathRooted(this.configFolder))
					{
						this.configFolder = Path.Combine(codebase, this.configFolder);
					} 
					if (changedFolder)
					{
						string shoppingListFile = this.ShoppingListFile;

						// If the new folder already holds a list, that list replaces the one in
						// memory. Otherwise the current list is saved there, so it moves with the
						// user.
						if (File.Exists(shoppingListFile))
						{

							this.shoppingList.Clear();
							this.shoppingList.Load(shoppingListFile);
							this.shoppingList.LoadCurrentShopping(this.CurrentShoppingListFile);
							this.SuspendLayout();
							ListBuilder.Instance.UpdateShops();
							this.ResumeLayout();

						}
						else
						{
							Directory.CreateDirectory(this.configFolder);
							this.shoppingList.Save(shoppingListFile);
							this.shoppingList.SaveCurrentShopping(this.CurrentShoppingListFile);
						}
					}
					// The remaining settings are reapplied whether or not the folder changed; a
					// failure in any of them is reported by the catch below.
					this.shoppingList.Mode = ShoppingList.ModeType.SelectingProducts;
					
					this.Browser.ShowButtonPanel = AppSettings.GetValue("ShowToolbar", true);
					
					ShopsListBox shopsPage = (this.Browser.Pages.ShopsPage.Control as ShopsListBox);
					shopsPage.ScrollBarAlwaysVisible = AppSettings.GetValue("ScrollBarAlwaysVisible", false);
					shopsPage.UpdateTemplate();
					
					CategoriesListBox categoriesPage = (this.Browser.Pages.CategoriesPage.Control as CategoriesListBox);
					categoriesPage.ScrollBarAlwaysVisible = AppSettings.GetValue("ScrollBarAlwaysVisible", false);
					categoriesPage.UpdateTemplate();
					
					ProductsListBox productsPage = (this.Browser.Pages.ProductsPage.Control as ProductsListBox);
					productsPage.ScrollBarAlwaysVisible = AppSettings.GetValue("ScrollBarAlwaysVisible", false);
					productsPage.UpdateTemplate();

					this.UpdateForm();
					TotalCountersPanel countersPanel = Browser.Instance.TotalCountersPanel;
					countersPanel.Text = LangManager.GetString("AllStores");
					countersPanel.TotalPriceVisible = AppSettings.GetValue("ShowPrices", true);

					// Settings always leave edit mode switched off.
					this.Browser.Pages.EditMode = false;
				}
				catch (Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(ex.Message, "PocketShopping", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				}
				Cursor.Current = Cursors.Default;
			}
			// Reached whether or not the user pressed OK.
			this.focusedForm = null;

			config.Dispose();
		}
		/// <summary>
		/// Edits a product in a modal dialog. It returns true only when the user confirmed and the
		/// changes were written back.
		/// </summary>
		public bool ShowProductProperties(ShoppingList.Product product)
		{
			frmProduct form = new frmProduct();
			MainForm.Instance.FocusedForm = form;
			form.Category = product.Category;
			form.Shops = product.Shops;
			form.tbName.Text = product.Name;
			form.tbDescription.Text = product.Description;
			form.tbUnitType.Text = product.UnitType;

			bool res = false;
			if (form.ShowDialog() == DialogResult.OK)
			{

				product.Name = form.tbName.Text;
				product.Description = form.tbDescription.Text;
				product.UnitType = form.tbUnitType.Text;

				// A product moved to another category no longer belongs in the product page being
				// shown, so it is dropped from it.
				if (product.Category != form.Category)
				{
					product.Category = form.Category;					
					MainForm.Instance.Browser.Products.Remove(product);
				}
				List<ShoppingList.Shop> newShops = form.Shops;
				List<ShoppingList.Shop> deleteShops = new List<ShoppingList.Shop>();

				// The loop runs over a copy, so product.Shops can change inside it without
				// breaking the enumeration.
				foreach (ShoppingList.Shop shop in product.Shops)
				{
					deleteShops.Add(shop);
				}
				// The shop lists are compared in both directions. For example, a product in {A, B}
				// edited to {B, C} is removed from A and added to C, and B is left alone.
				foreach (ShoppingList.Shop shop in deleteShops)
				{
					if (!newShops.Contains(shop))
					{
						shop.RemoveProduct(product);
						// The product leaves the visible list only if it was just dropped from the
						// shop being browsed.
						if (shop == ListBuilder.Instance.CurrentShop)
						{
							MainForm.Instance.Browser.Products.Remove(product);
						}
					}
				}

				foreach (ShoppingList.Shop shop in newShops)
				{
					if (!product.Shops.Contains(shop))
					{
						shop.AddProduct(product);
					}
				}
				res = true;
			}
			MainForm.Instance.FocusedForm = null;

			form.Dispose();

			return res;
		}

		private void menuItemConfig_Click(object sender, System.EventArgs e)
		{
			this.ShowConfig();
		}

		/// <summary>
		/// Close raises the Closing event, which saves the list before the application exits.
		/// </summary>
		private void menuItemQuit_Click(object sender, System.EventArgs e)
		{
			Close();
			Application.Exit();
		}
		private void ListBuilder_ModifiedChanged(object sender, EventArgs e)
		{
		}
		/// <summary>
		/// Mirrors the edit-mode state that CheckEditMode applies to the menus and the button
		/// panel.
		/// </summary>
		public bool editMode = false;
		/// <summary>
		/// Keeps the three Edit Mode check marks, the button panel and the active menu in step. The
		/// menu follows the same rule as in UpdateForm.
		/// </summary>
		public void CheckEditMode(bool check)
		{
			this.editMode = check;
			this.menuItemEditMode.Checked = check;
			this.menuItemEditMode2.Checked = check;
			this.menuItemEditMode3.Checked = check;

			Browser.Instance.ButtonPanel.EditMode = check;
			if (this.editMode)
			{
				this.Menu = this.mainMenuEditMode;
				UpdateEditButtons();
			}
			else
			{
				switch (this.shoppingList.Mode)
				{
					case ShoppingList.ModeType.SelectingProducts:
						this.Menu = this.mainMenu;
						break;
					case ShoppingList.ModeType.Shopping:
						this.Menu = this.mainMenuShopping;
						break;
				}
			}
		}

		private void menuItemEditMode_Click(object sender, EventArgs e)
		{
			Browser.Pages.EditMode = !Browser.Pages.EditMode;
			// Switching mode empties the clipboard, so nothing cut or copied before can be pasted
			// afterwards.
			m_clipboardItems = null;
		}

		private void menuItemAbout_Click(object sender, EventArgs e)
		{
			frmAboutBox about = new frmAboutBox();
			MainForm.Instance.FocusedForm = about;
			about.ShowDialog();
			MainForm.Instance.FocusedForm = null;
			about.Dispose();
		}

		/// <summary>
		/// Products waiting for the timer to take them off the shopping page.
		/// </summary>
		protected List<ShoppingList.Product> productsToRemove = new List<ShoppingList.Product>();
		/// <summary>
		/// Stopping and starting the timer restarts its interval, so quick ticks are batched. For
		/// example, three products ticked 200 ms apart are all removed together 600 ms after the
		/// last tick.
		/// </summary>
		public void RemoveElapsedProduct(ShoppingList.Product product)
		{
			timerHideBoughtProducts.Enabled = false;
			productsToRemove.Add(product);
			this.timerHideBoughtProducts.Enabled = true;
		}

		/// <summary>
		/// Removal happens only while the products page is showing. Otherwise the queue is kept,
		/// the timer stops, and the queued products wait for the next tick.
		/// </summary>
		private void OnTimerHideBoughtProducts(object sender, System.EventArgs e)
		{
			if (this.productsToRemove.Count > 0)
			{
				if ((this.Browser.Pages.Products != null) && (this.Browser.Pages.SelectedPage == Browser.Pages.ProductsPage))
				{
					
					this.SuspendLayout();

					foreach (ShoppingList.Product product in this.productsToRemove)
					{
						this.Browser.Pages.Products.Remove(product);

					}
					// Drops group headers left with no products, meaning those followed by another
					// header or by the end of the list. For example, [H1, H2, p] loses H1. The
					// index steps back after each removal so the item that moved into that slot is
					// checked too.
					for (int i = 0; i < this.Browser.Pages.Products.Count; i++)
					{
						object o = this.Browser.Pages.Products[i];
						object next = (i < this.Browser.Pages.Products.Count - 1) ? this.Browser.Pages.Products[i + 1] : null;
						if (o is GroupHeader)
						{
							if (next == null || next is GroupHeader)
							{
								this.Browser.Pages.Products.RemoveAt(i--);
							}
						}
					}
					this.productsToRemove.Clear();

					this.ResumeLayout();
				}
			}				
			this.timerHideBoughtProducts.Enabled = false;

		}    

		/// <summary>
		/// Routes button-panel commands to the same handlers as the menu items. Unknown commands
		/// are ignored.
		/// </summary>
		private void OnCommand(object sender, CommandEventArgs e)
		{

			switch (e.Command)
			{
				case "Config":
					ShowConfig();
					break;
				case "New":
					NewShopping();
					break;
				case "Copy":
					this.menuItemCopy_Click(this.menuItemCopy, EventArgs.Empty);
					break;
				case "Cut":
					this.menuItemCut_Click(this.menuItemCut, EventArgs.Empty);
					break;
				case "Paste":
					this.menuItemPaste_Click(this.menuItemPaste, EventArgs.Empty);
					break;
				case "Delete":
					this.menuItemDelete_Click(this.menuItemDelete, EventArgs.Empty);
					break;
			}
		}
		
		/// <summary>
		/// Fills the clipboard from the ticked items. An unticked category still adds its own
		/// ticked products. An empty result clears the clipboard so Paste stays disabled.
		/// </summary>
		protected void CopyItems(bool bCut)
		{
			m_clipboardShop = ListBuilder.Instance.CurrentShop;

			// In the all-shops view there is no source shop, so a later cut does not remove
			// anything from a shop.
			if (ListBuilder.Instance.IsAllShops(m_clipboardShop))
				m_clipboardShop = null;

			m_clipboardItems = new List<object>();
			foreach (ShoppingList.Category cat in shoppingList.Categories)
			{
				if (cat.Selected)
				{
					// With a selected category inside a specific shop, all its products in that
					// shop are copied. In the all-shops view, the category itself is copied.
					if (m_clipboardShop != null)
					{
						foreach (ShoppingList.Product p in m_clipboardShop.Products)
						{
							if (p.Category == cat)
							{
								m_clipboardItems.Add(p);
							}
						}
					}
					else
					{
						m_clipboardItems.Add(cat);
					}

				}
				else
				{
					// Inside this branch cat.Selected is false, so only the product's own tick
					// counts.
					foreach (ShoppingList.Product p in cat.Products)
					{
						if (cat.Selected || p.Selected)
						{
							m_clipboardItems.Add(p);
						}
					}
				}


			}
			m_clipboardCut = bCut;
			if (m_clipboardItems.Count == 0)
			{
				m_clipboardShop = null;
				m_clipboardItems = null;
			}
			this.UpdateEditButtons();

		}
		private void menuItemCopy_Click(object sender, EventArgs e)
		{
			this.CopyItems(false);
		}

		private void menuItemCut_Click(object sender, EventArgs e)
		{
			this.CopyItems(true);
		}

		/// <summary>
		/// Pastes the clipboard into the category or shop being browsed. The clipboard holds only
		/// one paste and is emptied afterwards.
		/// </summary>
		private void menuItemPaste_Click(object sender, EventArgs e)
		{
			if (m_clipboardItems == null)
			{
				return;
			}

			ShoppingList.Category cat = ListBuilder.Instance.CurrentCategory;
			ShoppingList.Shop shop = ListBuilder.Instance.CurrentShop;
			if (ListBuilder.Instance.IsAllShops(shop))
				shop = null;
			bool bMod = false;
			ShoppingList.Product p;
			ShoppingList.Category c;
			// A cut first takes the items out of the shop they came from. When they came from the
			// all-shops view there is no source shop, and nothing is removed.
			if (m_clipboardCut)
			{
				foreach (object o in m_clipboardItems)
				{
					if (o is ShoppingList.Product)
					{
						p = o as ShoppingList.Product;
						if (m_clipboardShop != null)
						{
							m_clipboardShop.RemoveProduct(p);
						}
					}
					else if (o is ShoppingList.Category)
					{
						c = o as ShoppingList.Category;
						if (m_clipboardShop != null)
						{
							m_clipboardShop.RemoveCategory(c);
						}
					}
				}
			}
			foreach (object o in m_clipboardItems)
			{
				if (o is ShoppingList.Product)
				{
					p = o as ShoppingList.Product;
					if (cat != null)
					{
						// When the target category differs, a cut moves the product itself while a
						// copy adds a clone to that category.
						if (p.Category != cat)
						{
							if (m_clipboardCut)
							{
								p.Category = cat;
								bMod = true;
							}
							else
							{
								p = p.Clone(cat);
								bMod = true;
							}

						}
					}
					// With no specific shop shown, the product is not added anywhere. Instead each
					// of its shops is made to list its possibly new category.
					if (shop != null)
					{
						shop.AddProduct(p);
						bMod = true;
					}
					else
					{
						foreach (ShoppingList.Shop s in p.Shops)
						{
							if (!s.Categories.Contains(p.Category))
							{
								s.Categories.Add(p.Category);
							}
						}
						bMod = true;
					}
				}
				else if (o is ShoppingList.Category)
				{
					c = o as ShoppingList.Category;
					// Categories can only be pasted into a specific shop; in the all-shops view
					// they are skipped.
					if (shop != null)
					{
						shop.AddCategory(c);
						bMod = true;
					}
				}
			}
			this.m_clipboardCut = false;
			this.m_clipboardItems = null;
			this.m_clipboardShop = null;
			this.ClearSelected();
			if (bMod)
			{
				this.Browser.Pages.UpdateCurrentPage();
			}
			else
			{
				// Nothing was pasted, so the page is only redrawn without its ticks.
				this.Browser.Pages.SelectedPage.Control.Refresh();
			}
			this.UpdateEditButtons();
			this.UpdateTotalCounters();
		}

		/// <summary>
		/// After a paste or a delete nothing stays ticked, so a later operation takes only the
		/// items ticked for it.
		/// </summary>
		private void ClearSelected()
		{
			foreach (ShoppingList.Shop shop in this.shoppingList.Shops) shop.Selected = false;
			foreach (ShoppingList.Category cat in this.shoppingList.Categories)
			{
				cat.Selected = false;
				foreach (ShoppingList.Product p in cat.Products) p.Selected = false;
			}
		}

		/// <summary>
		/// Confirms before deleting; the removal itself runs in Delete_Result. Shops, whole
		/// categories and single products are collected in the same order the delete uses.
		/// </summary>
		private void menuItemDelete_Click(object sender, EventArgs e)
		{
			MessageDialog dlg = new MessageDialog();
			// The text takes the names of the selected items as {0}, like the single deletes.
			List<string> names = new List<string>();
			foreach (ShoppingList.Shop shop in this.shoppingList.Shops) if (shop.Selected) names.Add(shop.Name);
			foreach (ShoppingList.Category cat in this.shoppingList.Categories)
				if (cat.Selected) names.Add(cat.Name); else foreach (ShoppingList.Product p in cat.Products) if (p.Selected) names.Add(p.Name);
			dlg.Message = string.Format(LangManager.GetString("MsgBox_Delete"), string.Join(", ", names.ToArray())).Replace('|', '\n');
			dlg.OkText = LangManager.GetString("Yes");
			dlg.CancelText = LangManager.GetString("No");

			dlg.Result += new EventHandler<Fluid.Classes.DialogEventArgs>(this.Delete_Result);
			dlg.ShowModal(ShowTransition.SlideLeft);
		}

		private void Delete_Result(object sender, Fluid.Classes.DialogEventArgs e)
		{
			MessageDialog dlg = sender as MessageDialog;
			if (dlg != null) dlg.Dispose();

			if (e.Result == DialogResult.OK)
			{
				// Loops run backwards so removing an item does not shift the ones still to be
				// visited.
				for (int j = this.shoppingList.Shops.Count - 1; j >= 0; j--)
				{
					ShoppingList.Shop shop = this.shoppingList.Shops[j];
					if (shop.Selected)
					{
						this.shoppingList.RemoveShop(shop);
					}
				}
				for (int i = this.shoppingList.Categories.Count - 1; i >= 0; i--)
				{
					ShoppingList.Category cat = this.shoppingList.Categories[i];
					if (cat.Selected)
					{

						// Inside a specific shop a category only leaves that shop; in the
						// all-shops view it is removed from the whole list.
						if ((ListBuilder.Instance.CurrentShop != null)&& 
 (!ListBuilder.Instance.IsAllShops(ListBuilder.Instance.CurrentShop)))
						{
							ListBuilder.Instance.CurrentShop.RemoveCategory(cat);
						}
						else
						{
							shoppingList.RemoveCategory(cat);
						}
						
					}
					else
					{
						for (int k = cat.Products.Count - 1; k >= 0; k--)
						{
							ShoppingList.Product product = cat.Products[k];
							if (cat.Selected || product.Selected)
							{
								// The same rule applies to products: they leave only the current
								// shop when one is shown, and the whole list otherwise.
								if ((ListBuilder.Instance.CurrentShop != null) &&
										(!ListBuilder.Instance.IsAllShops(ListBuilder.Instance.CurrentShop)))
								{
									ListBuilder.Instance.CurrentShop.RemoveProduct(product);
								}
								else
								{
									shoppingList.RemoveProduct(product);
								}
							}
						}
					}
				}
				this.ClearSelected();
				this.Browser.Pages.UpdateCurrentPage();

				this.UpdateEditButtons();
				this.UpdateTotalCounters();
			}
		}

		/// <summary>
		/// Looks for a tick only at the level being browsed: products of the current category,
		/// categories of the current shop, or else shops.
		/// </summary>
		public void UpdateEditButtons()
		{
			bool check = false;
			if (editMode)
			{
				if (ListBuilder.Instance.CurrentCategory != null)
				{
					foreach (ShoppingList.Product product in ListBuilder.Instance.CurrentCategory.Products)
					{
						if (product.Selected)
						{
							check = true;
							break;
						}
					}
				}
				else if (ListBuilder.Instance.CurrentShop != null)
				{
					foreach (ShoppingList.Category cat in ListBuilder.Instance.CurrentShop.Categories)
					{
						if (cat.Selected)
						{
							check = true;
							break;
						}
					}
				}
				else
				{
					foreach (ShoppingList.Shop shop in this.shoppingList.Shops)
					{
						if (shop.Selected)
						{
							check = true;
							break;
						}
					}

				}
			}
			this.Browser.ButtonPanel.btnCopy.Enabled =
				editMode && check &&
				(ListBuilder.Instance.CurrentCategory != null || ListBuilder.Instance.CurrentShop != null);

			// Cut is never enabled at the all-shops level with no category open, so a selection
			// there can be copied but not cut.
			this.Browser.ButtonPanel.btnCut.Enabled =
				this.Browser.ButtonPanel.btnCopy.Enabled &&
				(ListBuilder.Instance.CurrentCategory != null ||
				(ListBuilder.Instance.IsAllShops(ListBuilder.Instance.CurrentShop)==false));

			this.Browser.ButtonPanel.btnDelete.Enabled = editMode && check;

			// Paste needs a filled clipboard and a category or shop to paste into; it does not
			// depend on any tick.
			this.Browser.ButtonPanel.btnPaste.Enabled =
				editMode && (m_clipboardItems != null) &&
				(ListBuilder.Instance.CurrentCategory != null || ListBuilder.Instance.CurrentShop != null);
		}

		private void menuItemImportExport_Click(object sender, EventArgs e)
		{
			frmImportExport dlg = new frmImportExport();

			// The dialog signals that the data changed by returning Yes rather than OK.
			if (dlg.ShowDialog() == DialogResult.Yes)
			{
				this.UpdateForm();
			}

			dlg.Dispose();
		}

		#region Codigo de Win Forms
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemMenu;
		private System.Windows.Forms.MenuItem menuItemGoShopping;
		private System.Windows.Forms.MenuItem menuItemNewShopping;
		private System.Windows.Forms.MenuItem menuItemConfig;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItemQuit;
		private Fluid.Controls.FluidHost Host;
		private System.Windows.Forms.MenuItem menuItemEditMode;
		private System.Windows.Forms.MenuItem menuItemAbout;
		/// <summary>
		/// Started by RemoveElapsedProduct and stopped on each tick, so it fires at most once per
		/// batch.
		/// </summary>
		private System.Windows.Forms.Timer timerHideBoughtProducts;
		private System.Windows.Forms.MainMenu mainMenuShopping;
		private System.Windows.Forms.MainMenu mainMenuEditMode;
		private System.Windows.Forms.MenuItem menuItemEdit;
		private System.Windows.Forms.MenuItem menuItemCopy;
		private System.Windows.Forms.MenuItem menuItemCut;
		private System.Windows.Forms.MenuItem menuItemPaste;
		private System.Windows.Forms.MenuItem menuItemDelete;
		private System.Windows.Forms.MenuItem menuItemFinish;
		private System.Windows.Forms.MenuItem menuItemMenu3;
		private System.Windows.Forms.MenuItem menuItemNewShopping3;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuItemEditMode3;
		private System.Windows.Forms.MenuItem menuItemConfig3;
		private System.Windows.Forms.MenuItem menuItem17;
		private System.Windows.Forms.MenuItem menuItemAbout3;
		private System.Windows.Forms.MenuItem menuItemQuit3;
		private System.Windows.Forms.MenuItem menuItemMenu2;
		private System.Windows.Forms.MenuItem menuItemNewShopping2;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItemEditMode2;
		private System.Windows.Forms.MenuItem menuItemConfig2;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItemAbout2;
		private System.Windows.Forms.MenuItem menuItemQuit2;
		private System.Windows.Forms.MenuItem menuItemImportExport;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItemCancelShopping;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemGoShopping = new System.Windows.Forms.MenuItem();
			this.menuItemMenu = new System.Windows.Forms.MenuItem();
			this.menuItemNewShopping = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItemEditMode = new System.Windows.Forms.MenuItem();
			this.menuItemConfig = new System.Windows.Forms.MenuItem();
			this.menuItemImportExport = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.menuItemQuit = new System.Windows.Forms.MenuItem();
			this.imageList = new System.Windows.Forms.ImageList();
			this.Host = new Fluid.Controls.FluidHost();
			this.timerHideBoughtProducts = new System.Windows.Forms.Timer();
			this.mainMenuShopping = new System.Windows.Forms.MainMenu();
			this.menuItemFinish = new System.Windows.Forms.MenuItem();
			this.menuItemMenu3 = new System.Windows.Forms.MenuItem();
			this.menuItemNewShopping3 = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.menuItemEditMode3 = new System.Windows.Forms.MenuItem();
			this.menuItemConfig3 = new System.Windows.Forms.MenuItem();
			this.menuItem17 = new System.Windows.Forms.MenuItem();
			this.menuItemAbout3 = new System.Windows.Forms.MenuItem();
			this.menuItemQuit3 = new System.Windows.Forms.MenuItem();
			this.mainMenuEditMode = new System.Windows.Forms.MainMenu();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemCopy = new System.Windows.Forms.MenuItem();
			this.menuItemCut = new System.Windows.Forms.MenuItem();
			this.menuItemPaste = new System.Windows.Forms.MenuItem();
			this.menuItemDelete = new System.Windows.Forms.MenuItem();
			this.menuItemMenu2 = new System.Windows.Forms.MenuItem();
			this.menuItemNewShopping2 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItemEditMode2 = new System.Windows.Forms.MenuItem();
			this.menuItemConfig2 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItemAbout2 = new System.Windows.Forms.MenuItem();
			this.menuItemQuit2 = new System.Windows.Forms.MenuItem();
			this.menuItemCancelShopping = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemGoShopping);
			this.mainMenu.MenuItems.Add(this.menuItemMenu);
			resources.ApplyResources(this.menuItemGoShopping, "menuItemGoShopping");
			this.menuItemGoShopping.Click += new System.EventHandler(this.OnGoShopping);
			// 
			// menuItemMenu
			// 
			this.menuItemMenu.MenuItems.Add(this.menuItemNewShopping);
			this.menuItemMenu.MenuItems.Add(this.menuItem3);
			this.menuItemMenu.MenuItems.Add(this.menuItemEditMode);
			this.menuItemMenu.MenuItems.Add(this.menuItemConfig);
			this.menuItemMenu.MenuItems.Add(this.menuItemImportExport);
			this.menuItemMenu.MenuItems.Add(this.menuItem2);
			this.menuItemMenu.MenuItems.Add(this.menuItemAbout);
			this.menuItemMenu.MenuItems.Add(this.menuItemQuit);
			resources.ApplyResources(this.menuItemMenu, "menuItemMenu");
			// 
			// menuItemNewShopping
			// 
			resources.ApplyResources(this.menuItemNewShopping, "menuItemNewShopping");
			this.menuItemNewShopping.Click += new System.EventHandler(this.OnNewShopping);
			// 
			// menuItem3
			// 
			resources.ApplyResources(this.menuItem3, "menuItem3");
			// 
			// menuItemEditMode
			// 
			resources.ApplyResources(this.menuItemEditMode, "menuItemEditMode");
			this.menuItemEditMode.Click += new System.EventHandler(this.menuItemEditMode_Click);
			// 
			// menuItemConfig
			// 
			resources.ApplyResources(this.menuItemConfig, "menuItemConfig");
			this.menuItemConfig.Click += new System.EventHandler(this.menuItemConfig_Click);
			// 
			// menuItemImportExport
			// 
			resources.ApplyResources(this.menuItemImportExport, "menuItemImportExport");
			this.menuItemImportExport.Click += new System.EventHandler(this.menuItemImportExport_Click);
			// 
			// menuItem2
			// 
			resources.ApplyResources(this.menuItem2, "menuItem2");
			// 
			// menuItemAbout
			// 
			resources.ApplyResources(this.menuItemAbout, "menuItemAbout");
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// menuItemQuit
			// 
			resources.ApplyResources(this.menuItemQuit, "menuItemQuit");
			this.menuItemQuit.Click += new System.EventHandler(this.menuItemQuit_Click);
			// 
			// imageList
			// 
			resources.ApplyResources(this.imageList, "imageList");
			// 
			// Host
			// 
			resources.ApplyResources(this.Host, "Host");
			this.Host.Name = "Host";
			// 
			// timerHideBoughtProducts
			// 
			this.timerHideBoughtProducts.Interval = 600;
			this.timerHideBoughtProducts.Tick += new System.EventHandler(this.OnTimerHideBoughtProducts);
			// 
			// mainMenuShopping
			// 
			this.mainMenuShopping.MenuItems.Add(this.menuItemFinish);
			this.mainMenuShopping.MenuItems.Add(this.menuItemMenu3);
			// 
			// menuItemFinish
			// 
			resources.ApplyResources(this.menuItemFinish, "menuItemFinish");
			this.menuItemFinish.Click += new System.EventHandler(this.OnFinish);
			// 
			// menuItemMenu3
			// 
			this.menuItemMenu3.MenuItems.Add(this.menuItemNewShopping3);
			this.menuItemMenu3.MenuItems.Add(this.menuItem14);
			this.menuItemMenu3.MenuItems.Add(this.menuItemEditMode3);
			this.menuItemMenu3.MenuItems.Add(this.menuItemConfig3);
			this.menuItemMenu3.MenuItems.Add(this.menuItem17);
			this.menuItemMenu3.MenuItems.Add(this.menuItemAbout3);
			this.menuItemMenu3.MenuItems.Add(this.menuItemQuit3);
			this.menuItemMenu3.MenuItems.Add(this.menuItem4);
			this.menuItemMenu3.MenuItems.Add(this.menuItemCancelShopping);
			resources.ApplyResources(this.menuItemMenu3, "menuItemMenu3");
			// 
			// menuItemNewShopping3
			// 
			resources.ApplyResources(this.menuItemNewShopping3, "menuItemNewShopping3");
			this.menuItemNewShopping3.Click += new System.EventHandler(this.OnNewShopping);
			// 
			// menuItem14
			// 
			resources.ApplyResources(this.menuItem14, "menuItem14");
			// 
			// menuItemEditMode3
			// 
			resources.ApplyResources(this.menuItemEditMode3, "menuItemEditMode3");
			this.menuItemEditMode3.Click += new System.EventHandler(this.menuItemEditMode_Click);
			// 
			// menuItemConfig3
			// 
			resources.ApplyResources(this.menuItemConfig3, "menuItemConfig3");
			this.menuItemConfig3.Click += new System.EventHandler(this.menuItemConfig_Click);
			// 
			// menuItem17
			// 
			resources.ApplyResources(this.menuItem17, "menuItem17");
			// 
			// menuItemAbout3
			// 
			resources.ApplyResources(this.menuItemAbout3, "menuItemAbout3");
			this.menuItemAbout3.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// menuItemQuit3
			// 
			resources.ApplyResources(this.menuItemQuit3, "menuItemQuit3");
			this.menuItemQuit3.Click += new System.EventHandler(this.menuItemQuit_Click);
			// 
			// mainMenuEditMode
			// 
			this.mainMenuEditMode.MenuItems.Add(this.menuItemEdit);
			this.mainMenuEditMode.MenuItems.Add(this.menuItemMenu2);
			// 
			// menuItemEdit
			// 
			this.menuItemEdit.MenuItems.Add(this.menuItemCopy);
			this.menuItemEdit.MenuItems.Add(this.menuItemCut);
			this.menuItemEdit.MenuItems.Add(this.menuItemPaste);
			this.menuItemEdit.MenuItems.Add(this.menuItemDelete);
			resources.ApplyResources(this.menuItemEdit, "menuItemEdit");
			// 
			// menuItemCopy
			// 
			resources.ApplyResources(this.menuItemCopy, "menuItemCopy");
			this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
			// 
			// menuItemCut
			// 
			resources.ApplyResources(this.menuItemCut, "menuItemCut");
			this.menuItemCut.Click += new System.EventHandler(this.menuItemCut_Click);
			// 
			// menuItemPaste
			// 
			resources.ApplyResources(this.menuItemPaste, "menuItemPaste");
			this.menuItemPaste.Click += new System.EventHandler(this.menuItemPaste_Click);
			// 
			// menuItemDelete
			// 
			resources.ApplyResources(this.menuItemDelete, "menuItemDelete");
			this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
			// 
			// menuItemMenu2
			// 
			this.menuItemMenu2.MenuItems.Add(this.menuItemNewShopping2);
			this.menuItemMenu2.MenuItems.Add(this.menuItem6);
			this.menuItemMenu2.MenuItems.Add(this.menuItemEditMode2);
			this.menuItemMenu2.MenuItems.Add(this.menuItemConfig2);
			this.menuItemMenu2.MenuItems.Add(this.menuItem9);
			this.menuItemMenu2.MenuItems.Add(this.menuItemAbout2);
			this.menuItemMenu2.MenuItems.Add(this.menuItemQuit2);
			resources.ApplyResources(this.menuItemMenu2, "menuItemMenu2");
			// 
			// menuItemNewShopping2
			// 
			resources.ApplyResources(this.menuItemNewShopping2, "menuItemNewShopping2");
			this.menuItemNewShopping2.Click += new System.EventHandler(this.OnNewShopping);
			// 
			// menuItem6
			// 
			resources.ApplyResources(this.menuItem6, "menuItem6");
			// 
			// menuItemEditMode2
			// 
			resources.ApplyResources(this.menuItemEditMode2, "menuItemEditMode2");
			this.menuItemEditMode2.Click += new System.EventHandler(this.menuItemEditMode_Click);
			// 
			// menuItemConfig2
			// 
			resources.ApplyResources(this.menuItemConfig2, "menuItemConfig2");
			this.menuItemConfig2.Click += new System.EventHandler(this.menuItemConfig_Click);
			// 
			// menuItem9
			// 
			resources.ApplyResources(this.menuItem9, "menuItem9");
			// 
			// menuItemAbout2
			// 
			resources.ApplyResources(this.menuItemAbout2, "menuItemAbout2");
			this.menuItemAbout2.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// menuItemQuit2
			// 
			resources.ApplyResources(this.menuItemQuit2, "menuItemQuit2");
			this.menuItemQuit2.Click += new System.EventHandler(this.menuItemQuit_Click);
			// 
			// menuItemCancelShopping
			// 
			resources.ApplyResources(this.menuItemCancelShopping, "menuItemCancelShopping");
			this.menuItemCancelShopping.Click += new System.EventHandler(this.OnCancelShopping);
			// 
			// menuItem4
			// 
			resources.ApplyResources(this.menuItem4, "menuItem4");
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.Host);
			this.Menu = this.mainMenu;
			this.Name = "MainForm";
			this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
