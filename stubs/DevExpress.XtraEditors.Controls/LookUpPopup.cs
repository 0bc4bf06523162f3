// Stands in for the DevExpress control library (no registry serves it): the list a look-up editor drops
// down; the bar marks the row of the editor's value, and the wheel moves it.
using System.Windows.Forms;
using DevExpress.XtraEditors.Popup;
namespace DevExpress.XtraEditors.Controls
{
    public class LookUpPopup : PopupBaseForm
    {
        private readonly ListBox rows = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        // The row of the value when the popup opened, so a cancel can go back to it.
        public int oldValueIndex = -1;

        public LookUpPopup(LookUpEdit ownerEdit) : base(ownerEdit)
        {
            Controls.Add(rows);
            ClientSize = new System.Drawing.Size(200, 120);
        }

        public ListBox.ObjectCollection Rows
        {
            get { return rows.Items; }
        }

        // Marks the row at index, or none when the value was not found.
        public void SetDrawBar(bool valueFound, int index)
        {
            rows.SelectedIndex = valueFound && index >= 0 && index < rows.Items.Count ? index : -1;
        }

        public void PopupMouseWheel(MouseEventArgs e)
        {
            if (rows.Items.Count == 0) return;
            int index = rows.SelectedIndex - System.Math.Sign(e.Delta);
            rows.SelectedIndex = System.Math.Max(0, System.Math.Min(rows.Items.Count - 1, index));
        }

        public override void UpdateView()
        {
            rows.Refresh();
        }
    }
}
