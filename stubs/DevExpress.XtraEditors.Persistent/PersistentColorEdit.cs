// Stands in for the DevExpress control library (no registry serves it): the settings of an editor with a
// drop-down colour picker.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentColorEdit : PersistentPopupBase
    {
        // Whether the value is the colour's ARGB number rather than the colour.
        internal bool isIntValue;
        private bool showColorBox = true;

        public bool IsIntValue
        {
            get { return isIntValue; }
            set
            {
                if (isIntValue == value) return;
                isIntValue = value;
                OnChanged("IsIntValue");
            }
        }

        // Whether a box of the colour is drawn beside its name.
        public bool ShowColorBox
        {
            get { return showColorBox; }
            set
            {
                if (showColorBox == value) return;
                showColorBox = value;
                OnChanged("ShowColorBox");
            }
        }

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.ColorEditViewInfo(this);
        }
    }
}
