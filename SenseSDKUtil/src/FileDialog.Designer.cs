using System;
using System.Windows.Forms;

using StedySoft.SenseSDK;
using StedySoft.SenseSDK.DrawingCE.SenseAPIs;

namespace SenseSDK.Util
{
	partial class FileDialog
	{
		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu;

		private StedySoft.SenseSDK.SenseHeaderControl senseHeaderCtrl;
		private StedySoft.SenseSDK.SenseListControl senseListCtrl;
		private MenuItem menuItemUp;
		private MenuItem menuItemMenu;
		private MenuItem menuItemNewFolder;
		private MenuItem menuItemCancel;
		private Label statusBar;

		private void InitializeComponent()
		{
			this.senseHeaderCtrl = new StedySoft.SenseSDK.SenseHeaderControl();
			this.senseListCtrl = new StedySoft.SenseSDK.SenseListControl();

			this.mainMenu = new MainMenu();
			this.menuItemUp = new MenuItem();
			this.menuItemMenu = new MenuItem();
			this.menuItemNewFolder = new MenuItem();
			this.menuItemCancel = new MenuItem();
			this.statusBar = new Label();

			this.SuspendLayout();

			//
			// senseHeaderCtrl
			//
			this.senseHeaderCtrl.Anchor = ((AnchorStyles)(((AnchorStyles.Top |
						AnchorStyles.Left)
						| AnchorStyles.Right)));
			this.senseHeaderCtrl.Location = new System.Drawing.Point(0, 0);
			this.senseHeaderCtrl.Name = "senseHeaderCtrl";
			this.senseHeaderCtrl.Size = new System.Drawing.Size(240, 25);
			this.senseHeaderCtrl.TabIndex = 1;

			//
			// senseListCtrl
			//
			this.senseListCtrl.Anchor = ((AnchorStyles)((((AnchorStyles.Top |
						AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right)));
			this.senseListCtrl.FocusedItem = null; //no initial item focused
			this.senseListCtrl.IsSecondaryScrollType = false;
			this.senseListCtrl.Location = new System.Drawing.Point(0, 25);
			this.senseListCtrl.MinimumMovement = 15;
			this.senseListCtrl.Name = "senseListCtrl";
			this.senseListCtrl.ShowScrollIndicator = true;
			this.senseListCtrl.Size = new System.Drawing.Size(240, 225);
			this.senseListCtrl.Springback = 0.7F;
			this.senseListCtrl.TabIndex = 0;
			this.senseListCtrl.ThreadSleep = 100;
			this.senseListCtrl.TopIndex = 0;
			this.senseListCtrl.Velocity = 0.99F;

			this.senseListCtrl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnListMouseDown);
			this.senseListCtrl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnListMouseUp);

			// menu; the desktop has no title-bar ok, so the menu carries one.
			this.mainMenu.MenuItems.Add(StedySoft.SenseSDK.Localization.SenseStrings.Ok, delegate { this.DialogResult = DialogResult.OK; });
			this.mainMenu.MenuItems.Add(this.menuItemUp);
			this.mainMenu.MenuItems.Add(this.menuItemMenu);
			//up menu
			this.menuItemUp.Text = "Up";
			this.menuItemUp.Click += new EventHandler(this.OnUp);
			//menu menu.
			this.menuItemMenu.MenuItems.Add(this.menuItemNewFolder);
			this.menuItemMenu.MenuItems.Add(this.menuItemCancel);
			this.menuItemMenu.Text = "..";
			this.menuItemNewFolder.Text = "New Folder";
			this.menuItemNewFolder.Click += new EventHandler(this.OnNewFolder);
			this.menuItemCancel.Text = "Cancel";
			this.menuItemCancel.Click += new EventHandler(this.OnCancel);


			//
			// statusBar
			//
			this.statusBar.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom
					| AnchorStyles.Left)
					| AnchorStyles.Right)));
			this.statusBar.Font = new System.Drawing.Font("Tahoma", 8F);
			this.statusBar.Location = new System.Drawing.Point(0, 253);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(240, 15);


			//
			// FileDialog
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);

			this.Controls.Add(statusBar);
			this.Controls.Add(this.senseListCtrl);
			this.Controls.Add(this.senseHeaderCtrl);
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "FileDialog";
			this.Text = "FileDialog";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FileDialog_Closing);
			this.ResumeLayout(false);
		}

	}
}
