// Stands in for the DevExpress control library (no registry serves it): an editor known to the repository:
// its name, its picture, and the kind of repository item that holds its settings.
using System;
using System.Drawing;
namespace DevExpress.XtraEditors.Manager
{
    public class PersistentManagerItem
    {
        public PersistentManagerItem(string editorName, Type itemType, Image image)
        {
            EditorName = editorName;
            ItemType = itemType;
            Image = image;
        }

        public string EditorName { get; }

        public Type ItemType { get; }

        public Image Image { get; }
    }
}
