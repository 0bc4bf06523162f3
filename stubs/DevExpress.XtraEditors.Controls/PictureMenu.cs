// Stands in for the DevExpress control library (no registry serves it): the context menu of a picture
// editor: cut, copy, paste and delete of its picture, on the editor it is shown for.
using System;
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.XtraEditors.Controls
{
    public class PictureMenu : ContextMenu
    {
        public PictureMenu()
        {
            MenuItems.Add("Cut", (s, e) => { Copy(); SetImage(null); });
            MenuItems.Add("Copy", (s, e) => Copy());
            MenuItems.Add("Paste", (s, e) => { if (Clipboard.ContainsImage()) SetImage(Clipboard.GetImage()); });
            MenuItems.Add("Delete", (s, e) => SetImage(null));
        }

        private BaseEdit Editor
        {
            get { return SourceControl as BaseEdit; }
        }

        private void Copy()
        {
            Image image = Editor == null ? null : Editor.EditValue as Image ?? ImageConverter.FromByteArray(ImageConverter.ToByteArray(Editor.EditValue));
            if (image != null) Clipboard.SetImage(image);
        }

        private void SetImage(Image image)
        {
            if (Editor != null && !Editor.Properties.ReadOnly) Editor.EditValue = image;
        }
    }
}
