// Stands in for the DevExpress control library (no registry serves it): the picture an image editor drops
// down, shown at its own size.
using System.Windows.Forms;
namespace DevExpress.XtraEditors.Popup
{
    public class ImagePopup : PopupBaseForm
    {
        private readonly PictureBox picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };

        public ImagePopup(ImageEdit ownerEdit) : base(ownerEdit)
        {
            Controls.Add(picture);
            ClientSize = new System.Drawing.Size(200, 150);
        }

        public new ImageEdit OwnerEdit
        {
            get { return (ImageEdit)base.OwnerEdit; }
        }

        // The editor's image changed: show the new one.
        public void ImageChanged()
        {
            picture.Image = OwnerEdit.Image;
        }

        public override void UpdateView()
        {
            ImageChanged();
        }
    }
}
