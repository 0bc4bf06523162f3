using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ExchnageDevice.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Exchange
{
    /// <summary>
    /// Class implements the interface which writes the exchange log message for download and upload scenario while loading the Acf in the database.
    /// </summary>
    internal class DynamicCertificateExchangeLogMessageProvider : IDynamicCertificateExchangeLogMessageProvider
    {
        /// <summary>
        /// Display strategy used for the exchange log message
        /// </summary>
        private const DisplayStrategy ExchangeLogDisplayStrategy = (DisplayStrategy)5;

        /// <summary>
        /// Feedbackcontext used to create exchange log
        /// </summary>
        private readonly IFeedbackContext m_FeedbackContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicCertificateExchangeLogMessageProvider"/> class.
        /// </summary>
        /// <param name="feedbackContext">Feedbackcontext used to create exchange log</param>
        internal DynamicCertificateExchangeLogMessageProvider(IFeedbackContext feedbackContext)
        {
            m_FeedbackContext = feedbackContext ?? throw new ArgumentNullException(nameof(feedbackContext));
        }

        /// <summary>
        /// Exchange Log message Upgrade
        /// </summary>
        /// <param name="actionData">Exchange Action data required for messages</param>
        void IDynamicCertificateExchangeLogMessageProvider.ExchangeLogMessageUpgrade(IExchangeActionData actionData)
        {
            // CurrentObject is read without a null check, so the exchange data must carry a
            // current object before this is called.
            IConfigBase currentObject = actionData.CurrentObject;
            IActionDataExchangeItem activeActionDataItem = GetExchangeActionItem(currentObject, actionData);

            // No exchange item under either role means no exchange is in progress for this object,
            // so nothing is logged.
            if (activeActionDataItem == null)
            {
                return;
            }

            GetDynamicAttribute(activeActionDataItem, out bool targetPlcSecurityFeature, out bool currentPlcSecurityFeature);

            // Only a move from a device without dynamic client certificate support to one with it
            // logs the notice; the reverse move and unchanged support stay silent.
            if (!currentPlcSecurityFeature && targetPlcSecurityFeature)
            {
                SetExchangeFeedbackMessage("MSG_DYNAMICCERTIFICATE_SUPPORT_INFO_MESSAGE");
            }
        }

        /// <summary>
        /// Method to get the Dynamic Clients Attribute
        /// </summary>
        /// <param name="actionData">activedata type</param>
        /// <param name="targetPlcSecurityFeature">bool value to isDynamic Client of Target type</param>
        /// <param name="currentPlcSecurityFeature">bool value to isDynamic Client of Current type</param>
        private void GetDynamicAttribute(IActionDataExchangeItem actionData, out bool targetPlcSecurityFeature, out bool currentPlcSecurityFeature)
        {
            // The item's own type is read as the target side and the item's Target as the current
            // side, so the two out values are reversed compared with the property names. Any
            // change here must keep the condition in the caller matching.
            actionData.ConfigObjectType.GetTypeAttributeAsBool("IsOpcUaClientDynamicCertificateSupported", out targetPlcSecurityFeature);
            actionData.Target.ConfigObjectType.GetTypeAttributeAsBool("IsOpcUaClientDynamicCertificateSupported", out currentPlcSecurityFeature);
        }

        /// <summary>
        /// Gets the ExchangeActionItem
        /// </summary>
        /// <param name="currentObject">baseobject</param>
        /// <param name="actionData">Action data type</param>
        /// <returns>Exchange action item</returns>
        private IActionDataExchangeItem GetExchangeActionItem(IConfigBase currentObject, IExchangeActionData actionData)
        {
            // The specific resource target role is tried first; the ACF project role is only a
            // fallback when no item carries that role.
            ActionObjectRoles actionObjectRolesISO = ActionObjectRoles.SpecificResourceTarget;
            IActionDataExchangeItem foundActionObjectItem = GetActionItemByRole(currentObject, actionObjectRolesISO, actionData);

            if (foundActionObjectItem == null)
            {
                ActionObjectRoles actionObjectRoles = ActionObjectRoles.ACF_ProjectCS;
                return GetActionItemByRole(currentObject, actionObjectRoles, actionData);
            }
            else
            {
                return foundActionObjectItem;
            }
        }

        /// <summary>
        /// Gets the Action Item By Role
        /// </summary>
        /// <param name="currentObject">Current config objects</param>
        /// <param name="role">Action object role</param>
        /// <param name="actionData">Action data</param>
        /// <returns>Matched config data type</returns>
        private IActionDataExchangeItem GetActionItemByRole(IConfigBase currentObject, ActionObjectRoles role, IExchangeActionData actionData)
        {
            // An item that is not an exchange item becomes null here, and the caller treats that
            // the same as finding nothing.
            return actionData.GetFirstItem(currentObject, role) as IActionDataExchangeItem;
        }

        /// <summary>
        /// Set the exchnage feed back message
        /// </summary>
        /// <param name="feedbackMessageId">Feedback message id error</param>
        private void SetExchangeFeedbackMessage(string feedbackMessageId)
        {
            // No navigation location and no message parameters are passed, so the message text
            // must stand on its own.
            m_FeedbackContext.Log("AcfDynamicCertificateManager", feedbackMessageId, ExchangeLogDisplayStrategy, new MessageCellParameters((ILocationNavigator)null, (object[])null));
        }
    }
}
