// Stands in for the DevExpress control library (no registry serves it): the settings of a numeric editor
// with spin buttons: the range, the step of one spin, the button that spins, and the edit mask.
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentSpinEdit : PersistentButtonEdit
    {
        public decimal MinValue { get; set; }

        public decimal MaxValue { get; set; }

        public decimal Increment { get; set; } = 1m;

        // Whether the value may have decimals; else it is rounded.
        public bool IsFloatValue { get; set; } = true;

        // Whether Ctrl with the arrows spins by the increment.
        public bool UseCtrlIncrement { get; set; } = true;

        // The index of the button whose halves spin up and down.
        public int SpinButtonIndex { get; set; }

        public SpinStyles SpinStyle { get; set; } = SpinStyles.Vertical;

        public string EditMask
        {
            get { return Mask.EditMask; }
            set { Mask.EditMask = value; }
        }

        public MaskProperties Mask { get; } = new MaskProperties();

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.SpinEditViewInfo(this);
        }
    }
}
