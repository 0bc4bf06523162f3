// Stands in for the DevExpress control library (no registry serves it): an editor of a time of day.
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
namespace DevExpress.XtraEditors
{
    public class TimeEdit : BaseEdit
    {
        private readonly DateTimePicker picker = new DateTimePicker { Format = DateTimePickerFormat.Time, ShowUpDown = true, Dock = DockStyle.Fill };

        public TimeEdit()
        {
            Controls.Add(picker);
            picker.ValueChanged += (s, e) => EditValueCore = picker.Value;
        }

        public new RepositoryItemTimeEdit Properties { get; } = new RepositoryItemTimeEdit();

        // Raised when one of the editor's buttons is clicked.
        public event DevExpress.XtraEditors.Controls.ButtonPressedEventHandler ButtonClick;

        // The time is spun in place: the editor has no drop-down, so showing it puts the focus in the spinner.
        public bool IsPopupOpen
        {
            get { return false; }
        }

        public void ShowPopup()
        {
            picker.Select();
        }

        public DateTime Time
        {
            get { return EditValue is DateTime ? (DateTime)EditValue : DateTime.MinValue; }
            set
            {
                EditValue = value;
                if (value >= picker.MinDate && value <= picker.MaxDate)
                {
                    picker.Value = value;
                }
            }
        }
    }
}
