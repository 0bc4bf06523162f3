using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ValueValidator;
using Siemens.Welrator.Safety.Model;

using Siemens.Welrator.Safety.Tia;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.Core.ValueValidator;
using Siemens.Welrator.Safety.Interface.Utilities;
using UpdateType = Siemens.Welrator.Safety.Interface.FOM.UpdateType;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.UI
{
    //! [SafetySystemVersionAdapter]
    //! <summary>
    //! Represents the adapter to get the current safety safety version.
    //! </summary>
    internal class SafetySystemVersionAdapter : AbstractAdapter
    {
        /// <summary>
        /// This member is used to store the safety version value validator.
        /// </summary>
        private ISafetySystemVersionValueValidator SystemVersionValueValidator
        {
            // A new validator is built on every read, so it always sees the current know-how and
            // F-CPU state; nothing is cached between validations.
            get { return new SafetySystemVersionValueValidator(LibraryKnowHowPlus, m_FCpu); }
        }

        /// <summary>
        /// The failsafe attribute changed provider.
        /// </summary>
        private IFailsafeAttributeChangedProvider m_FailsafeAttributeChangedProvider;

        /// <summary>
        /// The safety system version operator.
        /// </summary>
        private PropertyOperator m_SafetyVersionOperator;

        /// <summary>
        /// The f cpu.
        /// </summary>
        private readonly IFCpu m_FCpu;

        /// <summary>
        /// The program settings.
        /// </summary>
        private readonly IFProgramSettings m_ProgramSettings;

        /// <summary>
        /// This member is used to store the know how plus.
        /// </summary>
        private ILibraryKnowHowPlus LibraryKnowHowPlus { get; }

        /// <summary>
        /// Gets CommandId which is used to change the safety system version.
        /// </summary>
        private string CommandId => "S7FP.ChangeSafetySystemVersion";

        /// <summary>
        /// Gets the current error info.
        /// </summary>
        /// <value>The current error info.</value>
        public IErrorInfo GetCurrentErrorInfo { get; private set; }

        /// <summary>
        /// Intializes the adapter class.
        /// </summary>
        /// <param name="control">comboBox control.</param>
        /// <param name="safetyView"> The safety View. </param>
        public SafetySystemVersionAdapter(Control control, ISafetyView safetyView)
            : base(safetyView)
        {
            this.Control = control;

            // ValueOrThrow makes construction fail outright when the view has no F-CPU, so every
            // later member may assume m_FCpu is set.
            this.m_FCpu = safetyView.FCpu.ValueOrThrow();
            this.m_ProgramSettings = this.m_FCpu.FProgramSettings;
            this.LibraryKnowHowPlus = safetyView.FailsafeKnowHowFactory.LibraryKnowHowPlus;

            // The settings object is fetched before eventing starts because the property operator
            // must be bound to it in the constructor to forward notifications from the start.
            var fProgramSettings = this.GetFProgramSettings();

            //Register Events
            this.EventingInit(fProgramSettings);

            // Runs once at construction so Enable, ReadOnly and PropertyType are set before the
            // control first reads them.
            this.ControlStateUpdate();
        }

        /// <summary>
        /// Registers the eventing with the element.
        /// </summary>
        /// <param name="fProgramSettings">The ICoreObject value.</param>
        /// <remarks>The safety level operator has to be initialized in Constructor, so it is ready to fire notification.</remarks>
        private void EventingInit(ICoreObject fProgramSettings)
        {
            // The property path is the full interface name plus the member name; renaming
            // IFailsafeProgramSettings or SafetySystemVersion silently breaks the binding.
            this.m_SafetyVersionOperator = new PropertyOperator(fProgramSettings, $"{typeof(IFailsafeProgramSettings).FullName}.SafetySystemVersion");
            this.m_SafetyVersionOperator.StartForwardingPropertyEvents();
            this.m_SafetyVersionOperator.Changed += OnDescriptionChanged;
            this.m_FailsafeAttributeChangedProvider = this.SafetyView.FailsafeAttributeChangedProvider;
            // Every handler added here must be removed in DisposingEvents, otherwise the adapter
            // stays reachable through the source objects after disposal.
            this.m_FailsafeAttributeChangedProvider.ModuleChangedEvent += this.SafetySystemVersionAdapter_ModuleChangedEvent;
            // CPU exchange and version changes both lead to a full revalidate, refreshing the
            // read-only state and all bound values.
            this.m_FCpu.CpuExchanged += this.SafetySystemVersionRevalidate;
            this.m_ProgramSettings.SafetySystemVersionChanged += this.SafetySystemVersionRevalidate;
        }

        /// <summary>
        /// Gets the interface, which represents the FProgramSettings Object.
        /// </summary>
        /// <returns>The interface, which represents the FProgramSettings Object.</returns>
        private ICoreObject GetFProgramSettings()
        {
            return BusinessLogicHelper.GetProgramSettingsCore(this.SafetyView.ProgrammableDevice.GetFailsafeInfoCore());
        }

        /// <summary>
        /// Unregisters the Event with the element.
        /// </summary>
        protected override void DisposingEvents()
        {
            this.m_FailsafeAttributeChangedProvider.ModuleChangedEvent -= this.SafetySystemVersionAdapter_ModuleChangedEvent;

            // Unsubscribing is skipped for an invalid CPU, so a disposed underlying object is not
            // touched during teardown.
            if (this.m_FCpu.IsValid)
            {
                this.m_FCpu.CpuExchanged -= this.SafetySystemVersionRevalidate;
            }

            if (this.m_ProgramSettings.IsValid)
            {
                this.m_ProgramSettings.SafetySystemVersionChanged -= this.SafetySystemVersionRevalidate;
            }

            // The operator is nulled after disposal so a repeated DisposingEvents call does not
            // dispose it twice.
            if (this.m_SafetyVersionOperator != null)
            {
                this.m_SafetyVersionOperator.Dispose();
                this.m_SafetyVersionOperator = null;
            }
        }

        /// <summary>
        /// Handles the PropertyChanged notification.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The PropertyAdapterUpdateEventArgs instance containing the event data.</param>
        private void OnDescriptionChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Forwards the operator's change under this adapter as sender, so listeners see the
            // adapter rather than the operator.
            this.OnPropertyChanged(this, e);
        }

        /// <summary>
        /// Revalidates the SafetySystemVersion.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void SafetySystemVersionRevalidate(object sender, EventArgs e)
        {
            this.Revalidate();
        }

        /// <summary>
        /// This member is used to return the name of PropertyName.
        /// </summary>
        public override string PropertyName
        {
            get
            {
                return "SafetySystemVersionAdapter";
            }
        }

        /// <summary>
        /// This member is used to return the TypeConvertor.
        /// </summary>
        public override TypeConverter TypeConverter
        {
            get
            {
                return new SafetySystemVersionConverter(this.FCpu, this.LibraryKnowHowPlus);
            }
        }

        /// <summary>
        /// Gets the property value of the safety system version
        /// </summary>
        /// <value>Safety system version.</value>
        public override object PropertyValue
        {
            get
            {
                // When no failsafe settings exist, or they are a reference (IsTRef), the "not
                // available" text is shown instead of reading the operator.
                if (!this.IsFailsafeVersionIsAvailable())
                {
                    return this.m_NotAvailableMls.ToString();
                }

                return this.m_SafetyVersionOperator.GetValue();
            }

            set
            {
                // The value is cast, not converted; anything other than a string throws
                // InvalidCastException here.
                var version = (string)value;

                var resultCommand = this.CommandChange(version);
                this.UpdateUI(resultCommand);
            }
        }

        /// <summary>
        /// Get the service provider.
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <returns>The service provider.</returns>
        public override object GetService(Type serviceType)
        {
            // Only the adapter and validation services resolve to this object; all other service
            // types return null.
            if (serviceType == typeof(IPropertyAdapter) || serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }

            return null;
        }

        /// <summary>
        /// Validate the input value.
        /// </summary>
        /// <param name="inputValue">Value to validate.</param>
        /// <param name="typeContext">The context.</param>
        /// <param name="cultureInfo">The culture.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <returns>Whether the validation is successfully.</returns>
        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Soft indication is cleared first so a warning left over from an earlier value does
            // not stay visible when the new value passes.
            this.RemoveSoftIndication();

            if (!this.IsFailsafeVersionIsAvailable())
            {
                this.ErrorInfoChange(errorInfo, this.m_NotAvailableMls.ToString(), ErrorState.Error, 0);
                return false;
            }

            var version = inputValue as string;

            // A non-string input is treated as a programming error, not as a user input error.
            if (version == null)
            {
                throw new InvalidOperationException("Can't validate FailsafeVersion");
            }

            this.GetCurrentErrorInfo = errorInfo;

            this.RemoveHardIndication(errorInfo);

            ValidatorFeedback feedback;
            if (!this.SystemVersionValueValidator.IsSystemVersionValid(version, out feedback))
            {
                // The cover-modules case is shown as a hard error on the caller's error info, yet
                // validation still reports true so the value is accepted.
                if (feedback.CreateFeedbackUserException().MessageId == nameof(FailsafeUserFeedback.SafetySettingsVersionNotSupportedCoverModules))
                {
                    this.SetHardErrorIndication(this.GetCurrentErrorInfo, feedback.CreateFeedbackMessage(typeof(FailsafeUserFeedback)));
                    return true;
                }

                // Other invalid versions also return true; the error is only recorded in
                // GetCurrentErrorInfo and the value is kept in the list.
                IErrorInfo errorInfoNew = new ErrorInfo();
                errorInfoNew.ErrorState = ErrorState.Error;
                errorInfoNew.ErrorDescription = feedback.CreateFeedbackMessage(typeof(FailsafeUserFeedback));
                this.GetCurrentErrorInfo = errorInfoNew;
                this.UpdateComboboxList();
                return true;
            }

            // A valid result with feedback is a warning: the version is accepted but the message
            // is recorded with warning state.
            if (feedback != null)
            {
                IErrorInfo errorInfoNew = new ErrorInfo();
                errorInfoNew.ErrorState = ErrorState.Warning;
                errorInfoNew.ErrorDescription = feedback.CreateFeedbackMessage(typeof(FailsafeUserFeedback));
                this.GetCurrentErrorInfo = errorInfoNew;
                this.UpdateComboboxList();
                return true;
            }

            this.RemoveHardIndication(errorInfo);

            return true;
        }

        /// <summary>
        /// Ensures the stored version appears in the combo box even when it is not among the
        /// offered choices, so the current value can still be shown.
        /// </summary>
        private void UpdateComboboxList()
        {
            bool temp = false;
            foreach (var item in ((ComboBox)this.Control).Items)
            {
                // Compares by the ToString text of each item, so items must render exactly as the
                // stored version string.
                if (item.ToString() == this.m_ProgramSettings.SafetySystemVersion)
                {
                    temp = true;
                }
            }

            if (!temp)
            {
                ((ComboBox)this.Control).Items.Add(this.m_ProgramSettings.SafetySystemVersion);
            }
        }

        /// <summary>
        /// Updates PropertyType.
        /// </summary>
        private void PropertyTypeUpdate()
        {
            this.PropertyType = typeof(string);
        }

        /// <summary>
        /// Updates Enable Value.
        /// </summary>
        private void EnableUpdate()
        {
            this.Enable = true;
        }

        /// <summary>
        /// Updates the ReadOnly state,
        /// </summary>
        private void ReadOnlyUpdate()
        {
            // The control becomes read-only whenever the failsafe version is unavailable, matching
            // the "not available" text shown by PropertyValue.
            this.ReadOnly = !this.IsFailsafeVersionIsAvailable();
        }

        /// <summary>
        /// Updates the control.
        /// </summary>
        private void ControlStateUpdate()
        {
            this.EnableUpdate();
            this.ReadOnlyUpdate();
            this.PropertyTypeUpdate();
        }

        /// <summary>
        /// Determines whether the Failsafe Version is available.
        /// </summary>
        /// <returns>true, if the Failsafe Version is available; otherwise, false.</returns>
        private bool IsFailsafeVersionIsAvailable()
        {
            var fProgramSettings = this.GetFProgramSettings();
            // A null settings object and a reference (IsTRef) are both treated as unavailable.
            return fProgramSettings != null && !fProgramSettings.IsTRef;
        }

        /// <summary>
        /// Revalidates The Safety System Version.
        /// </summary>
        public override void Revalidate()
        {
            this.ControlStateUpdate();
            // Raises an update for all reasons so every bound aspect (value, state, list) is
            // refreshed, not just the value.
            this.OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

        /// <summary>
        /// This event is called when datablock changes.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="args">The failsafe attribute changed event parameter.</param>
        private void SafetySystemVersionAdapter_ModuleChangedEvent(object sender, ModuleChangedEventArgs args)
        {
            this.Revalidate();
        }

        /// <summary>
        /// This method is used to change command.
        /// </summary>
        /// <param name="version">The safety version.</param>
        /// <returns>The Command.</returns>
        private ICommand CommandChange(string version)
        {
            var command = this.SafetyView.CommandProcessor.CreateCommand(this.CommandId);
            command.Arguments.Add("ControllerTarget", this.SafetyView.Cpu);
            command.Arguments.Add("Value", version);
            // Input validation is switched off for the command because ValidateValue has already
            // run on this value.
            command.Arguments.Add("RequiresInputValidation", false);
            command = this.SafetyView.CommandProcessor.Execute(command);
            // A User return code skips the property-changed notification; all other return codes
            // refresh the bound value.
            if (this.IsUiUpdateNeeded(command.CommandResult.ReturnCode))
            {
                this.OnPropertyChanged();
            }

            return command;
        }

        /// <summary>
        /// This method is used to check whether the UI Update is needed or not.
        /// </summary>
        /// <param name="commandReturnCodes">The CommandReturnCode.</param>
        /// <returns>The UI Update.</returns>
        protected bool IsUiUpdateNeeded(CommandReturnCodes commandReturnCodes)
        {
            return commandReturnCodes != CommandReturnCodes.User;
        }
    }

    //! [SafetySystemVersionAdapter]
}
