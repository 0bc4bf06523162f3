/*
 * Decides whether the protect-all-configuration-data option applies to a CPU common object. It
 * runs three checks in order: a feature flag, whether the attribute can be read, and security
 * feature support built from the object's attribute access.
 */
using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Utility
{
    internal class MasterSecretUtility : IMasterSecretUtility
    {
        public bool IsProtectAllPlcConfigurationDataAvailable(IConfigBase cpuCommonBase)
        {
            bool isFeatureEnabled = FeatureSet.Current.IsEnabled("EnableOmsProtectionMechanism");
            IConfigBase cpuCommonObj = cpuCommonBase;

            // With the flag off, the method returns false without reading any attribute.
            if (!isFeatureEnabled)
            {
                return isFeatureEnabled;
            }

            AttributeAccessCode attributeStatus = new AttributeAccessCode();
            // The value read is discarded; only whether it could be read matters.
            cpuCommonObj.AttributeAccess.GetAnyAttribute<bool>("ProtectAllPLCConfigurationData", attributeStatus, false);

            if (!attributeStatus.IsOkay)
            {
                return false;
            }

            return cpuCommonObj.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IHwSecurityFeatureSupportFactory>()
                               .Create(cpuCommonObj.AttributeAccess).IsSupported(HwSecurityFeatures.MasterSecretAllConfigdataProtection);
        }
    }
}
