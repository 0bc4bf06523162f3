/*
 * Answers whether a device supports a required hardware security feature, as the exchange log
 * provider asks.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    internal interface IHwSecurityFeatureSupport
    {
        bool IsSupported(HwSecurityFeatures requiredSecurityFeature);
    }
}
