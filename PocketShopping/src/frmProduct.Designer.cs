namespace PocketShopping
{
	partial class frmProduct
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmProduct));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemOK = new System.Windows.Forms.MenuItem();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.General = new System.Windows.Forms.TabPage();
			this._Name = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.Description = new System.Windows.Forms.Label();
			this.tbDescription = new System.Windows.Forms.TextBox();
			this.UnitType = new System.Windows.Forms.Label();
			this.tbUnitType = new System.Windows.Forms.ComboBox();
			this.SetShops = new System.Windows.Forms.TabPage();
			this.ChangeCategory = new System.Windows.Forms.TabPage();
			this.tabControl.SuspendLayout();
			this.General.SuspendLayout();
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
			this.menuItemOK.Click += new System.EventHandler(this.menuItemOK_Click);
			// 
			// menuItemCancel
			// 
			resources.ApplyResources(this.menuItemCancel, "menuItemCancel");
			this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
			// 
			// tabControl
			// 
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Controls.Add(this.General);
			this.tabControl.Controls.Add(this.SetShops);
			this.tabControl.Controls.Add(this.ChangeCategory);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			// 
			// General
			// 
			this.General.Controls.Add(this._Name);
			this.General.Controls.Add(this.tbName);
			this.General.Controls.Add(this.Description);
			this.General.Controls.Add(this.tbDescription);
			this.General.Controls.Add(this.UnitType);
			this.General.Controls.Add(this.tbUnitType);
			resources.ApplyResources(this.General, "General");
			this.General.Name = "General";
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
			// Description
			// 
			resources.ApplyResources(this.Description, "Description");
			this.Description.Name = "Description";
			// 
			// tbDescription
			// 
			this.tbDescription.AcceptsReturn = true;
			resources.ApplyResources(this.tbDescription, "tbDescription");
			this.tbDescription.Name = "tbDescription";
			// 
			// UnitType
			// 
			resources.ApplyResources(this.UnitType, "UnitType");
			this.UnitType.Name = "UnitType";
			// 
			// tbUnitType
			// 
			this.tbUnitType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			resources.ApplyResources(this.tbUnitType, "tbUnitType");
			this.tbUnitType.Name = "tbUnitType";
			// 
			// SetShops
			// 
			resources.ApplyResources(this.SetShops, "SetShops");
			this.SetShops.Name = "SetShops";
			// 
			// ChangeCategory
			// 
			resources.ApplyResources(this.ChangeCategory, "ChangeCategory");
			this.ChangeCategory.Name = "ChangeCategory";
			// 
			// frmProduct
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.Controls.Add(this.tabControl);
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "frmProduct";
			this.Load += new System.EventHandler(this.frmProduct_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmProduct_Closing);
			this.tabControl.ResumeLayout(false);
			this.General.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemOK;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage General;
		private System.Windows.Forms.Label _Name;
		public System.Windows.Forms.TextBox tbName;
		private System.Windows.Forms.Label Description;
		public System.Windows.Forms.TextBox tbDescription;
		private System.Windows.Forms.Label UnitType;
		public System.Windows.Forms.ComboBox tbUnitType;
		private System.Windows.Forms.TabPage ChangeCategory;
		private System.Windows.Forms.TabPage SetShops;

	 protected ShoppingList.Product product;
	}
}
