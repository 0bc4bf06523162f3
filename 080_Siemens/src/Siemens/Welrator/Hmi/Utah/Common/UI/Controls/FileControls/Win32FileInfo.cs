/*
 * Wraps a file, a directory, a shell folder or a shell folder item as one sortable entry for the
 * file-browsing controls. Each constructor first runs the parameterless one, which creates the
 * shared desktop shell folder once, and then copies name, path, type, date and size from its
 * source. GetSubFolderInfo lists the children through the shell when a FolderItem or the desktop
 * is present, and adds file-system entries the shell left out. Otherwise it reads the directory at
 * FilePath directly. The result is sorted by VisibleFileName unless a shell namespace path
 * starting with "::" was seen.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	public class Win32FileInfo : IComparable
	{
		/// <summary>
		/// Shared by all instances; the first constructed instance sets it, and GetSubFolderInfo
		/// lists it for the entry built from a Folder.
		/// </summary>
		private static Folder desktopFolder;
		/// <summary>
		/// Holds the type text of the first non-browsable shell folder that GetSubFolderInfo meets,
		/// and is copied onto entries built from DirectoryInfo so they show the same type text; it
		/// stays null until such a folder has been listed.
		/// </summary>
		private static string FolderFileType;
		private Icon fileIcon;

		public bool IsFixTreeNode;

		/// <summary>
		/// Used by ArrayList.Sort; it compares with string.CompareTo, so the receiver's
		/// VisibleFileName must not be null, and any object other than a Win32FileInfo throws.
		/// </summary>
		int IComparable.CompareTo(object obj)
		{
			Win32FileInfo fileinfo = obj as Win32FileInfo;
			if( fileinfo != null )
			{
				return VisibleFileName.CompareTo( fileinfo.VisibleFileName );
			}
			else
				throw new ArgumentException( "Parameter is not a Win32FileInfo" );
		}

		public Win32FileInfo( string file ) : this()
		{
			// When the file does not exist, FileName and FilePath stay null.
			if( File.Exists( file ) )
			{
				FileInfo fileinfo = new FileInfo( file );
				if( fileinfo != null )
				{
					FileName = fileinfo.Name;
					FilePath = fileinfo.FullName;
				}
			}
			FolderItem = null;
		}

		/// <summary>
		/// No FileType or size is set here; GetSubFolderInfo and GetSubInfosFromDirctoryInfo assign
		/// FileType from FolderFileType afterwards.
		/// </summary>
		public Win32FileInfo(DirectoryInfo info) : this()
		{
			if( info != null )
			{
				FileName = info.Name;
				FilePath = info.FullName;
				FileModifyDate = info.LastWriteTime;
				IsFolder = true;
			}
		}

		public Win32FileInfo(FileInfo info) : this()
		{
			if( info != null )
			{
				FileName = info.Name;
				FilePath = info.FullName;
				// Extension includes the leading dot, e.g. ".txt".
				FileType = info.Extension;
				FileModifyDate = info.LastWriteTime;
				FileSize = info.Length;
			}
		}

		/// <summary>
		/// This is the only constructor that sets IsDesktopFolder; with no FolderItem and an empty
		/// path, GetSubFolderInfo lists desktopFolder for it.
		/// </summary>
		public Win32FileInfo(Folder folder) : this()
		{
			IsFixTreeNode = true;
			IsDesktopFolder = true;
			FileName = folder.Title;
			FilePath = "";
			FolderItem = null;
			IsFolder = true;
			FileType = "";
			IsLink = false;
		}

		public Win32FileInfo(FolderItem folderItem) : this()
		{
			try
			{
				FileName = folderItem.Name;
			}
			catch
			{
				FileName = string.Empty;
			}
			FilePath = folderItem.Path;
			FolderItem = folderItem;
			IsFolder = folderItem.IsFolder;
			FileType = folderItem.Type;
			IsLink = folderItem.IsLink;
			// Reading GetFolder tests whether the shell can open the folder; any failure other
			// than out of memory or stack overflow clears FilePath, and those two are rethrown.
			try
			{
				if( folderItem.IsFolder )
				{
					if( folderItem.GetFolder != null ) {}
				}
			}
			catch( OutOfMemoryException )
			{
				throw;
			}
			catch( StackOverflowException )
			{
				throw;
			}
			catch( Exception )
			{
				FilePath = "";
			}
			// If the shell throws ArgumentException for the date, FileModifyDate keeps
			// default(DateTime).
			try
			{
				FileModifyDate = folderItem.ModifyDate;
			}
			catch( ArgumentException )
			{}
			FileSize = folderItem.Size;
		}

		/// <summary>
		/// The FolderItem constructor runs first, so only IsFixTreeNode is overridden here.
		/// </summary>
		public Win32FileInfo( FolderItem folderItem, bool isFixTreeNode ) : this( folderItem )
		{
			IsFixTreeNode = isFixTreeNode;
		}

		private string visibleFileName = string.Empty;
		private string visibleFilePath = string.Empty;
		public BrowseModes BroseModeToActviate{ get; set; } = BrowseModes.NoMode;

		public Win32FileInfo()
		{
			if( desktopFolder == null )
			{
				// Asks the shell for the desktop namespace once; later instances reuse the static
				// value.
				desktopFolder = ( (IShellDispatch)( new ShellClass() ) ).NameSpace( (object)ShellSpecialFolderConstants.ssfDESKTOP );
			}
		}

		public string FileName{get;set;}

		public string FilePath{get;set;}

		public long   FileSize{get;set;}

		public string FileType{get;set;}

		public DateTime FileModifyDate{get;set;}

		/// <summary>
		/// An empty string means no override, so assigning string.Empty restores the fallback to
		/// FileName.
		/// </summary>
		public string VisibleFileName
		{
			get
			{
				if(visibleFileName != string.Empty)
					return visibleFileName;

				return FileName;
			}
			set
			{
				visibleFileName = value;
			}
		}

		public string VisibleFilePath
		{
			get
			{
				if(visibleFilePath != string.Empty)
					return visibleFilePath;

				return FilePath;
			}
			set
			{
				visibleFilePath = value;
			}
		}

		public Icon FileIcon
		{
			get{return fileIcon;}
			set
			{
				fileIcon = value;
				FrameworkBugFix.UpdateIconSize( fileIcon );
			}
		}

		public FolderItem FolderItem{get;set;}

		public IProjectFileInfo ProjectFileInfo{get;set;}

		public bool IsDesktopFolder{get;}

		public bool IsLink{get;set;}

		public bool IsFolder{get;set;}

		/// <summary>
		/// Retrieves the sub folders and files
		/// </summary>
		/// <returns>Contained Sub folders and files</returns>
		public ICollection GetSubFolderInfo()
		{
			ArrayList subFolderInfo = new ArrayList();

			// Cleared when any shell item path starts with "::", so the shell's own order is kept.
			bool subFolderSorted = true;
			if( FolderItem != null || IsDesktopFolder )
			{
				FolderItems folderItems = null;
				Folder dummyFolder = null;
				// An InvalidCastException leaves dummyFolder null, so nothing is listed from the
				// shell.
				try
				{
					if( FolderItem != null )
					{
						dummyFolder = FolderItem.GetFolder as Folder;
					}
					else
					{
						dummyFolder = desktopFolder;
					}
				}
				catch( InvalidCastException )
				{}
				catch( BadImageFormatException )
				{
					// workaround for subdirectories on network or server shares
					Folder folderParent = ( (IShellDispatch)( new ShellClass() ) ).NameSpace( (object)ShellSpecialFolderConstants.ssfDESKTOPDIRECTORY );
					// Searches the items of the desktop directory's parent for one named like this
					// FolderItem; when several match, the last match wins.
					if( folderParent != null )
					{
						Folder currentFolder = folderParent.ParentFolder;
						if( currentFolder != null )
						{
							foreach( FolderItem fi in  currentFolder.Items() )
							{
								if( fi.Name == this.FolderItem.Name )
								{
									dummyFolder = fi.GetFolder as Folder;
								}
							}
						}
					}
					// If no folder was found, the file-system contents of My Documents are listed
					// instead.
					if(dummyFolder == null)
					{
						this.GetSubInfosFromDirctoryInfo(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), subFolderInfo);
					}
				}
				if( dummyFolder != null )
				{
					folderItems = dummyFolder.Items();
				}
				if(folderItems != null)
				{
					try
					{
						foreach( FolderItem folderItem in folderItems )
						{

							// Only files and non-browsable folders are added; browsable folders
							// are skipped.
							if( ( !folderItem.IsFolder )
								|| ( folderItem.IsFolder && !folderItem.IsBrowsable ) )
							{
								subFolderInfo.Add( new Win32FileInfo( folderItem ) );
								if(FolderFileType == null && folderItem.IsFolder) // for new directories without reopened selection dialog
									FolderFileType = folderItem.Type;
							}
							if( folderItem.Path.StartsWith( "::" ) )
							{
								subFolderSorted = false;
							}
						}
						// Only for a real path. Entries the shell left out are added when the
						// directory holds at least as many entries as the shell listed. E.g. the
						// shell lists 3 and the directory holds 4: the missing one is appended. If
						// the directory holds 2, nothing is added.
						if( this.FolderItem != null && !this.FolderItem.Path.StartsWith("::")) // creating directories failed
						{
							DirectoryInfo dirInfo = new DirectoryInfo(this.FolderItem.Path);
							if(dirInfo != null)
							{
								try
								{
									FileSystemInfo[] fileSystemInfos = dirInfo.GetFileSystemInfos();
									if(fileSystemInfos != null)
									{
										if(fileSystemInfos.Length >= folderItems.Count)
										{
											for(int i = 0; i < fileSystemInfos.Length; i++)
											{
												FileSystemInfo fileSystemInfo = fileSystemInfos[i];
												// Matching is by exact FullName against FilePath,
												// case-sensitive.
												if(!DoesFileItemExist(subFolderInfo, fileSystemInfo.FullName))
												{
													Win32FileInfo win32FileInfo = null;
													if(fileSystemInfo is DirectoryInfo)
													{
														win32FileInfo = new Win32FileInfo((DirectoryInfo)fileSystemInfo);
														win32FileInfo.FileType = FolderFileType;
													}
													else if(fileSystemInfo is FileInfo)
													{
														win32FileInfo = new Win32FileInfo((FileInfo)fileSystemInfo);
													}

													if(win32FileInfo != null)
													{
														subFolderInfo.Add(win32FileInfo);
													}
												}
											}
										}
									}
								}
								catch(System.UnauthorizedAccessException ) // in corporate configurations, other user rights can lead to exceptions
								{}
							}
						}
					}
					catch( System.IO.IOException )
					{
						// ignore if directory has been removed
					}
					catch( Exception ex )
					{
						// Other failures are written to debug output and the log file; the entries
						// collected so far are still returned.
						System.Diagnostics.Debug.WriteLine( "exception in GetSubFolderInfo: " + ex.ToString() );
						ErrorService.AddMessageToLogFile( this, ex );
					}
				}
			}
			else
			{
				if( !String.IsNullOrEmpty( this.FilePath ) )
				{
					GetSubInfosFromDirctoryInfo( this.FilePath, subFolderInfo);
				}
			}
			// The sort uses the IComparable implementation above, i.e. VisibleFileName.
			if( subFolderSorted )
			{
				subFolderInfo.Sort();
			}
			return subFolderInfo;
		}

		/// <summary>
		/// Directories are added before files, and each enumeration has its own
		/// UnauthorizedAccessException guard, so an unreadable directory list does not stop the
		/// files. Other errors are reported through ErrorService.
		/// </summary>
		private void GetSubInfosFromDirctoryInfo(String directory, ArrayList subFolderInfo)
		{
			try
			{
				if(		directory != null
						&& directory != ""
						&& directory != string.Empty)
				{
					DirectoryInfo subFolder = new DirectoryInfo(directory);
					if(subFolder != null)
					{
						try
						{
							foreach(DirectoryInfo dirInfo in subFolder.GetDirectories())
							{
								Win32FileInfo win32FileInfo = new Win32FileInfo(dirInfo);

								win32FileInfo.FileType = FolderFileType;
								subFolderInfo.Add(win32FileInfo );
							}
						}
						catch(System.UnauthorizedAccessException ) // in corporate configurations, other user rights can lead to exceptions
						{}
						try
						{
							foreach(FileInfo fileInfo in subFolder.GetFiles())
							{
								Win32FileInfo win32FileInfo = new Win32FileInfo(fileInfo);

								// For shortcuts ".lnk" is cut from FilePath, and a three-letter
								// extension left behind becomes FileType. E.g. "C:\a\doc.pdf.lnk"
								// becomes "C:\a\doc.pdf" with FileType ".pdf". Without such an
								// extension FileType stays ".lnk", and FileName keeps ".lnk" in
								// either case.
								if( win32FileInfo.FileType != null && win32FileInfo.FileType.ToLowerInvariant( ).CompareTo( ".lnk" ) == 0 )
								{
									win32FileInfo.FilePath = win32FileInfo.FilePath.Remove( win32FileInfo.FilePath.Length - 4/*".lnk"*/, 4 );
									int length = win32FileInfo.FilePath.Length;
									if( ( length > 4 ) && ( win32FileInfo.FilePath.LastIndexOf( '.' ) == ( length - 4 ) ) )
									{
										win32FileInfo.FileType = win32FileInfo.FilePath.Substring( length - 4, 4 );
									}
								}
								subFolderInfo.Add(win32FileInfo);
							}
						}
						catch(System.UnauthorizedAccessException ) // in corporate configurations, other user rights can lead to exceptions
						{}
					}
				}
			}
			catch(Exception ex)
			{
			    ErrorService.AddMessage(this, OutputChannels.ResponseReport, ex);
			}
		}

		/// <summary>
		/// A linear scan per call, so filling a list of n entries costs about n² comparisons; every
		/// element is expected to be a Win32FileInfo.
		/// </summary>
		private bool DoesFileItemExist(ArrayList fileInfos, string filePath)
		{
			bool fileItemExists = false;
			if(		fileInfos != null
				&&	fileInfos.Count > 0
				&&	filePath != null)
			{
				for(int i = 0; i < fileInfos.Count; i++)
				{
					string testFilePath = (fileInfos[i] as Win32FileInfo).FilePath;
					if(testFilePath != null
						&& testFilePath.CompareTo(filePath) == 0)
					{
						fileItemExists = true;
						break;
					}
				}
			}
			return fileItemExists;
		}
	}
}
