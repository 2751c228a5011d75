using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LocalizeUtil;
using Microsoft.WindowsMobile.PocketOutlook;
using StedySoft.SenseSDK;
using StedySoft.SenseSDK.DrawingCE;
using StedySoft.SenseSDK.DrawingCE.SenseAPIs;
using SenseSDK.Util;
using FileDialog = SenseSDK.Util.FileDialog;

namespace PocketShopping
{
    /// <summary>
    /// Summary description for frmImportExport.
    /// </summary>
    public class frmImportExport : SenseForm
    {
        private System.ComponentModel.IContainer components;
        protected LocalizedForm localizedForm = new LocalizedForm();
        #region Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // InitializeComponent never assigns components, so it can be null here.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion 
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage Import;
        private System.Windows.Forms.Label RestoreBackup;
        private System.Windows.Forms.TabPage Export;
        private System.Windows.Forms.Label ImportTextFile;
        private System.Windows.Forms.Label ImportCSVFile;
        private System.Windows.Forms.Label ExportEMail;
        private System.Windows.Forms.Label ExportCSVFile;
        private System.Windows.Forms.Label ExportTextFile;
        private System.Windows.Forms.Label CreateBackup;
        private System.Windows.Forms.CheckBox MergeShoppingList;
        private System.Windows.Forms.MainMenu mainMenu;

        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.Import = new System.Windows.Forms.TabPage();
            this.MergeShoppingList = new System.Windows.Forms.CheckBox();
            this.ImportCSVFile = new System.Windows.Forms.Label();
            this.ImportTextFile = new System.Windows.Forms.Label();
            this.RestoreBackup = new System.Windows.Forms.Label();
            this.Export = new System.Windows.Forms.TabPage();
            this.ExportEMail = new System.Windows.Forms.Label();
            this.ExportCSVFile = new System.Windows.Forms.Label();
            this.ExportTextFile = new System.Windows.Forms.Label();
            this.CreateBackup = new System.Windows.Forms.Label();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.tabControl1.SuspendLayout();
            this.Import.SuspendLayout();
            this.Export.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.Import);
            this.tabControl1.Controls.Add(this.Export);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(240, 268);
            this.tabControl1.TabIndex = 0;
            // 
            // Import
            // 
            this.Import.Controls.Add(this.MergeShoppingList);
            this.Import.Controls.Add(this.ImportCSVFile);
            this.Import.Controls.Add(this.ImportTextFile);
            this.Import.Controls.Add(this.RestoreBackup);
            this.Import.Location = new System.Drawing.Point(0, 0);
            this.Import.Name = "Import";
            this.Import.Size = new System.Drawing.Size(240, 245);
            this.Import.Text = "Import";
            // 
            // MergeShoppingList
            // 
            this.MergeShoppingList.Checked = true;
            this.MergeShoppingList.CheckState = System.Windows.Forms.CheckState.Checked;
            this.MergeShoppingList.Location = new System.Drawing.Point(23, 24);
            this.MergeShoppingList.Name = "MergeShoppingList";
            this.MergeShoppingList.Size = new System.Drawing.Size(217, 20);
            this.MergeShoppingList.TabIndex = 3;
            this.MergeShoppingList.Text = "Merge|Merge the imported file into current list";
            // 
            // ImportCSVFile
            // 
            this.ImportCSVFile.Location = new System.Drawing.Point(23, 159);
            this.ImportCSVFile.Name = "ImportCSVFile";
            this.ImportCSVFile.Size = new System.Drawing.Size(195, 38);
            this.ImportCSVFile.Text = "CSV File|Import from a CSV file";
            // 
            // ImportTextFile
            // 
            this.ImportTextFile.Location = new System.Drawing.Point(27, 111);
            this.ImportTextFile.Name = "ImportTextFile";
            this.ImportTextFile.Size = new System.Drawing.Size(195, 38);
            this.ImportTextFile.Text = "Text File|Import from a text file";
            // 
            // RestoreBackup
            // 
            this.RestoreBackup.Location = new System.Drawing.Point(27, 71);
            this.RestoreBackup.Name = "RestoreBackup";
            this.RestoreBackup.Size = new System.Drawing.Size(206, 40);
            this.RestoreBackup.Text = "Restore Backup|Import from a file created by PocketShopping";
            // 
            // Export
            // 
            this.Export.Controls.Add(this.ExportEMail);
            this.Export.Controls.Add(this.ExportCSVFile);
            this.Export.Controls.Add(this.ExportTextFile);
            this.Export.Controls.Add(this.CreateBackup);
            this.Export.Location = new System.Drawing.Point(0, 0);
            this.Export.Name = "Export";
            this.Export.Size = new System.Drawing.Size(232, 242);
            this.Export.Text = "Export";
            // 
            // ExportEMail
            // 
            this.ExportEMail.Location = new System.Drawing.Point(15, 185);
            this.ExportEMail.Name = "ExportEMail";
            this.ExportEMail.Size = new System.Drawing.Size(195, 38);
            this.ExportEMail.Text = "Send E-Mail|Send the shopping list file to e-mail recipient";
            // 
            // ExportCSVFile
            // 
            this.ExportCSVFile.Location = new System.Drawing.Point(15, 147);
            this.ExportCSVFile.Name = "ExportCSVFile";
            this.ExportCSVFile.Size = new System.Drawing.Size(195, 38);
            this.ExportCSVFile.Text = "CSV File|Export to a CSV file";
            // 
            // ExportTextFile
            // 
            this.ExportTextFile.Location = new System.Drawing.Point(19, 99);
            this.ExportTextFile.Name = "ExportTextFile";
            this.ExportTextFile.Size = new System.Drawing.Size(195, 38);
            this.ExportTextFile.Text = "Text File|Export to a text file";
            // 
            // CreateBackup
            // 
            this.CreateBackup.Location = new System.Drawing.Point(19, 59);
            this.CreateBackup.Name = "CreateBackup";
            this.CreateBackup.Size = new System.Drawing.Size(206, 29);
            this.CreateBackup.Text = "Create Backup|Create a backup file";
            // 
            // frmImportExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.tabControl1);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "frmImportExport";
            this.Text = "Import and Export";
            this.tabControl1.ResumeLayout(false);
            this.Import.ResumeLayout(false);
            this.Export.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Methods
        // select icon based on display resolution
        private bool _isVGA()
        {
            // Picks the VGA or QVGA thumbnail set for the panel items.
            return Resolution.ScreenIsVGA;
        }
        
