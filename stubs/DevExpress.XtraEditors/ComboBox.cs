// Stands in for the DevExpress control library (no registry serves it): an editor with a drop-down list of
// items (its settings: PersistentComboBox).
using DevExpress.XtraEditors.Persistent;
namespace DevExpress.XtraEditors
{
    public class ComboBox : PopupBase
    {
        public ComboBox() : this(null)
        {
        }

        public ComboBox(PersistentComboBox properties) : base(properties)
        {
        }

        public new PersistentComboBox Properties
        {
            get { return base.Properties as PersistentComboBox; }
            set { base.Properties = value; }
        }

        // The item shown (the edit value).
        public object SelectedItem
        {
            get { return EditValue; }
            set { EditValue = value; }
        }

        // The index of the edit value among the items; -1 where it is none of them.
        public int SelectedIndex
        {
            get { return Properties == null ? -1 : Properties.Items.IndexOf(EditValue); }
            set { EditValue = Properties != null && value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null; }
        }

        protected override void CreateProperties()
        {
            PropertiesCore = new PersistentComboBox();
        }
    }
}
