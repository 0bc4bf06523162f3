// Stands in for the DevExpress control library (no registry serves it): the settings of a combo box: its
// items and whether typing completes an item's text.
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentComboBox : PersistentPopupBase
    {
        private ComboBoxItems items = new ComboBoxItems();

        public bool AutoComplete { get; set; } = true;

        public ComboBoxItems Items
        {
            get { return items; }
            set
            {
                items = value ?? new ComboBoxItems();
                OnChanged("Items");
            }
        }
    }
}
