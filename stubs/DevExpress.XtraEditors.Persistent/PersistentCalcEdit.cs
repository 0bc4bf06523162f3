// Stands in for the DevExpress control library (no registry serves it): the settings of an editor with a
// drop-down calculator.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentCalcEdit : PersistentPopupBase
    {
        // The most characters the number may have.
        public int Precision { get; set; } = 16;

        // Sets the text edit style as the editor itself does (while its calculator is open), telling
        // the editor of it.
        public void SetEditStyle(DevExpress.XtraEditors.Controls.TextEditStyles style)
        {
            if (TextEditStyle == style) return;
            TextEditStyle = style;
            OnChanged("TextEditStyle");
        }

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.CalcEditViewInfo(this);
        }
    }
}
