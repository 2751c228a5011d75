using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using LocalizeUtil;



namespace PocketShopping
{
	/// <summary>
	/// Summary description for frmAboutBox.
	/// </summary>
	public class frmAboutBox : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.PictureBox IconImage;
		private System.Windows.Forms.Label Copyright;
		private System.Windows.Forms.LinkLabel WebSite;
		private System.Windows.Forms.Label ProductName;
		private System.Windows.Forms.Label Developer;
		protected LocalizedForm localizedForm = new LocalizedForm();

		public frmAboutBox()
		{
			// Must run before Localize, because localization works on controls that only exist
			// once this has built them.
			InitializeComponent();
			localizedForm.Localize(this);
		}
	
		/// <summary>
		/// Load fires after the constructor's localization, so these three assignments overwrite
		/// any translated or resource text on those controls.
		/// </summary>
		private void frmAboutBox_Load(object sender, System.EventArgs e)
		{
			IconImage.Image = Properties.Resources.PocketShopping;
			// Joins title and version with one space, for example "Title" and "2.1" give "Title
			// 2.1".
			this.ProductName.Text = ApplicationDetails.ProductTitle + " " + ApplicationDetails.ProductVersion;
			this.Copyright.Text = ApplicationDetails.CopyRightsDetail;
		}

		private void OnWebSite(object sender, System.EventArgs e)
		{
            
            // The link's displayed text is the launch target, so localizing or editing it changes
            // the address opened. The browser is the stand-in of the device's host programs.
            DeviceStandIns.Browser.Open(WebSite.Text);
		}

		#region Windows Form Designer generated code
		protected override void Dispose( bool disposing )
		{
			// The container is released only on an explicit dispose, while the base call still
			// runs in every case.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAboutBox));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.IconImage = new System.Windows.Forms.PictureBox();
			this.Copyright = new System.Windows.Forms.Label();
			this.WebSite = new System.Windows.Forms.LinkLabel();
			this.ProductName = new System.Windows.Forms.Label();
			this.Developer = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// IconImage
			// 
			resources.ApplyResources(this.IconImage, "IconImage");
			this.IconImage.Name = "IconImage";
			// 
			// Copyright
			// 
			resources.ApplyResources(this.Copyright, "Copyright");
			this.Copyright.Name = "Copyright";
			// 
			// WebSite
			// 
			resources.ApplyResources(this.WebSite, "WebSite");
			this.WebSite.Name = "WebSite";
			this.WebSite.TabStop = false;
			this.WebSite.Click += new System.EventHandler(this.OnWebSite);
			// 
			// ProductName
			// 
			resources.ApplyResources(this.ProductName, "ProductName");
			this.ProductName.Name = "ProductName";
			// 
			// Developer
			// 
			resources.ApplyResources(this.Developer, "Developer");
			this.Developer.Name = "Developer";
			// 
			// frmAboutBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.Developer);
			this.Controls.Add(this.ProductName);
			this.Controls.Add(this.WebSite);
			this.Controls.Add(this.Copyright);
			this.Controls.Add(this.IconImage);
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.Name = "frmAboutBox";
			this.Load += new System.EventHandler(this.frmAboutBox_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
