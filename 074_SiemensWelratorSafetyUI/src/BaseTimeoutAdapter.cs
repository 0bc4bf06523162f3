namespace Siemens.Welrator.Safety.UI
{
	using System;
	using System.Globalization;
	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.DataBinding;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.UI.Controls;
	using UI.Controls;
	using System.Windows.Forms;
	using System.ComponentModel;
	using Interface.FOM;
	using Interface;
	using Interface.Utilities;
	using NumericUpDown = Siemens.Automation.UI.Controls.NumericUpDown;
	using ErrorProvider = Siemens.Automation.UI.Controls.ErrorProvider;

	/// <summary>
	/// Provides a DotNetAdapter for a SF/Std Timeout or ExecTime value.
	/// </summary>
	internal abstract class BaseTimeoutAdapter : AbstractAdapter
	{
		/// <summary>
		/// Error String if something isn't available.
		/// </summary>
        private readonly MultiLanguageString m_MlsNotAvailable;

        /// <summary>
		/// This error message identity is used if the given timeout is not in the
		/// required range.
		/// </summary>
        private readonly MultiLanguageString m_MlsTimeoutIsOutOfRange;

        /// <summary>
		/// This error message identity is used if the given timeout value
		/// lower than one minute.
		/// </summary>
        private readonly MultiLanguageString m_MlsTimeoutIsOutOfRangeMinor;

		/// <summary>
		/// Reference to the failsafe program settings.
		/// </summary>
        private readonly IFProgramSettings m_FProgramSettings;

        /// <summary>
		/// Minimum allowed value for the safetymode timeout converted to minutes.
		/// </summary>
		private const uint TimeoutMinimumInMinutes = 1;

		/// <summary>
		/// Maximum allowed value for the safetymode timeout converted to minutes.
		/// </summary>
        private const uint TimeoutMaximumInMinutes = 480;

        /// <summary>
		/// Maximum allowed value for the safetymode timeout converted to hours.
		/// </summary>
        private const uint TimeoutMaximumInHours = 8;

		/// <summary>
		/// Initializes a new instance with the <paramref name="control"/> and <paramref name="fSettings"/>.
		/// </summary>
		/// <param name="control">The NumerUpdown control</param>
		/// <param name="safetyView">The safety view</param>
		/// <param name="fSettings">FOM of programm settings</param>
		internal BaseTimeoutAdapter(Control control, ISafetyView safetyView, IFProgramSettings fSettings)
			: base(safetyView)
		{
		    // Control is assigned first because ControlStateUpdate below reads it through
		    // SpecificControl.
		    Control = control ?? throw new ArgumentNullException(nameof(control));
	        m_FProgramSettings = fSettings ?? throw new ArgumentNullException(nameof(fSettings));
            // Resource texts are looked up against FailsafeSettingsLeaf, so all timeout adapters
            // share one set of translations.
            var type = typeof(FailsafeSettingsLeaf);
		    m_MlsNotAvailable = new MultiLanguageString("NotAvailable", type);
		    m_MlsTimeoutIsOutOfRange = new MultiLanguageString("TimeoutIsOutOfRange", type);
		    m_MlsTimeoutIsOutOfRangeMinor = new MultiLanguageString("TimeoutIsOutOfRangeMinor", type);
            ControlStateUpdate();
            m_FProgramSettings = fSettings;
            m_FProgramSettings.SafetyModeTimeOutChanged += TimeOutUpdate;
		}

		/// <inheritdoc/>
		public override string PropertyName => GetType().Name;

		/// <inheritdoc/>
		public override object PropertyValue
		{
			get
			{
				// PropertyType is set to uint in the constructor, so the text branch only covers
				// calls made before that.
				if (PropertyType != typeof(uint))
				{
					return m_MlsNotAvailable.ToString();
				}

				return ReturnValue();
            }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(nameof(value));
				}

				// Values of any other type are ignored silently; the stored timeout stays
				// unchanged.
				if (value.GetType() != typeof(uint))
				{
					return;
                }

                uint val = (uint)value;
                SetAccessControlledPropertyValue(val);
            }
        }

        /// <inheritdoc/>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }

            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            
            if (serviceType == typeof(IDisposable))
            {
                return this;
            }

            return null;
        }

        /// <inheritdoc/>
        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo,IErrorInfo errorInfo)
        {
            if (inputValue == null)
            {
                throw new ArgumentNullException(nameof(inputValue));
            }

            if (inputValue.GetType() != typeof(uint))
            {
                if (!ErrorMessageIsAlreadyVisible(errorInfo))
                {
                    ErrorInfoChange(errorInfo, m_MlsNotAvailable.ToString(), ErrorState.Error, 0);
                }

                return false;
            }

            uint val = (uint)inputValue;
            // Limits are checked in minutes after the subclass conversion, so an hours-based
            // subclass with input 9 fails the 480 minute maximum.
            uint timeoutInMinutes = GetTimeoutInMinutes(val);

            // The maximum is checked first; its message shows the limit in hours, 8, matching 480
            // minutes.
            if (timeoutInMinutes > TimeoutMaximumInMinutes)
            {
                if (!ErrorMessageIsAlreadyVisible(errorInfo))
                {
                    ErrorInfoChange(errorInfo, String.Format(m_MlsTimeoutIsOutOfRange.ToString(), TimeoutMaximumInHours), ErrorState.Error, 200);
                }

                return false;
            }

            // Zero minutes falls below the minimum of one minute and is rejected.
            if (timeoutInMinutes < TimeoutMinimumInMinutes)
            {
                if (!ErrorMessageIsAlreadyVisible(errorInfo))
                {
                    ErrorInfoChange(errorInfo, String.Format(m_MlsTimeoutIsOutOfRangeMinor.ToString(), TimeoutMinimumInMinutes), ErrorState.Error, 200);
                }

                return false;
            }

            // No Error: Remove errorinfo
            ErrorInfoChange(errorInfo, string.Empty, ErrorState.None, 0);

            // Push errorInfo to control if exists
            ErrorProvider.SetErrorInfo(Control, errorInfo);

            RemoveSoftIndication();

            return true;
        }

        private bool ErrorMessageIsAlreadyVisible(IErrorInfo errorInfo)
        {
            if (errorInfo != null && errorInfo.ErrorState != ErrorState.None)
            {
                ErrorInfoChange(errorInfo, String.Empty, ErrorState.None, 0);
                // Rolls the control back to the last accepted timeout; the cast assumes
                // PropertyValue is currently a uint.
                SpecificControl.Value = (uint)PropertyValue;

                return true;
            }

            return false;
        }

		/// <inheritdoc/>
		public override void Revalidate()
		{
			ControlStateUpdate();
			OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
		}

        /// <summary>
		/// If in safety mode, the timeout depends on <see cref="IFProgramSettings.SafetyModeTimeOut"/>
		/// and it is evaluated here.
		/// </summary>
        public void TimeOutUpdate(object sender, EventArgs e)
        {
            // Any change of the safety mode timeout refreshes the displayed value and state.
            Revalidate();
        }

        /// <summary>
		/// Returns the calculated value.
		/// </summary>
		/// <returns>Returns <see cref="PropertyValue"/> with a value of default 0</returns>
		protected virtual uint ReturnValue()
		{
			// 0 is the fallback when a subclass does not supply a calculated value.
			return 0;
		}

        /// <inheritdoc/>
		protected override void SyncForward(object inputValue)
		{
            CommandChange((uint)inputValue);
		}

        /// <inheritdoc/>
        protected override void SyncReverse()
		{
			SpecificControl.Value = (uint)PropertyValue;
		}

        /// <inheritdoc/>
		protected override object GetUiValue()
		{
			return SpecificControl.Value;
		}
        
        #region StateNotification

        private void ControlStateUpdate()
        {
            PropertyTypeUpdate();
            InputModeUpdate();
        }

        private void PropertyTypeUpdate()
        {
            PropertyType = typeof(uint);
        }

		private void InputModeUpdate()
		{
			// Prevents changing of input mode in AbstractAdapter.PropertyChanged method (called for example there for block ranges reason)
			if (SpecificControl.TextInput)
			{
				SpecificControl.TextInput = false;
			}
		}

		#endregion

		private NumericUpDown SpecificControl => Control as NumericUpDown;

		private void CommandChange(uint val)
		{
			ICommand command = SafetyView.CommandProcessor.CreateCommand(CommandId);
			command.Arguments.Add("ControllerTarget", SafetyView.FCpu.ValueOrThrow().ExtractEncapsulatedCoreObject());
			// The controller always receives minutes, whatever unit the control shows.
			command.Arguments.Add("Value", GetTimeoutInMinutes(val));
			command.Arguments.Add("RequiresInputValidation", false);
			SafetyView.CommandProcessor.Execute(command);
        }

        /// <summary>
        /// Returns <paramref name="val"/> in minutes
        /// </summary>
        /// <param name="val">The value as <see cref="uint"/> to convert to minutes.</param>
        protected virtual uint GetTimeoutInMinutes(uint val)
        {
            return val;
        }

        /// <inheritdoc/>
		protected override void DisposingEvents()
		{
            // The handler is removed only while the settings object is still valid.
            if (m_FProgramSettings.IsValid)
            {
                m_FProgramSettings.SafetyModeTimeOutChanged -= TimeOutUpdate;
			}
		}

		/// <summary>
		/// Is called in the <see cref="CommandChange"/> method and returns the Id for the command which should be executed.
		/// </summary>
		protected abstract string CommandId { get; }
	}
}
