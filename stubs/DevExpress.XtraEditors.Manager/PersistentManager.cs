// Stands in for the DevExpress control library (no registry serves it): the editors that repository items
// can be made for, by name.
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Manager
{
    public static class PersistentManager
    {
        public static PersistentManagerItems Items { get; } = new PersistentManagerItems();

        // The place of the editor of this name, or -1.
        public static int IndexOf(string editorName)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] != null && Items[i].EditorName == editorName) return i;
            }
            return -1;
        }

        public static PersistentManagerItem Find(string editorName)
        {
            int index = IndexOf(editorName);
            return index < 0 ? null : Items[index];
        }
    }
}
