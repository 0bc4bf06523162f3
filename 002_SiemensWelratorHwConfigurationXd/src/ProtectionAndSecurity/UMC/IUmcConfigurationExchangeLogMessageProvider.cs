using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// Writes the exchange log notes of a security feature when a device is exchanged for one that gains it
    /// (upgrade) or loses it (downgrade).
    /// </summary>
    internal interface IUmcConfigurationExchangeLogMessageProvider
    {
        void ExchangeLogMessageOnUpgrade(IExchangeActionData actionData, HwSecurityFeatures securityFeature);

        void ExchangeLogMessageOnDowngrade(IAttributeAccess source, IAttributeAccess target, HwSecurityFeatures securityFeature);
    }
}
