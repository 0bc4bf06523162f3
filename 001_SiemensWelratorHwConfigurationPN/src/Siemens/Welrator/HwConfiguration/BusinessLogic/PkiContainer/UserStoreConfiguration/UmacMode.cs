namespace Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration
{
    public enum UmacMode
    {
        Off,
        LegacyAccessControlViaAccessLevel,
        LegacyAccessControlViaAccessLevelIncludingToOpcUa,
        LegacyAccessControlViaAccessLevelIncludingToOpcUaAndSecoc,
        Error,
        NotSupported,
        UmacEnabled_AccessControlViaAccessLevel,
        UmacEnabled_RuntimeAccess,
        UmacEnabled_FeatureActivationAccessViaPassword,
        None,
        Undefined,
        Configured,
        UmacEnabled,
        CpuCommSecurity,
        FeatureAccessControl,
        XmlProtection
    }
}
