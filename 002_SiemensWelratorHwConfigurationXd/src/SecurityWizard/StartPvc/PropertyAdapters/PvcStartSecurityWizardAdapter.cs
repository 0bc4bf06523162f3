using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using SecurityWizardResource = Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.SecurityWizardResources;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Telemetry.Interfaces;
using Siemens.Automation.DomainServices.OnlineTreeService;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.StartPvc.PropertyAdapters
{
    /// <summary>
    /// Property adapter for the start security wizard button
    /// </summary>
    internal class PvcStartSecurityWizardAdapter : PropertyAdapterBase
    {
        #region Private fields
        private readonly IWorkingContext m_WorkingContext;
        private readonly ICoreObject m_CoreObject;
        /// <summary>
        /// Property name handed to the base adapter. It matches the user-control id the factory
        /// checks.
        /// </summary>
        const string StartSecurityWizard = "StartSecurityWizard";
        /// <summary>
        /// The command processor resolves this id to the wizard command target.
        /// </summary>
        private const string StartWizardCommandId = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.CommandTarget.OmsSecurityWizardCommandTarget";
        /// <summary>
        /// Argument key added to the command so the target can tell the launch came from the
        /// property view.
        /// </summary>
        private const string TriggeredFromPvc = "TriggeredFromPVC";
        public const string AllowedEncryptdranoTorSecret = "ProtectPlcConfiguration";
        private readonly ISecurityWizardButtonEventSource m_securityWizardButtonEventSource;
        #endregion
        #region Constructor

        /// <summary>
        ///Constructor which accepts the required parameters and passes it to parent
        /// </summary>
        /// <param name="workingContext">working context</param>
        /// <param name="coreObject">controller core object</param>
        /// <param name="securityWizardButtonEventSource">Telemetry event source</param>
        /// <param name="isReadOnly">isReadOnly</param>
        internal PvcStartSecurityWizardAdapter(IWorkingContext workingContext, ICoreObject coreObject, ISecurityWizardButtonEventSource securityWizardButtonEventSource, bool isReadOnly = false)
            : base(true, null, coreObject, true, StartSecurityWizard, coreObject, typeof(bool), false,null, isReadOnly)
        {
            m_WorkingContext = workingContext;
            m_CoreObject = coreObject;
            m_securityWizardButtonEventSource = securityWizardButtonEventSource;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Enable property value.
        /// </summary>
        public override bool Enable
        {
            // The enabled state depends only on ReadOnly. A value written through the setter goes
            // to the base and is not read back here.
            get { return !ReadOnly; }
            set { base.Enable = value; }
        }
        /// <summary>
        /// The property value for the button
        /// </summary>
        public override object PropertyValue
        {
            get
            {
                return base.PropertyValue;
            }
            set
            {
                // Writing a value is how the bound button reports a click. The order is: run the
                // wizard command, store the value, then log the start event. If the command
                // throws, the value is not stored and no event is logged.
                RaiseWizardCommand();
                base.PropertyValue = value;
                m_securityWizardButtonEventSource.SecurityWizardStartButtonClicked();

            }
        }
        #endregion

        /// <summary>
        /// GetService method for the tooltip provider
        /// </summary>
        /// <param name="serviceType">The requested service type</param>
        /// <returns>object</returns>
        public override object GetService(System.Type serviceType)
        {
            // This adapter returns itself as the tooltip provider. Every other service type goes
            // to the base.
            if (serviceType == typeof(IToolTipServiceProvider))
            {
                return this;
            }
            return base.GetService(serviceType);
        }

        #region Private methods
        /// <summary>
        /// raises the command to initiate the OMS wizard
        /// </summary>
        private void RaiseWizardCommand()
        {
            // The processor is looked up by name on every click, not cached.
            ICommandProcessor commandProcessor = m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
            CallDisplaySecurityWizardCommand(commandProcessor);
        }

        /// <summary>
        /// Call CommandProcessor to execute the Display Security Wizard command
        /// </summary>
        /// <param name="commandProcessor">The commandprocessor to be user</param>
        internal void CallDisplaySecurityWizardCommand(ICommandProcessor commandProcessor)
        {
            var command = commandProcessor.CreateCommand(StartWizardCommandId);

            // A null command means nothing runs and no error is raised.
            if (command != null)
            {
                // The wizard acts only on the controller object this adapter was built for.
                command.CommandObjects = new List<ICoreObject> { m_CoreObject };
                command.WorkingContext = m_WorkingContext;
                command.Arguments.Add(TriggeredFromPvc,true);
                commandProcessor.Execute(command);
            }
        }
        #endregion       
    }
}
