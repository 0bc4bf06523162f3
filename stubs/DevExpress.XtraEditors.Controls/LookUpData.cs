// Stands in for the DevExpress control library (no registry serves it): where a lookup editor takes its
// values from: the data source, the field that holds the key and the one shown, the columns of its list,
// and the key of the current row; each change is told to the editor's settings.
namespace DevExpress.XtraEditors.Controls
{
    public class LookUpData
    {
        private readonly MessageCenter owner;
        private object dataSource;
        private string keyField = "";
        private string displayField = "";
        private object keyValue;

        public LookUpData(MessageCenter owner)
        {
            this.owner = owner;
        }

        public FieldsList ListFields { get; } = new FieldsList();

        public object DataSource
        {
            get { return dataSource; }
            set { if (dataSource != value) { dataSource = value; Changed("DataSource"); } }
        }

        public string KeyField
        {
            get { return keyField; }
            set { value = value ?? ""; if (keyField != value) { keyField = value; Changed("KeyField"); } }
        }

        public string DisplayField
        {
            get { return displayField; }
            set { value = value ?? ""; if (displayField != value) { displayField = value; Changed("DisplayField"); } }
        }

        public object KeyValue
        {
            get { return keyValue; }
            set { if (!Equals(keyValue, value)) { keyValue = value; Changed("KeyValue"); } }
        }

        private void Changed(string name)
        {
            if (owner != null) owner.RaiseChanged(this, name);
        }
    }
}
