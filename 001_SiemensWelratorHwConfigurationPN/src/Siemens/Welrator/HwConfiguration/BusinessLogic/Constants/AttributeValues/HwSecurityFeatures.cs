/*
 * Names the hardware security features as plain enum members numbered implicitly from 0
 * (EnableLocalUserConfigurationAtRunTime) to 10 (UmcClient); without a Flags attribute, a value
 * names one feature, not a combination of them.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    public enum HwSecurityFeatures
    {
        EnableLocalUserConfigurationAtRunTime,
        AccountLockingAtRuntime,
        AccountLocking,
        EncryptionOfAllProject,
        MasterSecretAllConfigdataProtection,
        SupportAccountLockingInPlcSim,
        MarsSupportsOnlyLegacyAccess,
        Umac,
        PlcAccountLocking,
        EnableAccessProtectionForLegacyEngineeringSystems,
        UmcClient
    }
}