        public frmImportExport()
        {
            InitializeComponent();

            localizedForm.Localize(this);
            this.ShowSeparators = true;
            this.UpdateListControl();
            // Order matters: the form's own localized title is moved to the header before Text is
            // overwritten with the main window's title.
            this.HeaderText = this.Text;
            this.Text = MainForm.Instance.Text;

            SensePanelItem item;
            item = FindItem(RestoreBackup) as SensePanelItem;
            item.Thumbnail = _isVGA() ? Properties.Resources.import_vga : Properties.Resources.import_qvga;
            item = FindItem(CreateBackup) as SensePanelItem;
            item.Thumbnail = _isVGA() ? Properties.Resources.export_vga : Properties.Resources.export_qvga;
            item = FindItem(ImportTextFile) as SensePanelItem;
            item.Thumbnail = _isVGA() ? Properties.Resources.import_txt_vga : Properties.Resources.import_txt_qvga;
            item = FindItem(ExportTextFile) as SensePanelItem;
            item.Thumbnail = _isVGA() ? Properties.Resources.export_txt_vga: Properties.Resources.export_txt_qvga;
            item = FindItem(ImportCSVFile) as SensePanelItem;
            item.Thumbnail = _isVGA() ? Properties.Resources.import_csv_vga: Properties.Resources.import_csv_qvga;
            item = FindItem(ExportCSVFile) as SensePanelItem;
            item.Thumbnail = _isVGA() ? Properties.Resources.export_csv_vga : Properties.Resources.export_csv_qvga;
            item = FindItem(ExportEMail) as SensePanelItem;
            item.Thumbnail = _isVGA() ? Properties.Resources.mail_send_vga : Properties.Resources.mail_send_qvga;
            // The session is only used to count accounts and is disposed right away. The send item
            // stays enabled only when at least one account exists.
            OutlookSession session = new OutlookSession();
            if (session.EmailAccounts.Count == 0)
            {
                item = FindItem(ExportEMail) as SensePanelItem;
                item.Enabled = false;
            }
            session.Dispose();
        }
        #endregion

        protected override void OnItemClick(object sender)
        {
            // Senders are the label controls. A click from any other sender is ignored.
            if (sender == RestoreBackup)
            {
                OnImportShoppingListFile();
            }
            else if (sender == ImportTextFile)
            {
                OnImportTextFile(false);
            }
            else if (sender == ImportCSVFile)
            {
                OnImportTextFile(true);
            }
            else if (sender == CreateBackup)
            {
                OnExportShoppingListFile();
            }
            else if (sender == ExportTextFile)
            {
                OnExportTextFile(false);
            }
            else if (sender == ExportCSVFile)
            {
                OnExportTextFile(true);
            }
            else if (sender == ExportEMail)
            {
                OnExportEMail();
            }
        }

        protected void OnImportShoppingListFile()
        {
            FileDialog fileDialog = new FileDialog();
            fileDialog.Mode = FileDialog.DialogMode.OpenFile;
            fileDialog.Filters.Add("*.xml");

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    MainForm.Instance.ShoppingList.Import(fileDialog.SelectedFile, 
                        this.MergeShoppingList.Checked);
                    // Yes is set only after Import returns without throwing. If it throws, the
                    // form keeps its previous result and the caller sees no change.
                    this.DialogResult = DialogResult.Yes;
                    StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseMessageBox.Show(
                        LangManager.GetString("MsgBox_ImportSuccessfully"),
                        this.Text, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
                }
                catch (Exception ex)
                {
                    // The full exception text, including the stack trace, is shown to the user.
                    // The form then stays open for another attempt.
                    StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseMessageBox.Show(
                        ex.ToString(), this.Text, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
                }
            }
            // Reached after OK or cancel alike, since import errors are caught and shown instead
            // of propagating.
            fileDialog.Dispose();
        }

