using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;

using StedySoft.SenseSDK;
using StedySoft.SenseSDK.DrawingCE.SenseAPIs;

using SenseSDK.Util.Localization;

namespace SenseSDK.Util
{
	public partial class FileDialog : Form
	{
		#region members
		#region public members
		public enum DialogMode
		{
			OpenFile = 0,
			SaveFile = 1,
			Folder = 1 << 1
		}
		#endregion

		#region private members
		private Point pointMouseDown;
		private int _sipOffset;
		private InputPanel sip;

		private string m_currentFolder = "/";
		private DialogMode m_mode;
		private bool m_multiSelect;
		private List<string> m_selectedFiles = new List<string>();
		private List<string> m_filters = new List<string>();
		private StedySoft.SenseSDK.SensePanelTextboxItem m_tbNewFile;

		private Dictionary<string, StedySoft.SenseSDK.SenseListControl.ISenseListItem> m_listItems = new Dictionary<string, StedySoft.SenseSDK.SenseListControl.ISenseListItem>();
		private Dictionary<string, Image> m_mapImages = new Dictionary<string, Image>();

		private string m_defaultExtension;
		#endregion
		#endregion

		#region constructor		
		public FileDialog()
		{
			InitializeComponent();
			components = new System.ComponentModel.Container();
			sip = new InputPanel(components);
			this.sip.EnabledChanged += new System.EventHandler(this.sip_EnabledChanged);
			menuItemUp.Text = SenseSDK.Util.Localization.SenseUtilStrings.Up;
			menuItemCancel.Text = StedySoft.SenseSDK.Localization.SenseStrings.Cancel;
			menuItemNewFolder.Text = SenseSDK.Util.Localization.SenseUtilStrings.NewFolder;
		}
		#endregion

		#region properties
		/// <summary>
		/// Gets/Sets the fileDialog header label text.
		/// </summary>
		public string HeaderText
		{
			get { return senseHeaderCtrl.Text; }
			set { senseHeaderCtrl.Text = value; }
		}

