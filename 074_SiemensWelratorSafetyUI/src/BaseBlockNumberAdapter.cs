/*
 * Binds a NumericUpDown to an integer block-number setting and keeps it in step with the CPU's
 * failsafe program settings. Derived adapters supply the shown value through ReturnValue, an extra
 * rule through ValidateValueCore and the command to run through CommandId. User input goes through
 * ValidateValue, which checks type, hardware range and the derived rule, then through SyncForward,
 * which sends a command only in Selectable assignment mode. Changes to block ranges, program
 * settings or number behavior re-run ControlStateUpdate and raise an update-all notification, and
 * DisposingEvents detaches those three handlers.
 */
namespace Siemens.Welrator.Safety.UI
{
	using System;
	using System.Globalization;
	using Siemens.Welrator.Safety.Interface;
	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.Utilities;
	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.DataBinding;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.UI.Controls;
	using System.Windows.Forms;
	using System.ComponentModel;
	using NumericUpDown = Siemens.Automation.UI.Controls.NumericUpDown;
	using ErrorProvider = Siemens.Automation.UI.Controls.ErrorProvider;

	/// <summary>
	/// Provides a DotNetAdapter for a specific number block property like BlocknumberInput/GlobalBlocksBeginning.
	/// </summary>
	internal abstract class BaseBlockNumberAdapter : AbstractAdapter
	{
	    /// <summary>
	    /// Error String if something isn't available.
	    /// </summary>
        private readonly MultiLanguageString m_MlsNotAvailable;
	    /// <summary>
	    /// Formatted with the hardware lower and upper bound when a value leaves the hardware
	    /// range.
	    /// </summary>
	    private readonly MultiLanguageString m_MlsBlocknumberIsOutOfRange;
	    /// <summary>
	    /// Shown when the derived rule in ValidateValueCore rejects the value.
	    /// </summary>
	    private readonly MultiLanguageString m_MlsMinimumIsGreaterThanMaximum;
	    /// <summary>
	    /// Kept so the handlers attached in EventingInit can be detached from the same objects in
	    /// DisposingEvents.
	    /// </summary>
	    private System.ComponentModel.INotifyPropertyChanged m_BlockRangesNotifier;
	    private System.ComponentModel.INotifyPropertyChanged m_ProgramSettingsNotifier;

	    /// <summary>
		/// Initializes a new instance with the <paramref name="control"/> and <paramref name="numberAdapterInfo"/>
		/// </summary>
		/// <param name="control">The NumerUpDown control.</param>
	    /// <param name="numberAdapterInfo">NumberAdapterInfo object which holds information about the block ranges and the safety settings.</param>
		internal BaseBlockNumberAdapter(Control control, INumberAdapterInfo numberAdapterInfo)
			: base(numberAdapterInfo.SafetyView)
		{
			// Must be set before ControlStateUpdate runs, because InputModeUpdate reads it through
			// SpecificControl; a control that is not a NumericUpDown leaves SpecificControl null.
			Control = control;

            // The runtime type of the concrete adapter, not this base class, is the key used for
            // the texts.
            var tmpType = GetType();
            m_MlsNotAvailable = new MultiLanguageString("NotAvailable", tmpType);
            m_MlsBlocknumberIsOutOfRange = new MultiLanguageString("BlocknumberIsOutOfRange", tmpType);
            m_MlsMinimumIsGreaterThanMaximum = new MultiLanguageString("MinimumIsGreaterThanMaximum", tmpType);

            // Assigned before EventingInit, which subscribes to
            // NumberAdapterInfo.NumberBehaviorAdapter, and before ControlStateUpdate, which reads
            // its range mode.
            NumberAdapterInfo = numberAdapterInfo;

			EventingInit();
            ControlStateUpdate();
        }

        /// <inheritdoc/>
		public override string PropertyName => GetType().Name;

