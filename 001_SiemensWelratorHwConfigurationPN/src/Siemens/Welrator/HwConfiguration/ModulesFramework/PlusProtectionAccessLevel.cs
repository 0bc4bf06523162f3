/*
 * Protection and access levels of a CPU, which IProtectionAccessCommandHandler takes to save a
 * level or to set or reset its password.
 */
namespace Siemens.Welrator.HwConfiguration.ModulesFramework
{
    public enum PlusProtectionAccessLevel
    {
        FailsafeConnectionPassword,
        FullAccess,
        NoAccess,
        None,
        ProtectionWithFullAccess,
        ProtectionWithWriteAccessOnly,
        ProtectionWithReadAccessOnly,
        ProtectionWithNoAccess,
        ProtectionWithNHOAccess
    }
}