		/// <summary>
		/// Gets/Sets the dialog mode. OpenFile, SaveFile or Folder
		/// </summary>
		public DialogMode Mode
		{
			get { return m_mode; }
			set
			{
				m_mode = value;
				//save file and multiselect are not allowed
				if (m_mode == DialogMode.SaveFile)
					m_multiSelect = false;

				//set default headertext
				if (String.IsNullOrEmpty(HeaderText))
				{
					switch (m_mode)
					{
						case DialogMode.Folder:
							HeaderText = SenseSDK.Util.Localization.SenseUtilStrings.SelectFolder;
							break;
						case DialogMode.OpenFile:
							HeaderText = SenseSDK.Util.Localization.SenseUtilStrings.OpenFile;
							break;
						case DialogMode.SaveFile:
							HeaderText = SenseSDK.Util.Localization.SenseUtilStrings.SaveFile;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Gets/Sets whether the multiple selection is enabled.
		/// </summary>
		public bool MultipleSelection
		{
			get { return m_multiSelect; }
			set
			{
				m_multiSelect = value;
				//save file and imulti select are not allowed
				if (m_mode == DialogMode.SaveFile)
					m_multiSelect = false;
			}
		}

		/// <summary>
		/// Gets/Set the current selected folder.
		/// </summary>
		public string SelectedFolder
		{
			get { return m_currentFolder; }
			set
			{
				if (System.IO.Directory.Exists(value) && m_currentFolder != value)
				{
					m_currentFolder = value;
					if (this.Visible)
						UpdateFolder(m_currentFolder);
				}
			}
		}

		/// <summary>
		/// Gets/Set the selected file. If MultiSelect = true, 
		/// only the first selected item will be returned.
		/// </summary>
		public string SelectedFile
		{
			get
			{
				if (m_selectedFiles.Count > 0)
					return m_selectedFiles[0];
				return null;
			}
			set
			{
				m_selectedFiles.Clear();
				if (!String.IsNullOrEmpty(value))
				{
					m_selectedFiles.Add(value);
					//if visible, selectedfolder has already been set
					//otherwise, set the folder.
					if (!this.Visible)
						SelectedFolder = System.IO.Path.GetDirectoryName(value);
					//update the filename field if necessary
					if (m_tbNewFile != null)
						m_tbNewFile.Text = System.IO.Path.GetFileName(value);
				}
			}
		}

		/// <summary>
		/// Gets/Sets the selected files (if MultiSelect = true).
		/// </summary>
		public List<string> SelectedFiles
		{
			get { return m_selectedFiles; }
			set { m_selectedFiles = value; }
		}

		/// <summary>
		/// Gets/Sets the file filters.
		/// </summary>
		public List<string> Filters
		{
			get { return m_filters; }
			set { m_filters = value; }
		}

		/// <summary>
		/// Gets/Sets the default extension.
		/// </summary>
		public string DefaultExtension
		{
			get { return m_defaultExtension; }
			set
			{
				m_defaultExtension = value;
				if (!String.IsNullOrEmpty(m_defaultExtension) && m_defaultExtension[0] != '.')
					m_defaultExtension = "." + m_defaultExtension;
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Shows the dialog in modal mode
		/// </summary>
		public new DialogResult ShowDialog()
		{
			if (m_mode == DialogMode.OpenFile)
			{
				mainMenu.MenuItems.Remove(menuItemMenu);
				mainMenu.MenuItems.Add(menuItemCancel);
			}
			UpdateFolder(m_currentFolder);
			return base.ShowDialog();
		}
		#endregion

		#region private methods

		private void FileDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			sip.Enabled = false;//safeguard

			if (this.DialogResult == DialogResult.OK)
			{
				if (m_mode == DialogMode.SaveFile)
				{
					//check if is a new file
					string selectedFile;
					if (m_tbNewFile != null && m_tbNewFile.Text.Length > 0)
					{
						selectedFile = System.IO.Path.Combine(m_currentFolder, m_tbNewFile.Text);
						if (!System.IO.Path.HasExtension(selectedFile) && !String.IsNullOrEmpty(m_defaultExtension))
							selectedFile += m_defaultExtension;
					}
					else
						selectedFile = SelectedFile;

					SelectedFile = selectedFile;

					//check file exists
					if (System.IO.File.Exists(selectedFile))
					{
						//check if user wants to overwrite existing file.
						if (!ShowMessageBox_FileExists(selectedFile))
						{
							SelectedFile = null;
						}
					}
				}
				else if (m_mode == DialogMode.Folder)
				{
					//if no selectedfiles, return the current folder.
					if (m_selectedFiles.Count == 0)
					{
						SelectedFile = m_currentFolder;
					}
					//set current folder path is only neccessary for "restoring" purposes.
					m_currentFolder = m_selectedFiles[0];
				}
				//no files selected?
				if (m_selectedFiles.Count == 0)
					e.Cancel = true;
			}
		}

		private void OnUp(object sender, EventArgs e)
		{
			if (!String.IsNullOrEmpty(m_currentFolder) && m_currentFolder != "\\" && m_currentFolder != "/")
			{
				SelectedFile = null;
				SelectedFolder = System.IO.Path.GetDirectoryName(m_currentFolder);
			}
		}

		private void OnCancel(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void OnNewFolderGotFocus(object sender, EventArgs e)
		{
			sip.Enabled = true;
		}

		private void OnNewFileKeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
				this.DialogResult = DialogResult.OK;
		}

		private void OnNewFolder(object sender, EventArgs e)
		{
			//disable the sip.
			sip.Enabled = false;

			//get the folder name
			string folderName = InputBox.Show(SenseSDK.Util.Localization.SenseUtilStrings.FolderName, SenseSDK.Util.Localization.SenseUtilStrings.NewFolder);
			if (!String.IsNullOrEmpty(folderName))
			{
				try
				{
					//create new folder.
					string fullPath = System.IO.Path.Combine(m_currentFolder, folderName);
					System.IO.Directory.CreateDirectory(fullPath);

					//update current folder.
					UpdateFolder(m_currentFolder);

					//scroll to new added folder.
					if (m_listItems.ContainsKey(folderName))
						senseListCtrl.ScrollIntoView(m_listItems[folderName]);
				}
				catch (Exception ex)
				{
					SenseMessageBox.Show(ex.ToString(), this.Text, SenseMessageBoxButtons.OK);
				}
			}
		}

		#region helper methods
		private string GetFileSize(string filePath)
		{
			System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
			double kb = (double)fileInfo.Length / 1024;

			return ((kb < 10) ? kb.ToString("N02") : ((int)kb).ToString()) + " KB";
		}
		private Image GetFileIconAux(string filePath)
		{
			Icon icon = IconReader.GetFileIcon(filePath, IconReader.IconSize.Small, false);
			Image img = null;
			if (icon != null)
			{
				ImageList iml = new ImageList();
				iml.ImageSize = new Size(icon.Width, icon.Height);
				iml.Images.Add(icon);
				icon.Dispose();
				//the aim is to convert icon to image.
				img = iml.Images[0];
				iml.Dispose();
			}
			return img;
		}
		private Image GetFileIcon(string filePath)
		{
			Image iconImg = null;
			//if filepath is a folder. Then is NOT cached.
			if (System.IO.Directory.Exists(filePath))
			{
				//get a folder icon.
				iconImg = GetFileIconAux(filePath);
			}
			else
			{
				//is a file.
				string ext = System.IO.Path.GetExtension(filePath);
				if (String.IsNullOrEmpty(ext))
				{
					//not cached.
					iconImg = GetFileIconAux(filePath);
				}
				else
				{
					//cached?
					if (m_mapImages.ContainsKey(ext))
						iconImg = m_mapImages[ext];
					else
					{
						//not cached. Store in cache.
						iconImg = GetFileIconAux(ext);
						m_mapImages.Add(ext, iconImg);
					}
				}
			}
			return iconImg;
		}
		private void UpdateFolder(string folderPath)
		{
			StedySoft.SenseSDK.SenseListControl.ISenseListItem firstChecked = null;
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			senseListCtrl.BeginUpdate();

			try
			{
				//capture the top item in the list.
				if (m_listItems.Count > 0)
				{
					foreach (StedySoft.SenseSDK.SenseListControl.ISenseListItem item in m_listItems.Values)
					{
						senseListCtrl.ScrollIntoView(item);
						break;
					}
				}
				//update status bar.
				this.statusBar.Text = folderPath;
				//save filename if any.
				string newFile = (m_tbNewFile != null) ? m_tbNewFile.Text : "";
				if (String.IsNullOrEmpty(newFile) && !String.IsNullOrEmpty(SelectedFile))
					newFile = System.IO.Path.GetFileName(SelectedFile);
				//clear member variables.
				m_tbNewFile = null;
				m_mapImages.Clear();
				//clear senselist
				senseListCtrl.Clear();
				m_listItems.Clear();

				//add new file if any.
				if (m_mode == DialogMode.SaveFile)
				{
					//add new filename
					m_tbNewFile = new StedySoft.SenseSDK.SensePanelTextboxItem("_NewItem");
					m_tbNewFile.Enabled = true;
					m_tbNewFile.LabelText = SenseSDK.Util.Localization.SenseUtilStrings.FileName;
					m_tbNewFile.Text = newFile;
					m_tbNewFile.ShowSeparator = true;
					m_tbNewFile.KeyPress += new KeyPressEventHandler(OnNewFileKeyPress);
					senseListCtrl.AddItem(m_tbNewFile);
				}

				//add directories.
				List<string> directories = new List<string>(System.IO.Directory.GetDirectories(folderPath));
				directories.Sort();

				string itemName;
				StedySoft.SenseSDK.SensePanelItem folderItem;
				StedySoft.SenseSDK.SensePanelCheckboxItem folderCheck;
				foreach (string dir in directories)
				{
					itemName = System.IO.Path.GetFileName(dir);
					if (m_mode == DialogMode.Folder)
					{
						folderCheck = new StedySoft.SenseSDK.SensePanelCheckboxItem(itemName);
						folderCheck.Enabled = true;
						folderCheck.PrimaryText = itemName;
						folderCheck.ShowSeparator = true;
						folderCheck.Thumbnail = this.GetFileIcon(dir);
						folderCheck.Status = (m_selectedFiles.Contains(dir)) ? StedySoft.SenseSDK.ItemStatus.Checked : StedySoft.SenseSDK.ItemStatus.Unchecked;
						folderCheck.OnClick += new StedySoft.SenseSDK.SensePanelCheckboxItem.ClickEventHandler(OnItemClick);
						folderCheck.OnStatusChanged += new StedySoft.SenseSDK.SensePanelCheckboxItem.StatusEventHandler(OnItemStatusChanged);
						senseListCtrl.AddItem(folderCheck);

						m_listItems.Add(folderCheck.Name, folderCheck);
						if (folderCheck.Status == StedySoft.SenseSDK.ItemStatus.Checked)
						{
							firstChecked = folderCheck;
						}
					}
					else
					{
						folderItem = new StedySoft.SenseSDK.SensePanelItem(itemName);
						folderItem.Enabled = true;
						folderItem.PrimaryText = itemName;
						folderItem.ShowSeparator = true;
						folderItem.Thumbnail = this.GetFileIcon(dir);
						folderItem.OnClick += new StedySoft.SenseSDK.SensePanelItem.ClickEventHandler(OnItemClick);
						senseListCtrl.AddItem(folderItem);

						m_listItems.Add(folderItem.Name, folderItem);
					}
				}

				if (m_mode == DialogMode.OpenFile || m_mode == DialogMode.SaveFile)
				{
					//add files.
					foreach (string filter in m_filters)
					{
						List<string> files = new List<string>(System.IO.Directory.GetFiles(folderPath, filter));
						files.Sort();

						StedySoft.SenseSDK.SensePanelItem fileItem;
						StedySoft.SenseSDK.SensePanelCheckboxItem fileCheckbox;
						foreach (string file in files)
						{
							itemName = System.IO.Path.GetFileName(file);
							//a file matched by an earlier filter is listed once.
							if (m_listItems.ContainsKey(itemName))
								continue;
							if (m_multiSelect)
							{
								fileCheckbox = new StedySoft.SenseSDK.SensePanelCheckboxItem(itemName);
								fileCheckbox.Enabled = true;
								fileCheckbox.PrimaryText = itemName;
								fileCheckbox.SecondaryText = GetFileSize(file);
								fileCheckbox.ShowSeparator = true;
								fileCheckbox.Thumbnail = this.GetFileIcon(file);
								fileCheckbox.Status = (m_selectedFiles.Contains(file)) ? StedySoft.SenseSDK.ItemStatus.Checked : StedySoft.SenseSDK.ItemStatus.Unchecked;
								fileCheckbox.OnClick += new StedySoft.SenseSDK.SensePanelCheckboxItem.ClickEventHandler(OnItemClick);
								fileCheckbox.OnStatusChanged += new StedySoft.SenseSDK.SensePanelCheckboxItem.StatusEventHandler(OnItemStatusChanged);
								senseListCtrl.AddItem(fileCheckbox);

								m_listItems.Add(fileCheckbox.Name, fileCheckbox);
								if (fileCheckbox.Status == StedySoft.SenseSDK.ItemStatus.Checked)
								{
									firstChecked = fileCheckbox;
								}
							}
							else
							{
								fileItem = new StedySoft.SenseSDK.SensePanelItem(itemName);
								fileItem.Enabled = true;
								fileItem.PrimaryText = itemName;
								fileItem.SecondaryText = GetFileSize(file);
								fileItem.ShowSeparator = true;
								fileItem.Thumbnail = this.GetFileIcon(file);
								fileItem.OnClick += new StedySoft.SenseSDK.SensePanelItem.ClickEventHandler(OnItemClick);
								senseListCtrl.AddItem(fileItem);

								m_listItems.Add(fileItem.Name, fileItem);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				SenseMessageBox.Show(ex.ToString(), this.Text, SenseMessageBoxButtons.OK);
			}
			//reset cursor.
			System.Windows.Forms.Cursor.Current = Cursors.Default;
			senseListCtrl.EndUpdate();

			StedySoft.SenseSDK.SIP.Enable(senseListCtrl.Handle);

			if (firstChecked != null)
			{
				senseListCtrl.ScrollIntoView(firstChecked);
			}
		}

		private void OnItemClick(object sender)
		{
			string itemPrimText;
			if (sender is StedySoft.SenseSDK.SensePanelItem)
				itemPrimText = (sender as StedySoft.SenseSDK.SensePanelItem).PrimaryText;
			else if (sender is StedySoft.SenseSDK.SensePanelCheckboxItem)
				itemPrimText = (sender as StedySoft.SenseSDK.SensePanelCheckboxItem).PrimaryText;
			else
				return;

			//if navigating backwards. Use full path.
			string itemFullPath;
			if (itemPrimText == "..")
				itemFullPath = System.IO.Path.GetDirectoryName(m_currentFolder);
			else
				itemFullPath = System.IO.Path.Combine(m_currentFolder, itemPrimText);

			//is directory?
			if (System.IO.Directory.Exists(itemFullPath))
			{
				SelectedFile = null;
				SelectedFolder = itemFullPath;
			}
			else if (System.IO.File.Exists(itemFullPath))
			{
				SelectedFile = itemFullPath;
				if (m_mode == DialogMode.SaveFile && m_tbNewFile != null)
				{
					//scroll to textbox where can check the file path
					senseListCtrl.ScrollIntoView(m_tbNewFile);
				}
				else
				{
					this.DialogResult = DialogResult.OK;
				}
			}
		}

		private void OnItemStatusChanged(object sender, StedySoft.SenseSDK.ItemStatus status)
		{
			StedySoft.SenseSDK.SensePanelCheckboxItem item = sender as StedySoft.SenseSDK.SensePanelCheckboxItem;
			string itemFullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(m_currentFolder, item.PrimaryText));
			if (status == StedySoft.SenseSDK.ItemStatus.Checked)
			{
				//multiselect = add listitem to selectedfiles
				if (m_multiSelect)
					this.SelectedFiles.Add(itemFullPath);
				else
				{
					//repeat not allowed. Uncheck previously selected item (if any)
					foreach (string f in m_selectedFiles)
					{
						string fileName = System.IO.Path.GetFileName(f);
						if (m_listItems.ContainsKey(fileName))
						{
							StedySoft.SenseSDK.SenseListControl.ISenseListItem listItem = m_listItems[fileName];
							if (listItem is StedySoft.SenseSDK.SensePanelCheckboxItem)
							{
								StedySoft.SenseSDK.SensePanelCheckboxItem checkItem = listItem as StedySoft.SenseSDK.SensePanelCheckboxItem;
								checkItem.Status = StedySoft.SenseSDK.ItemStatus.Unchecked;
							}
						}
					}
					SelectedFile = itemFullPath;
				}
			}
			else
			{
				//remove listitem to selectedfiles
				if (m_multiSelect)
				{
					for(int idx=0; idx<m_selectedFiles.Count; idx++)
						if (m_selectedFiles[idx] == itemFullPath)
						{
							m_selectedFiles.Remove(itemFullPath);
							break;
						}
				}
				else
					SelectedFile = null;
			}
		}

		#endregion

		#region listbox events
		private void OnListMouseDown(object sender, MouseEventArgs e)
		{
			pointMouseDown = new Point(e.X, e.Y);
		}
		protected void OnListMouseUp(object sender, MouseEventArgs e)
		{
			//check if the mouse movement was very short.
			if (e.X >= pointMouseDown.X - 5 && e.X <= pointMouseDown.X + 5 &&
				e.Y >= pointMouseDown.Y - 5 && e.Y <= pointMouseDown.Y + 5)
			{
				//if folder mode, we want to support a single click for folder selection.
				//however, if user wants to see the sub-folders, just click the folder name part.
				//ie/ use an heuristic approach. 
				//for the X position (Width), check if is within (0, 0.75*Width)
				if (m_mode == DialogMode.Folder && m_selectedFiles.Count > 0)
				{
					//with the mouse down (X,Y).
					if (e.X < this.Width && ((double)e.X / this.Width) * 100 < 75)
					{
						//get the selected file.
						string selectedFile = m_selectedFiles[m_selectedFiles.Count - 1];
						if (System.IO.Directory.Exists(selectedFile))
						{
							//selected file is a folder.
							string itemName = System.IO.Path.GetFileName(selectedFile);
							if (m_listItems.ContainsKey(itemName))
							{
								OnItemClick(m_listItems[itemName]);
							}
						}
					}
				}
			}
		}
		#endregion

		#region inputpanel methods
		private void sip_EnabledChanged(object sender, System.EventArgs e)
		{
			if (sip.Enabled)
			{
				StedySoft.SenseSDK.SenseListControl.ISenseListItem focusItem = senseListCtrl.FocusedItem;
				if (focusItem != null)
				{
					Rectangle visibleRect = focusItem.ClientRectangle;
					visibleRect.Offset(0, senseListCtrl.Bounds.Top);
					if (focusItem is StedySoft.SenseSDK.SensePanelTextboxItem)
					{
						if (visibleRect.Bottom > sip.VisibleDesktop.Height)
						{
							_sipOffset = System.Math.Abs(sip.VisibleDesktop.Height - visibleRect.Bottom);
							senseListCtrl.ScrollList(-_sipOffset);
							senseListCtrl.Invalidate();
						}
					}
				}
			}
			else
			{
				if (!_sipOffset.Equals(0))
				{
					senseListCtrl.ScrollList(_sipOffset);
					senseListCtrl.Invalidate();
				}
				_sipOffset = 0;
			}
		}
		#endregion

		protected bool ShowMessageBox_FileExists(string filePath)
		{
			return SenseMessageBox.Show(SenseSDK.Util.Localization.SenseUtilStrings.MsgBox_OverwriteExistingFile, this.Text, SenseMessageBoxButtons.YesNo) == DialogResult.Yes;
		}
		#endregion

		#region overrides
		/// <summary>
		/// Overriden Dispose() method.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing)
			{
				senseListCtrl.Clear();
				senseListCtrl.Dispose();
				senseHeaderCtrl.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
	}
	#region inputbox
	public class InputBox
	{
		/// <summary>
		/// Shows a modal dialog (with TextBox) to enter a single line string using the HTC style
		/// </summary>
		/// <param name="message">The message to display to the user</param>
		/// <param name="title">The text to use in the title bar</param>
		/// <returns>The string the user entered, null if they cancelled</returns>
		public static string Show(string message, string title)
		{
			return SenseSDKExtended.DrawingCEEx.SenseAPIsEx.SenseInputBox.HTCStyle1.InputBox(message, title, "");
		}
		/// <summary>
		/// Shows a modal dialog (with TextBox) to enter a multiline string using the HTC style
		/// </summary>
		/// <param name="message">The message to display to the user</param>
		/// <param name="title">The text to use in the title bar</param>
		/// <returns>The string the user entered, null if they cancelled</returns>
		public static string ShowMultiline(string message, string title)
		{
			return SenseSDKExtended.DrawingCEEx.SenseAPIsEx.SenseInputBox.HTCStyle2.InputBox(message, title, "");
		}
		/// <summary>
		/// Shows a modal dialog (with TextBox) to enter a single line string with a default response using the HTC style
		/// </summary>
		/// <param name="message">The message to display to the user</param>
		/// <param name="title">The text to use in the title bar</param>
		/// <param name="defaultResponse">The default response string</param>
		/// <returns>The string the user entered, null if they cancelled</returns>
		public static string Show(string message, string title, string defaultResponse)
		{
			return SenseSDKExtended.DrawingCEEx.SenseAPIsEx.SenseInputBox.HTCStyle1.InputBox(message, title, defaultResponse);
		}
		/// <summary>
		/// Shows a modal dialog (with TextBox) to enter a multiline string with a default response using the HTC style
		/// </summary>
		/// <param name="message">The message to display to the user</param>
		/// <param name="title">The text to use in the title bar</param>
		/// <param name="defaultResponse">The default response string</param>
		/// <returns>The string the user entered, null if they cancelled</returns>
		public static string ShowMultiline(string message, string title, string defaultResponse)
		{
			return SenseSDKExtended.DrawingCEEx.SenseAPIsEx.SenseInputBox.HTCStyle2.InputBox(message, title, defaultResponse);
		}
	}
	#endregion
}
