/*
 * Hosts a file browser that pairs a list view of folder contents with a tree view shown in a
 * drop-down of a file combo box, whose toolbar drives navigation, deletion, folder creation and
 * view changes. Construction wires events from the combo box, list view and tree view, then picks
 * a start folder: an explicit one, the static start-up directory, or the shell's drives folder.
 * Most navigation ends in ForwardTreeViewSelection, which pushes the tree's selected folder into
 * the combo box label, the toolbar button states and the list view. Picking a file stores it in
 * SelectedFileInfo and raises SelectedFileChanged, and can simulate the dialog's OK button.
 * History mode replaces folder contents with the user's stored file history and drops entries
 * whose files are gone.
 */
#pragma warning disable 1591
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using System.Runtime.Remoting;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Common.Base.Diagnose;
using System.Resources;
using System.Collections.Generic;
using Siemens.Welrator.Hmi.Utah.Common.InterfacesUI;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	/// <summary>
	/// The list view is owned directly, while the tree view lives inside a wrapper and is reached
	/// only through FileTreeView, which yields null when the wrapper is missing.
	/// </summary>
	public class FileBrowseControl : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl
	{
		/// <summary>
		/// Static, so the remembered name-column width is shared by every instance; -1 means
		/// nothing is remembered yet, and Details view then uses a third of the control width.
		/// </summary>
		internal static int nameHeaderWidth = -1;
		private FileComboBox fileComboBox;
		private FileListView fileListView;
		private FileBrowseTreeViewWrapper fileTreeViewWpapper;
		/// <summary>
		/// Key of the user customization setting that holds the history list; ShowHistory reads it
		/// and writes back a pruned copy.
		/// </summary>
		private const string fileHistoryString = "Project.FileHistory";
		/// <summary>
		/// Orders list items by the clicked column: dates when both subitems carry a DateTime in
		/// Tag, otherwise the subitem text.
		/// </summary>
		private class FileBrowseControlListViewComparer : IComparer
		{
			private int col;
			private bool SortingFlagAscending = true;
			public FileBrowseControlListViewComparer(int column, bool sorting)
			{
				SortingFlagAscending = sorting;
				col = column;
			}

			public int Compare(Object x, Object y)
			{
				int returnVal = 0;
                // A date comparison needs a DateTime tag on both items; if only one has one, both
                // are compared by text.
                if ((((ListViewItem)x).SubItems[col].Tag != null) &&
                    (((ListViewItem)x).SubItems[col].Tag is DateTime) &&
                    (((ListViewItem)y).SubItems[col].Tag != null) &&
                    (((ListViewItem)y).SubItems[col].Tag is DateTime)
                    )
                {
                    DateTime xtag = (DateTime)((ListViewItem)x).SubItems[col].Tag;
                    DateTime ytag = (DateTime)((ListViewItem)y).SubItems[col].Tag;
                    returnVal = DateTime.Compare((DateTime)((ListViewItem)x).SubItems[col].Tag, (DateTime)((ListViewItem)y).SubItems[col].Tag);
                }
                else
                {
                    returnVal = String.Compare(((ListViewItem)x).SubItems[col].Text,
                        ((ListViewItem)y).SubItems[col].Text);
                }


				// When the flag is true the result is negated, so an item dated earlier sorts
				// after one dated later.
				if(SortingFlagAscending)
				{
					returnVal = returnVal * (-1);
				}
				return returnVal;         
			}
		}
		/// <summary>
		/// Raised while ShowControlEventHanlder rebuilds the tree, so selection events fired during
		/// the rebuild neither close the drop-down nor reload the list.
		/// </summary>
		bool stopUpdate = false;
		private Shell shell32;
		/// <summary>
		/// Any icons held here are disposed together with the control.
		/// </summary>
		private System.Collections.Hashtable externalIconInputHash = new System.Collections.Hashtable();
		/// <summary>
		/// One flag for all columns, flipped on every header click, so clicking a different column
		/// also reverses the direction.
		/// </summary>
		private bool SortingFlagAscending = true;
		private BrowseModes browseMode = BrowseModes.StandAlone;
		/// <summary>
		/// Static start folder shared by all instances; GetStartFileInfo uses it only when it is
		/// non-empty and the directory exists.
		/// </summary>
		internal static string startUpDirectory = null;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Passes no start folder, so InitFileHandling falls back to GetStartFileInfo.
		/// </summary>
		public FileBrowseControl(IContext appContext, FileComboBox fileCombo)
			: this(appContext, null, fileCombo)
		{
		}

		/// <summary>
		/// The order matters: InitializeComponent creates the list view, the wrapper must exist
		/// before FileTreeView is read, and shell32 must be set before InitFileHandling because
		/// GetStartFileInfo uses it. A SystemException is reported and leaves the control partly
		/// set up.
		/// </summary>
		public FileBrowseControl(IContext appContext, Win32FileInfo startFolder, FileComboBox fileCombo)
		{
			try
			{
				this.AppContext = appContext;
				this.fileComboBox = fileCombo;
				InitializeComponent();
				InitilizeFileBrowseTreeViewWpapper();

				this.DockPadding.Left = 4;

				fileListView.SuspendLayout();
				// A column width of -1 makes WinForms size the column to its longest item.
				fileListView.NameHeader.Width = -1;
				fileListView.ResumeLayout(false);


				shell32 = new Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.ShellClass();
				InitFileHandling(startFolder);
				fileListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(ColumnClick);
			}
			catch (SystemException ex)
			{
				ErrorService.AddMessage(this, OutputChannels.Everything, ex);
			}
		}
		

		/// <summary>
		/// Leaves AppContext null, so ShowHistory does no more than switch to Details view.
		/// </summary>
		public FileBrowseControl(FileComboBox fileCombo)
			: this(null, fileCombo)
		{
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Handlers are detached whatever the disposing flag; removing a freshly built delegate
			// works because delegates compare equal by target and method.
			fileListView.ColumnClick -= new System.Windows.Forms.ColumnClickEventHandler(ColumnClick);
            fileComboBox.ShowControl -= new TreeViewVisibleEventHandler(ShowControlEventHanlder);
			fileComboBox.ToolBarButtonClicked -= new FileToolBarButtonClickedEventHandler(ToolBarButtonClickedEventHandler);
			fileListView.FileSelected -= new FileSelectedEventHandler(listViewFileSelectedEventHandler);
			FileTreeView.FileSelected -= new FileSelectedEventHandler(treeViewFileSelectedEventHandler);

			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
				if(externalIconInputHash != null)
				{
				    if(externalIconInputHash.Count > 0)
					{
						// Icons in the table are disposed only on an explicit dispose, not during
						// finalization.
						foreach(Icon icon in externalIconInputHash.Values)
						{
							if(icon != null)
							{
								icon.Dispose();
							}
						}
					}
				}
			}
			base.Dispose(disposing);
		}

		private void ColumnClick(object o, ColumnClickEventArgs e)
		{
			SortingFlagAscending = !SortingFlagAscending;
			// Assigning a new sorter makes the list view re-sort at once with the new column and
			// direction.
			this.fileListView.ListViewItemSorter = new FileBrowseControlListViewComparer(e.Column, SortingFlagAscending);
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FileBrowseControl));
            this.fileListView = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls.FileListView();
            this.SuspendLayout();
            // 
            // fileListView
            // 
            this.fileListView.AllowedExtensions = ((System.Collections.ArrayList)(resources.GetObject("fileListView.AllowedExtensions")));
            this.fileListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fileListView.Location = new System.Drawing.Point(0, 24);
            this.fileListView.Name = "fileListView";
            this.fileListView.Size = new System.Drawing.Size(488, 376);
            this.fileListView.TabIndex = 1;
            this.fileListView.View = System.Windows.Forms.View.List;
            // 
            // FileBrowseControl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.fileListView});
            this.Name = "FileBrowseControl";
            this.Size = new System.Drawing.Size(488, 400);
            this.ResumeLayout(false);
		}
		#endregion

		private void InitilizeFileBrowseTreeViewWpapper()
		{
			// The wrapper stays hidden until the combo box asks to show the tree.
			fileTreeViewWpapper = new FileBrowseTreeViewWrapper();
		}


		/// <summary>
		/// Resolves a shell special folder into the current location. If the folder has a parent,
		/// the matching item is found among the parent's items by comparing the folder's Title with
		/// each item's Name, and that item is wrapped; a folder without a parent is wrapped
		/// directly. If no item matches, nothing changes.
		/// </summary>
		public void SetSpecialFolder(ShellSpecialFolderConstants folderType)
		{
			Win32FileInfo fileInfo = null;
			Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.FolderItem myComputerFolderItem = null;
			Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.Folder folder = shell32.NameSpace(folderType);
			Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.FolderItems computerFolderItems = null;

			if (folder != null)
			{
				// at first, try to select the file using the parent folder
				if (folder.ParentFolder != null)
				{
					computerFolderItems = folder.ParentFolder.Items();
					if (computerFolderItems != null)
					{
						foreach (Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.FolderItem fi in computerFolderItems)
						{
							if (folder.Title == fi.Name)
							{
								myComputerFolderItem = fi;
								break;
							}
						}

						if (myComputerFolderItem != null)
						{
							fileInfo = new Win32FileInfo(myComputerFolderItem);
						}
					}
				}
				else
				{
					fileInfo = new Win32FileInfo(folder);
				}

				// Need to set the information received to the Control
				if (fileInfo != null)
				{
					// The tree selection is set first, because the combo box icon index and the
					// Up/Back button states are read back from the tree.
					FileTreeView.SelectedFileInfo = fileInfo;
					fileComboBox.SetFile(FileTreeView.SelectedFileInfo.VisibleFileName, FileTreeView.SelectedSmallFileIconIndex);
					fileListView.SetParentDirectoryInfo(FileTreeView.SelectedFileInfo);
					fileComboBox.EnableDisableToolBarButton(FileToolBarButtons.UPBUTTON, FileTreeView.IsOneLevelUpPossible());
					fileComboBox.EnableDisableToolBarButton(FileToolBarButtons.BACKBUTTON, FileTreeView.IsOneLevelBackPossible());
				}
			}

		}

		/// <summary>
		/// The path isn't checked for existence; the DirectoryInfo constructor throws for a null
		/// path and for an empty or malformed one.
		/// </summary>
		public void SetDirectoryPath(string directory)
		{
			DirectoryInfo drInfo = new DirectoryInfo(directory);

			// Need to set the information received to the Control
			if(drInfo != null)
			{
				Win32FileInfo fileInfo = new Win32FileInfo(drInfo);
				if(fileInfo != null)
				{
					FileTreeView.SelectedFileInfo = fileInfo;
					fileComboBox.SetFile(FileTreeView.SelectedFileInfo.VisibleFileName, FileTreeView.SelectedSmallFileIconIndex);
					fileListView.SetParentDirectoryInfo(FileTreeView.SelectedFileInfo);
					fileComboBox.EnableDisableToolBarButton(FileToolBarButtons.UPBUTTON, FileTreeView.IsOneLevelUpPossible());
					fileComboBox.EnableDisableToolBarButton(FileToolBarButtons.BACKBUTTON, FileTreeView.IsOneLevelBackPossible());
				}
			}
		}

		/// <summary>
		/// Returns the start folder: startUpDirectory when it exists, otherwise the drives folder,
		/// looked up in its parent by title in the same way as in SetSpecialFolder. A null result
		/// leaves the combo box and list empty.
		/// </summary>
		private Win32FileInfo GetStartFileInfo()
		{
			Win32FileInfo retVal = null;
			if(!string.IsNullOrEmpty(startUpDirectory) && Directory.Exists(startUpDirectory))
			{
				DirectoryInfo p = new DirectoryInfo(startUpDirectory);

				if(p != null)
				{
					retVal = new Win32FileInfo(p);
				}
			}
			else
			{
				Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.FolderItem myComputerFolderItem = null;
				Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.Folder folder = shell32.NameSpace(ShellSpecialFolderConstants.ssfDRIVES);
				if (folder.ParentFolder != null)
				{
					Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.FolderItems computerFolderItems = folder.ParentFolder.Items();
					if (computerFolderItems != null)
					{
						foreach (Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.FolderItem fi in computerFolderItems)
						{
							if (folder.Title == fi.Name)
							{
								myComputerFolderItem = fi;
								break;
							}
						}
					}
				}
				if(myComputerFolderItem != null)
				{
					retVal = new Win32FileInfo(myComputerFolderItem);
				}

			}
			return retVal;

		}


		private void InitFileHandling(Win32FileInfo startFolder)
		{
			// The tree starts hidden; Back is disabled because no navigation has happened yet.
			fileTreeViewWpapper.Visible = false;
			fileComboBox.ShowControl += new TreeViewVisibleEventHandler(ShowControlEventHanlder);
			fileComboBox.ToolBarButtonClicked += new FileToolBarButtonClickedEventHandler(ToolBarButtonClickedEventHandler);
			fileComboBox.EnableDisableToolBarButton(FileToolBarButtons.BACKBUTTON, false);
			fileListView.FileSelected += new FileSelectedEventHandler(listViewFileSelectedEventHandler);
			FileTreeView.FileSelected += new FileSelectedEventHandler(treeViewFileSelectedEventHandler);

			// The combo box shares the tree's small image list, so an icon index taken from the
			// tree is valid in the combo box.
			fileComboBox.ImageList = FileTreeView.SmallImageList;


			if(startFolder == null)
			{
				FileTreeView.SelectedFileInfo = GetStartFileInfo();
			}
            else
			{
				FileTreeView.SelectedFileInfo = startFolder;
			}

			if(FileTreeView.SelectedFileInfo != null)
			{
				fileComboBox.SetFile(FileTreeView.SelectedFileInfo.VisibleFileName, FileTreeView.SelectedSmallFileIconIndex);
				fileListView.SetParentDirectoryInfo(FileTreeView.SelectedFileInfo);
			}
		}

		/// <summary>
		/// Rebuilds the tree from an empty root, makes sure some node is selected (the top one if
		/// none is), then shows the wrapper in the combo box drop-down. stopUpdate stays true for
		/// the whole sequence so the rebuild's selection events are ignored.
		/// </summary>
		private void ShowControlEventHanlder(object sender, TreeViewVisibleEventArgs e)
		{
			stopUpdate = true;
			FileTreeView.SuspendLayout();
			FileTreeView.InitTreeView(string.Empty, true);
			if(FileTreeView.SelectedNode == null)
			{
				FileTreeView.SelectedNode = FileTreeView.TopNode;
			}
            FileTreeView.ResumeLayout(true);
			fileTreeViewWpapper.Visible = true;
			fileComboBox.ShowDropDownTreeView(fileTreeViewWpapper);
			stopUpdate = false;
		}

		private void ToolBarButtonClickedEventHandler(object sender, FileToolBarButtonClickedEventArgs e)
		{
			if(e != null)
			{
				switch(e.ToolBarButton)
				{
					case FileToolBarButtons.UPBUTTON:
						// Only the Back button state is refreshed after the move.
						FileTreeView.OneFolderLevelUp();
						fileComboBox.EnableDisableToolBarButton(FileToolBarButtons.BACKBUTTON,FileTreeView.IsOneLevelBackPossible());
						break;
					case FileToolBarButtons.BACKBUTTON:
						FileTreeView.OneFolderLevelBack();
						fileComboBox.EnableDisableToolBarButton(FileToolBarButtons.BACKBUTTON,FileTreeView.IsOneLevelBackPossible());
						break;
					case FileToolBarButtons.DELETE_BUTTON:
						DeleteSelectedItem();
						break;
					case FileToolBarButtons.CREATEFOLDER_BUTTON:
						AddNewFolder();
						break;
					case FileToolBarButtons.LISTVIEW_BUTTON:
						IncrementViewListView();
						break;
					case FileToolBarButtons.LARGEICONS_BUTTON:
						this.fileListView.View = View.LargeIcon;
						break;
					case FileToolBarButtons.SMALLICONS_BUTTON:
						this.fileListView.View = View.SmallIcon;
						break;
					case FileToolBarButtons.LIST_BUTTON:
						this.fileListView.View = View.List;
						break;
					case FileToolBarButtons.DETAILS_BUTTON:
						// Detail headers are added once; fewer than four columns means they aren't
						// there yet.
						if (this.fileListView.Columns.Count < 4)
						{
							this.fileListView.CreateHeaderDetails();
						}
                        this.fileListView.View = View.Details;
                        if (nameHeaderWidth == -1)
						{
							fileListView.NameHeader.Width = this.Width / 3;
						}
						else
						{
							fileListView.NameHeader.Width = nameHeaderWidth;
						}
						break;
					default:
						break;
				}
				// Whenever the view isn't Details, the current name width is stored, so a width
				// set in Details survives a trip to LargeIcon and is reused on return.
				if (this.fileListView.View != View.Details)
				{
					nameHeaderWidth = this.fileListView.NameHeader.Width;
				}
			}
		}

		/// <summary>
		/// Deletes the list view's selected entry after a Yes/No question. If either service is
		/// missing, the answer stays No and nothing is deleted. Folders are deleted recursively and
		/// removed from both list and tree; files are removed only from the list. Any exception is
		/// logged.
		/// </summary>
		private void DeleteSelectedItem()
		{
			Win32FileInfo selectedFile = fileListView.SelectedFileItem;
			try
			{
				if( selectedFile != null )
				{
					Win32FileInfo fileToDelete = selectedFile;
					
					ResourceManager resources = new ResourceManager(typeof(FileBrowseControl));
					string filename = fileToDelete.FileName;
					string str1 = resources.GetObject("areYou.Text") as string;
					string str2 = resources.GetObject("delete.Text") as string;
					
					// The question is built from two resource strings followed by the file name in
					// quotes.
					string messageText = str1 + str2 + " '" + filename + "' ?";
					string messageCaption = resources.GetObject("openProject.Text") as string;
					System.Windows.Forms.DialogResult res = System.Windows.Forms.DialogResult.No;

					IUIErrorService uiErrorSrv = AppContext.GetService(typeof(IUIErrorService)) as IUIErrorService;
					IWorkbenchFrame workbench = AppContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;

					if( ( uiErrorSrv != null  ) && ( workbench != null ) )
					{
						res = uiErrorSrv.DisplayErrorMessage( workbench.MainFrame , MessageBoxButtons.YesNo , UIErrorServiceLevel.Question , messageCaption , messageText );
					}

					if( res == System.Windows.Forms.DialogResult.Yes )
					{
						if (fileToDelete.IsFolder)
						{
							DirectoryInfo dr = new DirectoryInfo(fileToDelete.FilePath);
							dr.Delete(true);
							fileListView.RemoveSelectedItem();
							FileTreeView.DeleteItem(fileToDelete);
						}
						else 
						{
							FileInfo fileInfo = new FileInfo(fileToDelete.FilePath);
							fileInfo.Delete();
							fileListView.RemoveSelectedItem();
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// Builds a modal name dialog in code and keeps reopening it until a folder is created, the
		/// user cancels, a retry question is answered No, or an error ends the loop.
		/// </summary>
		private void AddNewFolder()
		{
			ResourceManager resources = new ResourceManager(typeof(FileBrowseControl));
			System.Windows.Forms.Form form = new Form();
			form.Parent = null;
			form.SuspendLayout();
			form.MaximizeBox = false;
			form.MinimizeBox = false;
			form.ShowInTaskbar = false;
			form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			form.StartPosition = FormStartPosition.CenterScreen;
			Button okButton = new Button();
			Button cancelButton = new Button();
			TextBox textbox = new TextBox();
			Label lbl = new Label();
			okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			okButton.Location = new Point(376, 16);
			okButton.Name = "button1";
			okButton.RightToLeft = RightToLeft.Yes;
			okButton.TabIndex = 1;
			okButton.Text = resources.GetObject("buttonOK.Text") as string;
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.Location = new Point(376, 48);
			cancelButton.Name = "button2";
			cancelButton.TabIndex = 2;
			cancelButton.Text = resources.GetObject("cancel.Text") as string;
			textbox.Location = new Point(96, 50);
			textbox.Name = "textBox1";
			textbox.Size = new System.Drawing.Size(264,20);
			textbox.TabIndex = 0;
			textbox.Text = "";
			lbl.Location = new Point(8,52);
			lbl.Name = "label1";
			lbl.Size = new System.Drawing.Size(72,16);
			lbl.TabIndex = 3;
			lbl.Text = resources.GetObject("name.Text") as string;
			lbl.Text += ":";
			form.AutoScaleBaseSize = new System.Drawing.Size(5,13);
			form.ClientSize = new System.Drawing.Size(464,85);
			form.Controls.AddRange(new System.Windows.Forms.Control[] {lbl,
																		  textbox,
																		  okButton,
																		  cancelButton});
			form.Name = resources.GetObject("addFolder.Text") as string;
			form.Text = resources.GetObject("newFolder.Text") as string;
			form.AcceptButton = okButton;
			textbox.Focus();
			form.ResumeLayout(false);
			bool doIt = true;
			// doIt is cleared on success, on cancel, on a No answer, on missing services after a
			// name clash, on access errors and on unexpected exceptions.
			while (doIt)
			{
				if (form.ShowDialog() == DialogResult.OK)
				{
					if (textbox.Text.Length > 0)
					{
						try
						{
							// The new folder is created under the path the list view reports as
							// SelectedFile.
							string myStr = fileListView.SelectedFile;
							string fileExistString = null;
							
							DirectoryInfo dI = new DirectoryInfo(myStr);
							string pathToBeCreated = string.Empty;
							bool pathWellFormed = true;
							try
							{
								// Path.Combine throws ArgumentException for illegal path
								// characters; the name is flagged as invalid instead of letting
								// the exception escape.
								pathToBeCreated = Path.Combine(dI.FullName, textbox.Text);
							}
							catch(ArgumentException)
							{
								pathWellFormed =false;
							}
							if(!pathWellFormed)
							{
								fileExistString = new MultiLanguageString("E_InvalidDirectoryName", typeof(OpenDialogControl)).ToString();
							}
							else if(System.IO.File.Exists(pathToBeCreated))
							{
								fileExistString = resources.GetObject("folderNamed.Text") as string;
								fileExistString +=  " '" + textbox.Text + "' ";
								fileExistString += resources.GetObject("cannot.Text") as string;
							}
							else if(System.IO.Directory.Exists(pathToBeCreated))
							{
								fileExistString = resources.GetObject("folderNamed.Text") as string;
								fileExistString +=  " '" + textbox.Text + "' ";
								fileExistString += resources.GetObject("exist.Text") as string;
								fileExistString += ". ";
							}
							else
							{
								// Once created, the new folder becomes the tree selection and is
								// forwarded, so the list shows its (empty) contents.
								DirectoryInfo fI = dI.CreateSubdirectory(textbox.Text);
								doIt=false;
								Win32FileInfo newFile = new Win32FileInfo(fI);
								FileTreeView.SelectedFileInfo = newFile;
								ForwardTreeViewSelection();
							}
							if (fileExistString != null)
							{
								// The retry prompt is appended only for a name clash; the
								// invalid-name text stands alone. In both cases Yes reopens the
								// dialog.
								if(pathWellFormed)
								{
									fileExistString += resources.GetObject("another.Text") as string;
								}
								IUIErrorService uiErrorSrv = AppContext.GetService(typeof(IUIErrorService)) as IUIErrorService;
								IWorkbenchFrame workbench = AppContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;

								if( ( uiErrorSrv != null ) && ( workbench != null ) )
								{
									DialogResult result = uiErrorSrv.DisplayErrorMessage( workbench.MainFrame , MessageBoxButtons.YesNo , UIErrorServiceLevel.Question , form.Name , fileExistString );
									if(result == DialogResult.No) doIt = false;
								}
								else
								{
									doIt = false;
								}
							}
						}
						catch (DirectoryNotFoundException)
						{
							string errorString = "'" + textbox.Text + "' ";
							errorString += resources.GetObject("cannotNoAccess.Text") as string;
							IUIErrorService uiErrorSrv = AppContext.GetService(typeof(IUIErrorService)) as IUIErrorService;
							IWorkbenchFrame workbench = AppContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;

							if( ( uiErrorSrv != null ) && ( workbench != null ) )
							{
								DialogResult result = uiErrorSrv.DisplayErrorMessage( workbench.MainFrame , MessageBoxButtons.OK , UIErrorServiceLevel.Question , form.Name , errorString );
							}
							
							doIt = false;
						}
						catch (UnauthorizedAccessException)
						{
							string errorString = "'" + textbox.Text + "' ";
							errorString += resources.GetObject("cannotNoAccess.Text") as string;

							IUIErrorService uiErrorSrv = AppContext.GetService(typeof(IUIErrorService)) as IUIErrorService;
							IWorkbenchFrame workbench = AppContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;

							if( ( uiErrorSrv != null ) && ( workbench != null ) )
							{
								DialogResult result = uiErrorSrv.DisplayErrorMessage( workbench.MainFrame , MessageBoxButtons.OK , UIErrorServiceLevel.Question , form.Name , errorString );
							}

							doIt = false;
						}
						catch (System.StackOverflowException)
						{
							// can never be caught, so forward it
							throw;
						}
                        catch (System.OutOfMemoryException)
                        {
                            // can never be caught, so forward it
                            throw;
                        }
						catch (Exception ex)
						{
							ErrorService.AddMessageToLogFile(this, ex);
							doIt = false;
						}
					}
					else
					{
						// For an empty name the user is asked whether to retry; if the services
						// are missing, doIt stays true and the dialog simply reappears.
						IUIErrorService uiErrorSrv = AppContext.GetService(typeof(IUIErrorService)) as IUIErrorService;
						IWorkbenchFrame workbench = AppContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;

						if( ( uiErrorSrv != null ) && ( workbench != null ) )
						{
							string errorString = resources.GetObject("typeName.Text") as string;
							DialogResult result = uiErrorSrv.DisplayErrorMessage( workbench.MainFrame , MessageBoxButtons.YesNo , UIErrorServiceLevel.Question , form.Name , errorString );
							if( result == DialogResult.No ) doIt = false;
						}
					}
				}
				else
				{
					doIt = false;
				}
			}
			// ShowDialog doesn't dispose the form, so it is disposed here after the loop.
			form.Dispose();
		}

		/// <summary>
		/// Cycles LargeIcon, SmallIcon, List, Details and back to LargeIcon; any other view is left
		/// unchanged.
		/// </summary>
		private void IncrementViewListView()
		{
			switch(this.fileListView.View)
			{
				case View.LargeIcon:
					this.fileListView.View = View.SmallIcon;
					break;
				case View.SmallIcon:
					this.fileListView.View = View.List;
					break;
				case View.List:
					this.fileListView.View = View.Details;
					// History mode skips header creation here because the BrowseMode setter
					// creates them.
					if ((browseMode != BrowseModes.History)&&(this.fileListView.Columns.Count < 4))
					{
						this.fileListView.CreateHeaderDetails();
					}
					this.fileListView.SuspendLayout();
					if (nameHeaderWidth == -1)
					{
						fileListView.NameHeader.Width = this.Width / 3;
					}
					else
					{
						fileListView.NameHeader.Width = nameHeaderWidth;
					}
					this.fileListView.ResumeLayout(false);
					this.fileListView.View = View.Details;
					break;
				case View.Details:
					this.fileListView.View = View.LargeIcon;
					break;
			}
		}

		/// <summary>
		/// For a folder, the tree selection follows it; the list is reloaded and the choice
		/// reported (without executing it) only when its path differs from the list view's
		/// SelectedFile. A file is reported with the event's ExecuteSelection flag. An event with
		/// no file but OneLevelUp set moves the tree up.
		/// </summary>
		private void listViewFileSelectedEventHandler(object sender, FileSelectedEventArgs e)
		{
			if(e != null)
			{
			    if(e.FileInfo != null)
				{
					if(e.FileInfo.IsFolder)
					{
						FileTreeView.SelectedFileInfo = e.FileInfo;
						if(e.FileInfo.FilePath != this.fileListView.SelectedFile)
						{
							ForwardTreeViewSelection();
							SetResult(e.FileInfo, false);
						}
					}
					else 
					{
						SetResult(e.FileInfo, e.ExecuteSelection);
					}
				}
				else if(e.OneLevelUp)
				{
					if(FileTreeView != null)
					{
						FileTreeView.OneFolderLevelUp();
					}
				}
			}
		}

		/// <summary>
		/// Ignored during a tree rebuild. Otherwise it closes the drop-down, hides the tree and
		/// leaves History mode, whose setter forwards the selection once before the call below.
		/// </summary>
		private void treeViewFileSelectedEventHandler(object sender, FileSelectedEventArgs e)
		{
			if(!stopUpdate)
			{
				fileComboBox.CloseDropDownForm();
				fileTreeViewWpapper.Visible = false;
				if(BrowseMode == BrowseModes.History)
				{
					BrowseMode= BrowseModes.StandAlone;
				}
				ForwardTreeViewSelection();
			}
		}

		/// <summary>
		/// Loads the list under a wait cursor; any exception is reported instead of thrown.
		/// </summary>
		private void ForwardTreeViewSelection()
		{
			try
			{
				Win32FileInfo info = FileTreeView.SelectedFileInfo;
				if(info != null)
				{
					using(new UtahWaitCursorHolder())
					{
						SetTreeViewStandard(info);
					}
				}
			}
			catch(Exception ex)
			{
				ErrorService.AddMessage(this, OutputChannels.Everything, ex);
			}
		}

		private void SetTreeViewStandard(Win32FileInfo info)
		{
			if(info != null && FileTreeView != null)
			{
				SetComboBox(info);
				fileListView.SetParentDirectoryInfo(info);
			}
		}

		private void SetComboBox(Win32FileInfo info)
		{
			if(info != null && FileTreeView != null && this.fileComboBox != null)
			{
				// Shows FileName here, whereas the other update paths show VisibleFileName.
				this.fileComboBox.SetFile(info.FileName, FileTreeView.SelectedSmallFileIconIndex);
				this.fileComboBox.EnableDisableToolBarButton(FileToolBarButtons.UPBUTTON, FileTreeView.IsOneLevelUpPossible());
				this.fileComboBox.EnableDisableToolBarButton(FileToolBarButtons.BACKBUTTON, FileTreeView.IsOneLevelBackPossible());
			}
		}

		internal event FileSelectionChangedHandler SelectedFileChanged;

		/// <summary>
		/// Stores the choice, notifies listeners, and when asked presses the dialog's OK button
		/// programmatically.
		/// </summary>
		private void SetResult(Win32FileInfo info, bool excecuteSelection)
		{
			if(info != null)
			{
				selectedFileInfo = info;
			    if(SelectedFileChanged != null)
				{
					SelectedFileChanged(this, new FileSelectionChangedEventArgs(info));
				}
				if(excecuteSelection)
				{
					DialogHelper.SimulateDialogButtonActivity(this, DialogButtons.OK);
				}
			}
		}


		/// <summary>
		/// Fills the list with the user's history. Each IHistoryInfo entry whose storage file
		/// exists becomes a Win32FileInfo with its visible name and path; entries with an invalid
		/// path or a missing file are removed and the setting is saved again. For example, 5
		/// entries with 1 missing file show 4 items and store 4. Entries that aren't IHistoryInfo
		/// are skipped but kept.
		/// </summary>
		private void ShowHistory()
		{
			this.fileListView.View = View.Details;
			if(AppContext != null)
			{
				ArrayList files = new ArrayList();
				ICustomizationService cust = AppContext.GetService(typeof(ICustomizationService)) as ICustomizationService;
				if(cust != null)
				{
					ArrayList myList = cust.GetSetting(CustomizationTypes.User, fileHistoryString) as ArrayList;
					if (myList != null)
					{
						ArrayList errorFiles = new ArrayList();
						for (int i=0; i<myList.Count; i++)
						{
							FileInfo frs = null;
							IHistoryInfo hInfo = myList[i] as IHistoryInfo;
							if (hInfo != null)
							{
								try
								{
									// The FileInfo constructor throws for malformed paths; such
									// entries are collected for removal.
									frs = new FileInfo(hInfo.StorageFile);
								}
								catch (SystemException)
								{
									errorFiles.Add(myList[i]);
								}
								if (frs != null && frs.Exists)
								{
									Win32FileInfo aFile = new Win32FileInfo();
									aFile.FilePath = frs.FullName;
									aFile.FileName = frs.Name;
									aFile.VisibleFileName = hInfo.VisibleName;
									aFile.VisibleFilePath = hInfo.VisiblePath;
									aFile.FileSize = frs.Length;
									// The date column is filled from the last access time.
									aFile.FileModifyDate = frs.LastAccessTime;
									files.Add(aFile);
								}
								else if (frs != null)
								{
									errorFiles.Add(myList[i]);
								}
							}
						}
						if (errorFiles.Count > 0)
						{
							// errorFiles holds only IHistoryInfo entries, so this cast always
							// succeeds.
							foreach (IHistoryInfo wrongFile in errorFiles)
							{
								myList.Remove(wrongFile);
							}
							cust.SaveSetting(CustomizationTypes.User, fileHistoryString, myList);
						}
					}
				}
				// The list is loaded with an empty parent path and the collected files.
				this.fileListView.SetParentDirectoryInfo(String.Empty, files);
			}
		}

		public Siemens.Welrator.Hmi.Utah.Common.Base.IContext AppContext
		{
			get;
			set;
		}

		private Win32FileInfo selectedFileInfo = null;
		public Win32FileInfo SelectedFileInfo
		{
			get{return selectedFileInfo;}
		}

		/// <summary>
		/// Turns the tree selection into a file-system path. Shell paths starting with "::" go
		/// through MapFolderGuid and stay raw if unknown; an empty path with no FolderItem means
		/// the desktop; anything else is made absolute. If nothing is selected, the resulting
		/// exception is logged and an empty string is returned.
		/// </summary>
		public string CurrentDirectory
		{
			get
			{
				string returnVal = string.Empty;
				try
				{
					Win32FileInfo info = FileTreeView.SelectedFileInfo;
					if(info.FilePath.StartsWith("::"))
					{
						System.Environment.SpecialFolder folderEnum = System.Environment.SpecialFolder.Personal;
						if(MapFolderGuid(info.FilePath, ref folderEnum))
						{
							returnVal = Environment.GetFolderPath(folderEnum);
						}
						else
						{
							returnVal = info.FilePath;
						}
					}
					else if(info.FilePath == string.Empty && info.FolderItem == null)
					{
						returnVal = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
					}
					else
					{
						returnVal = Path.GetFullPath(info.FilePath);
					}
				}
				catch(SystemException ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
				return returnVal;
			}
		}

		/// <summary>
		/// Rebuilds the tree rooted at the given directory; the list and combo box are not updated
		/// here.
		/// </summary>
		public void SetStartDirectory(string directory)
		{
			if(FileTreeView != null)
			{
				FileTreeView.InitTreeView(directory, false);
			}
		}

		public void OneLevelUp()
		{
			if(FileTreeView != null)
			{
				FileTreeView.OneFolderLevelUp();
			}
		}
		/// <summary>
		/// Null when the wrapper doesn't exist; callers check for this before use.
		/// </summary>
		private FileBrowseTreeView FileTreeView
		{
			get
			{
				if (fileTreeViewWpapper != null)
				{
					return fileTreeViewWpapper.FileBrowseTreeView;
				}
				return null;
			}
		}

		/// <summary>
		/// Taken from the last reported selection; null until SetResult has run.
		/// </summary>
		public Siemens.Welrator.Hmi.Utah.Common.Base.IProjectFileInfo ProjectFileInfo
		{
			get
			{
				IProjectFileInfo retVal = null;
				if(selectedFileInfo != null)
				{
					retVal = selectedFileInfo.ProjectFileInfo;
				}
				return retVal;
			}
		}

		public event BrowseModeChangedEventHandler BrowseModeChanged;

		/// <summary>
		/// Write-only; the filter is applied by the list view.
		/// </summary>
		public System.Collections.ArrayList AllowedExtensions
		{
			set {fileListView.AllowedExtensions = value;}
		}

		/// <summary>
		/// Setting the current value does nothing. The list view gets the new mode before listeners
		/// are told. Entering History creates the headers, switches to Details, restores the name
		/// width and loads history; leaving it reloads the tree's folder and returns to List view.
		/// </summary>
		public BrowseModes BrowseMode
		{
			get{return browseMode;}
			set
			{
				if(browseMode != value)
				{
					browseMode = value;
					fileListView.BrowseMode = value;
					if(BrowseModeChanged != null)
					{
						BrowseModeChanged(this, new BrowseModeChangedEventArgs(browseMode));
					}
					if(BrowseModes.History == browseMode)
					{
						fileListView.CreateHeaderDetails();
						this.fileListView.View = View.Details;
						if (nameHeaderWidth == -1)
						{
							fileListView.NameHeader.Width = this.Width / 3;
						}
						else
						{
							fileListView.NameHeader.Width = nameHeaderWidth;
						}
						ShowHistory();
					}
					else
					{
						ForwardTreeViewSelection();
						this.fileListView.View = View.List;
					}
				}
			}
		}

		/// <summary>
		/// Exact string matches map the first identifier to Personal and the second to Desktop; any
		/// other string returns false and leaves folderEnum as passed in.
		/// </summary>
		private bool MapFolderGuid(string sGuid, ref System.Environment.SpecialFolder folderEnum)
		{
			bool retVal = true;
			if("::{450D8FBA-AD25-11D0-98A8-0800361B1103}" == sGuid)
			{
				folderEnum = Environment.SpecialFolder.Personal;
			}
			else if("::{00021400-0000-0000-C000-000000000046}" == sGuid)
			{
				folderEnum = Environment.SpecialFolder.Desktop;
			}
			else
			{
				retVal = false;
			}
			return retVal;
		}
	}
}
#pragma warning restore 1591
