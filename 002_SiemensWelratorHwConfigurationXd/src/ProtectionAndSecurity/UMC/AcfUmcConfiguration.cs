/*
 * Hooks UMC user management into a CPU's configuration. InitAcf subscribes to the exchange-init
 * event and registers a CheckConsistency multicast method and an AddUmacUser method on the base
 * actions, and PrepareRemove undoes both. AddUmacUser creates a project user from the call
 * arguments and gives it a system role that depends on the CPU's F-parameter version attribute.
 * The consistency check runs only when the UMAC mode is not None. It first trims the stored
 * trusted-certificate ids to those the CPU's PKI item list still holds, then runs
 * UmcConfigurationConsistencyCheck. In check-only exchanges, upgrade feedback is logged at once,
 * or downgrade feedback is logged once the temporary object of a source item exists.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Reflection;
    using global::System.Security;
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.Umac.BL.AccessControl.Administration;
    using global::Siemens.Automation.Umac.BL.ConfigurationFacade;
    using global::Siemens.Automation.Umac.BL.UserManagement.Administration;
    using global::Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal;
    using global::Siemens.Welrator.HwConfiguration.Basics.Acf;
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics;
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using global::Siemens.Welrator.HwConfiguration.Basics.Meta;
    using global::Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using global::Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
    using global::Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins;
    using global::Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins._Factories;
    using global::Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
    using global::Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard;
    using global::Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;

    [Acf("AcfUmcConfiguration", 20, 0, 0, 0)]
    internal class AcfUmcConfiguration : AcfBase
    {
        public AcfUmcConfiguration(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// Steps run in a fixed order: the null check, then base initialisation, then the
        /// ExchangeInit subscription on the manager's config object, and last the base-action
        /// registrations.
        /// </summary>
        public override void InitAcf(IAcfManager acfManager)
        {
            if (acfManager == null)
            {
                throw new global::System.ArgumentNullException(nameof(acfManager));
            }

            base.InitAcf(acfManager);

            this.InitEventsAndActions(acfManager.ConfigObject);
            // The manager itself is passed as the config object, so both methods are registered on
            // its own BaseActions.
            this.RegisterBaseActions(acfManager);
        }

        /// <summary>
        /// Drops the two base-action registrations and the exchange event hook made in InitAcf.
        /// </summary>
        public override void PrepareRemove()
        {
            base.PrepareRemove();
            this.UnregisterBaseActions();
            this.AcfManager.ConfigObject.BaseActions.ExchangeInit -= this.OnExchangeInit;
        }

        /// <summary>
        /// Both registrations are skipped without error when BaseActions is null. CheckConsistency
        /// is registered with the number 9000, and UnregisterBaseActions has to repeat the same
        /// name and number to remove it.
        /// </summary>
        private void RegisterBaseActions(IConfigObject configObject)
        {
            configObject.BaseActions?.RegisterMulticastMethod("CheckConsistency", 9000, new MethodCallback(this.OnCheckConsistency));
            configObject.BaseActions?.RegisterMethod("AddUmacUser", new MethodCallback(OnAddUmacUser));
        }

        /// <summary>
        /// Expects Arguments to hold UserName, which is turned to text with ToString, and Password
        /// as a SecureString. A Password of any other type becomes null through the as cast. On
        /// success the new user is added to Arguments under User and ReturnValue is true. A
        /// UMACException from creating the user or adding the role sets ReturnValue to false. Other
        /// exceptions propagate.
        /// </summary>
        private void OnAddUmacUser(IMethodData methodData)
        {
            IConfigurationManager configurationManager = methodData.ConfigObject.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IConfigurationManager>();
            ProjectUserInfo projectUserInfo =
                new ProjectUserInfo(methodData.Arguments["UserName"].ToString(), methodData.Arguments["Password"] as SecureString, "");
            try
            {
                var newUser = configurationManager.CreateProjectUser(projectUserInfo);
                // The role is the system role whose Id matches the name from GetRoleNameByPlcType,
                // ignoring case. If no role matches, FirstOrDefault yields null and that null is
                // what AddRole receives.
                newUser.AddRole(configurationManager.GetAllSystemRoles().FirstOrDefault(x => x.Id.Equals(this.GetRoleNameByPlcType(methodData), StringComparison.OrdinalIgnoreCase)));
                methodData.Arguments.Add("User", newUser);
                methodData.ReturnValue = true;
            }
            catch (UMACException)
            {
                methodData.ReturnValue = false;
            }

        }

        /// <summary>
        /// Returns PLCFAdministrator only when the CPU's Failsafe_Supported_F_Par_Version attribute
        /// is read with an okay access code and equals 1. A failed read, or a value such as 0 or 2,
        /// gives PLCAdministrator.
        /// </summary>
        private string GetRoleNameByPlcType(IMethodData methodData)
        {
            IConfigObject cpuCommon = methodData.ConfigObject.GetCpu();
            AttributeAccessCode nativeAttribute = new AttributeAccessCode();
            var value = cpuCommon.AttributeAccess.GetAnyAttribute<uint>("Failsafe_Supported_F_Par_Version", nativeAttribute, 0u);
            return nativeAttribute.IsOkay && value == 1u ? "PLCFAdministrator" : "PLCAdministrator";
        }

        /// <summary>
        /// Mirrors RegisterBaseActions with the same names and number, and does nothing when the
        /// manager's BaseActions is null.
        /// </summary>
        private void UnregisterBaseActions()
        {
            this.AcfManager.BaseActions?.UnregisterMulticastMethod("CheckConsistency", 9000, new MethodCallback(this.OnCheckConsistency));
            this.AcfManager.BaseActions?.UnregisterMethod("AddUmacUser");
        }

        /// <summary>
        /// Any mode other than None goes on, including the Undefined mode that GetUmacMode returns
        /// for a null core object.
        /// </summary>
        private void OnCheckConsistency(IMethodData methodData)
        {
            if (this.GetUmacMode(methodData.ConfigObject.CoreObject) != UmacMode.None)
            {
                if (methodData == null)
                {
                    throw new ArgumentNullException(nameof(methodData));
                }

                var umacDataAccess = methodData.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IUmcDataAccessFactory>().Create(methodData.ConfigObject);
                // The certificate ids are pruned before the check runs, so the check reads the
                // already trimmed list.
                this.UpdateUmcTrustedCertificateId(methodData);
                IUmcConfigurationConsistencyCheck umcConfigurationConsistencyCheck = new UmcConfigurationConsistencyCheck(umacDataAccess);
                umcConfigurationConsistencyCheck.ConsistencyCheck(methodData);
            }
        }
        /// <summary>
        /// Rewrites UmcTrustedCertificateIds only when all three conditions hold: runtime access
        /// control is UmcControl, the central user configuration flag is on, and the connection
        /// state is Connected. Otherwise the stored ids stay as they are.
        /// </summary>
        private void UpdateUmcTrustedCertificateId(IMethodData methodData)
        {
            var umacDataAccess = methodData.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IUmcDataAccessFactory>().Create(methodData.ConfigObject);
            var umcPlcAccessConfigurationUIAdaptersFactory = new PLCAccessConfigurationUIAdaptersFactory(methodData.ConfigObject);
            ((VELVOTROAccessConfigurationUIAdaptersFactory)umcPlcAccessConfigurationUIAdaptersFactory).Create("AccessControlAtRuntime");
            // The runtime access-control mode is read through an AccessProtectionViewModel built
            // on the adapters factory, after the AccessControlAtRuntime adapter has been created.
            IAccessProtectionViewModel plcAccessProtectionViewModel = new AccessProtectionViewModel(umcPlcAccessConfigurationUIAdaptersFactory);
            var umcControl = plcAccessProtectionViewModel.AccessControlAtRuntime.PropertyValue;
            var isGlobalUser = umacDataAccess.GlobalUserConfiguration;
            if (((int)umcControl == (int)AccessControlAtRuntime.UmcControl) && isGlobalUser
                    && umacDataAccess.UmcConnectionState == (uint)ConnectionState.Connected)
            {
                var trustedCertificateIdsList = UmcUtility.GetEnumerable(umacDataAccess.UmcTrustedCertificateIds);
                // An empty stored list returns early, before the CPU is asked for its PKI items.
                if (!trustedCertificateIdsList.Any())
                {
                    return;
                }

                var cpu = methodData.ConfigObject.GetCpu();
                var queryPkiItemMethodData = this.GetQueryPkiItemMethodData(cpu);

                // Intersect keeps the stored order and drops duplicates. For example, stored ids
                // 3, 7, 3 and 9 with CPU ids 9 and 3 give the text 3;9.
                var validTrustedCertificateIds = trustedCertificateIdsList.Intersect(queryPkiItemMethodData);
                string validTrustedCertificateIdsString = string.Join(";", validTrustedCertificateIds.Select(id => id.ToString()));
                // trustedCertificateIds need to be updated.
                if (umacDataAccess.UmcTrustedCertificateIds != validTrustedCertificateIdsString)
                {
                    umacDataAccess.UmcTrustedCertificateIds = validTrustedCertificateIdsString;
                }
            }
        }

        /// <summary>
        /// Calls the GenericMethodGetPkiItemIdList base-action method on the given CPU with fresh
        /// method data, then casts its return value to a uint array. A null return gives null.
        /// </summary>
        private uint[] GetQueryPkiItemMethodData(IConfigObject configObject)
        {
            var queryPkiItemIdsMethodData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            queryPkiItemIdsMethodData.Name = "GenericMethodGetPkiItemIdList";
            configObject.BaseActions.CallMethod(queryPkiItemIdsMethodData);
            return (uint[])queryPkiItemIdsMethodData.ReturnValue;
        }

        /// <summary>
        /// The mode comes from a provider resolved through the core object's working context for
        /// its config object. A null core object gives Undefined without using the resolver.
        /// </summary>
        private UmacMode GetUmacMode(ICoreObject cpuCommon)
        {
            if (cpuCommon == null)
            {
                return UmacMode.Undefined;
            }

            return cpuCommon.GetWorkingContext().DlcResolver.Get<IHwcnUmacModeProviderFactory>().Create(cpuCommon.GetConfigObject()).UmacMode;
        }

        private void InitEventsAndActions(IConfigBase configObject)
        {
            configObject.BaseActions.ExchangeInit += this.OnExchangeInit;
        }

        /// <summary>
        /// Only check-only exchanges are validated, and other exchange runs pass through.
        /// ActionData is cast directly to IExchangeActionData.
        /// </summary>
        private void OnExchangeInit(object sender, ActionInitEventArgs args)
        {
            var actionData = (IExchangeActionData)args.ActionData;
            if (args.ActionManager.IsCheckOnly)
            {
                this.ValidatePreExchangeAndLogFeedback(actionData);
            }
        }

        /// <summary>
        /// When the current object has the Source role, only its first source item gets a
        /// TemporaryObjectCreated handler, and downgrade logging waits for that event. In all other
        /// cases upgrade feedback is logged right away.
        /// </summary>
        private void ValidatePreExchangeAndLogFeedback(IExchangeActionData actionData)
        {
            // Null action data gives no roles, so it falls to the else branch, where the null
            // check skips logging too.
            var roles = actionData != null ? actionData.GetRoles(actionData.CurrentObject) : 0;
            if ((roles & ActionObjectRoles.Source) == ActionObjectRoles.Source)
            {
                var item = actionData.GetFirstItem(actionData.CurrentObject, ActionObjectRoles.Source) as IActionDataExchangeItem;
                if (item != null)
                {
                    item.TemporaryObjectCreated += this.OnExchangeInitTemporaryObjectCreated;
                }
            }
            else
            {
                if (actionData != null)
                {
                    IUmcConfigurationExchangeLogMessageProvider exchangeLogMessageProvider = new UmcConfigurationExchangeLogMessageProvider(actionData.FeedbackContext);
                    exchangeLogMessageProvider.ExchangeLogMessageOnUpgrade(actionData, HwSecurityFeatures.Umac);
                }
            }
        }

        /// <summary>
        /// Nothing is logged when the item's action data has no feedback context. The item's Target
        /// is passed as the source and its TemporaryObject as the target when the downgrade
        /// messages compare attributes.
        /// </summary>
        private void OnExchangeInitTemporaryObjectCreated(object sender, TemporaryObjectCreatedEventArgs eventArgs)
        {
            var feedbackContext = eventArgs.Item.ActionData.FeedbackContext;
            if (feedbackContext != null)
            {
                var source = eventArgs.Item.Target;
                var target = eventArgs.Item.TemporaryObject;
                IUmcConfigurationExchangeLogMessageProvider exchangeLogMessageProvider = new UmcConfigurationExchangeLogMessageProvider(feedbackContext);
                exchangeLogMessageProvider.ExchangeLogMessageOnDowngrade(source.AttributeAccess, target.AttributeAccess, HwSecurityFeatures.Umac);
            }
        }
    }
}
