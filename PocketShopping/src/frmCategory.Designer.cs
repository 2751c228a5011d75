namespace PocketShopping
{
	partial class frmCategory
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCategory));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemOK = new System.Windows.Forms.MenuItem();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this._Name = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.tbDescription = new System.Windows.Forms.TextBox();
			this.Description = new System.Windows.Forms.Label();
			this.DefaultUnit = new System.Windows.Forms.Label();
			this.tbDefaultUnit = new System.Windows.Forms.ComboBox();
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
			// DefaultUnit
			// 
			resources.ApplyResources(this.DefaultUnit, "DefaultUnit");
			this.DefaultUnit.Name = "DefaultUnit";
			// 
			// tbDefaultUnit
			// 
			this.tbDefaultUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			resources.ApplyResources(this.tbDefaultUnit, "tbDefaultUnit");
			this.tbDefaultUnit.Name = "tbDefaultUnit";
			// 
			// frmCategory
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.tbDefaultUnit);
			this.Controls.Add(this.DefaultUnit);
			this.Controls.Add(this.tbDescription);
			this.Controls.Add(this.Description);
			this.Controls.Add(this.tbName);
			this.Controls.Add(this._Name);
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "frmCategory";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmCategory_Closing);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemOK;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private System.Windows.Forms.Label _Name;
		private System.Windows.Forms.Label Description;
		private System.Windows.Forms.Label DefaultUnit;
		public System.Windows.Forms.TextBox tbName;
		public System.Windows.Forms.TextBox tbDescription;
		public System.Windows.Forms.ComboBox tbDefaultUnit;
	}
}
