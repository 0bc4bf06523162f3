/*
 * Binds a numeric up-down control to the failsafe program's local data length. Entered values are
 * checked against a lower limit fixed at construction and an upper limit read from the CPU
 * attribute "MaxLocalDataSizeForFailsafe". A property operator reports changes of the stored
 * length, which reapplies the control state and raises a full update. An attribute operator
 * watches the CPU's order number; a change there first rebuilds both operators and then does the
 * same. SyncForward writes values through the "S7FP.ChangeLocalDataLength" command, and reading
 * the value sets a soft error when the stored length lies outside the limits.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Util;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.Interfaces.Desktop;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.Model;
using ErrorProvider = global::Siemens.Automation.UI.Controls.ErrorProvider;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Dimension adapter for the local data dimension;
    /// the lower limit for local data dimension can be adjusted
    /// </summary>
    internal sealed class LocalDataDimensionAdapter : AbstractAdapter
    {
        #region private
        /// <summary>
        /// The CPU core, used both for the upper-limit lookup and as the command's controller
        /// target.
        /// </summary>
        private readonly ICoreObject m_Cpu;
        private readonly IFailsafeInfo m_FailsafeInfo;
        /// <summary>
        /// Program settings core whose LocaldataLength property the operator watches.
        /// </summary>
        private readonly ICoreObject m_FailsafeProgramSettings;
        private PropertyOperator m_LocalDataLength;
        private AttributeChangeOperator m_MlfbChange;
        /// <summary>
        /// Set once in the constructor; it also serves as the upper limit when the CPU lookup
        /// fails.
        /// </summary>
        private readonly int m_LowerLimit;
        private readonly IHwcnInfo m_HwcnInfo;

        // The texts of the two range errors (resources of this adapter, the value's limit as their argument).
        private readonly Siemens.Automation.Basics.MultiLanguageString m_MlsLocalDataLengthMustBeGreaterOrEqualMinimum =
            new Siemens.Automation.Basics.MultiLanguageString("LocalDataLengthMustBeGreaterOrEqualMinimum", typeof(LocalDataDimensionAdapter));
        private readonly Siemens.Automation.Basics.MultiLanguageString m_MlsLocalDataLengthMustBeLessOrEqualMaximum =
            new Siemens.Automation.Basics.MultiLanguageString("LocalDataLengthMustBeLessOrEqualMaximum", typeof(LocalDataDimensionAdapter));

        // required for all operators
        private readonly INotificationService m_NotificationService;

        /// <summary>
        /// Read from the CPU on every access, so it follows order-number changes. If the lookup
        /// fails, the lower limit is returned, which leaves a single valid value; for example, with
        /// a lower limit of 100 only 100 passes.
        /// </summary>
        private int UpperLimit
        {
            get
            {
                SuccessCode code = SuccessCode.Failure;
                int upperLimit = m_HwcnInfo.GetCpuInt32Attribute("MaxLocalDataSizeForFailsafe", m_Cpu, ref code);
                if (code != SuccessCode.Success)
                    return m_LowerLimit;

                return upperLimit;
            }
        }
        #endregion

        #region ctor
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="control"></param>
        /// <param name="safetyView"></param>
        /// <param name="lowerLimit"></param>
        /// <param name="hwcnInfo"></param>
        public LocalDataDimensionAdapter(System.Windows.Forms.Control control, ISafetyView safetyView, int lowerLimit, IHwcnInfo hwcnInfo)
            : base(safetyView)
        {
            Control = control;
            // These fields must be set before EventingInit, which needs the settings core, the CPU
            // and the notification service.
            m_Cpu = SafetyView.Cpu;
            m_FailsafeInfo = BusinessLogicHelper.GetFailsafeInfo(SafetyView.ProgrammableDevice);
            m_FailsafeProgramSettings = BusinessLogicHelper.GetProgramSettingsCore(m_FailsafeInfo.CoreObject);
            m_NotificationService = safetyView.NotificationService;
            m_LowerLimit = lowerLimit;
            m_HwcnInfo = hwcnInfo;
            // initialize eventing
            EventingInit();
            // initialize the control states
            ControlStateUpdate();
        }
        #endregion

        #region eventing
        private void EventingInit()
        {
            // The watched property is named by the interface's full name plus ".LocaldataLength".
            string propName = typeof(IFailsafeProgramSettings).FullName + ".LocaldataLength";
            m_LocalDataLength = new PropertyOperator(m_FailsafeProgramSettings, propName);
            m_LocalDataLength.Changed += OnLocalDataLengthChanged;
            // Forwarding starts only after the handler is attached, so no early change is missed.
            m_LocalDataLength.StartForwardingPropertyEvents();

            // The length watcher is always created; the order-number watcher only when the CPU is
            // available.
            if (IsAvailable(m_Cpu))
            {
                m_MlfbChange = new AttributeChangeOperator(m_NotificationService, m_Cpu, typeof(Welrator.HwConfiguration.Model.IDeviceItemData).Name, "OrderNumber");
                m_MlfbChange.AttributeChanged += OnMlfbChanged;
            }
        }

        protected override void DisposingEvents()
        {
            // The null checks and resets make repeated calls harmless, which EventingUpdate relies
            // on.
            if (m_LocalDataLength != null)
            {
                m_LocalDataLength.Changed -= OnLocalDataLengthChanged;
                m_LocalDataLength.Dispose();
                m_LocalDataLength = null;
            }

            if (m_MlfbChange != null)
            {
                m_MlfbChange.AttributeChanged -= OnMlfbChanged;
                m_MlfbChange.Dispose();
                m_MlfbChange = null;
            }
        }

        private void EventingUpdate()
        {
            DisposingEvents();
            EventingInit();
        }

        /// <summary>
        /// MLFB was changed, so we have to recalculate our dimension range
        /// </summary>
        private void OnMlfbChanged(object sender, EventArgs e)
        {
            // The watchers are rebuilt first, so the next UpperLimit read and the value read use
            // the current CPU state.
            EventingUpdate();

            // Refresh the states
            ControlStateUpdate();

            // update the property representation
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

        private void OnLocalDataLengthChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // A stored length change only refreshes; the watchers are not rebuilt.
            Revalidate();
        }

        /// <summary>
        /// Does not call ValidateValue. It reapplies the control state and raises a full update,
        /// and the getter then re-evaluates the soft indication.
        /// </summary>
        public override void Revalidate()
        {
            // Refresh the states
            ControlStateUpdate();

            // update the property representation
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }
        #endregion

        #region properties overwrites

        public override string PropertyName => GetType().Name;

        /// <summary>
        /// get/set value of property
        /// </summary>
        public override object PropertyValue
        {
            get
            {
                // Returns text instead of an int when the adapter is unavailable; SyncReverse
                // casts the result to int, so it relies on the available case.
                if (!AdapterIsAvailable)
                    return m_NotAvailableMls.ToString();

                if (PropertyType != typeof(int))
                    return m_NotAvailableMls.ToString();

                // Reading the value has a side effect: a stored length outside the limits sets the
                // soft error indication.
                UpdateSoftIndication();

                // Unboxing requires the stored value to be exactly an int.
                int value = (int)m_LocalDataLength.GetValue();
                return value;
            }
            set
            {
                if (!AdapterIsAvailable)
                    return;

                // Null throws, while any non-int value is silently ignored.
                if (value == null)
                    throw new ArgumentNullException("value");

                if (value.GetType() != typeof(int))
                    return;

                int intValue = (int)value;

                // The write goes through the base class; for an int value, SyncForward later turns
                // it into the change command.
                SetAccessControlledPropertyValue(intValue);
            }
        }
        #endregion

        #region win-32 interface exposure

        /// <summary>
        /// win-32 interface exposure
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
                return this;

            if (serviceType == typeof(IPropertyValidateValue))
                return this;

            if (serviceType == typeof(IDisposable))
                return this;

            return null;
        }
        #endregion

        #region IDlc Members

        /// <summary>
        /// Validate input value.
        /// should be called always prior to use of any "SetValue()".
        /// </summary>
        /// <remarks>
        /// "SetValue()" will fail in case of a not valid inputValue.
        /// </remarks>
        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Checks in this order: null throws, a non-int input is an error with code 0, then the
            // lower limit and the upper limit, each as an error with code 200. For example, with
            // limits 100 and 1000, the value 50 reports the minimum 100, 1200 reports the maximum
            // 1000, and 500 clears every indication.
            if (inputValue == null)
                throw new ArgumentNullException("inputValue");

            if (inputValue.GetType() != typeof(int))
            {
                ErrorInfoChange(errorInfo, m_NotAvailableMls.ToString(), ErrorState.Error, 0);
                return false;
            }

            int newValue = (int)inputValue;

            if (newValue < m_LowerLimit)
            {
                string message = String.Format(m_MlsLocalDataLengthMustBeGreaterOrEqualMinimum.ToString(), m_LowerLimit);
                ErrorInfoChange(errorInfo, message, ErrorState.Error, 200);
                return false;
            }

            if (newValue > UpperLimit)
            {
                // UpperLimit is read again here, so the message uses a fresh CPU lookup.
                string message = String.Format(m_MlsLocalDataLengthMustBeLessOrEqualMaximum.ToString(), UpperLimit);
                ErrorInfoChange(errorInfo, message, ErrorState.Error, 200);
                return false;
            }

            // Remove all errors and warnings, which can be signalled via the IErrorInfo 
            ErrorInfoChange(errorInfo, string.Empty, ErrorState.NoError, 0);               

            // Remove our error provider indication
            ErrorProvider.SetErrorInfo(Control, errorInfo);

            // remove our improper value indication
            RemoveSoftIndication();

            return true;
        }

        protected override void SyncForward(object inputValue)
        {
            // Assumes the input is an int; a value of any other type would throw here.
            CommandChange((int)inputValue);
        }

        protected override void SyncReverse()
        {
            // Writes the stored length back into the control.
            SpecificControl.Value = (int)PropertyValue;
        }

        protected override object GetUiValue()
        {
            return SpecificControl.Value;
        }
        #endregion

        #region modification commands

        /// <summary>
        /// Local data length change command
        /// </summary>
        private void CommandChange(int value)
        {
            // The command gets the CPU, the failsafe info and the new value;
            // RequiresInputValidation is passed as false.
            ICommand commandChange = SafetyView.CommandProcessor.CreateCommand("S7FP.ChangeLocalDataLength");
            commandChange.Arguments.Add("ControllerTarget", m_Cpu);
            commandChange.Arguments.Add("FailsafeInfo", m_FailsafeInfo);
            commandChange.Arguments.Add("Value", value);
            commandChange.Arguments.Add("RequiresInputValidation", false);

            SafetyView.CommandProcessor.Execute(commandChange);
        }
        #endregion

        #region private methods

        /// <summary>
        /// Is Adapter available
        /// </summary>
        private bool AdapterIsAvailable
        {
            get
            {
                // Available only when the length operator exists and has resolved an adapter for
                // the property.
                if (m_LocalDataLength == null)
                    return false;

                if (m_LocalDataLength.Adapter == null)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Property Type
        /// </summary>
        private void PropertyTypeUpdate()
        {
            PropertyType = typeof(int);
        }

        /// <summary>
        /// Enables the Adapter
        /// </summary>
        private void EnableUpdate()
        {
            Enable = true;
        }

        /// <summary>
        /// Makes the Adapter writable
        /// </summary>
        private void ReadOnlyUpdate()
        {
            ReadOnly = false;
        }

        /// <summary>
        /// Check input constraints
        /// </summary>
        private void InputModeUpdate()
        {
            // Text input is turned off, so the value can only be changed through the numeric spin
            // control.
            if (SpecificControl.TextInput)
                SpecificControl.TextInput = false;
        }

        /// <summary>
        /// Show improper value for out of bounce values
        /// </summary>
        private void UpdateSoftIndication()
        {
            if (AdapterIsAvailable == false)
                return;

            int value = (int)m_LocalDataLength.GetValue();
            int lowerLimit = m_LowerLimit;
            int upperLimit = UpperLimit;

            // Both limits are inclusive; for example, with limits 100 and 1000, a stored value of
            // 1001 sets the indication.
            if ((value < lowerLimit) || (value > upperLimit))
                SetSoftErrorIndication();
        }

        /// <summary>
        /// Update the control state
        /// </summary>
        private void ControlStateUpdate()
        {
            // Runs at construction, on every Revalidate and after each order-number change.
            EnableUpdate();
            ReadOnlyUpdate();
            PropertyTypeUpdate();
            InputModeUpdate();
        }

        /// <summary>
        /// Null when Control is not the framework NumericUpDown; InputModeUpdate, SyncReverse and
        /// GetUiValue dereference it without a check.
        /// </summary>
        private Siemens.Automation.UI.Controls.NumericUpDown SpecificControl => Control as Siemens.Automation.UI.Controls.NumericUpDown;
        #endregion
    }
}
