using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System.Security;
using System.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	/// <summary>
	/// Shows a file list similar to the Windows XP control.
	/// </summary>
	public class FileListView : ListView
	{
		private Container	components = null;
		private FileSystemImageList fileSystemImageList;
		private string		selectedFile = string.Empty;
		private ArrayList	allowedExtensions = new ArrayList();
		private BrowseModes browseMode = BrowseModes.StandAlone;
		private ICollection selectedFolderInfos;
		private Hashtable addOnIconBuffer = new Hashtable();
		private System.Windows.Forms.ColumnHeader sizeHeader;
		private System.Windows.Forms.ColumnHeader typeHeader;
		private System.Windows.Forms.ColumnHeader modifiedHeader;
		/// <summary>
		/// Default constructor.
		/// </summary>
		public FileListView()
		{		
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			//load the designer resources
			ResourceManager resources = new ResourceManager( typeof(FileListView) );
			this.SuspendLayout();
			// The four headers are created here rather than in InitializeComponent, so
			// CreateHeaderDetails must run only after they exist; NameHeader is a get-only
			// auto-property and can be assigned only inside this constructor.
			NameHeader = new System.Windows.Forms.ColumnHeader();
			sizeHeader = new System.Windows.Forms.ColumnHeader();
			typeHeader = new System.Windows.Forms.ColumnHeader();
			modifiedHeader = new System.Windows.Forms.ColumnHeader();

			// nameHeader
			//
			NameHeader.Width = -1; // "-1" sizes the width automatically
			NameHeader.Text = (string)resources.GetObject("Name.Text");
			// sizeHeader
			//
			sizeHeader.Text = (string)resources.GetObject("Size.Text");
			// typeHeader
			//
			typeHeader.Text = (string)resources.GetObject("Type.Text");
			// modifiedHeader
			//
			modifiedHeader.Text = (string)resources.GetObject("Modified.Text");

			// Columns must be in place before any item is added, because each item supplies its
			// sub-items in the fixed order size, type, modified.
			CreateHeaderDetails();

			// The image list is registered with components, so Dispose releases it together with
			// the control.
			this.fileSystemImageList = new FileSystemImageList(this.components);
			this.SmallImageList = this.fileSystemImageList.SmallImageList;
			this.LargeImageList = this.fileSystemImageList.LargeImageList;
			// Setting the color depth on the shared small list affects every view that uses the
			// same FileSystemImageList instance.
			this.SmallImageList.ColorDepth = ColorDepth.Depth32Bit; 

			this.Sorting = SortOrder.None;
			this.ResumeLayout(false);
		}

        public ColumnHeader NameHeader
        {
            get;
        }

        /// <summary>
        /// Clears the columns first, so calling it again rebuilds the same four columns instead of
        /// appending duplicates.
        /// </summary>
        public void CreateHeaderDetails()
		{
			// create new columns
			this.Columns.Clear();

			this.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
  NameHeader,
				  this.sizeHeader,
				  this.typeHeader, 
				  this.modifiedHeader
																			  });
		}

		/// <summary>
		/// Check if the given file extension is allowed. The property allowedExtensions
		/// must be filled to allow the extension.
		/// If the entry is '.*', this mean is allowed all extensions.
		/// </summary>
		/// <param name="extension">File extension (with dot).</param>
		/// <returns>True if the extension is allowed to show, else false.</returns>
		private bool IsExtensionAllowed(string extension)
		{
			// A null or empty allowedExtensions list hides every file; folders are not filtered by
			// this check.
			bool	retVal = false;

			if (this.allowedExtensions != null)
			{
				// An entry ".*" anywhere in the list admits every file, including files with no
				// extension, where extension is an empty string.
				foreach (string aExtension in this.allowedExtensions)
				{
					// all extensions allowed?
					if (aExtension == @".*")
					{
						retVal = true;
						break;
					}

					// compare the extension case-insensitively
					if (aExtension.ToUpper() == extension.ToUpper())
 					{
						retVal = true;
						break;
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Creates a ListViewItem for a file.
		/// </summary>
		/// <param name="folderInfo">FileInfo object of the given file.</param>
		/// <returns>Returns a new created ListViewItem for the file.</returns>
		private ListViewItem CreateFileListViewItem(Win32FileInfo folderInfo)
		{
			ListViewItem	listViewItem = null;

			// without a file icon, get the icon index from the file path
			if (folderInfo != null && folderInfo.FileIcon == null)
			{
				// A null folderInfo takes the else branch and fails there, so callers must never
				// pass null.
				listViewItem = new ListViewItem(folderInfo.VisibleFileName, this.fileSystemImageList.GetFileIconIndex(folderInfo.FilePath));
			}
			else
			{
				listViewItem = new ListViewItem(folderInfo.VisibleFileName, this.fileSystemImageList.GetFileIconIndex(folderInfo.FileIcon));
			}
			// add size in bytes and file type
			if (folderInfo.IsFolder == true)
			{
				listViewItem.SubItems.Add("");
			}
			else
			{
				// The size is the raw byte count as text, for example 2048 rather than "2 KB".
				listViewItem.SubItems.Add("" + folderInfo.FileSize);
			}
			listViewItem.SubItems.Add(folderInfo.FileType);
			// The modified sub-item keeps the date without time in its Tag, while its text shows
			// the full date and time.
			listViewItem.SubItems.Add(folderInfo.FileModifyDate.ToString()).Tag = folderInfo.FileModifyDate.Date;
			// bind folder to ListViewItem
			listViewItem.Tag = folderInfo;

			return listViewItem;
		}

		/// <summary>
		/// Creates a ListViewItem for a folder.
		/// </summary>
		/// <param name="fileInfo">FileInfo-object of the folder (full path).</param>
		/// <returns>Returns a newly created ListViewItem.</returns>
		private ListViewItem CreateFolderListViewItem(Win32FileInfo fileInfo)
		{
			//Item with Image from FileInfo
			ListViewItem	listViewItem = new ListViewItem(fileInfo.VisibleFileName, this.fileSystemImageList.GetFolderIconIndex(
																							fileInfo.FilePath,
																							fileInfo.FileType,
																							fileInfo.IsLink,
																							false));

			listViewItem.Tag = fileInfo;

			// add size in bytes and file type
			if (fileInfo.IsFolder == true)
			{
				listViewItem.SubItems.Add("");
			}
			else
			{
				listViewItem.SubItems.Add("" + fileInfo.FileSize);
			}
			listViewItem.SubItems.Add(fileInfo.FileType);

			// A modify date in the year 1899 is shown as an empty cell; folder items use this
			// check, while file items always show the date.
			if (fileInfo.FileModifyDate.Year == 1899)
				listViewItem.SubItems.Add(String.Empty);
			else
				listViewItem.SubItems.Add(fileInfo.FileModifyDate.ToString());

			return listViewItem;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Gets the path of the directory that is currently shown.
		/// </summary>
		[Browsable(false)]
		public string SelectedFile
		{
			get {return selectedFile;}
		}
	
		/// <summary>
		/// Gets the FileInfo-tag object of the selected ListViewItem.
		/// </summary>
		/// <remarks>
		/// This property delivers the FileInfo object of the first selected listview item, or null if nothing is selected.
		/// </remarks>
		[Browsable(false)]
		public Win32FileInfo SelectedFileItem
		{
			get
			{
                Win32FileInfo retValue = null;

				if (this.SelectedItems != null)
				{
					if (this.SelectedItems.Count > 0)
					{
						// get first selected row
						ListViewItem	selectedItem;
						selectedItem = (ListViewItem)this.SelectedItems[0];
						if (selectedItem != null)
						{
							retValue = selectedItem.Tag as Win32FileInfo;
						}
					}
				}

				return retValue;
			}
		}

	    /// <summary>
	    /// Removes the selected item from the list.
	    /// </summary>
	    /// <remarks>
	    /// This method is primary used for history dialog shown when the browse mode is in History.
	    /// </remarks>
	    public void RemoveSelectedItem()
	    {
		    if (this.SelectedItems != null)
		    {
			    if (this.SelectedItems.Count > 0)
			    {
				    // Removes just the first selected item; with nothing selected the call does
				    // nothing.
				    this.Items.Remove(this.SelectedItems[0]);
			    }
		    }
	    }

	    /// <summary>
	    /// Adds a FileInfo Item to the internal list to display in the shell.
	    /// </summary>
	    /// <param name="folder">File info object of the folder.</param>
	    /// <remarks>
	    /// This method is primary used for history dialog shown when the browse mode is in History.
	    /// </remarks>
	    public void AddFolderItem(Win32FileInfo folder)
	    {
		    ListViewItem	item = this.CreateFolderListViewItem(folder);
		    this.Items.Add(item);
	    }

	    /// <summary>
		/// Gets or sets the allowed extensions to show files in the view. If the list is empty,
		/// no file is shown.
		/// </summary>
		public ArrayList AllowedExtensions
		{
			get {return this.allowedExtensions;}
			// Setting the list rebuilds the view at once from the current folder contents, so a
			// changed extension filter takes effect without reloading the folder.
			set
			{
				this.allowedExtensions = value;
				this.SetDirectoryInfo();
			}
		}

		/// <summary>
		/// Sets the parent directory information and delivers the information to the control.
		/// </summary>
		/// <param name="info">FileInfo object with the selected subdirectories.</param>
		public void SetParentDirectoryInfo(Win32FileInfo info)
		{
			if (info != null)
			{
				this.selectedFile = info.FilePath;
				// A desktop entry with an empty path and no folder item is mapped to the real
				// desktop path, so SelectedFile never stays empty for the desktop.
				if (info.IsDesktopFolder == true && info.FilePath == String.Empty && info.FolderItem == null)
				{
					this.selectedFile = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				}
				this.selectedFolderInfos = info.GetSubFolderInfo();
				this.SetDirectoryInfo();
			}
		}

		/// <summary>
		/// Sets the parent directory information and delivers the information to the control.
		/// </summary>
		/// <param name="file">Selected (full) path of the file dialog.</param>
		/// <param name="folderInfos">FolderInfo collection object.</param>
		public void SetParentDirectoryInfo(string file, ICollection folderInfos)
		{
			// A null path or a null collection leaves the current contents unchanged instead of
			// clearing the view.
			if (file != null && folderInfos != null)
			{
				this.selectedFile = file;
				this.selectedFolderInfos = folderInfos;
				this.SetDirectoryInfo();
			}
		}

		/// <summary>
		/// Gets or sets the browse mode: Normal, History or Search.
		/// </summary>
		public BrowseModes BrowseMode
		{
			get {return this.browseMode;}
			set {this.browseMode = value;}
		}

		/// <summary>
		/// File selection event.
		/// </summary>
		public event FileSelectedEventHandler FileSelected;

		/// <summary>
		/// Rebuilds every item from selectedFolderInfos; folders come first in their original
		/// order, then files, because folders are inserted at a running position ahead of the files
		/// that are appended.
		/// </summary>
		private void SetDirectoryInfo()
		{
			this.SuspendLayout();
			this.Items.Clear();

			int				insertPos = 0;
			ArrayList		items = new ArrayList();

			// add folders and files to the list view
			if (this.selectedFolderInfos != null)
			{
				foreach (Win32FileInfo dirInfo in this.selectedFolderInfos)
				{
					// folders?
					if (dirInfo.IsFolder == true)
					{
						ListViewItem item = CreateFolderListViewItem(dirInfo);
						if (item != null)
						{
							// insertPos counts only the folders added so far, for example after
							// two folders and three files the next folder goes to index 2, ahead
							// of all files.
							items.Insert(insertPos, item);
							insertPos++;
						}
					}
					else  //  it's a file
					{
						// skip search filter and subclassed folders, ::Startmen/Programms, ::Controlpanel, etc.
						if (dirInfo.FilePath.StartsWith("::"))
						{
							continue;
						}

						// standard file browse mode
						if (this.browseMode == BrowseModes.StandAlone ||
							this.browseMode == BrowseModes.History)
						{
							// test for non folders like c:\pagefile.sys
							FileInfo	fileInfo = null;
							string		errorMsg = String.Empty;
							try
							{
								// The FileInfo is built only to validate the path and read its
								// extension; an entry whose path throws here is logged and skipped
								// instead of aborting the whole listing.
								fileInfo = new FileInfo(dirInfo.FilePath);
							}
							catch (UnauthorizedAccessException systemException)
							{
                                ErrorService.AddMessageToLogFile(this, systemException);
                                errorMsg = "Access to fileName is denied";
							}
							catch (SecurityException systemException)
							{
								ErrorService.AddMessageToLogFile(this, systemException);
								errorMsg = "The caller does not have the required permission";
							}
							catch (ArgumentNullException systemException)
							{
								ErrorService.AddMessageToLogFile(this, systemException);
								errorMsg = "fileName is a null reference";
							}
							catch (ArgumentException systemException)
							{
								ErrorService.AddMessageToLogFile(this, systemException);
								errorMsg = "The file name is empty, contains only white spaces, or contains invalid characters";
							}
							catch (PathTooLongException systemException)
							{
								ErrorService.AddMessageToLogFile(this, systemException);
								errorMsg = "pathname or filename is longer than the system-defined maximum length";
							}
							catch (NotSupportedException systemException)
							{
								ErrorService.AddMessageToLogFile(this, systemException);
								errorMsg = "fileName contains a colon (:) in the middle of the string";
							}

							// don't show entries that cause errors
							if (errorMsg != String.Empty)
							{
								continue;
							}

							// add the file only if the extension is filtered
							if (this.IsExtensionAllowed(fileInfo.Extension))
							{
								// add the file item
								ListViewItem item = CreateFileListViewItem(dirInfo);
								if (item != null)
								{
									items.Add(item);
								}
							}
						}
					}
				}
			}

			// add all files and folders...
			if (items.Count > 0)
			{
				// Adding all items in one AddRange call avoids a redraw for each item.
				ListViewItem[] listItems = new ListViewItem[items.Count];
				items.CopyTo(listItems);
				this.Items.AddRange(listItems);
			}
			this.ResumeLayout();
		}
		/// <summary>
		/// Throw the file selected event method.
		/// </summary>
		/// <param name="e">Event argument.</param>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			//Fire File Selected Event
			if (this.SelectedItems != null)
			{
				if (this.SelectedItems.Count > 0)
				{
					// get first selected row
					ListViewItem	selectedItem;
					selectedItem = (ListViewItem)this.SelectedItems[0];
					if (selectedItem != null)
					{
						Win32FileInfo folderInfo = selectedItem.Tag as Win32FileInfo;
						if (folderInfo != null && folderInfo.IsFolder == false)
						{
							// Only files raise the event on selection change; selecting a folder
							// does not, and nothing is raised when FileSelected has no
							// subscriber.
							this.FileSelected?.Invoke(this, new FileSelectedEventArgs(folderInfo));	
						}
					}
				}
			}
			base.OnSelectedIndexChanged(e);
		}

		/// <summary>
		/// Show directory contents or select the file and fires event.
		/// </summary>
		/// <param name="e">Event argument.</param>
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);

			this.FireFileSelected();
		}

		/// <summary>
		/// Key Up
		/// </summary>
		/// <param name="e">Key event argument.</param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			if (e != null && !e.Alt  && !e.Control && !e.Shift)
			{
				// Enter Key?
				if (e.KeyCode == Keys.Enter)
				{
					this.FireFileSelected();
				}
				// Back Key?
				if (e.KeyCode == Keys.Back)
				{
					// Backspace raises the event with the flag constructor, which the receiver can
					// treat as a request to go up one level; it fires even when nothing is
					// selected.
					this.FileSelected?.Invoke(this, new FileSelectedEventArgs(true));
				}
			}
		}

		#region Private Methods

		private void FireFileSelected()
		{
			if (this.SelectedItems != null)
			{
				if (this.SelectedItems.Count > 0)
				{
					// get first selected row
					ListViewItem	selectedItem;
					selectedItem = (ListViewItem)this.SelectedItems[0];
					if (selectedItem != null && selectedItem.Tag !=null)
					{
						Win32FileInfo folderInfo = selectedItem.Tag as Win32FileInfo;
						if (folderInfo != null)
						{
							// Folders are reported to be opened, while files are reported with the
							// extra flag, marking a confirmed choice by double-click or Enter.
							if (folderInfo.IsFolder == true)
							{
								this.FileSelected?.Invoke(this, new FileSelectedEventArgs(folderInfo));
							}
							else
							{
								this.FileSelected?.Invoke(this, new FileSelectedEventArgs(folderInfo, true));
							}
						}
					}
				}
			}
		}
		#endregion
	}
}
