using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// Logs, during a device exchange, that the new device supports a security feature the old one did not
    /// ("Msg_&lt;feature&gt;Supported") or lacks one the old one had ("Msg_&lt;feature&gt;NotSupported"). A device
    /// supports a feature when its "SecurityFeatures" attribute says so (<see cref="HwSecurityFeatureSupport"/>).
    /// </summary>
    internal class UmcConfigurationExchangeLogMessageProvider : IUmcConfigurationExchangeLogMessageProvider
    {
        private const string c_FeedbackServiceId = "AcfUmcConfiguration";

        private readonly IFeedbackContext m_FeedbackContext;

        internal UmcConfigurationExchangeLogMessageProvider(IFeedbackContext feedbackContext)
        {
            m_FeedbackContext = feedbackContext ?? throw new ArgumentNullException(nameof(feedbackContext));
        }

        /// <summary>
        /// The object that goes is the source of the current object's exchange item; without such an item nothing
        /// is logged.
        /// </summary>
        void IUmcConfigurationExchangeLogMessageProvider.ExchangeLogMessageOnUpgrade(IExchangeActionData actionData, HwSecurityFeatures securityFeature)
        {
            IConfigBase currentObject = actionData.CurrentObject;
            var exchangeItem = actionData.GetFirstItem(currentObject, actionData.GetRoles(currentObject)) as IActionDataExchangeItem;
            if (exchangeItem?.Source == null || currentObject == null)
            {
                return;
            }

            if (!IsSupported(exchangeItem.Source.AttributeAccess, securityFeature) && IsSupported(currentObject.AttributeAccess, securityFeature))
            {
                SetExchangeFeedbackMessage("Msg_" + securityFeature + "Supported");
            }
        }

        void IUmcConfigurationExchangeLogMessageProvider.ExchangeLogMessageOnDowngrade(IAttributeAccess source, IAttributeAccess target, HwSecurityFeatures securityFeature)
        {
            if (IsSupported(source, securityFeature) && !IsSupported(target, securityFeature))
            {
                SetExchangeFeedbackMessage("Msg_" + securityFeature + "NotSupported");
            }
        }

        private static bool IsSupported(IAttributeAccess attributeAccess, HwSecurityFeatures securityFeature)
        {
            IHwSecurityFeatureSupport featureSupport = new HwSecurityFeatureSupport(attributeAccess);
            return featureSupport.IsSupported(securityFeature);
        }

        private void SetExchangeFeedbackMessage(string feedbackMessageId)
        {
            m_FeedbackContext.Log(c_FeedbackServiceId, feedbackMessageId, DisplayStrategy.NamedObjectCell, new MessageCellParameters(null, null));
        }
    }
}
