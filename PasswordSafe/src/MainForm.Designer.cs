namespace PasswordSafe
{
   partial class MainForm
   {
      private System.ComponentModel.IContainer components = null;
      private System.Windows.Forms.MainMenu mainMenu1;
      private System.Windows.Forms.MenuItem menuSearch;
      private System.Windows.Forms.MenuItem menuEdit;
      private System.Windows.Forms.MenuItem menuSave;
      private Fluid.Controls.FluidHost Host;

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
         this.mainMenu1 = new System.Windows.Forms.MainMenu();
         this.menuSearch = new System.Windows.Forms.MenuItem();
         this.menuEdit = new System.Windows.Forms.MenuItem();
         this.menuSave = new System.Windows.Forms.MenuItem();
         this.Host = new Fluid.Controls.FluidHost();
         this.SuspendLayout();
         // 
         // mainMenu1
         // 
         this.mainMenu1.MenuItems.Add(this.menuSearch);
         this.mainMenu1.MenuItems.Add(this.menuEdit);
         this.mainMenu1.MenuItems.Add(this.menuSave);
         // 
         // menuSearch
         // 
         this.menuSearch.Text = "Search";
         this.menuSearch.Click += new System.EventHandler(this.menuSearch_Click);
         // 
         // menuEdit
         // 
         this.menuEdit.Text = "Edit Categories";
         this.menuEdit.Click += new System.EventHandler(this.menuEdit_Click);
         // 
         // menuSave
         // 
         this.menuSave.Text = "Save";
         this.menuSave.Click += new System.EventHandler(this.menuSave_Click);
         // 
         // Host
         // 
         this.Host.Dock = System.Windows.Forms.DockStyle.Fill;
         this.Host.Location = new System.Drawing.Point(0, 0);
         this.Host.Name = "Host";
         this.Host.Size = new System.Drawing.Size(240, 294);
         this.Host.TabIndex = 0;
         // 
         // MainForm
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
         this.ClientSize = new System.Drawing.Size(240, 294);
         this.Controls.Add(this.Host);
         this.Menu = this.mainMenu1;
         this.Name = "MainForm";
         this.Text = "PasswordSafe";
         this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
         this.ResumeLayout(false);
      }
   }
}
