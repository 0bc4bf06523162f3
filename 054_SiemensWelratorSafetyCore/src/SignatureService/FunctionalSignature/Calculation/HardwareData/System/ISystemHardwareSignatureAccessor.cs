/*
 * Supplies the system hardware signature as a single uint value.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.System
{
    internal interface ISystemHardwareSignatureAccessor
    {
        uint GetSystemHardwareSignature();
    }
}
