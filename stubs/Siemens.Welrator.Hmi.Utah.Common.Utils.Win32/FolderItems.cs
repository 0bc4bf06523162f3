// Stands in for the Windows shell's automation COM library (Shell32; no registry serves it), whose interop
// types the program imports into its Win32 namespace. Here the shell namespace is read from the file system.
// The items of a folder, in the order the folder lists them.
using System.Collections;
using System.Collections.Generic;
namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
    public class FolderItems : IEnumerable
    {
        private readonly List<FolderItem> items;

        internal FolderItems(List<FolderItem> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public FolderItem Item(object index)
        {
            int i = System.Convert.ToInt32(index);
            return i >= 0 && i < items.Count ? items[i] : null;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
