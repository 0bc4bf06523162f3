/*
 * Logs a master-secret feedback message during a CPU exchange when the boolean type attribute
 * "ProtectAllPLCConfigurationData" differs between two config object types. Both entry points
 * compare the attribute on two types and log at most one message through the shared feedback
 * context. The upgrade path first finds the exchange item, trying the station-data role before the
 * common-data role.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic._Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    internal class ExchangeMessageLogger : IExchangeMessageLogger
    {
        private readonly IFeedbackContext m_FeedbackContext;

        internal ExchangeMessageLogger(IFeedbackContext feedbackContext)
        {
            m_FeedbackContext = feedbackContext;
        }

        /// <summary>
        /// Compares the TemporaryObject type with the Target type.
        /// Msg_AllDataProtectionNotSupported is logged only when Target reports true and
        /// TemporaryObject reports false; every other combination logs nothing. The access codes
        /// are never read, so only the returned booleans decide.
        /// </summary>
        void IExchangeMessageLogger.LogOnDowngrade(IActionDataExchangeItem exchangeItem)
        {
            bool isMasterSecretAllDataProtectionSupportedOnCurrent;

            isMasterSecretAllDataProtectionSupportedOnCurrent = exchangeItem.TemporaryObject.ConfigObjectType.GetTypeAttributeAsBool("ProtectAllPLCConfigurationData", out var attributeAccessCode);

            if (exchangeItem.Target.ConfigObjectType.GetTypeAttributeAsBool("ProtectAllPLCConfigurationData", out attributeAccessCode))
            {
                if (!isMasterSecretAllDataProtectionSupportedOnCurrent)
                {
                    SetExchangeFeedbackMessage("Msg_AllDataProtectionNotSupported");
                    return;
                }
            }
        }

        /// <summary>
        /// Returns quietly when no exchange item is found under either role. Otherwise it logs
        /// Msg_AllDataProtectionSupported only when the first out value is true and the second is
        /// false, meaning the item's own type reports the attribute and its Target type does not.
        /// </summary>
        void IExchangeMessageLogger.LogOnUpgrade(IActionData actionData)
        {
            var currentObject = actionData.CurrentObject;

            IActionDataExchangeItem exchangeItem = GetExchangeActionItem(currentObject, actionData as IExchangeActionData);
            if (exchangeItem == null)
            {
                return;
            }

            GetAllProtectionSupportAttributeValue(exchangeItem, out var isMasterSecretAllDataProtectionSupportedOnTarget, out var isMasterSecretAllDataProtectionSupportedOnCurrent);

            if (!isMasterSecretAllDataProtectionSupportedOnCurrent)
            {
                if (isMasterSecretAllDataProtectionSupportedOnTarget)
                {
                    SetExchangeFeedbackMessage("Msg_AllDataProtectionSupported");
                    return;
                }
            }
        }

        /// <summary>
        /// The first out value comes from the item's own ConfigObjectType and the second from its
        /// Target's ConfigObjectType.
        /// </summary>
        private void GetAllProtectionSupportAttributeValue(IActionDataExchangeItem actionData, out bool isMasterSecretAllDataProtectionSupportedOnTarget, out bool isMasterSecretAllDataProtectionSupportedOnCurrent)
        {
            isMasterSecretAllDataProtectionSupportedOnTarget = actionData.ConfigObjectType.GetTypeAttributeAsBool("ProtectAllPLCConfigurationData", out var attributeAccessCode);
            isMasterSecretAllDataProtectionSupportedOnCurrent = actionData.Target.ConfigObjectType.GetTypeAttributeAsBool("ProtectAllPLCConfigurationData", out attributeAccessCode);
        }

        /// <summary>
        /// Every message uses the "AcfMasterSecret-Feedback" category, the NamedObjectCell strategy
        /// and empty cell parameters, so only the id varies.
        /// </summary>
        private void SetExchangeFeedbackMessage(string feedbackMessageId)
        {
            m_FeedbackContext.Log("AcfMasterSecret-Feedback",
                feedbackMessageId,
                DisplayStrategy.NamedObjectCell,
                new MessageCellParameters(null, null));
        }

        /// <summary>
        /// The CpuCommonData role is tried only when the CpuStationData lookup yields null.
        /// </summary>
        private IActionDataExchangeItem GetExchangeActionItem(IConfigBase currentObject, IExchangeActionData actionData)
        {
            const ActionObjectRoles role = ActionObjectRoles.CpuStationData;
            var exchangeItem = GetActionItemByRole(currentObject, role, actionData);
            return exchangeItem ?? GetActionItemByRole(currentObject, ActionObjectRoles.CpuCommonData, actionData);
        }

        private IActionDataExchangeItem GetActionItemByRole(IConfigBase currentObject, ActionObjectRoles role, IExchangeActionData actionData)
        {
            return actionData.GetFirstItem(currentObject, role) as IActionDataExchangeItem;
        }

    }
}
