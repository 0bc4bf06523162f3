using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Globalization;
using System.ComponentModel;
using System.Resources;
using System.Threading;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Wraps a DevExpress TimeEdit and clamps the entered time into the MinValue..MaxValue range
	/// when the editor validates.
	/// </summary>
	public class TimeEditControl : TemplateUIEditorControl, IInPlaceUICues
	{
		#region Private Fields

		private DevExpress.XtraEditors.TimeEdit timeEdit;

		/// <summary>
		/// Set while a popup open is queued, so repeated F4 or button presses before it runs queue
		/// only one ShowPopup.
		/// </summary>
		private bool isOpeningDropdown = false;
		/// <summary>
		/// Both bounds start at DateTime.MinValue, so until they are set the clamp pins every time
		/// to that value.
		/// </summary>
		private DateTime minValue;
		private DateTime maxValue;

		#endregion

		#region Public Events

		// Derivated events for externally use
		public event EventHandler EditValueChanged
		{
			add
			{
				timeEdit.Properties.EditValueChanged += value;
			}
			remove
			{
				timeEdit.Properties.EditValueChanged -= value;
			}
		}

		#endregion

		#region Constructor

		public TimeEditControl()
		{
			// Start culture from Windows language settings
			if (DevExpress.XtraEditors.WindowsFormsSettings.PreferredDateTimeCulture == DevExpress.XtraEditors.DateTimeCulture.Default)
			{
				// Global DevExpress setting: replacing only the Default value keeps any culture
				// the application chose explicitly.
				DevExpress.XtraEditors.WindowsFormsSettings.PreferredDateTimeCulture = DateTimeCulture.CurrentCulture;
			}

			timeEdit = new DevExpress.XtraEditors.TimeEdit();
			timeEdit.Font = FontMetrics.DefaultFont;
			timeEdit.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			timeEdit.Dock = DockStyle.Fill;

			// The TimeEdit fills the whole control, so this control adds no border or padding of
			// its own.
			this.Controls.Add(timeEdit);

			// Apply initial edit defaults
			InitializeTimeEditDefaults();

			// Subscribe editor events
			SubscribeEditorEvents();
		}

		/// <summary>
		/// Initializes all TimeEdit parameter verification to correct values
		/// </summary>
		private void InitializeTimeEditDefaults()
		{
			RepositoryItemTimeEdit repItem = timeEdit.Properties;
			repItem.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			// Keeps the built-in dropdown closed; the popup opens only through OpenDropdownSafely.
			repItem.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
			// Null input is refused, so Time always holds a value the range clamp can compare.
			repItem.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;

			repItem.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTimeAdvancingCaret;
			repItem.Mask.Culture = Thread.CurrentThread.CurrentCulture;
			repItem.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			repItem.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
		}

		#endregion

		#region Public Properties

		public DateTime MinValue
		{
			set	
			{
				// Raising MinValue above MaxValue drags MaxValue up with it, so after any setter
				// Min <= Max holds. Example: Max 08:00, set Min 10:00, and both become 10:00.
				if(minValue !=value )
				{
					minValue = value;
					if(maxValue < minValue)
					{
						maxValue = minValue;
					}
				}
			}
			get
			{
				return minValue;
			}
		}

		public DateTime MaxValue
		{
			set	
			{
				if(maxValue !=value )
				{
					// Lowering MaxValue below MinValue drags MinValue down with it, which keeps
					// the same Min <= Max rule.
					maxValue = value;
					if(maxValue < minValue)
					{
						minValue = maxValue;
					}
				}
			}
			get
			{
				return maxValue;
			}
		}

		/// <summary>
		/// Gets or sets the editors time edit spin editor EditValue
		/// </summary>
		public DateTime Time
		{
			set
			{
				timeEdit.Time = value;
			}
			get
			{
				return timeEdit.Time;
			}
		}

		/// <summary>
		/// Gets or sets the edit mask of the editor.
		/// </summary>
		public string EditMask
		{
			set
			{
				timeEdit.Properties.Mask.EditMask = value;
			}
			get
			{
				return timeEdit.Properties.Mask.EditMask;
			}
		}

		/// <summary>
		/// Indicates the culture information.
		/// </summary>
		public CultureInfo MaskCulture
		{
			set
			{
				timeEdit.Properties.Mask.Culture = value;
			}
			get
			{
				return timeEdit.Properties.Mask.Culture;
			}
		}

		/// <summary>
		/// indicates whether to use the Mask.EditMask property value as DisplayFormat.FormatString or not.
		/// </summary>
		public bool UseMaskAsDisplayFormat
		{
			set
			{
				timeEdit.Properties.Mask.UseMaskAsDisplayFormat = value;
			}
			get
			{
				return timeEdit.Properties.Mask.UseMaskAsDisplayFormat;
			}
		}

		/// <summary>
		/// Gets or sets a format string that defines a custom format of the edit value displayed in a display mode (when the edit box is inactive)
		/// </summary>
		public string DisplayFormatString
		{
			set
			{
				timeEdit.Properties.DisplayFormat.FormatString = value;
			}
			get
			{
				return timeEdit.Properties.DisplayFormat.FormatString;
			}
		}

		/// <summary>
		/// Gets or sets the type of the formatting.
		/// </summary>
		public DateTimeFormatType DisplayFormatType
		{
			set
			{
				timeEdit.Properties.DisplayFormat.FormatType = value.ToDevExpressFormatType();
			}
			get
			{
				return timeEdit.Properties.DisplayFormat.FormatType.ToFormatType();
			}
		}

		/// <summary>
		/// Gets or sets a format string that defines a custom format of the edit value displayed in editing mode (when the edit box is active)
		/// </summary>
		public string EditFormatString
		{
			set
			{
				timeEdit.Properties.EditFormat.FormatString = value;
			}
			get
			{
				return timeEdit.Properties.EditFormat.FormatString;
			}
		}

		/// <summary>
		/// Gets or sets the type of the formatting.
		/// </summary>
		public DateTimeFormatType EditFormatType
		{
			set
			{
				timeEdit.Properties.EditFormat.FormatType = value.ToDevExpressFormatType();
			}
			get
			{
				return timeEdit.Properties.EditFormat.FormatType.ToFormatType();
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Subscribe events of the internal editor
		/// </summary>
		private void SubscribeEditorEvents()
		{
			// Each handler subscribed here must also be removed in UnsubscribeEditorEvents, which
			// Dispose calls.
			timeEdit.EditValueChanged += new EventHandler(TimeEdit_EditValueChanged);
			timeEdit.KeyDown += new KeyEventHandler(TimeEdit_KeyDown);
			timeEdit.ButtonClick += new ButtonPressedEventHandler(TimeEdit_ButtonClick);
			timeEdit.Validating += new CancelEventHandler(TimeEdit_Validating);
		}

		/// <summary>
		/// Unsubscribe events of the internal editor
		/// </summary>
		private void UnsubscribeEditorEvents()
		{
			timeEdit.EditValueChanged -= new EventHandler(TimeEdit_EditValueChanged);
			timeEdit.KeyDown -= new KeyEventHandler(TimeEdit_KeyDown);
			timeEdit.ButtonClick -= new ButtonPressedEventHandler(TimeEdit_ButtonClick);
			timeEdit.Validating -= new CancelEventHandler(TimeEdit_Validating);
		}

		#endregion

		#region Event Handlers (Timeedit)

		private void TimeEdit_Validating(Object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Validation is never cancelled; an out-of-range time is replaced by the nearest
			// bound. Because Min <= Max, at most one of the two branches changes the value.
			if (timeEdit.Time < MinValue)
			{
				timeEdit.Time = MinValue;
			}

			if (timeEdit.Time > MaxValue)
			{
				timeEdit.Time = MaxValue;
			}
		}

		/// <summary>
		/// Passes inner value changes on as this control's value-changed notification.
		/// </summary>
		void TimeEdit_EditValueChanged(object sender, EventArgs e)
		{
			RaiseValueChangedEvent(this, EventArgs.Empty);
		}

		private void TimeEdit_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F4 || (e.Alt == true && e.KeyCode == Keys.Down))
			{
				// Open dropdown from keyboard shortcuts
				// F4 or Alt+Down
				OpenDropdownSafely();
				// Marks the key as handled so the TimeEdit does not act on F4 or Alt+Down itself.
				e.Handled = true;
			}
		}

		private void TimeEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			if (timeEdit.Properties.Buttons[e.Button].Kind == ButtonPredefines.Combo)
			{
				// This opens our dropdown popup editor from the combo button
				OpenDropdownSafely();
			}
		}

		/// <summary>
		/// This method opens the popup in a safe way to avoid problems
		/// In theory, this allows multiple calls to this method.
		/// </summary>
		private void OpenDropdownSafely()
		{
			// Make sure we are not already opening a popup
			if (isOpeningDropdown) return;

			// Make sure we are in a state where opening a popup is allowed
			if (!timeEdit.Enabled || timeEdit.Properties.ReadOnly) return;

			// BeginInvoke defers the open until the current key or click message is done. The
			// state is checked again inside the callback because the editor may be hidden,
			// disabled or disposed by then.
			try
			{
				// Mark that we are about to open a dropdown popup
				isOpeningDropdown = true;

				// As a safety measure, we check all states BEFORE opening the popup
				// We want to make sure that the popup owner still exists
				this.BeginInvoke(new MethodInvoker(() =>
				{
					try
					{
						if (!timeEdit.IsDisposed && timeEdit.Visible && timeEdit.Enabled && !timeEdit.IsPopupOpen)
						{
							timeEdit.ShowPopup();
						}
					}
					catch (Exception)
					{
						// Silent fail in unlikely edge cases (called from DevExpress)
					}
					finally
					{
						// This is VERY important, allow to open again the dropdown
						isOpeningDropdown = false;
					}
				}));
			}
			catch (Exception)
			{
				// If BeginInvoke throws, for example with no window handle yet, the flag is reset
				// so later attempts are not blocked forever.
				isOpeningDropdown = false;
			}
		}

		#endregion

		#region TemplateUIEditorControl overloads

		override public System.Windows.Forms.Control BaseControl
		{
			get
			{
				return timeEdit;
			}
		}

		public override System.Windows.Forms.Control[] BaseControls
		{
			get
			{
				System.Windows.Forms.Control[] baseControls = { timeEdit };
				return baseControls;
			}
		}

		override public object SelectedObject
		{
			set
			{
				// Only DateTime values and null are accepted; null shows the current time, and any
				// other type leaves the editor value unchanged.
				if (value is DateTime)
				{
					DateTime dateTime = (DateTime)value;
					timeEdit.EditValue = dateTime;
				}
				else
				{
					if (value == null)
					{
						timeEdit.EditValue = DateTime.Now;
					}
				}
			}
			get
			{
				return timeEdit.EditValue;
			}
		}

		override public void FocusInternal()
		{
			timeEdit.Focus();
		}

		#endregion

		#region IInPlaceUICues - Members

		public Color PropertyBackColor
		{
			set
			{
				timeEdit.BackColor = value;
			}
		}

		public void ShowInvalidReason(string invalidReason)
		{
		}

		public IUserInputConstraints[] UserInputConstraints
		{
			set { }
		}

		#endregion

		#region IDisposable Member

		/// <summary>
		/// The handlers are removed only on an explicit dispose; the finalizer path leaves them
		/// attached.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				// Make sure we do not have any zombie subscriptions
				UnsubscribeEditorEvents();
			}

			base.Dispose(disposing);
		}

		#endregion
	}
}
