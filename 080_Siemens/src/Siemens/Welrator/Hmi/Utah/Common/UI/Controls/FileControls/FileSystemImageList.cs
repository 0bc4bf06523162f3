using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	/// <summary>
	/// Small and large image lists with the shell's icons of files, folders and special folders,
	/// filled as the file browsers ask for an icon. Each icon is added once, keyed by what decides
	/// its look (extension, folder state, special folder), and its index handed out again.
	/// </summary>
	public class FileSystemImageList : Component
	{
		/// <summary>
		/// The shell's special folders the browsers show.
		/// </summary>
		public enum CSIDL
		{
			CSIDL_DESKTOP = 0x0000,
			CSIDL_PERSONAL = 0x0005,
			CSIDL_DRIVES = 0x0011,
			CSIDL_NETWORK = 0x0012,
			CSIDL_HISTORY = 0x0022
		}

		private const uint SHGFI_ICON = 0x000000100;
		private const uint SHGFI_DISPLAYNAME = 0x000000200;
		private const uint SHGFI_LINKOVERLAY = 0x000008000;
		private const uint SHGFI_LARGEICON = 0x000000000;
		private const uint SHGFI_SMALLICON = 0x000000001;
		private const uint SHGFI_OPENICON = 0x000000002;
		private const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;
		private const uint SHGFI_PIDL = 0x000000008;
		private const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;
		private const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

		[DllImport("shell32.dll", EntryPoint = "SHGetFileInfo", CharSet = CharSet.Auto)]
		private static extern IntPtr SHGetFileInfoPidl(IntPtr pidl, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

		[DllImport("shell32.dll")]
		private static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out IntPtr ppidl);

		[DllImport("ole32.dll")]
		private static extern void CoTaskMemFree(IntPtr pv);

		[DllImport("user32.dll")]
		private static extern bool DestroyIcon(IntPtr hIcon);

		private readonly ImageList smallImageList = new ImageList();
		private readonly ImageList largeImageList = new ImageList();
		private readonly Dictionary<string, int> indexByKey = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

		public FileSystemImageList(IContainer container)
		{
			if (container != null)
			{
				container.Add(this);
			}
			this.smallImageList.ColorDepth = ColorDepth.Depth32Bit;
			this.smallImageList.ImageSize = new Size(16, 16);
			this.largeImageList.ColorDepth = ColorDepth.Depth32Bit;
			this.largeImageList.ImageSize = new Size(32, 32);
		}

		public ImageList SmallImageList
		{
			get { return this.smallImageList; }
		}

		public ImageList LargeImageList
		{
			get { return this.largeImageList; }
		}

		/// <summary>
		/// The index of the icon of a file. Files of one extension share an icon, except programs,
		/// icons and links, which carry their own.
		/// </summary>
		public int GetFileIconIndex(string path)
		{
			string extension = System.IO.Path.GetExtension(path ?? string.Empty);
			bool ownIcon = extension.Length == 0 || extension.Equals(".exe", StringComparison.OrdinalIgnoreCase)
				|| extension.Equals(".ico", StringComparison.OrdinalIgnoreCase) || extension.Equals(".lnk", StringComparison.OrdinalIgnoreCase);
			string key = "file:" + (ownIcon ? path : extension);
			return this.GetIndex(key, () => ShellIcon(path, FILE_ATTRIBUTE_NORMAL, 0, true), () => ShellIcon(path, FILE_ATTRIBUTE_NORMAL, 0, false));
		}

		/// <summary>
		/// The index of an icon given by the caller (e.g. of a project file).
		/// </summary>
		public int GetFileIconIndex(Icon icon)
		{
			if (icon == null)
			{
				return -1;
			}
			return this.GetIndex("icon:" + icon.Handle.ToInt64(), () => (Icon)icon.Clone(), () => (Icon)icon.Clone());
		}

		/// <summary>
		/// The index of the icon of a folder, closed or open, with the link overlay for a link.
		/// Folders of one type share an icon.
		/// </summary>
		public int GetFolderIconIndex(string path, string type, bool isLink, bool open)
		{
			uint flags = (open ? SHGFI_OPENICON : 0) | (isLink ? SHGFI_LINKOVERLAY : 0);
			string key = "folder:" + (string.IsNullOrEmpty(type) ? path : type) + ":" + isLink + ":" + open;
			return this.GetIndex(key, () => ShellIcon(path, FILE_ATTRIBUTE_DIRECTORY, flags, true), () => ShellIcon(path, FILE_ATTRIBUTE_DIRECTORY, flags, false));
		}

		/// <summary>
		/// The index of the desktop's icon.
		/// </summary>
		public int GetDesktopIconIndex()
		{
			string name;
			return this.GetIndex("special:" + CSIDL.CSIDL_DESKTOP, () => GetSpecialFolderIcon(CSIDL.CSIDL_DESKTOP, false, false, out name), () => GetSpecialFolderIcon(CSIDL.CSIDL_DESKTOP, true, false, out name));
		}

		/// <summary>
		/// The shell's icon of a special folder and its display name; null (and an empty name)
		/// where the shell gives none.
		/// </summary>
		public static Icon GetSpecialFolderIcon(CSIDL csidl, bool largeIcon, bool openIcon, out string displayName)
		{
			displayName = string.Empty;
			IntPtr pidl = IntPtr.Zero;
			try
			{
				if (SHGetSpecialFolderLocation(IntPtr.Zero, (int)csidl, out pidl) != 0 || pidl == IntPtr.Zero)
				{
					return null;
				}
				SHFILEINFO info = new SHFILEINFO();
				uint flags = SHGFI_PIDL | SHGFI_ICON | SHGFI_DISPLAYNAME | (largeIcon ? SHGFI_LARGEICON : SHGFI_SMALLICON) | (openIcon ? SHGFI_OPENICON : 0);
				SHGetFileInfoPidl(pidl, 0, ref info, (uint)Marshal.SizeOf(info), flags);
				displayName = info.szDisplayName ?? string.Empty;
				return TakeIcon(info.hIcon);
			}
			catch (DllNotFoundException)
			{
				return null;
			}
			catch (EntryPointNotFoundException)
			{
				return null;
			}
			finally
			{
				if (pidl != IntPtr.Zero)
				{
					CoTaskMemFree(pidl);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.smallImageList.Dispose();
				this.largeImageList.Dispose();
				this.indexByKey.Clear();
			}
			base.Dispose(disposing);
		}

		private int GetIndex(string key, Func<Icon> small, Func<Icon> large)
		{
			int index;
			if (this.indexByKey.TryGetValue(key, out index))
			{
				return index;
			}
			Icon smallIcon = small();
			Icon largeIcon = large();
			if (smallIcon == null || largeIcon == null)
			{
				return -1;
			}
			this.smallImageList.Images.Add(smallIcon);
			this.largeImageList.Images.Add(largeIcon);
			index = this.smallImageList.Images.Count - 1;
			this.indexByKey[key] = index;
			return index;
		}

		private static Icon ShellIcon(string path, uint attributes, uint flags, bool small)
		{
			try
			{
				SHFILEINFO info = new SHFILEINFO();
				flags |= SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | (small ? SHGFI_SMALLICON : SHGFI_LARGEICON);
				SHGetFileInfo(path ?? string.Empty, attributes, ref info, (uint)Marshal.SizeOf(info), flags);
				return TakeIcon(info.hIcon);
			}
			catch (DllNotFoundException)
			{
			}
			catch (EntryPointNotFoundException)
			{
			}
			// Without the shell the file's associated icon is the next best.
			try
			{
				return (path != null && System.IO.File.Exists(path)) ? Icon.ExtractAssociatedIcon(path) : null;
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		private static Icon TakeIcon(IntPtr handle)
		{
			if (handle == IntPtr.Zero)
			{
				return null;
			}
			Icon icon = (Icon)Icon.FromHandle(handle).Clone();
			DestroyIcon(handle);
			return icon;
		}
	}
}
