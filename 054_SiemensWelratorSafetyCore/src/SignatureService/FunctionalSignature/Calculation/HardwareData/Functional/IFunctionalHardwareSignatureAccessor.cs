/*
 * Exposes a module-level hardware signature calculator alongside a getter for one uint functional
 * hardware signature.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional
{
    internal interface IFunctionalHardwareSignatureAccessor
    {
        IModuleFunctionalHardwareSignatureCalculator ModuleFunctionalHardwareSignatureCalculator { get; }

        uint GetFunctionalHardwareSignature();
    }
}
