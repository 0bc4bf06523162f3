// Stands in for the Windows shell's automation COM library (Shell32; no registry serves it), whose interop
// types the program imports into its Win32 namespace. Here the shell namespace is read from the file system.
// A folder of the shell namespace: a directory, or the desktop, computer or network above the directories.
using System;
using System.Collections.Generic;
namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
    public class Folder
    {
        private readonly Func<Folder> parent;
        private readonly Func<List<FolderItem>> list;

        internal Folder(string title, Func<Folder> parent, Func<List<FolderItem>> list)
        {
            Title = title;
            this.parent = parent;
            this.list = list;
        }

        public string Title { get; }

        // The folder above this one; null for the desktop.
        public Folder ParentFolder
        {
            get { return parent == null ? null : parent(); }
        }

        // The folder's items as they are now.
        public FolderItems Items()
        {
            return new FolderItems(list());
        }

        // The item of that name in the folder, or null.
        public FolderItem ParseName(string name)
        {
            foreach (FolderItem item in list())
            {
                if (string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase)) return item;
            }
            return null;
        }
    }
}
