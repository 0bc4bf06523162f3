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
        XmlProtection,
        // The modes the safety printing and access control (069, 073) name: Disabled is the mode without user
        // management at the PLC (classic CPUs; the PLC protection of the hardware node applies), UmacDisabled
        // the one switched off, PerDevice the one enabled, Fallback the one enabled with the legacy access levels;
        // the variants with a missing configuration or enforceable certificate take free values.
        Disabled = NotSupported,
        UmacDisabled = Off,
        PerDevice = UmacEnabled,
        Fallback = UmacEnabled_AccessControlViaAccessLevel,
        PerDeviceMissingConfiguration = 16,
        PerDeviceMissingEnforceableCertificate = 17,
        FallbackMissingConfiguration = 18,
        FallbackMissingEnforceableCertificate = 19,
    }
}
