// Stands in for the DevExpress control library (no registry serves it): the settings of a combo box whose
// items show pictures: the items, and the small and large picture lists they take their pictures from.
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentPickImage : PersistentComboBox
    {
        private PickImageItems items = new PickImageItems();

        public PersistentPickImage()
        {
            base.Items = items;
        }

        public new PickImageItems Items
        {
            get { return items; }
            set
            {
                items = value ?? new PickImageItems();
                base.Items = items;
            }
        }

        public ImageList SmallImages { get; set; }

        public ImageList LargeImages { get; set; }

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.PickImageViewInfo(this);
        }
    }
}