		/// <inheritdoc/>
		public override object PropertyValue
        {
			get
			{
                // Text comes back instead of a number whenever PropertyType is not int;
                // ControlStateUpdate sets int in the constructor and on each Revalidate.
                if (PropertyType != typeof(int))
                {
                    return m_MlsNotAvailable.ToString();
                }

                // Reading the value also flags the control softly when the safety range is
                // inverted, e.g. lower bound 200 and upper bound 100.
                UpdateSoftIndication();

                return ReturnValue();
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(nameof(value));
				}

				// Values of any other type, such as a boxed long, are ignored without an error.
				if (value.GetType() != typeof(int))
                {
                    return;
                }

                int val = (int)value;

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
        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (inputValue == null)
            {
                throw new ArgumentNullException(nameof(inputValue));
            }

            if (inputValue.GetType() != typeof(int))
            {
                // When an error is already visible, the helper clears it and reverts the control
                // instead of posting a new message.
                if (!ErrorMessageIsAlreadyVisible(errorInfo))
                {
                    ErrorInfoChange(errorInfo, m_MlsNotAvailable.ToString(), ErrorState.Error, 0);
                }

                return false;
            }

            int val = (int)inputValue;

            // Example: with a hardware range of 1 to 100, entering 150 fails here and the message
            // is formatted with 1 and 100.
            if (!NumberAdapterInfo.IsInHardwareRange(val))
            {
                if (!ErrorMessageIsAlreadyVisible(errorInfo))
                {
                    ErrorInfoChange(errorInfo, String.Format(m_MlsBlocknumberIsOutOfRange.ToString(), NumberAdapterInfo.HardwareBlockRange.LowerBound, NumberAdapterInfo.HardwareBlockRange.UpperBound), ErrorState.Error, 200);
                }

                return false;
            }

            // ValidateValueCore returns true for an invalid value, so true here rejects the input.
            if (ValidateValueCore(val))
            {
                if (!ErrorMessageIsAlreadyVisible(errorInfo))
                {
                    ErrorInfoChange(errorInfo, String.Format(m_MlsMinimumIsGreaterThanMaximum.ToString()), ErrorState.Error, 300);
                }

                return false;
            }

            // Reached only when every check passed: the error is cleared, pushed to the control
            // and any soft indication from UpdateSoftIndication is removed.
            ErrorInfoChange(errorInfo, string.Empty, ErrorState.None, 0);

            ErrorProvider.SetErrorInfo(Control, errorInfo);

            RemoveSoftIndication();

            return true;
        }

