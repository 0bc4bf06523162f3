// Stands in for the DevExpress control library (no registry serves it): the settings of a combo box
// editor: its items.
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public override string EditorTypeName
        {
            get { return "ComboBoxEdit"; }
        }

        public event System.EventHandler SelectedItemChanged;

        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();

        // Whether typing completes the text from the items.
        public bool AutoComplete { get; set; } = true;

        // How many rows the drop-down list shows, and its look.
        public int DropDownRows { get; set; } = 7;

        public DevExpress.Utils.AppearanceObject AppearanceDropDown { get; } = new DevExpress.Utils.AppearanceObject();

        public void RaiseSelectedItemChanged()
        {
            SelectedItemChanged?.Invoke(this, System.EventArgs.Empty);
        }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemComboBox source = item as RepositoryItemComboBox;
            if (source != null)
            {
                AutoComplete = source.AutoComplete;
            Items.Clear();
                foreach (object each in source.Items)
                {
                    Items.Add(each);
                }
            }
        }
    }
}
