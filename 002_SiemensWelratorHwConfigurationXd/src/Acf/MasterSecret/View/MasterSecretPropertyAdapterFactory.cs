/*
 * Returns the UI property adapter for a master-secret property by matching its name against five
 * fixed names and falling back to a generic configured-state adapter for any other name. Most
 * branches build new MasterSecretCommonCommandHandler and PasswordDialogCommandHandler instances
 * for each call, bound to the controller target and working context held since construction. Every
 * created adapter receives the order number, object id and project id, which are read from one
 * ProjectDataAccess on each call. The protect-all branch is the only one that can return null,
 * when the controller does not support that option.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Telemetry;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Utility;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic.BLPropertyAdapters;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View
{
    internal class MasterSecretPropertyAdapterFactory : IMasterSecretPropertyAdapterFactory
    {
        private readonly ICoreObject m_ControllerTarget;
        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// Created once per factory from the controller target; its order number, object id and
        /// project id getters are called anew for every adapter created.
        /// </summary>
        private IProjectDataAccess m_ProjectDetails;

        internal MasterSecretPropertyAdapterFactory(ICoreObject controllerTarget, IWorkingContext workingContext)
        {
            m_ControllerTarget = controllerTarget;
            m_WorkingContext = workingContext;

            m_ProjectDetails = new ProjectDataAccess(controllerTarget);
        }

        /// <summary>
        /// this method creates the property adapters required
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="blPropertyAdapter">new inner property adapter</param>
        /// <param name="commandCallBack">optional call back to execute a command after pushing a buton</param>
        /// <param name="dependentAdapters">optional dependent property adapters</param>
        /// <returns></returns>
        public IPropertyAdapter CreatePropertyAdapter(string propertyName, IPropertyAdapter blPropertyAdapter,
            object commandCallBack, IEnumerable<IPropertyAdapter> dependentAdapters = null)
        {
            // Names are compared with ordinary case-sensitive string equality, so a name differing
            // only in letter case falls through to the generic adapter at the end.
            if (propertyName == "ProtectPlcConfiguration")
            {
                return new MasterSecretAllowEncryptPropertyAdapter(
                    new PasswordDialogCommandHandler(m_WorkingContext), new MasterSecretCommonCommandHandler(m_ControllerTarget), dependentAdapters,
                    blPropertyAdapter, commandCallBack, MasterSecretUIEventSource.Logger, m_ProjectDetails.GetOrderNumber(),
                    m_ProjectDetails.ObjectId(), m_ProjectDetails.GetProjectId());
            }
            else if (propertyName == "ProtectAllPLCConfigurationData")
            {
                var masterSecretHelper = new MasterSecretUtility();
                var controller = m_ControllerTarget.GetConfigObject();
                // The controller's config object is checked each time; if protect-all is
                // unsupported the caller receives null instead of an adapter and must handle that
                // case.
                if (masterSecretHelper.IsProtectAllPlcConfigurationDataAvailable(controller))
                {
                    return new MasterSecretProtectAllEncryptUiAdapter(new MasterSecretCommonCommandHandler(m_ControllerTarget), dependentAdapters,
                        blPropertyAdapter, commandCallBack, MasterSecretUIEventSource.Logger, m_ProjectDetails.GetOrderNumber(),
                        m_ProjectDetails.ObjectId(), m_ProjectDetails.GetProjectId());
                }

                return null;
            }
            else if (propertyName == "PLCMasterSecretSetup")
            {
                return new MasterSecretPasswordConfiguredSetupAdapter(new PasswordDialogCommandHandler(m_WorkingContext),
                    new MasterSecretCommonCommandHandler(m_ControllerTarget), dependentAdapters, commandCallBack,
                   m_ProjectDetails.GetOrderNumber(), m_ProjectDetails.ObjectId(), m_ProjectDetails.GetProjectId());
            }
            else if (propertyName == "PLCMasterSecretChange")
            {
                return new MasterSecretChangePasswordAdapter(new PasswordDialogCommandHandler(m_WorkingContext),
                    new MasterSecretCommonCommandHandler(m_ControllerTarget), dependentAdapters, MasterSecretUIEventSource.Logger,
                    m_ProjectDetails.GetOrderNumber(), m_ProjectDetails.ObjectId(), m_ProjectDetails.GetProjectId());
            }
            else if (propertyName == "PLCMasterSecretReset")
            {
                // The reset adapter needs the facade because its confirmation popup is raised
                // through the facade's feedback service.
                var hwcnfacade = m_ControllerTarget.GetConfigObject().HwcnBasicsFacade;
                return new MasterSecretResetPasswordPropertyAdapter(new MasterSecretCommonCommandHandler(m_ControllerTarget), dependentAdapters,
                    commandCallBack, hwcnfacade, MasterSecretUIEventSource.Logger,
                    m_ProjectDetails.GetOrderNumber(), m_ProjectDetails.ObjectId(), m_ProjectDetails.GetProjectId());
            }

            // Any name not matched above, including null, ends here; this adapter gets no command
            // handler or callback, only the dependent adapters and the inner business-logic
            // adapter.
            return new MasterSecretConfiguredPropertyAdapter(dependentAdapters, blPropertyAdapter, m_ProjectDetails.GetOrderNumber(),
                m_ProjectDetails.ObjectId(), m_ProjectDetails.GetProjectId());
        }
    }
}
