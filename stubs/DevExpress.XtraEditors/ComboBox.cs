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

        protected override void CreateProperties()
        {
            PropertiesCore = new PersistentComboBox();
        }
    }
}
