// Stands in for the DevExpress control library (no registry serves it): the settings of an editor with a
// drop-down multi-line text.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentMemoExEdit : PersistentPopupBase
    {
        // The images the editor shows in its box: [0] with text, [1] without.
        internal System.Windows.Forms.ImageList mainImages;

        // Whether the box shows an icon instead of the text.
        public bool ShowIcon { get; set; } = true;

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.MemoExEditViewInfo(this);
        }
    }
}
