// Stands in for the DevExpress control library (no registry serves it): the settings of an editor with a
// drop-down calendar: the range of dates, the formats the date is shown and edited in, and the edit mask.
using System;
using System.Globalization;
using DevExpress.Utils;
using DevExpress.XtraEditors.Mask;
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentDateEdit : PersistentPopupBase
    {
        // What the editor takes when its text is no date.
        public DevExpress.XtraEditors.Controls.DateOnError DateOnError { get; set; } = DevExpress.XtraEditors.Controls.DateOnError.Previous;

        public DateTime MinValue { get; set; } = DateTime.MinValue;

        // The calendar's OK button, whether it edits the time too, and the settings of its time editor.
        public DefaultBoolean ShowOk { get; set; } = DefaultBoolean.Default;

        public DefaultBoolean CalendarTimeEditing { get; set; } = DefaultBoolean.Default;

        public DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit CalendarTimeProperties { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit();

        public DateTime MaxValue { get; set; } = DateTime.MaxValue;

        // Whether the calendar has a button that clears the date.
        public bool ShowClear { get; set; } = true;

        // Whether the calendar has a button that picks today's date.
        public bool ShowToday { get; set; } = true;

        // When the calendar drops down by itself (Never: only when the editor opens it).
        public DevExpress.XtraEditors.Controls.ShowDropDown ShowDropDown { get; set; }

        // The border of the editor's buttons, in the newer settings' name.
        public DevExpress.XtraEditors.Controls.BorderStyles ButtonsStyle
        {
            get { return ButtonsBorderStyle; }
            set { ButtonsBorderStyle = value; }
        }

        // Whether the date may be emptied (False: the editor always holds a date).
        public DefaultBoolean AllowNullInput { get; set; } = DefaultBoolean.Default;

        public FormatInfo DisplayFormat { get; } = new FormatInfo { FormatType = FormatType.DateTime, FormatString = "d" };

        public FormatInfo EditFormat { get; } = new FormatInfo { FormatType = FormatType.DateTime, FormatString = "d" };

        // The date format of the current culture, used when no other is set.
        public IFormatProvider DefaultFormat
        {
            get { return CultureInfo.CurrentCulture.DateTimeFormat; }
        }

        public MaskProperties Mask { get; } = new MaskProperties();

        // Whether the text edit style stays as set rather than following the mask.
        public bool LockTextEditStyle { get; set; }

        public event EventHandler EditValueChanged;

        public void RaiseEditValueChanged(object sender)
        {
            EditValueChanged?.Invoke(sender, EventArgs.Empty);
        }
    }
}
