// Stands in for the DevExpress control library (no registry serves it): the number entry a calculator
// editor drops down; its value becomes the editor's value when the popup is accepted.
using System.Windows.Forms;
using DevExpress.XtraEditors.Popup;
namespace DevExpress.XtraEditors.Controls
{
    public class CalcPopup : PopupBaseForm
    {
        private readonly NumericUpDown number = new NumericUpDown { Dock = DockStyle.Fill, Minimum = decimal.MinValue, Maximum = decimal.MaxValue, DecimalPlaces = 4 };

        public CalcPopup(CalcEdit ownerEdit) : base(ownerEdit)
        {
            Controls.Add(number);
            ClientSize = new System.Drawing.Size(150, number.Height);
        }

        public override void UpdateView()
        {
            decimal value;
            number.Value = OwnerEdit.EditValue != null && decimal.TryParse(OwnerEdit.EditValue.ToString(), out value) ? value : 0m;
        }

        protected override void AcceptValue()
        {
            OwnerEdit.EditValue = number.Value;
        }
    }
}
