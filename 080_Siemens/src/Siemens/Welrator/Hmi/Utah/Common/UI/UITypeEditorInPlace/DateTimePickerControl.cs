/*
 * Wraps a DevExpress DateEdit, docked to fill, as an in-place date and time editor. The
 * constructor sets culture, a 2000 to 2099 range, a mask and calendar time editing, and most
 * public properties pass straight through to the editor's Properties. The built-in dropdown is
 * turned off, so the combo button and the F4 or Alt+Down keys open the calendar through
 * OpenDropdownSafely, which defers ShowPopup with BeginInvoke. Each editor value change is
 * reported as this control's ValueChanged, and Dispose detaches the handlers.
 */
#region Using-Directives

using Siemens.Welrator.Hmi.Utah.Common.Base;
using System;

	#endregion

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Mask;
    using DevExpress.XtraEditors.Repository;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
    using System.Globalization;
    using System.ComponentModel;
    using System.Threading;

    public class DateTimePickerControl : TemplateUIEditorControl, IInPlaceUICues
    {
        private readonly DateEdit dateEdit;
        /// <summary>
        /// Subscribers attach to the repository item's EditValueChanged in dateEdit.Properties,
        /// separately from the DateEdit event this control handles itself in
        /// DateEdit_EditValueChanged.
        /// </summary>
        public event EventHandler EditValueChanged
        {
            add { dateEdit.Properties.EditValueChanged += value; }
            remove { dateEdit.Properties.EditValueChanged -= value; }
        }

        /// <summary>
        /// True from the moment a popup open is posted with BeginInvoke until that posted call
        /// finishes, so OpenDropdownSafely ignores repeated requests in between.
        /// </summary>
        private bool isOpeningDropdown;

        public DateTimePickerControl()
        {
            // WindowsFormsSettings is static, so switching the preference from CurrentCulture to
            // CurrentUICulture applies to every DevExpress editor in the process; any other preset
            // value is left alone.
            if (WindowsFormsSettings.PreferredDateTimeCulture == DateTimeCulture.CurrentCulture)
            {
                WindowsFormsSettings.PreferredDateTimeCulture = DateTimeCulture.CurrentUICulture;
            }

            dateEdit = new DateEdit();
            dateEdit.Font = FontMetrics.DefaultFont;
            dateEdit.BorderStyle = BorderStyles.Default;
            dateEdit.Dock = DockStyle.Fill;

            Controls.Add(dateEdit);
            // Defaults are applied before the handlers are attached, so configuring the editor
            // here raises no ValueChanged through DateEdit_EditValueChanged.
            InitializeDateEditDefaults();
            SubscribeEditorEvents();
        }

        private void InitializeDateEditDefaults()
        {
            DevExpress.XtraEditors.Persistent.PersistentDateEdit prop = dateEdit.Properties;

            prop.ButtonsStyle = BorderStyles.NoBorder;

            // Disable default popupForm behaviour, will open it manually,
            // to avoid problems with filling DateTime parts with KeyPress events, 
            // used to fill DevExpress 15.2 parts.
            prop.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;

            prop.ShowToday = true;
            prop.ShowClear = false;
            prop.ShowOk = DefaultBoolean.True;

            // Null input is refused here and in the calendar's time part below, which matches
            // SelectedObject turning null into DateTime.Now.
            prop.AllowNullInput = DefaultBoolean.False;
            // The default range is 2000-01-01 00:00:00 to 2099-12-31 23:59:59; MinValue and
            // MaxValue can replace it.
            prop.MinValue = new DateTime(2000, 1, 1, 0, 0, 0);
            prop.MaxValue = new DateTime(2099, 12, 31, 23, 59, 59);

            // DateTimeAdvancingCaret moves the caret to the next date part once one is filled; the
            // mask uses the current UI culture, matching the culture preference set in the
            // constructor.
            prop.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTimeAdvancingCaret;
            prop.Mask.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            prop.DisplayFormat.FormatType = FormatType.DateTime;
            prop.EditFormat.FormatType = FormatType.DateTime;

            // Lets the calendar popup also edit the time with spin buttons, using its time mask as
            // the display format.
            prop.CalendarTimeEditing = DefaultBoolean.True;
            prop.CalendarTimeProperties.UseMaskAsDisplayFormat = true;
            prop.CalendarTimeProperties.AllowNullInput = DefaultBoolean.False;
            prop.CalendarTimeProperties.TimeEditStyle = TimeEditStyle.SpinButtons;
        }

        #region Properties

        public DateTime DateTime
        {
            get { return dateEdit.DateTime; }
            set { dateEdit.DateTime = value; }
        }

        public bool ShowOk
        {
            // ToBoolean is true only for DefaultBoolean.True, so a Default value reads back as
            // false; setting false stores DefaultBoolean.False, not Default.
            get { return dateEdit.Properties.ShowOk.ToBoolean(); }
            set { dateEdit.Properties.ShowOk = value.ToDefaultBoolean(); }
        }

        public bool ShowClear
        {
            get { return dateEdit.Properties.ShowClear; }
            set { dateEdit.Properties.ShowClear = value; }
        }

        public string DisplayFormatString
        {
            get { return dateEdit.Properties.DisplayFormat.FormatString; }
            set { dateEdit.Properties.DisplayFormat.FormatString = value; }
        }

        public DateTimeFormatType DisplayFormatType
        {
            get { return dateEdit.Properties.DisplayFormat.FormatType.ToFormatType(); }
            set { dateEdit.Properties.DisplayFormat.FormatType = value.ToDevExpressFormatType(); }
        }

        public string EditMask
        {
            get { return dateEdit.Properties.Mask.EditMask; }
            set { dateEdit.Properties.Mask.EditMask = value; }
        }

        public CultureInfo MaskCulture
        {
            get { return dateEdit.Properties.Mask.Culture; }
            set { dateEdit.Properties.Mask.Culture = value; }
        }

        public bool UseMaskAsDisplayFormat
        {
            get { return dateEdit.Properties.Mask.UseMaskAsDisplayFormat; }
            set { dateEdit.Properties.Mask.UseMaskAsDisplayFormat = value; }
        }

        public string EditFormatString
        {
            get { return dateEdit.Properties.EditFormat.FormatString; }
            set { dateEdit.Properties.EditFormat.FormatString = value; }
        }

        public DateTimeFormatType EditFormatType
        {
            get { return dateEdit.Properties.EditFormat.FormatType.ToFormatType(); }
            set { dateEdit.Properties.EditFormat.FormatType = value.ToDevExpressFormatType(); }
        }

        public DateTime MaxValue
        {
            get { return dateEdit.Properties.MaxValue; }
            set { dateEdit.Properties.MaxValue = value; }
        }

        public DateTime MinValue
        {
            get { return dateEdit.Properties.MinValue; }
            set { dateEdit.Properties.MinValue = value; }
        }

        public bool CalendarTimeEditing
        {
            get { return dateEdit.Properties.CalendarTimeEditing.ToBoolean(); }
            set { dateEdit.Properties.CalendarTimeEditing = value.ToDefaultBoolean(); }
        }

        public string CalendarTimeEditFormatString
        {
            get { return dateEdit.Properties.CalendarTimeProperties.EditFormat.FormatString; }
            set { dateEdit.Properties.CalendarTimeProperties.EditFormat.FormatString = value; }
        }

        public string CalendarTimeEditMask
        {
            get { return dateEdit.Properties.CalendarTimeProperties.EditMask; }
            set { dateEdit.Properties.CalendarTimeProperties.EditMask = value; }
        }

        public bool CalendarTimeUseMaskAsDisplayFormat
        {
            get { return dateEdit.Properties.CalendarTimeProperties.UseMaskAsDisplayFormat; }
            set { dateEdit.Properties.CalendarTimeProperties.UseMaskAsDisplayFormat = value; }
        }

        #endregion

        #region TemplateUIEditor / UIInPlaceControlBase members
        public override Control BaseControl
        {
            get { return dateEdit; }
        }

        /// <summary>
        /// Returns a new one-element array on each call, holding only the DateEdit that BaseControl
        /// also returns.
        /// </summary>
        public override Control[] BaseControls
        {
            get
            {
                Control[] bcs = new Control[] { dateEdit };
                return bcs;
            }
        }

        public override object SelectedObject
        {
            // Returns the editor's DateTime boxed, so the getter never yields null.
            get { return dateEdit.DateTime; }

            set
            {
                // Only DateTime and null are handled; a value of any other type, such as a string,
                // leaves the editor unchanged. Null becomes the current local time, so a null set
                // at 14:30 shows today at 14:30.
                if (value is DateTime)
                {
                    DateTime dt = (DateTime)value;
                    dateEdit.DateTime = dt;
                }
                else if (value == null)
                {
                    dateEdit.DateTime = DateTime.Now;
                }
            }
        }

        public override void FocusInternal()
        {
            dateEdit.Focus();
        }

        /// <summary>
        /// Start and End only delegate to the base class and add no date-specific work.
        /// </summary>
        public override void Start(System.ComponentModel.ITypeDescriptorContext typeContext, IContext context, object value)
        {
            base.Start(typeContext, context, value);
        }


        public override void End()
        {
            base.End();
        }
        #endregion 

        private void SubscribeEditorEvents()
        {
            dateEdit.EditValueChanged += DateEdit_EditValueChanged;
            dateEdit.KeyDown += DateEdit_KeyDown;
            dateEdit.ButtonClick += DateEdit_ButtonClick;
        }

        private void UnsubscribeEditorEvents()
        {
            dateEdit.EditValueChanged -= DateEdit_EditValueChanged;
            dateEdit.KeyDown -= DateEdit_KeyDown;
            dateEdit.ButtonClick -= DateEdit_ButtonClick;
        }

        private void DateEdit_EditValueChanged(object sender, EventArgs e)
        {
            RaiseValueChangedEvent(this, System.EventArgs.Empty);
        }
		private void DateEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			// Only the predefined Combo button opens the calendar; because ShowDropDown is Never,
			// this manual call is what opens it on a click.
			if (dateEdit.Properties.Buttons[e.Button].Kind == ButtonPredefines.Combo)
			{
				OpenDropdownSafely();
			}
		}

        private void DateEdit_KeyDown(object sender, KeyEventArgs e)
        {
            // F4 and Alt+Down are the usual dropdown keys; marking the event handled keeps
            // DateEdit from processing them as well.
            if (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down))
            {
                OpenDropdownSafely();
                e.Handled = true;
            }
        }

        private void OpenDropdownSafely()
        {
            // A second request while one is still queued returns here, for example F4 pressed
            // twice before the message loop runs the first.
            if (isOpeningDropdown)
            {
                return;
            }

            if (!dateEdit.Enabled || dateEdit.Properties.ReadOnly)
            {
                return;
            }

            try
            {
                isOpeningDropdown = true;

                // BeginInvoke posts the open to the message loop, so it runs after the current
                // click or key event has finished. The checks are repeated inside because the
                // editor may have been disposed, hidden, disabled or already opened in the
                // meantime.
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    try
                    {
                        if (!dateEdit.IsDisposed &&
                            dateEdit.Visible &&
                            dateEdit.Enabled &&
                            !dateEdit.IsPopupOpen)
                        {
                            dateEdit.ShowPopup();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Cleared in finally, so an exception from ShowPopup cannot leave the flag
                        // set and block later opens.
                        isOpeningDropdown = false;
                    }
                }));
            }
            catch (Exception)
            {
                // Reached if posting itself fails, for instance when the control has no window
                // handle yet; the flag is reset so later requests still work.
                isOpeningDropdown = false;
            }
        }

        /// <summary>
        /// Set-only; it colours the inner DateEdit rather than this container.
        /// </summary>
        public System.Drawing.Color PropertyBackColor
        {
            set { dateEdit.BackColor = value; }
        }

        public void ShowInvalidReason(string invalidReason)
        {
        }

        public IUserInputConstraints[] UserInputConstraints { set { } }

        #region Cleanup
        /// <summary>
        /// Detaches the three handlers added in SubscribeEditorEvents before the base class
        /// disposes the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnsubscribeEditorEvents();
            }

            base.Dispose(disposing);
        }
        #endregion
    }

    // Helpers to isolate DevExpress enum type differences.
    public static class DevExpressTypeConversionExtensions
    {
        /// <summary>
        /// Casts through int, so each value maps to the member with the same underlying number in
        /// the other enum; the two enums have to keep matching numbering.
        /// </summary>
        public static DateTimeFormatType ToFormatType(this FormatType formatType)
        {
            return (DateTimeFormatType)(int)formatType;
        }

        public static FormatType ToDevExpressFormatType(this DateTimeFormatType formatType)
        {
            return (FormatType)(int)formatType;
        }

        public static DefaultBoolean ToDefaultBoolean(this bool value)
        {
            return value
                ? DefaultBoolean.True
                : DefaultBoolean.False;
        }

        public static bool ToBoolean(this DefaultBoolean value)
        {
            return value == DefaultBoolean.True;
        }
    }
}
