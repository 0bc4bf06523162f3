/*
 * Lists the protection access levels of a classic PLC; None comes first, so it is the default
 * value 0.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.ClassicPlc
{
    internal enum ClassicProtectionAccessLevel
    {
        None,
        ReadProtection,
        WriteProtection,
        NoProtection,
        ReadProtectionWithFailsafe
    }
}
