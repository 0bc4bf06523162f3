/*
 * Builds the feature-support query over an object's attribute access, such as a device's.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    internal interface IHwSecurityFeatureSupportFactory
    {
        IHwSecurityFeatureSupport Create(IAttributeAccess attributeAccess);
    }
}
