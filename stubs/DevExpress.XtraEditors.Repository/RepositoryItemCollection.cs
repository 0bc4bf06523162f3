// Stands in for the DevExpress control library (no registry serves it): the items of a repository; an
// item added by editor name is made for that editor and named after it ("TextEdit1", "TextEdit2", ...).
using System;
using System.Collections;
using DevExpress.XtraEditors.Manager;
namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemCollection : CollectionBase
    {
        public RepositoryItem this[int index]
        {
            get { return (RepositoryItem)List[index]; }
        }

        public int Add(RepositoryItem item)
        {
            return List.Add(item);
        }

        // Makes an item for the editor of this name; -1 when no such editor is known.
        public int Add(string editorName)
        {
            PersistentManagerItem editor = PersistentManager.Find(editorName);
            if (editor == null || editor.ItemType == null) return -1;
            RepositoryItem item = (RepositoryItem)Activator.CreateInstance(editor.ItemType);
            int n = 1;
            while (IndexOf(editorName + n) >= 0) n++;
            item.Id = editorName + n;
            return Add(item);
        }

        public int IndexOf(string id)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Id == id) return i;
            }
            return -1;
        }

        public bool Remove(RepositoryItem item)
        {
            if (!List.Contains(item)) return false;
            List.Remove(item);
            return true;
        }
    }
}
