// Stands in for the DevExpress control library (no registry serves it): the settings of an editor with a
// drop-down image.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentImageEdit : PersistentPopupBase
    {
        // The images the editor shows in its box: [0] with a picture, [1] without.
        internal System.Windows.Forms.ImageList mainImages;

        // Whether the box shows an icon instead of the picture.
        public bool ShowIcon { get; set; } = true;

        public bool ShowPopupMenu { get; set; } = true;

        public System.Drawing.Imaging.ImageFormat ImageFormat { get; set; } = System.Drawing.Imaging.ImageFormat.Png;

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.ImageEditViewInfo(this);
        }
    }
}
