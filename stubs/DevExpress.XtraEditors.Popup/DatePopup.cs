// Stands in for the DevExpress control library (no registry serves it): the calendar a date editor drops
// down; picking a day sets the editor's date.
using System;
using System.Windows.Forms;
namespace DevExpress.XtraEditors.Popup
{
    public class DatePopup : PopupBaseForm
    {
        private readonly MonthCalendar calendar = new MonthCalendar { MaxSelectionCount = 1 };

        public DatePopup(DateEdit ownerEdit) : base(ownerEdit)
        {
            Controls.Add(calendar);
            ClientSize = calendar.Size;
            calendar.DateSelected += (sender, e) => OwnerEdit.ClosePopup();
        }

        public new DateEdit OwnerEdit
        {
            get { return (DateEdit)base.OwnerEdit; }
        }

        public override void UpdateView()
        {
            DateTime date = OwnerEdit.GetPopupDateValue();
            if (date >= calendar.MinDate && date <= calendar.MaxDate) calendar.SetDate(date);
        }

        protected override void AcceptValue()
        {
            OwnerEdit.DateTime = calendar.SelectionStart;
        }
    }
}
