using System;
using System.Reflection;
using System.Resources;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Localization;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Win32 = Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Class to Show the Folder dialog (.net has no build in folder dialog that looks like the windows explorer folder dialog)
    /// </summary>
    public class Shell
    {
        /// <summary>
        /// Static variable to communicate with the static callback function
        /// </summary>
        public static string sPath = String.Empty;

        /// <summary>
        /// Static private callback function used to set the system tree to the starting directory
        /// </summary>
        /// <param name="hwnd">window handle</param>
        /// <param name="msg">type of message</param>
        /// <param name="lParam">message parameter optional</param>
        /// <param name="lpData">set the directory on the documentation folder</param>
        public static Int32 mycallback(IntPtr hwnd, int msg, IntPtr lParam, IntPtr lpData)
        {
            // BFFM_INITIALIZED arrives once the dialog window exists. A wParam of 1 marks sPath as
            // a path string rather than an ID list.
            if (msg == (int)Win32.Shell32.BrowseForFolderCallbackMessage.BFFM_INITIALIZED)
            {
                Win32.User32.SendMessage(hwnd, (Win32.WindowsMessages)Win32.Shell32.BrowseForFolderMessage.BFFM_SETSELECTION, (IntPtr)1, Shell.sPath);
            }
            return 0;
        }

        /// <summary>
        /// Create the infrastructure to start the folder dialog
        /// </summary>
        /// <param name="parent">parent window handle</param>
        /// <param name="title">Titel of the dialog</param>
        /// <param name="callback">callback function for intializing the folder</param>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        private static Win32.Shell32.BROWSEINFO GetBrowseInfo(IntPtr parent, string title, Win32.Shell32.BFFCALLBACK callback)
        {
            Win32.Shell32.BROWSEINFO bi = new Win32.Shell32.BROWSEINFO();
            bi._hwndOwner = parent; // mustn't be NULL
            bi._pidlRoot = (IntPtr)0; // NULL for "My Computer"
            bi._szDirectory = null;
            bi._lpszTitle = title; // the title in the dialog
            // BIF_EDITBOX adds a text field for typing a path; BIF_NEWDIALOGSTYLE gives the
            // resizable modern dialog.
            bi._ulFlags = (uint)Win32.Shell32.BrowseForFolderOptions.BIF_EDITBOX | (uint)Win32.Shell32.BrowseForFolderOptions.BIF_NEWDIALOGSTYLE;
            bi._lpfn = callback; // the callback
            bi._lParam = (IntPtr)0; // no extra-params, we do it all in the callback
            bi._iImage = 0;
            return bi;
        }

        /// <summary>
        /// Show the dialog without parent window.
        /// </summary>
        /// <param name="path">Result of the dialog.</param>
        /// <param name="startpath">Startpath for selection</param>
        /// <returns>Result of the folder dialog like OK Cancel</returns>
        public static System.Windows.Forms.DialogResult BrowseForFolder(out System.String path, string startpath)
        {
            return BrowseForFolder((IntPtr)0, out path, startpath);
        }

        /// <summary>
        /// Show the dialog with parent window
        /// </summary>
        /// <param name="parent">parent window handle</param>
        /// <param name="path">selected path</param>
        /// <param name="startpath">Start patz</param>
        /// <returns>Result of the folder dialog.</returns>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static System.Windows.Forms.DialogResult BrowseForFolder(IntPtr parent, out System.String path, string startpath)
        {
            System.String title = "";
            ResourceManager resourceManager = new ResourceManager("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.FolderBrowserControl",
                                    Assembly.GetExecutingAssembly());
            // The constructor never returns null, so a missing resource yields a null title rather
            // than the fallback text.
            if (resourceManager != null)
            {
                title = resourceManager.GetString("FolderBrowserTitle");
            }
            else
            {
                title = "Select a Folder...";
            }

            // Must be set before SHBrowseForFolder, because the callback reads it during
            // initialisation.
            sPath = startpath;
            path = null; // pointer to receive full path
            Win32.Shell32.BROWSEINFO bi = GetBrowseInfo(parent, title, mycallback);
            // Blocks until the dialog closes. The delegate must stay reachable for that time, and
            // it does, because it is referenced from bi.
            IntPtr pidl = Win32.Shell32.SHBrowseForFolder(ref bi);
            if (pidl == IntPtr.Zero)
            {
                // User cancelled the dialog
                return System.Windows.Forms.DialogResult.Cancel;
            }

            try
            {
                StringBuilder sb = new StringBuilder(260); // MAX_PATH is 260;
                if (Win32.Shell32.SHGetPathFromIDList(pidl, sb))
                {
                    path = sb.ToString();
                    return System.Windows.Forms.DialogResult.OK;
                }
                // Non-file-system selections (virtual folders) have no path and are reported as
                // Cancel.
                return System.Windows.Forms.DialogResult.Cancel; ;
            }
            finally
            {
                Object obj = null;
                // The PIDL is allocated by the shell and is freed with the shell allocator in
                // every case once it has been obtained.
                if (Win32.Shell32.SHGetMalloc(ref obj) == 0)
                {
                    Win32.Com.IMalloc malloc = (Win32.Com.IMalloc)obj;
                    malloc.Free(pidl);
                }

            }
        }
    }
}
