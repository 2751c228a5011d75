/*
 * Dialog for entering a shop's name and description through the public tbName and tbDescription
 * boxes. The constructor builds the controls, localizes the menu and form, and then moves the
 * form's title into the header while showing the main form's title. The OK and Cancel menu items
 * set DialogResult, and the Closing handler refuses an OK close while the name is empty.
 */
using System;
using System.Windows.Forms;
using SenseSDK.Util;
using static PocketShopping.ShoppingList;
using Mswp = Microsoft.WindowsMobile.PocketOutlook;
using Fluid;
using System.Resources;
using LocalizeUtil;

namespace PocketShopping
{
    public class frmShop : SenseForm
    {
        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
 
        private System.Windows.Forms.Label _Name;
        public System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem menuItemOK;
        private System.Windows.Forms.MenuItem menuItemCancel;
        public System.Windows.Forms.TextBox tbDescription;
        private System.Windows.Forms.Label Description;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmShop));
            this._Name = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemOK = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.Description = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _Name
            // 
            resources.ApplyResources(this._Name, "_Name");
            this._Name.Name = "_Name";
            // 
            // tbName
            // 
            resources.ApplyResources(this.tbName, "tbName");
            this.tbName.Name = "tbName";
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItemOK);
            this.mainMenu.MenuItems.Add(this.menuItemCancel);
            // 
            // menuItemOK
            // 
            resources.ApplyResources(this.menuItemOK, "menuItemOK");
            this.menuItemOK.Click += new System.EventHandler(this.menuItemOK_Click);
            // 
            // menuItemCancel
            // 
            resources.ApplyResources(this.menuItemCancel, "menuItemCancel");
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            // 
            // tbDescription
            // 
            this.tbDescription.AcceptsReturn = true;
            resources.ApplyResources(this.tbDescription, "tbDescription");
            this.tbDescription.Name = "tbDescription";
            // 
            // Description
            // 
            resources.ApplyResources(this.Description, "Description");
            this.Description.Name = "Description";
            // 
            // frmShop
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.Description);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this._Name);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "frmShop";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmShop_Closing);
            this.ResumeLayout(false);

        }
        #endregion

        protected LocalizedForm localizedForm = new LocalizedForm();

        public frmShop()
        {
            InitializeComponent();
            // The menu items are registered before Localize(this) runs on the whole form.
            localizedForm.AddMenuName(menuItemOK, "OK");
            localizedForm.AddMenuName(menuItemCancel, "Cancel");
            localizedForm.Localize(this);

            ShowSeparators = false;
            this.UpdateListControl();
            // The header takes the localized title before Text is overwritten, so these two lines
            // must stay in this order.
            this.HeaderText = this.Text;
            this.Text = MainForm.Instance.Text;
        }

        private void menuItemOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, which passes through
            // frmShop_Closing.
            this.DialogResult = DialogResult.OK;
        }

        private void menuItemCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void frmShop_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the length is checked, so a name of spaces is accepted; a Cancel close is never
            // blocked.
            if (this.DialogResult == DialogResult.OK && tbName.Text.Length == 0)
                e.Cancel = true;
        }
        
    }
}
