// Stands in for the DevExpress control library (no registry serves it): a combo box whose items show
// pictures (its settings: PersistentPickImage).
using DevExpress.XtraEditors.Persistent;
namespace DevExpress.XtraEditors
{
    public class PickImage : ComboBox
    {
        public PickImage() : this(null)
        {
        }

        public PickImage(PersistentPickImage properties) : base(properties)
        {
        }

        public new PersistentPickImage Properties
        {
            get { return base.Properties as PersistentPickImage; }
            set { base.Properties = value; }
        }

        protected override void CreateProperties()
        {
            PropertiesCore = new PersistentPickImage();
        }
    }
}
