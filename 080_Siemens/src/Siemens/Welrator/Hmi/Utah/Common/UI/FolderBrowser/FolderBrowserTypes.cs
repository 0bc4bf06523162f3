/*
 * Declares the folder browser event delegates and InitData, a struct whose MarshalAs fields give
 * it a fixed layout for marshaling its start settings.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.FolderBrowser
{
    public delegate void FolderSelChangedEventHandler(object sender, FolderSelChangedEventArgs e);

    public delegate void IUnknownObtainedEventHandler(object sender, IUnknownObtainedEventArgs args);

    internal struct InitData
    {
        private const int MAX_PATH = 260;

        /// <summary>
        /// ByValTStr embeds Title as an inline buffer of 128 characters, the terminator included,
        /// so a longer title is cut off when the struct is marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Title;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
        public string InitialPath;

        public bool ShowEditBox;

        public bool ShowNewFolderButton;

        public FormStartPosition StartPosition;

        public IntPtr hParent;
    }

    public delegate void ValidateFailedEventHandler(object sender, ValidateFailedEventArgs args);
}
