using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Block attributes in the PLC hardware.
    /// </summary>
    [PublicUse]
    public enum BlockAttribute
    {
        /// <summary>
        /// Values are sequential from 0 and there is no Flags attribute, so one value names exactly
        /// one attribute.
        /// </summary>
        Unlinked = 0,
        Standard,
        PBK,
        NotLoadable,
        Licensed,
        NonRetain,
        FProtection,
        CodeVersion1,
        HugeDB,
        IsWriteProtectedInAS,
        OnlySymbolicAccess,
        BlockLocalErrorHandling,
        ToFB_IDB,
        IecCheck,
        IsSystem,
        ImplicitRegisterPassing,
        DBAccessibleFromOPCUA,
        DBAccessibleFromWebserver
    };
}
