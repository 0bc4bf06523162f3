// Stands in for the DevExpress control library (no registry serves it): the settings of a date editor with
// a drop-down calendar.
using System;
using DevExpress.Utils;
namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        public override string EditorTypeName
        {
            get { return "DateEdit"; }
        }

        public bool ShowToday { get; set; } = true;

        public bool ShowClear { get; set; } = true;

        public DefaultBoolean ShowOk { get; set; } = DefaultBoolean.Default;

        public DateTime MinValue { get; set; } = DateTime.MinValue;

        public DateTime MaxValue { get; set; } = DateTime.MaxValue;

        public DefaultBoolean CalendarTimeEditing { get; set; } = DefaultBoolean.Default;

        public RepositoryItemTimeEdit CalendarTimeProperties { get; } = new RepositoryItemTimeEdit();

        // The date within MinValue and MaxValue.
        public DateTime Clamp(DateTime value)
        {
            if (value < MinValue)
            {
                return MinValue;
            }
            return value > MaxValue ? MaxValue : value;
        }
    }
}
