// Stands in for the DevExpress control library (no registry serves it): the settings of a picture editor.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentPictureEdit : PersistentBaseEdit
    {
        // Whether the context menu (cut, copy, paste, load, save) is shown.
        public bool ShowMenu { get; set; } = true;

        // The text shown while there is no picture.
        public string NullText { get; set; } = "";

        public DevExpress.XtraEditors.Controls.PictureSizeMode SizeMode { get; set; }

        // Where a picture smaller than the editor stands in it.
        public System.Drawing.ContentAlignment PictureAlignment { get; set; } = System.Drawing.ContentAlignment.MiddleCenter;

        // A fixed height for the editor; 0 or less keeps the picture's.
        public int CustomHeight { get; set; }

        // The format a picture is stored in when the value is bytes.
        public System.Drawing.Imaging.ImageFormat ImageFormat { get; set; } = System.Drawing.Imaging.ImageFormat.Png;

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.PictureEditViewInfo(this);
        }
    }
}
