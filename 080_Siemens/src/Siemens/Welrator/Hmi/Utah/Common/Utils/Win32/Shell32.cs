/*
 * Gives the shell folder picker: a BROWSEINFO with flags and an optional BFFCALLBACK goes to
 * SHBrowseForFolder, and SHGetPathFromIDList turns the item ID list it returns into a path;
 * SHGetMalloc yields the shell allocator that owns such lists.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
	/// <summary>
	/// The shell's folder browser (SHBrowseForFolder) and the calls around it.
	/// </summary>
	public static class Shell32
	{
		/// <summary>
		/// The delegate in BROWSEINFO must stay referenced until SHBrowseForFolder returns, or the
		/// collector may free it while the dialog still calls it.
		/// </summary>
		public delegate int BFFCALLBACK(IntPtr hwnd, int msg, IntPtr lParam, IntPtr lpData);

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct BROWSEINFO
		{
			public IntPtr _hwndOwner;
			public IntPtr _pidlRoot;
			public string _szDirectory;
			public string _lpszTitle;
			public uint _ulFlags;
			public BFFCALLBACK _lpfn;
			public IntPtr _lParam;
			public int _iImage;
		}

		[Flags]
		public enum BrowseForFolderOptions : uint
		{
			BIF_RETURNONLYFSDIRS = 0x0001,
			BIF_EDITBOX = 0x0010,
			BIF_NEWDIALOGSTYLE = 0x0040
		}

		public enum BrowseForFolderMessage
		{
			BFFM_SETSELECTION = 0x0400 + 103
		}

		public enum BrowseForFolderCallbackMessage
		{
			BFFM_INITIALIZED = 1,
			BFFM_SELCHANGED = 2
		}

		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SHBrowseForFolder(ref BROWSEINFO bi);

		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		public static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder path);

		[DllImport("shell32.dll")]
		public static extern int SHGetMalloc([MarshalAs(UnmanagedType.IUnknown)] ref object malloc);
	}
}
