/*
 * Connects the PLC master secret operations to the action framework of the CPU common module.
 * InitAcf stores the module, builds an IMasterSecretManager for it through
 * MasterSecretManagerFactory and registers one named generic method per operation, plus a
 * multicast consistency check. Each handler reads its arguments from IMethodData, passes them to
 * that single manager and writes the result to ReturnValue. When the OMS protection feature is
 * enabled, an ExchangeInit handler also logs upgrade or downgrade feedback during check-only
 * exchanges. PrepareRemove undoes every registration through the same names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic._Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    /// <summary>
    /// Implements AcfBase
    /// </summary>
    [AcfAttribute("AcfMasterSecret", 0x00000011, 0, 0, 0)]
    internal class AcfMasterSecret : AcfBase
    {
        /// <summary>
        /// Role flag of the exchange target object.
        /// </summary>
        private const ActionObjectRoles TargetObjectRole = (ActionObjectRoles)128;

        /// <summary>
        /// Created once in InitAcf and shared by every handler below; all of them dereference it
        /// without a null check.
        /// </summary>
        private IMasterSecretManager m_MasterSecretManager;
        private IConfigObject m_CpuCommonModule;
        /// <summary>
        /// Cache filled on the first properties request and handed out as the same instance on
        /// later requests.
        /// </summary>
        private IDictionary<string, IPropertyAdapter> m_PropertyAdapters;
         
        /// <summary>
        /// Initializes a new instance of the <see cref="AcfMasterSecret"/> class.
        /// </summary>
        /// <param name="acfInfo">The acf information.</param>
        internal AcfMasterSecret(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        /// <summary>
        /// Create Master Secret Manager instance.
        /// </summary>
        private void CreateMasterSecretManager()
        {
            // Depends on m_CpuCommonModule being assigned first, so it must run after InitAcf
            // stores the config object.
            m_MasterSecretManager = ((IMasterSecretManagerFactory)new MasterSecretManagerFactory()).CreateMasterSecretManager(m_CpuCommonModule);
        }

        /// <summary>
        /// Called on initialising the Acf Manager.
        /// </summary>
        /// <param name="mgr">The acf manager object</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // A null manager returns before base initialisation, leaving the module, the manager
            // and all registrations unset.
            if (mgr == null)
            {
                return;
            }

            base.InitAcf(mgr);

            m_CpuCommonModule = mgr.ConfigObject;
            // The order matters: the manager needs the module set on the previous line, and the
            // handlers registered next use the manager.
            CreateMasterSecretManager();
            RegisterBaseActions(mgr);
        }

        /// <summary>
        /// This method is called when ACF is about to remove
        /// </summary>
        public override void PrepareRemove()
        {
            // Reads the base actions through the AcfManager property instead of a parameter, so it
            // depends on InitAcf having run.
            UnregisterBaseAction();
        }

        /// <summary>
        /// Registers base actions.
        /// </summary>
        /// <param name="acfManager">The device framework Acf manager object.</param>
        private void RegisterBaseActions(IAcfManager acfManager)
        {
            var baseActions = acfManager.BaseActions;
            // Without base actions, no method, multicast or ExchangeInit handler is attached, and
            // the manager stays reachable only through this object.
            if (baseActions == null)
            {
                return;
            }

            baseActions.RegisterMethod(
                "MasterSecretGetPropertiesGenericMethod",
                this.GenericMethodGetMasterSecretProperties);
            baseActions.RegisterMethod(
                "MasterSecretDefinePassword",
                this.GenericMethodSetMasterSecretPassword);
            baseActions.RegisterMethod(
                "MasterSecretDisablePlcProtection",
                this.GenericMethodSetPropertPlcMasterSecret);
            baseActions.RegisterMethod(
                "MasterSecretEnablePlcProtection",
                this.GenericMethodSetPropertPlcConfiguration);
            baseActions.RegisterMethod(
                "MasterSecretChangePassword",
                this.GenericMethodChangeMasterSecretPassword);
            baseActions.RegisterMethod(
                "MasterSecretResetPlcProtection",
                this.GenericMethodResetMasterSecretPassword);
            // Each name registered here has a matching UnregisterMethod call, so a new operation
            // needs entries in both places.
            baseActions.RegisterMethod("GenericMethodRestoreMasterSecretOnUpload", this.GenericMethodRestoreMasterSecretOnUpload);
            baseActions.RegisterMethod(
                "MasterSecretConfiguredGenericMethod",
                this.GenericMethodIsMasterSecretConfigured);

            // The name, the number and the delegate must match the UnregisterMulticastMethod call
            // exactly, or the handler stays attached.
            baseActions.RegisterMulticastMethod(
                "CheckConsistency",
                9000,
                this.MulticastMethodCheckConsistency);

            // ExchangeInit is subscribed only while this feature is on, and unregistration repeats
            // the same check before detaching.
            if (FeatureSet.Current.IsEnabled("EnableOmsProtectionMechanism"))
            {
                baseActions.ExchangeInit += this.OnExchangeInit;
            }
        }

        /// <summary>
        /// Unregister base actions.
        /// </summary>
        private void UnregisterBaseAction()
        {
            var baseActions = AcfManager.BaseActions;
            if (baseActions != null)
            {
                baseActions.UnregisterMethod("MasterSecretGetPropertiesGenericMethod");
                baseActions.UnregisterMethod("MasterSecretDefinePassword");
                baseActions.UnregisterMethod("MasterSecretDisablePlcProtection");
                baseActions.UnregisterMethod("MasterSecretEnablePlcProtection");
                baseActions.UnregisterMethod("MasterSecretChangePassword");
                baseActions.UnregisterMethod("GenericMethodRestoreMasterSecretOnUpload");
                baseActions.UnregisterMethod("MasterSecretConfiguredGenericMethod");
                baseActions.UnregisterMethod("MasterSecretResetPlcProtection");

                baseActions.UnregisterMulticastMethod(
                    "CheckConsistency",
                    9000,
                    this.MulticastMethodCheckConsistency);

                // Mirrors the registration condition, so it detaches only what was attached under
                // the same feature state.
                if (FeatureSet.Current.IsEnabled("EnableOmsProtectionMechanism"))
                {
                    baseActions.ExchangeInit -= this.OnExchangeInit;
                }
            }
        }

        /// <summary>
        /// Check the cpu has any configuration error for MasterSecret Managerment by inspecting the partner
        /// </summary>
        /// <param name="methodData">Actiondata of corresponding action where this multicastmethod got called.</param>
        private void MulticastMethodCheckConsistency(IMethodData methodData)
        {
            // The 'as' cast hands null to the manager when the data is not consistency method
            // data.
            this.m_MasterSecretManager.CheckPlcConsistancy(methodData as ICheckConsistencyMethodData);
        }

        /// <summary>
        /// Restore the inherited OMS protection configuration value on upload which is different from actual value</summary> 
        /// <param name="methodData">Arguments received.</param>
        private void GenericMethodRestoreMasterSecretOnUpload(IMethodData methodData)
        {
            // Defaults to false, so the manager receives false when the feature is off or the
            // argument is null. For example, the argument "True" converts to true under invariant
            // culture.
            bool protectAllPlcConfigurationData = false;
            if (FeatureSet.Current.IsEnabled("EnableOmsProtectionMechanism"))
            {
                var protectAllConfigurationData = methodData.Arguments["ProtectAllPLCConfigurationData"];

                if (protectAllConfigurationData != null)
                    protectAllPlcConfigurationData = Convert.ToBoolean(protectAllConfigurationData, CultureInfo.InvariantCulture);
            }

            m_MasterSecretManager.RestoreMasterSecretConfigurationOnUpload(protectAllPlcConfigurationData);
        }

        /// <summary>
        /// Method to SetPropertPlcMasterSecret.
        /// </summary>
        /// <param name="methodData">Arguments received.</param>
        private void GenericMethodSetPropertPlcMasterSecret(IMethodData methodData)
        {
            // Bound to "MasterSecretDisablePlcProtection": it passes the supplied old password
            // with false. A value that is not a SecureString arrives as null.
            SecureString securestring = methodData.Arguments["OldPassword"] as SecureString;
            methodData.ReturnValue = this.m_MasterSecretManager.SetAllowMasterSecretPassword(securestring, false);
        }

        /// <summary>
        /// Method to SetPropertPlcConfiguration.
        /// </summary>
        /// <param name="methodData">Arguments received.</param>
        private void GenericMethodSetPropertPlcConfiguration(IMethodData methodData)
        {
            // Bound to "MasterSecretEnablePlcProtection": it passes no password and the converted
            // flag, and Convert.ToBoolean turns a null argument into false.
            methodData.ReturnValue = m_MasterSecretManager.SetAllowMasterSecretPassword(null, Convert.ToBoolean(methodData.Arguments["ProtectPlcConfiguration"], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Method to SetMasterSecretPassword.
        /// </summary>
        /// <param name="methodData">Arguments received.</param>
        private void GenericMethodSetMasterSecretPassword(IMethodData methodData)
        {
            SecureString securestring = methodData.Arguments["NewPassword"] as SecureString;    
            methodData.ReturnValue = this.m_MasterSecretManager.SetMasterSecretPassword(securestring);
        }

        /// <summary>
        /// Method to get the master secret properties.
        /// </summary>
        /// <param name="methodData">Arguments received.</param>
        private void GenericMethodGetMasterSecretProperties(IMethodData methodData)
        {
            // A null or empty cache triggers a rebuild, so an empty result from the manager is
            // requested again on the next call.
            if (this.m_PropertyAdapters == null || this.m_PropertyAdapters.Count == 0)
            {
                this.m_PropertyAdapters = this.m_MasterSecretManager.CreatePropertyAdapters();
            }

            methodData.ReturnValue = this.m_PropertyAdapters;
        }

        /// <summary>
        /// Method to change Master Secret Password
        /// </summary>
        /// <param name="methodData">Arguments received.</param>
        private void GenericMethodChangeMasterSecretPassword(IMethodData methodData)
        {
            // Without arguments the method returns early and leaves ReturnValue untouched.
            if (methodData.Arguments == null)
            {
                return;
            }

            SecureString newPasword = methodData.Arguments["NewPassword"] as SecureString;
            SecureString oldPasword = methodData.Arguments["OldPassword"] as SecureString;
            methodData.ReturnValue = this.m_MasterSecretManager.ChangeMasterSecretPassword(oldPasword, newPasword);
        }

        /// <summary>
        /// Method to reset master secrete password
        /// </summary>
        /// <param name="methodData">Arguments received.</param>
        private void GenericMethodResetMasterSecretPassword(IMethodData methodData)
        {
            // The forced path needs both non-null arguments and a true "IsForceResetPMSNeeded". It
            // targets the config object carried by the method data. Every other case falls back to
            // the parameterless reset.
            if (methodData.Arguments != null && Convert.ToBoolean(methodData.Arguments["IsForceResetPMSNeeded"], CultureInfo.InvariantCulture))
            {
                methodData.ReturnValue = this.m_MasterSecretManager.ForceResetToDefaultMasterSecret(methodData.ConfigObject);
            }
            else
            {
                methodData.ReturnValue = this.m_MasterSecretManager.ResetPlcConfiguratdranoTorSecretPassword();
            }
        }

        /// <summary>
        /// Method to know whether master secret is configured or not.
        /// </summary>
        /// <param name="methodData">Arguments received.</param>
        private void GenericMethodIsMasterSecretConfigured(IMethodData methodData)
        {
            methodData.ReturnValue = this.m_MasterSecretManager.IsMasterSecretPasswordConfigured();
        }

        /// <summary>
        /// Validates the import and logs accordingly.
        /// </summary>
        /// <param name="sender">Action on which exchange is raised</param>
        /// <param name="actionEventArgs">contains the actionmanager which has CheckonlyMode flag</param>
        private void OnExchangeInit(object sender, ActionInitEventArgs actionEventArgs)
        {
            IExchangeActionData exchangeActionData = (IExchangeActionData)actionEventArgs.ActionData;
            // Validation and feedback logging run only in check-only mode. A real exchange passes
            // through with no action here.
            if (actionEventArgs.ActionManager.IsCheckOnly)
            {
                this.ValidatePreExchangeAndLogFeedback(exchangeActionData);
            }
        }

        /// <summary>
        /// Subscribes for downgrade logging when the current object is an exchange target, and logs
        /// upgrade feedback for any other non-null action data.
        /// </summary>
        private void ValidatePreExchangeAndLogFeedback(IExchangeActionData actionData)
        {
            // A bit test, so extra role bits do not matter: roles 129 (128 | 1) masked with 128
            // give 128 and count as target.
            if (actionData != null && ((actionData.GetRoles(actionData.CurrentObject) & TargetObjectRole) == TargetObjectRole))
            {
                IActionDataExchangeItem target =
                    actionData.GetFirstItem(actionData.CurrentObject, TargetObjectRole) as IActionDataExchangeItem;

                if (target != null)
                {
                    // The downgrade check is deferred until the framework creates the temporary
                    // object for this target item.
                    target.TemporaryObjectCreated += this.OnExchangeInitTemporaryObjectCreated;
                }
            }
            else if (actionData != null)
            {
                // A new logger is built around the action's feedback context for each call.
                IExchangeMessageLogger messageLogger = new ExchangeMessageLogger(actionData.FeedbackContext);
                messageLogger.LogOnUpgrade(actionData);
            }
        }

        private void OnExchangeInitTemporaryObjectCreated(object sender, TemporaryObjectCreatedEventArgs eventArgs)
        {
            IFeedbackContext feedbackContext = eventArgs.Item.ActionData.FeedbackContext;
            // Without a feedback context the downgrade message is dropped silently.
            if (feedbackContext != null)
            {
                IExchangeMessageLogger messageLogger = new ExchangeMessageLogger(feedbackContext);
                messageLogger.LogOnDowngrade(eventArgs.Item);
            }
        }
    }
}
