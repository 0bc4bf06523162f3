/*
 * Checks whether a device exchange on an interface in IO-controller plus IO-device mode gains or
 * loses two capabilities: DCP read-only support and DCP synchronization support. In a check-only
 * run, OnExchangeInit subscribes to the source item's temporary-object event, and the handler logs
 * one feedback message per changed capability. In a real exchange, OnExchangeInit writes both
 * capabilities into the shared CustomArguments under source and target keys, and for the target it
 * registers PostExchangeAction for action step 6000. PostExchangeAction reads those four keys back
 * and switches off each newly gained feature on the target, so the source and target passes must
 * both run before that step.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass.ConfigServices
{
    /// <summary>
    /// Config service for Pn-Device and DCP-SecurityClass.
    /// </summary>
    internal class PnSecurityClassIDeviceExchangeConfigService : ConfigServiceBase<PnSecurityClassIDeviceExchangeConfigService>
    {
        /// <summary>
        /// Keys into exchangeData.CustomArguments. The Source-role pass writes the read-only and
        /// "old" sync entries, and the Target-role pass writes the other two. PostExchangeAction
        /// reads all four.
        /// </summary>
        private const string s_IsSourceSupportsDCPReadOnly = "IsSourceSupportsDCPReadOnly";
        private const string s_IsTargetSupportsDCPReadOnly = "IsTargetSupportsDCPReadOnly";
        private const string s_OldDeviceSupportsDCPSync = "OldDeviceSupportsDCPSync";
        private const string s_NewDeviceSupportsDCPSync = "NewDeviceSupportsDCPSync";

        /// <summary>
        /// Entry point for each object taking part in the exchange. A null argument throws, an
        /// IndependentInit engineering state or any operating mode other than controller plus
        /// device returns without action, and the rest splits into the check-only and execute
        /// paths.
        /// </summary>
        public override void OnExchangeInit(IConfigObject configObject, string tag, IActionManager exchangeManager, IExchangeActionData exchangeData)
        {
            if (configObject?.ConfigObject is null)
                throw new ArgumentNullException(nameof(configObject));

            IConfigBase configBase = configObject.ConfigObject;

            if (exchangeManager is null)
                throw new ArgumentNullException(nameof(exchangeManager));
            if (exchangeData is null)
                throw new ArgumentNullException(nameof(exchangeData));
            if (configBase is null)
                return;
            if (configBase.HwcnBasicsFacade.EngineeringSystemState == EngineeringSystemStates.IndependentInit)
                return;

            // Only if the configObject's interface is set to IO-Controller and IO-Device act on the device change action!
            if (!IsIOControllerAndIODeviceMode(configBase))
                return;

            // The roles are flags, so one object that is both source and target runs both blocks
            // below and writes all four keys.
            var roles = exchangeData.GetRoles(configBase);
            if (exchangeManager.IsCheckOnly)
            {
                // for the check, the temporary object of the source exchange item is analyzed
                var exchangeItem = (IActionDataExchangeItem)exchangeData.GetFirstItem(exchangeData.CurrentObject, ActionObjectRoles.Source);
                if (exchangeItem is null)
                    return;

                // Feedback can only be computed once the replacement's temporary object exists, so
                // the check is deferred to that event.
                exchangeItem.TemporaryObjectCreated += CheckSecurityClassCapabilityChanges;
            }
            else
            {
                // Store the current state of the device before switching(1) event and restoring after switching(2) event
                if (roles.HasFlag(ActionObjectRoles.Source))
                {
                    // Captured before the switch, while configBase still describes the old device.
                    exchangeData.CustomArguments.Add(s_IsSourceSupportsDCPReadOnly, IsInterfaceSubmoduleSupportDCPReadOnly(configBase));
                    exchangeData.CustomArguments.Add(s_OldDeviceSupportsDCPSync, IsDcpSyncCapable(configBase));
                }

                if (roles.HasFlag(ActionObjectRoles.Target))
                {
                    // Registering the post-exchange step only from the target pass means it is
                    // scheduled once per target, after the source values have been stored.
                    exchangeData.CustomArguments.Add(s_IsTargetSupportsDCPReadOnly, IsInterfaceSubmoduleSupportDCPReadOnly(configBase));
                    exchangeData.CustomArguments.Add(s_NewDeviceSupportsDCPSync, IsDcpSyncCapable(configBase));

                    // Restore data for the DCP mode if needed - this is done in action step 6000
                    exchangeManager.RegisterForStep(6000, PostExchangeAction);
                }
            }
        }

        private static bool IsIOControllerAndIODeviceMode(IConfigBase interfaceSubmodule)
        {
            // A missing attribute falls back to 0, so the method then returns false.
            var ioMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(
                "PnIoOperatingMode",
                new AttributeAccessCode(),
                0u
            );

            // Only the value 3 counts as the combined mode. Every other value makes OnExchangeInit
            // skip the exchange.
            return ioMode == 3;
        }

        /// <summary>
        /// For Check-Only, the temporary DeviceInterface of new device replacing the current one will be analyzed in regard of the Sec-class capability. Appropriate
        /// feedback must be provided in case of lost/gained capability.
        /// </summary>
        private void CheckSecurityClassCapabilityChanges(object sender, TemporaryObjectCreatedEventArgs e)
        {
            var coreExchangeItem = e.Item;
            // Target is the device being replaced, and TemporaryObject is the candidate that would
            // take its place.
            var oldDevice = coreExchangeItem.Target;
            var newDevice = coreExchangeItem.TemporaryObject;
            var feedbackMessages = ProvideFeedback(oldDevice, newDevice);

            foreach (var feedbackMessage in feedbackMessages)
                LogFeedbackMessages((IExchangeActionData)coreExchangeItem.ActionData, feedbackMessage);

            // The handler unsubscribes itself, so it runs only once per exchange item.
            coreExchangeItem.TemporaryObjectCreated -= CheckSecurityClassCapabilityChanges;
        }

        /// <summary>
        /// Compares the two devices capability by capability. Each capability gives at most one
        /// message. For example, an old device with the ACF and a new device without it yields only
        /// "DCPREADONLY_WILL_BE_LOST", and unchanged capabilities yield nothing.
        /// </summary>
        private IList<string> ProvideFeedback(IConfigBase oldDevice, IConfigBase newDevice)
        {
            var feedbackMessages = new List<string>();

            if (!IsInterfaceSubmoduleSupportDCPReadOnly(oldDevice) && IsInterfaceSubmoduleSupportDCPReadOnly(newDevice))
                feedbackMessages.Add("DCPREADONLY_WILL_BE_GAINED");
            if (IsInterfaceSubmoduleSupportDCPReadOnly(oldDevice) && !IsInterfaceSubmoduleSupportDCPReadOnly(newDevice))
                feedbackMessages.Add("DCPREADONLY_WILL_BE_LOST");

            if (!IsDcpSyncCapable(oldDevice) && IsDcpSyncCapable(newDevice))
                feedbackMessages.Add("DCPSYNC_WILL_BE_GAINED");
            if (IsDcpSyncCapable(oldDevice) && !IsDcpSyncCapable(newDevice))
                feedbackMessages.Add("DCPSYNC_WILL_BE_LOST");

            return feedbackMessages;
        }

        private void LogFeedbackMessages(IExchangeActionData exchangeActionData, string messageId)
        {
            // The message ID is logged under the "PnSecurityClassFeedback" category with detailed
            // display and no cell parameters.
            exchangeActionData.FeedbackContext.Log("PnSecurityClassFeedback", messageId, DisplayStrategy.Detailed, new MessageCellParameters(null, null));
        }

        private static bool IsInterfaceSubmoduleSupportDCPReadOnly(IConfigBase configBase)
        {
            // Read-only support is judged only by whether the ACF with this name exists. A null
            // configBase gives false.
            return configBase?.AcfManager.GetAcfByName("AcfPnIDeviceSecurityClass") is not null;
        }

        private static bool IsDcpSyncCapable(IConfigBase configBase)
        {
            var code = new AttributeAccessCode();
            configBase.AttributeAccess.GetAnyAttribute<bool>(
                "PnSecurityClass1SyncSupported",
                code,
                false
            );

            // The result is whether the attribute could be read, not its stored value, so a device
            // whose attribute holds false still counts as sync-capable.
            return code.IsOkay;
        }

        /// <summary>
        /// Runs at step 6000. It does nothing unless the data is exchange action data.
        /// </summary>
        private static void PostExchangeAction(int stepNo, IActionData data)
        {
            var exchangeActionData = data as IExchangeActionData;
            if (exchangeActionData is null)
                return;

            var item = exchangeActionData.GetFirstItem(exchangeActionData.CurrentObject, ActionObjectRoles.Target);

            // A feature is disabled only when it is newly gained. For example, source false and
            // target true sets DCPEnableReadOnly to false, while true and true leaves the setting
            // unchanged.
            if (!GetCustomArgumentOrFalse(exchangeActionData, s_IsSourceSupportsDCPReadOnly)
                && GetCustomArgumentOrFalse(exchangeActionData, s_IsTargetSupportsDCPReadOnly))
            {
                // Disable DCP readonly in the target.
                item.Target.AttributeAccess.SetAnyAttribute("DCPEnableReadOnly", false);
            }

            if (!GetCustomArgumentOrFalse(exchangeActionData, s_OldDeviceSupportsDCPSync)
                && GetCustomArgumentOrFalse(exchangeActionData, s_NewDeviceSupportsDCPSync))
            {
                // Disable DCP synchronization in the target.
                item.Target.AttributeAccess.SetAnyAttribute("DCPSynchronizeSettings", false);
            }
        }

        private static bool GetCustomArgumentOrFalse(IExchangeActionData actionData, string key)
        {
            // A null entry casts to a null bool? and so reads as false.
            var customArgument = (bool?)actionData.CustomArguments[key];
            return customArgument.GetValueOrDefault();
        }
    }
}
