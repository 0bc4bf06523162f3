// Stands in for the DevExpress control library (no registry serves it): a text editor with a drop-down
// list of items.
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Wraps a WinForms combo box that fills the editor; its list is refilled from Properties.Items
    /// only on entering focus or setting SelectedItem, and picking an item sets EditValue and
    /// raises both selection events.
    /// </summary>
    public class ComboBoxEdit : BaseEdit
    {
        private readonly System.Windows.Forms.ComboBox box = new System.Windows.Forms.ComboBox { Dock = DockStyle.Fill };

        public ComboBoxEdit()
        {
            Controls.Add(box);
            box.SelectedIndexChanged += (s, e) =>
            {
                EditValueCore = box.SelectedItem;
            Properties.RaiseSelectedItemChanged();
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        public event EventHandler SelectedIndexChanged;

        public new RepositoryItemComboBox Properties { get; } = new RepositoryItemComboBox();

        // Opening the list takes the items from Properties.Items.
        public object SelectedItem
        {
            get { return EditValue; }
            set
            {
                FillList();
                box.SelectedItem = value;
                EditValue = value;
            }
        }

        public int SelectedIndex
        {
            get { return Properties.Items.IndexOf(EditValue); }
            set { SelectedItem = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null; }
        }

        public int SelectionLength
        {
            get { return box.SelectionLength; }
            set { box.SelectionLength = value; }
        }

        public override string Text
        {
            get { return EditValue == null ? "" : EditValue.ToString(); }
            set { EditValue = value; }
        }

        private void FillList()
        {
            box.Items.Clear();
            foreach (object item in Properties.Items)
            {
                box.Items.Add(item);
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            FillList();
            box.SelectedItem = EditValue;
            base.OnEnter(e);
        }
    }
}
