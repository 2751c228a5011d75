/*
 * Writable public static fields hold the dialog's menu, header, label and prompt text; the file
 * dialog reads Up and NewFolder in its constructor, so reassign those before creating one.
 */
namespace SenseSDK.Util.Localization
{
	public class SenseUtilStrings
	{
		#region constructor
		public SenseUtilStrings()
		{ }
		#endregion

		/// <summary>
		/// Asked with Yes and No when saving onto an existing file; No clears the selection, which
		/// cancels the close.
		/// </summary>
		public static string MsgBox_OverwriteExistingFile = "The file already exists. Overwrite it?";
		public static string FileName = "File Name";
		public static string Up = "Up";
		public static string NewFolder = "New Folder";
		public static string FolderName = "Folder Name";
		public static string SelectFolder = "Select a Folder";
		public static string OpenFile = "Open File";
		public static string SaveFile = "Save File";
	}
}
