using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.StartPvc.PropertyAdapters;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Telemetry;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Telemetry.Interfaces;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.StartPvc
{
    /// <summary>
    /// Factory for creation of the property adapter for the start security wizard button
    /// </summary>
    internal class PvcStartSecurityWizardPropertyAdapterFactory : IPvcStartSecurityWizardPropertyAdapterFactory
    {
        /// <summary>
        /// The controller the wizard command will target. The view passes the parent of its config
        /// object here.
        /// </summary>
        private readonly ICoreObject m_ControllerTarget;
        private readonly IWorkingContext m_WorkingContext;
        private readonly bool m_IsReadOnly;        
     

        /// <summary>
        /// Constructor that initializes member variables
        /// </summary>
        /// <param name="controllerTarget">Controller Coreobject</param>
        /// <param name="workingContext">working context</param>
        /// <param name="isReadOnly">read only flag</param>        
        internal PvcStartSecurityWizardPropertyAdapterFactory(ICoreObject controllerTarget, IWorkingContext workingContext, bool isReadOnly)
        {
            m_ControllerTarget = controllerTarget;
            m_WorkingContext = workingContext;
            m_IsReadOnly = isReadOnly;            
        }

        /// <summary>
        /// Method to create property adapter for the start security wizard button
        /// </summary>
        /// <returns> IPropertyAdapter</returns>
        public IPropertyAdapter CreatePropertyAdapter()
        {
            // Every adapter shares the one lazily created event source instead of constructing its
            // own.
            ISecurityWizardButtonEventSource securityWizardButtonEventSource = SecurityWizardButtonEventSource.Logger;
            
            // Each call creates a new adapter, and the view model keeps the first one.
            return new PvcStartSecurityWizardAdapter(m_WorkingContext, m_ControllerTarget, securityWizardButtonEventSource, m_IsReadOnly);
        }
    }
}
