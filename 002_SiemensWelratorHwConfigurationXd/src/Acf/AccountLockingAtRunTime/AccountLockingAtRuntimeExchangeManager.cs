/*
 * Handles exchange actions on a CPU for the runtime account-locking feature. AddExchangeLogMessage
 * reads the SecurityFeatures bitmask from the exchanged item's own type and from its target's
 * type. When exactly one of the two has the EnableLocalUserConfigurationAtRunTime bit, it logs a
 * user-info message. ResetAccountLockingAtRun acts only on the offline CPU, and only when that CPU
 * supports the feature. It clears EnableLockUserAccountAtRunTime when user management mode is off
 * or local user configuration is disabled. The two entry points share no state: each gets what it
 * needs from the action data or from the object's DLC resolver.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRuntime

{
    internal class AccountLockingAtRuntimeExchangeManager : IAccountLockingAtRuntimeExchangeManager
    {
        /// <summary>
        /// Called by AcfAccountLockingAtRunTimeUI only when the exchange is a check-only run, so it
        /// only logs and changes no attributes.
        /// </summary>
        void IAccountLockingAtRuntimeExchangeManager.AddExchangeLogMessage(IExchangeActionData actionData)
        {
            if (actionData == null)
            {
                return;
            }

            // Tries the Online role first and falls back to OfflineTarget, as implemented in
            // GetExchangeActionItem.
            IActionDataExchangeItem actionItem = GetExchangeActionItem(actionData, ActionObjectRoles.Online);

            // The out values receive the SecurityFeatures bitmask of the item's own type and of
            // its target's type, and only one bit of each is tested below.
            actionItem.ConfigObjectType.GetTypeAttributeAsInt64("SecurityFeatures", out long offlineSecurityFeature);
            actionItem.Target.ConfigObjectType.GetTypeAttributeAsInt64("SecurityFeatures", out long onlineSecurityFeature);

            bool isOfflineAccountLockingAtRuntimeSupported =
                           IsFeatureSupported(HwSecurityFeatures.EnableLocalUserConfigurationAtRunTime, offlineSecurityFeature);

            bool isOnlineAccountLockingAtRuntimeSupported =
                IsFeatureSupported(HwSecurityFeatures.EnableLocalUserConfigurationAtRunTime, onlineSecurityFeature);

            // feature downgraded

            if (!isOnlineAccountLockingAtRuntimeSupported && isOfflineAccountLockingAtRuntimeSupported)
            {
                // Reached when the target type lacks the bit but the item's type has it. When both
                // have the bit, or neither does, neither branch runs and nothing is logged.
                AddLogMessage(actionData, AccountLockingAtRuntimeOpenness.AccountLockingAtRuntimeConstants.UpgradeFwVersionMsgAccountLockingAtRuntimeSupported);
            }
            // feature upgraded
            else if(isOnlineAccountLockingAtRuntimeSupported && !isOfflineAccountLockingAtRuntimeSupported)
            {
                // Reached in the opposite case, where the target type has the bit and the item's
                // type does not.
                AddLogMessage(actionData, AccountLockingAtRuntimeOpenness.AccountLockingAtRuntimeConstants.DowngradeFwVersionMsgAccountLockingAtRuntimeUnsupported);
            }
        }
        
        /// <summary> To reset account locking at runtime</summary>
        /// <param name="actionData">Action Data</param>
        void IAccountLockingAtRuntimeExchangeManager.ResetAccountLockingAtRun(IExchangeActionData actionData)
        {
            if (actionData == null)
            {
                return;
            }

            IConfigBase cpuCommon = actionData.CurrentObject;
            // Roles form a flag set, so an object can carry Offline together with other roles. Any
            // object without the Offline flag is left untouched.
            ActionObjectRoles actionObjectRoles = actionData.GetRoles(cpuCommon);
            ActionObjectRoles sourceFlag = ActionObjectRoles.Offline;
            if (!actionObjectRoles.HasFlag(sourceFlag))
            {
                return;
            }

            if (IsAccountLockingAtRuntimeSupported(cpuCommon))
            {
                // The UMAC mode comes from a provider that the factory resolves through the DLC
                // resolver for this CPU.
                var generalUsers = cpuCommon.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IHwcnUmacModeProviderFactory>().Create(cpuCommon).UmacMode;
                var attributeAccessCode = new AttributeAccessCode();
                var attributeAccess = cpuCommon.AttributeAccess;

                // attributeAccessCode records whether the read succeeded. If it failed, the
                // default false is returned.
                var localUserConfiguration = attributeAccess.GetAnyAttribute<bool>("LocalUserConfiguration", attributeAccessCode, false);

                // If the LocalUserConfiguration read failed, IsOkay is false, so only UmacMode.Off
                // can trigger the reset. A failed read alone never clears the flag.
                if (generalUsers == UmacMode.Off || (attributeAccessCode.IsOkay && !localUserConfiguration))
                {
                    attributeAccess.SetGenericAttribute("EnableLockUserAccountAtRunTime", false);
                }
            }
        }
        private static void AddLogMessage(IExchangeActionData actionData, string messageId)
        {
            // Messages go to the feedback context under the account-locking feedback service id
            // and are shown as user information.
            actionData.FeedbackContext.Log(AccountLockingAtRuntimeOpenness.AccountLockingAtRuntimeConstants.FeedbackServiceId,
                messageId,
                Automation.CommonServices.DisplayStrategy.UserInfo);
        }
        private bool IsFeatureSupported(HwSecurityFeatures requiredFeature, long currentSecurityFeatures)
        {
            // Plain bitmask test: a non-zero AND means the bit is set. For example, with a
            // required flag of 0x4 and features of 0x6, 0x6 & 0x4 is 0x4, so the result is true;
            // with features of 0x3 it is 0, so false.
            return (currentSecurityFeatures & (long)requiredFeature) != 0;
        }

        private IActionDataExchangeItem GetExchangeActionItem(IExchangeActionData actionData, ActionObjectRoles role)
        {
            // The first item for the requested role is used. If there is none, the OfflineTarget
            // item is tried, and the result may still be null.
            IActionDataExchangeItem exchangeItem = this.GetActionItemByRole(actionData.CurrentObject, role, actionData);

            if (exchangeItem == null)
            {
                exchangeItem = this.GetActionItemByRole(actionData.CurrentObject, ActionObjectRoles.OfflineTarget, actionData);
            }

            return exchangeItem;
        }
        private IActionDataExchangeItem GetActionItemByRole(IConfigBase currentObject, ActionObjectRoles role, IExchangeActionData actionData)
        {
            // The as-cast yields null when the first item is not an exchange item.
            return actionData.GetFirstItem(currentObject, role) as IActionDataExchangeItem;
        }
        private bool IsAccountLockingAtRuntimeSupported(IConfigBase module)
        {
            // Uses the same feature check as the UI class, but for the module passed in rather
            // than a stored CPU.
            IHwSecurityFeatureSupportFactory securityFeatureSupportFactory = module.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IHwSecurityFeatureSupportFactory>();
            var securityFeatureSupport = securityFeatureSupportFactory.Create(module.AttributeAccess);
            return securityFeatureSupport.IsSupported(HwSecurityFeatures.EnableLocalUserConfigurationAtRunTime);
        }
    }
}
