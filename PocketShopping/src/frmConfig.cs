/*
 * Loads the stored preferences into the dialog's controls when the form loads and, when the user
 * confirms, copies them back into AppSettings and writes them to disk at once. The constructor
 * builds the controls first and then hands the two menu items and the form to a LocalizedForm for
 * translation. The language list comes from LangManager, and confirming both switches the current
 * pack and stores its short name. A close that ends with an OK result runs the same save path
 * again. The browse button changes only the text box until OK is chosen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SenseSDK.Util;
using System.Resources;
using LocalizeUtil;

namespace PocketShopping
{
    /// <summary>
    /// Settings dialog with a General tab (language, data folder) and a View tab (display options).
    /// Values are read from AppSettings on Load and written back on OK.
    /// </summary>
    public class frmConfig : SenseForm
    {
        #region Windows Form Designer generated code
        /// <summary>
        /// Disposed together with the form, and only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem menuItemOK;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage General;
        private System.Windows.Forms.TabPage View;
        private System.Windows.Forms.ComboBox cbLanguage;
        private System.Windows.Forms.Label Language;
        private System.Windows.Forms.TextBox tbDataFolder;
        private System.Windows.Forms.Label DataFolder;
        private System.Windows.Forms.CheckBox HideBoughtProducts;
        private System.Windows.Forms.CheckBox ShowShopDescription;
        private System.Windows.Forms.CheckBox ShowCategoryDescription;
        private System.Windows.Forms.CheckBox ShowProductDescription;
        private System.Windows.Forms.CheckBox ShowAlphabeticalHeaders;
        private System.Windows.Forms.CheckBox ShowPrices;
        private System.Windows.Forms.CheckBox ShowToolbar;

        private System.Windows.Forms.CheckBox ShowUnits;
        private System.Windows.Forms.CheckBox ScrollBarAlwaysVisible;
        private System.Windows.Forms.CheckBox SortProductsAlphabetically;
        private System.Windows.Forms.Button BrowseFolder;

        /// <summary>
        /// Holds the menu-item-to-key pairs that Localize uses. It is created before the
        /// constructor body runs, so it is ready when the menu items are registered.
        /// </summary>
        protected LocalizedForm localizedForm = new LocalizedForm();
        public frmConfig()
        {
            InitializeComponent();
            // The menu items are registered with the keys "OK" and "Cancel" before Localize runs,
            // so their captions are translated along with the form's controls.
            localizedForm.AddMenuName(menuItemOK, "OK");
            localizedForm.AddMenuName(menuItemCancel, "Cancel");
            localizedForm.Localize(this);
        }

        /// <summary>
        /// Wired to the OK menu item. The language is applied first, then every setting is stored,
        /// then the file is saved, and only then is the result set.
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            // The "..." placeholder, added when no language packs exist, is a string rather than a
            // LangPack, so it clears the current language.
            if (cbLanguage.SelectedItem is LangPack)
            {
                LangManager.Instance.Current = cbLanguage.SelectedItem as LangPack;
            }
            else
            {
                LangManager.Instance.Current = null;
            }
            // The language is stored as the pack's ShortName, or as an empty string when no pack
            // is chosen.
            if (LangManager.Instance.Current != null)
                AppSettings.SetValue("Language", LangManager.Instance.Current.ShortName);
            else
                AppSettings.SetValue("Language", "");
            // The folder is stored exactly as it appears in the text box, whether it was typed or
            // chosen with the browse dialog.
            AppSettings.SetValue("DataFolder", tbDataFolder.Text);
            // Each key written here matches the one read in frmConfig_Load. A key renamed in only
            // one place makes that option fall back to its default on the next load.
            AppSettings.SetValue("ShowToolbar", ShowToolbar.Checked);
            AppSettings.SetValue("ShowUnits", ShowUnits.Checked);
            AppSettings.SetValue("ShowPrices", ShowPrices.Checked);
            AppSettings.SetValue("ShowAlphabeticalHeaders", ShowAlphabeticalHeaders.Checked);
            AppSettings.SetValue("SortProductsAlphabetically", SortProductsAlphabetically.Checked);
            AppSettings.SetValue("ShowProductDescription", ShowProductDescription.Checked);
            AppSettings.SetValue("ShowCategoryDescription", ShowCategoryDescription.Checked);
            AppSettings.SetValue("ShowShopDescription", ShowShopDescription.Checked);
            AppSettings.SetValue("HideBoughtProducts", HideBoughtProducts.Checked);
            AppSettings.SetValue("ScrollBarAlwaysVisible", ScrollBarAlwaysVisible.Checked);
            
            // Saved straight away, so the choices persist even if the caller ignores the dialog
            // result.
            AppSettings.Save();

            // When the form is shown modally, setting the result closes it, which raises Closed
            // and leads frmConfig_Closed to call this method once more.
            this.DialogResult = DialogResult.OK;
        }
        
        private void OnCancel(object sender, EventArgs e)
        {
            // Nothing is written, so any edits made in the controls are dropped with the form.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Routes a tap on the browse button to the same handler as its Click event.
        /// </summary>
        protected override void OnItemClick(object sender)
        {
            // Taps on any other control are ignored here.
            if (sender == BrowseFolder)
            {
                this.btnBrowseFolder_Click(sender, new EventArgs());
            }
            
        }

       
        private void frmConfig_Load(object sender, EventArgs e)
        {
            // With no stored value, the data folder defaults to the main form's ConfigFolder.
            // Toolbar, units, prices, headers and sorting default to on; the rest default to off.
            tbDataFolder.Text = AppSettings.GetValue("DataFolder", MainForm.Instance.ConfigFolder);
            ShowToolbar.Checked = AppSettings.GetValue("ShowToolbar", true);
            ShowUnits.Checked = AppSettings.GetValue("ShowUnits", true);
            ShowPrices.Checked = AppSettings.GetValue("ShowPrices", true);
            ShowAlphabeticalHeaders.Checked = AppSettings.GetValue("ShowAlphabeticalHeaders", true);
            SortProductsAlphabetically.Checked = AppSettings.GetValue("SortProductsAlphabetically", true);
            ShowProductDescription.Checked = AppSettings.GetValue("ShowProductDescription", false);
            ShowCategoryDescription.Checked = AppSettings.GetValue("ShowCategoryDescription", false);
            ShowShopDescription.Checked = AppSettings.GetValue("ShowShopDescription", false);
            HideBoughtProducts.Checked = AppSettings.GetValue("HideBoughtProducts", false);
            ScrollBarAlwaysVisible.Checked = AppSettings.GetValue("ScrollBarAlwaysVisible", false);
            
            // With no language packs, a placeholder entry keeps the combo box from being empty.
            if (LangManager.Instance.LangPacks.Count > 0)
            {
                // The combo box holds the LangPack objects themselves, which is what lets OnOK
                // test the selection with an is check.
                foreach (LangPack pack in LangManager.Instance.LangPacks)
                {
                    cbLanguage.Items.Add(pack);
                }
                cbLanguage.SelectedItem = LangManager.Instance.Current;
            }
            else
            {
                cbLanguage.Items.Add("...");
                cbLanguage.SelectedIndex = 0;
            }

            // The form's own title moves into the header, and the caption shows the main form's
            // title.
            this.UpdateListControl();
            this.HeaderText = this.Text;
            this.Text = MainForm.Instance.Text;
        }

        /// <summary>
        /// Any close that leaves an OK result saves the choices. After the OK menu item this runs
        /// OnOK a second time and writes the same values again.
        /// </summary>
        private void frmConfig_Closed(object sender, EventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                OnOK(sender, e);
            }
        }

        private void btnBrowseFolder_Click(object sender, System.EventArgs e)
        {
            SenseSDK.Util.FileDialog fileDialog = new SenseSDK.Util.FileDialog();
            fileDialog.Mode = SenseSDK.Util.FileDialog.DialogMode.Folder;
            fileDialog.Text = this.Text;
            
            //set the inital directory
            fileDialog.SelectedFile = tbDataFolder.Text;
            // The dialog starts at the current text. A folder replaces the text box only when the
            // dialog returns OK, so cancelling keeps the old path.
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                tbDataFolder.Text = fileDialog.SelectedFile;
            }
            // A new dialog is created for each click and released here after use.
            fileDialog.Dispose();
        }

        private void frmConfig_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Escape:
                    break;
                case System.Windows.Forms.Keys.Enter:
                    break;
                case System.Windows.Forms.Keys.Up:
                    break;
                case System.Windows.Forms.Keys.Down:
                    break;
                case System.Windows.Forms.Keys.Space:
                    break;
                default:
                    break;
            }
        }

        private void OnSelectedLanguage(object sender, EventArgs e)
        {
        }

        #endregion
        /// <summary>
        /// Releases the designer container before the base form's resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and applies their texts, positions and sizes from the form's
        /// resources. It then wires the menu items, the browse button and the Load, Closed and
        /// KeyDown handlers. Layout stays suspended while the controls are added to the tabs.
        /// KeyPreview is on, so the form's KeyDown sees keys before the focused control does.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConfig));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemOK = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.General = new System.Windows.Forms.TabPage();
            this.Language = new System.Windows.Forms.Label();
            this.cbLanguage = new System.Windows.Forms.ComboBox();
            this.DataFolder = new System.Windows.Forms.Label();
            this.tbDataFolder = new System.Windows.Forms.TextBox();
            this.View = new System.Windows.Forms.TabPage();
            this.SortProductsAlphabetically = new System.Windows.Forms.CheckBox();
            this.ScrollBarAlwaysVisible = new System.Windows.Forms.CheckBox();
            this.ShowToolbar = new System.Windows.Forms.CheckBox();
            this.ShowUnits = new System.Windows.Forms.CheckBox();
            this.ShowPrices = new System.Windows.Forms.CheckBox();
            this.ShowShopDescription = new System.Windows.Forms.CheckBox();
            this.ShowCategoryDescription = new System.Windows.Forms.CheckBox();
            this.ShowProductDescription = new System.Windows.Forms.CheckBox();
            this.ShowAlphabeticalHeaders = new System.Windows.Forms.CheckBox();
            this.HideBoughtProducts = new System.Windows.Forms.CheckBox();
            this.BrowseFolder = new System.Windows.Forms.Button();
            this.tabControl.SuspendLayout();
            this.General.SuspendLayout();
            this.View.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItemOK);
            this.mainMenu.MenuItems.Add(this.menuItemCancel);
            // 
            // menuItemOK
            // 
            resources.ApplyResources(this.menuItemOK, "menuItemOK");
            this.menuItemOK.Click += new System.EventHandler(this.OnOK);
            // 
            // menuItemCancel
            // 
            resources.ApplyResources(this.menuItemCancel, "menuItemCancel");
            this.menuItemCancel.Click += new System.EventHandler(this.OnCancel);
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.General);
            this.tabControl.Controls.Add(this.View);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // General
            // 
            this.General.Controls.Add(this.BrowseFolder);
            this.General.Controls.Add(this.Language);
            this.General.Controls.Add(this.cbLanguage);
            this.General.Controls.Add(this.DataFolder);
            this.General.Controls.Add(this.tbDataFolder);
            resources.ApplyResources(this.General, "General");
            this.General.Name = "General";
            // 
            // Language
            // 
            resources.ApplyResources(this.Language, "Language");
            this.Language.Name = "Language";
            // 
            // cbLanguage
            // 
            resources.ApplyResources(this.cbLanguage, "cbLanguage");
            this.cbLanguage.Name = "cbLanguage";
            // 
            // DataFolder
            // 
            resources.ApplyResources(this.DataFolder, "DataFolder");
            this.DataFolder.Name = "DataFolder";
            // 
            // tbDataFolder
            // 
            resources.ApplyResources(this.tbDataFolder, "tbDataFolder");
            this.tbDataFolder.Name = "tbDataFolder";
            // 
            // View
            // 
            this.View.Controls.Add(this.SortProductsAlphabetically);
            this.View.Controls.Add(this.ScrollBarAlwaysVisible);
            this.View.Controls.Add(this.ShowToolbar);
            this.View.Controls.Add(this.ShowUnits);
            this.View.Controls.Add(this.ShowPrices);
            this.View.Controls.Add(this.ShowShopDescription);
            this.View.Controls.Add(this.ShowCategoryDescription);
            this.View.Controls.Add(this.ShowProductDescription);
            this.View.Controls.Add(this.ShowAlphabeticalHeaders);
            this.View.Controls.Add(this.HideBoughtProducts);
            resources.ApplyResources(this.View, "View");
            this.View.Name = "View";
            // 
            // SortProductsAlphabetically
            // 
            resources.ApplyResources(this.SortProductsAlphabetically, "SortProductsAlphabetically");
            this.SortProductsAlphabetically.Name = "SortProductsAlphabetically";
            // 
            // ScrollBarAlwaysVisible
            // 
            resources.ApplyResources(this.ScrollBarAlwaysVisible, "ScrollBarAlwaysVisible");
            this.ScrollBarAlwaysVisible.Name = "ScrollBarAlwaysVisible";
            // 
            // ShowToolbar
            // 
            resources.ApplyResources(this.ShowToolbar, "ShowToolbar");
            this.ShowToolbar.Name = "ShowToolbar";
            // 
            // ShowUnits
            // 
            resources.ApplyResources(this.ShowUnits, "ShowUnits");
            this.ShowUnits.Name = "ShowUnits";
            // 
            // ShowPrices
            // 
            resources.ApplyResources(this.ShowPrices, "ShowPrices");
            this.ShowPrices.Name = "ShowPrices";
            // 
            // ShowShopDescription
            // 
            resources.ApplyResources(this.ShowShopDescription, "ShowShopDescription");
            this.ShowShopDescription.Name = "ShowShopDescription";
            // 
            // ShowCategoryDescription
            // 
            resources.ApplyResources(this.ShowCategoryDescription, "ShowCategoryDescription");
            this.ShowCategoryDescription.Name = "ShowCategoryDescription";
            // 
            // ShowProductDescription
            // 
            resources.ApplyResources(this.ShowProductDescription, "ShowProductDescription");
            this.ShowProductDescription.Name = "ShowProductDescription";
            // 
            // ShowAlphabeticalHeaders
            // 
            resources.ApplyResources(this.ShowAlphabeticalHeaders, "ShowAlphabeticalHeaders");
            this.ShowAlphabeticalHeaders.Name = "ShowAlphabeticalHeaders";
            // 
            // HideBoughtProducts
            // 
            resources.ApplyResources(this.HideBoughtProducts, "HideBoughtProducts");
            this.HideBoughtProducts.Name = "HideBoughtProducts";
            // 
            // BrowseFolder
            // 
            resources.ApplyResources(this.BrowseFolder, "BrowseFolder");
            this.BrowseFolder.Name = "BrowseFolder";
            this.BrowseFolder.Click += new System.EventHandler(this.btnBrowseFolder_Click);
            // 
            // frmConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tabControl);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "frmConfig";
            this.Closed += new System.EventHandler(this.frmConfig_Closed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmConfig_KeyDown);
            this.Load += new System.EventHandler(this.frmConfig_Load);
            this.tabControl.ResumeLayout(false);
            this.General.ResumeLayout(false);
            this.View.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        
    }
}