        private bool ErrorMessageIsAlreadyVisible(IErrorInfo errorInfo)
        {
            // An invalid entry while an error is showing clears that error and resets the control
            // to the current PropertyValue, returning true so the caller posts nothing new; the
            // cast relies on PropertyType being int.
            if (errorInfo != null && errorInfo.ErrorState != ErrorState.None)
            {
                ErrorInfoChange(errorInfo, String.Empty, ErrorState.None, 0);
                SpecificControl.Value = (int)PropertyValue;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the <see cref="NumberAdapterInfo"/> object.
        /// </summary>
        protected INumberAdapterInfo NumberAdapterInfo { get;}

        private void EventingInit()
        {
	        // The casts throw InvalidCastException if the block ranges or program settings objects
	        // do not implement INotifyPropertyChanged.
	        m_BlockRangesNotifier = (System.ComponentModel.INotifyPropertyChanged)SafetyView.FCpu.ValueOrThrow().FProgramSettings.BlockRanges;
	        m_BlockRangesNotifier.PropertyChanged += BlockRangesChanged;
	        m_ProgramSettingsNotifier = (System.ComponentModel.INotifyPropertyChanged)SafetyView.FCpu.ValueOrThrow().FProgramSettings;
	        m_ProgramSettingsNotifier.PropertyChanged += RangeModePropertyChanged;
            // All three subscriptions are undone in DisposingEvents.
            NumberAdapterInfo.NumberBehaviorAdapter.PropertyChanged += NumberBehaviorAdapter_PropertyChanged;
        }

        /// <inheritdoc/>
        public override void Revalidate()
        {
            ControlStateUpdate();

            // Raised after the state refresh so listeners read the updated Enable, ReadOnly and
            // PropertyType.
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

		/// <summary>
		/// Returns the calculated value. Override this method if you need to change the calculation.
		/// </summary>
		/// <returns>Default method returns <see cref="PropertyValue"/> with a value of -1</returns>
		protected virtual int ReturnValue()
		{
			return -1;
		}

		/// <summary>
		/// Sets the <see cref="NumericUpDown"/> error value if the inserted range is wrong.
		/// </summary>		
        private void UpdateSoftIndication()
        {
            if (NumberAdapterInfo.SafetyBlockRange.LowerBound > NumberAdapterInfo.SafetyBlockRange.UpperBound)
            {
                SetSoftErrorIndication();
            }
        }

        /// <inheritdoc/>
		protected override void DisposingEvents()
		{
            if (NumberAdapterInfo != null && NumberAdapterInfo.NumberBehaviorAdapter != null)
            {
                NumberAdapterInfo.NumberBehaviorAdapter.PropertyChanged -= NumberBehaviorAdapter_PropertyChanged;
            }

            if (m_BlockRangesNotifier != null)
            {
                m_BlockRangesNotifier.PropertyChanged -= BlockRangesChanged;
            }

            if (m_ProgramSettingsNotifier != null)
            {
                m_ProgramSettingsNotifier.PropertyChanged -= RangeModePropertyChanged;
            }
		}

        /// <inheritdoc/>
		protected override void SyncForward(object inputValue)
		{
            // Forwards the UI value to CommandChange, which drops it unless the assignment mode is
            // Selectable.
            CommandChange((int)inputValue);
		}

        /// <inheritdoc/>
        protected override void SyncReverse()
		{
			SpecificControl.Value = (int)PropertyValue;
		}

		/// <inheritdoc/>
		protected override object GetUiValue()
		{
			return SpecificControl.Value;
		}

        #region ReactionsOnChange

        private void RunModeChanged()
        {
            // Writes the derived value through the same PropertyValue setter that user input uses.
            PropertyValue = ReturnValue();
        }

        private void ReactionForBlockNumberModeChange()
        {
            // In system range mode the control is disabled by EnableUpdate, so the value is
            // recomputed here instead of being typed.
            if (NumberAdapterInfo.IsInSystemRangeMode)
            {
                RunModeChanged();
            }
         
            Revalidate();
        }

        /// <summary>
        /// Runs on any program settings property change, because the property name in the event
        /// arguments is not checked.
        /// </summary>
        private void RangeModePropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            ReactionForBlockNumberModeChange();
        }

		private void NumberBehaviorAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
		{
			ReactionForBlockNumberModeChange();
		}

        /// <summary>
        /// A block range change only needs revalidation; the value itself is not recomputed.
        /// </summary>
        private void BlockRangesChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            Revalidate();
        }
        #endregion

        #region StateNotification

        private void ControlStateUpdate()
        {
            EnableUpdate();
            ReadOnlyUpdate();
            PropertyTypeUpdate();
	        InputModeUpdate();
        }

        private void EnableUpdate()
        {
            Enable = !NumberAdapterInfo.IsInSystemRangeMode;
        }

        private void ReadOnlyUpdate()
        {
            // Automatic assignment makes the field read-only; CommandChange likewise sends
            // commands only in Selectable mode.
            ReadOnly = NumberAdapterInfo.SafetyView.FCpu.ValueOrThrow().FProgramSettings.BlockNumberAssignmentMode == BlockNumberAssignment.Automatic;
		}

        private void PropertyTypeUpdate()
        {
			PropertyType = typeof(int);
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

		/// <summary>
		/// Null if Control is not a NumericUpDown, in which case InputModeUpdate, SyncReverse and
		/// GetUiValue throw.
		/// </summary>
		private NumericUpDown SpecificControl => Control as NumericUpDown;

		private void CommandChange(int val)
		{
			// In any other assignment mode the input is dropped and no command is created.
			if (NumberAdapterInfo.SafetyView.FCpu.ValueOrThrow().FProgramSettings.BlockNumberAssignmentMode == BlockNumberAssignment.Selectable)
			{
				ICommand command = SafetyView.CommandProcessor.CreateCommand(CommandId);
				command.Arguments.Add("ControllerTarget", NumberAdapterInfo.SafetyView.FCpu.ValueOrThrow().ExtractEncapsulatedCoreObject());
				command.Arguments.Add("Value", val);
				// Tells the command not to validate the value again.
				command.Arguments.Add("RequiresInputValidation", false);
				SafetyView.CommandProcessor.Execute(command);
			}
		}

        /// <summary>
        /// Is called by the <see cref="AbstractAdapter"/><see cref="AbstractAdapter.ValidateValue(object,System.ComponentModel.ITypeDescriptorContext,System.Globalization.CultureInfo,Siemens.Automation.Basics.DataBinding.IErrorInfo)"/> method and returns true if the value is invalid.
        /// </summary>
        /// <param name="uiValue">The value to check in UI thread.</param>
		protected abstract bool ValidateValueCore(int uiValue);

		/// <summary>
		/// Is called in the <see cref="CommandChange"/> method and returns the Id for the command which should be executed.
		/// </summary>
        protected abstract string CommandId { get; }
    }
}