        protected void OnExportShoppingListFile()
        {
            FileDialog fileDialog = new FileDialog();
            fileDialog.Mode = FileDialog.DialogMode.SaveFile;
            fileDialog.Text = this.Text;
            fileDialog.Filters.Add("*.xml");
            fileDialog.DefaultExtension = "xml";
            // The short date depends on the device culture and may contain '/', which is a path
            // separator here. It is replaced so a date like "m/d/yyyy" yields
            // ShoppingList_m-d-yyyy.xml inside the config folder.
            fileDialog.SelectedFile = Path.Combine(MainForm.Instance.ConfigFolder, 
                string.Format("ShoppingList_{0}.xml", DateTime.Now.ToString("d").Replace('/', '-')));

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    MainForm.Instance.ShoppingList.Export(fileDialog.SelectedFile);
                    // No (instead of the Yes set after an import) lets the caller tell that a file
                    // was written but the current list was not changed.
                    this.DialogResult = DialogResult.No;
                    StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseMessageBox.Show(
                        LangManager.GetString("MsgBox_ExportSuccessfully"),
                        this.Text, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
                }
                catch (Exception ex)
                {
                    StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseMessageBox.Show(
                        ex.ToString(), this.Text, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
                }
            }
            fileDialog.Dispose();
        }

        protected void OnImportTextFile(bool bCSVFormat)
        {
            FileDialog fileDialog = new FileDialog();
            fileDialog.Mode = FileDialog.DialogMode.OpenFile;
            fileDialog.Text = this.Text;
            if (bCSVFormat)
            {
                fileDialog.Filters.Add("*.csv");
            }
            else
            {
                fileDialog.Filters.Add("*.txt");
            }

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The CSV and text choices differ only in the file filter. The same
                    // ImportTextFile call handles both, and it merges when the checkbox is set,
                    // which is the default.
                    MainForm.Instance.ShoppingList.ImportTextFile(fileDialog.SelectedFile, 
                        this.MergeShoppingList.Checked);
                    this.DialogResult = DialogResult.Yes;
                    StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseMessageBox.Show(
                        LangManager.GetString("MsgBox_ImportSuccessfully"),
                        this.Text, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
                }
                catch (Exception ex)
                {
                    StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseMessageBox.Show(
                        ex.ToString(), this.Text, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
                }
            }
            fileDialog.Dispose();
        }

        protected void OnExportTextFile(bool bCSVFormat)
        {
            FileDialog fileDialog = new FileDialog();
            fileDialog.Mode = FileDialog.DialogMode.SaveFile;
            fileDialog.Text = this.Text;
            if (bCSVFormat)
            {
                fileDialog.Filters.Add("*.csv");
                fileDialog.DefaultExtension = "csv";
            }
            else
            {
                fileDialog.Filters.Add("*.txt");
                fileDialog.DefaultExtension = "txt";
            }

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // As with import, CSV and text share one export call. Only the filter and
                    // default extension differ.
                    MainForm.Instance.ShoppingList.ExportTextFile(fileDialog.SelectedFile);
                    this.DialogResult = DialogResult.No;
                    StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseMessageBox.Show(
                        LangManager.GetString("MsgBox_ExportSuccessfully"),
                        this.Text, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
                }
                catch (Exception ex)
                {
                    StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseMessageBox.Show(
                        ex.ToString(), this.Text, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
                }
            }
            fileDialog.Dispose();
        }

        protected void OnExportEMail()
        {
            OutlookSession session = null;
            try
            {
                // Saves the current list to ShoppingListFile first, so the attachment reflects the
                // list as it is now rather than an older save.
                MainForm.Instance.ShoppingList.Export(MainForm.Instance.ShoppingListFile);
                session = new OutlookSession();
                // The constructor disables this item when there are no accounts. If the last
                // account is removed while the form is open, this index throws and the catch below
                // reports it.
                EmailAccount account = session.EmailAccounts[0];
                EmailMessage email = new EmailMessage();
                email.Attachments.Add(new Attachment(MainForm.Instance.ShoppingListFile));
                email.Subject = "Shopping List";
                MessagingApplication.DisplayComposeForm(email);
                this.DialogResult = DialogResult.No;
            }
            catch (Exception ex)
            {
                StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseMessageBox.Show(
                    ex.ToString(), this.Text, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
            }
            // Runs on both success and failure, because the catch above does not rethrow. A
            // session that failed to construct stays null and is skipped.
            if (session != null) session.Dispose();
        }
    }
}
