/*
 * Event argument types that carry the state of file browsing controls to their handlers: the
 * chosen browse mode, a selected or activated file, a changed selection, the clicked toolbar
 * button, and a size passed when a tree view becomes visible. Each type stores its constructor
 * values in private fields and exposes them only through read-only properties, so a handler cannot
 * change what the raiser set.
 */
using System;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
    public class BrowseModeChangedEventArgs : EventArgs
    {
        public BrowseModeChangedEventArgs(BrowseModes browseMode)
        {
            this.browseMode = browseMode;
        }

        public BrowseModes BrowseMode => browseMode;

        private BrowseModes browseMode;
    }

    public class FileSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// Used for an up-one-level request: FileInfo stays null and ExecuteSelection stays false,
        /// so handlers should check OneLevelUp before reading FileInfo.
        /// </summary>
        public FileSelectedEventArgs(bool oneLevelUp)
        {
            this.oneLevelUp = oneLevelUp;
        }

        public FileSelectedEventArgs(Win32FileInfo fileInfo)
        {
            this.fileInfo = fileInfo;
        }

        /// <summary>
        /// Lets the raiser say whether the selection should also be carried out; the other two
        /// constructors leave ExecuteSelection false.
        /// </summary>
        public FileSelectedEventArgs(Win32FileInfo fileInfo, bool excecuteSelection)
        {
            this.fileInfo = fileInfo;
            this.executeSelection = excecuteSelection;
        }

        public Win32FileInfo FileInfo => fileInfo;

        public bool ExecuteSelection => executeSelection;

        public bool OneLevelUp => oneLevelUp;

        private Win32FileInfo fileInfo;
        private bool executeSelection;
        private bool oneLevelUp;
    }

    public class FileSelectionChangedEventArgs : EventArgs
    {
        public FileSelectionChangedEventArgs(Win32FileInfo fileInfo)
        {
            this.fileInfo = fileInfo;
        }

        public string FilePath
        {
            get
            {
                // Returns String.Empty rather than null when no file info was given, so handlers
                // can use the path without a null check.
                string filePath = String.Empty;
                if (fileInfo != null)
                {
                    filePath = fileInfo.FilePath;
                }
                return filePath;
            }
        }

        public Win32FileInfo FileInfo => fileInfo;

        private Win32FileInfo fileInfo;
    }

    public class FileToolBarButtonClickedEventArgs : EventArgs
    {
        public FileToolBarButtonClickedEventArgs(FileToolBarButtons toolBarButton)
        {
            this.toolBarButton = toolBarButton;
        }

        public FileToolBarButtons ToolBarButton => toolBarButton;

        private FileToolBarButtons toolBarButton;
    }

    public class TreeViewVisibleEventArgs : EventArgs
    {
        public TreeViewVisibleEventArgs(Size comboBoxSize)
        {
            this.comboBoxSize = comboBoxSize;
        }

        public Size ComboBoxSize => comboBoxSize;

        private Size comboBoxSize;
    }
}
