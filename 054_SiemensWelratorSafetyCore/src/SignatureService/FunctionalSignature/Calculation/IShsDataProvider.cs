/*
 * Data provider yielding the system hardware signature as uint, with debug information.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    interface IShsDataProvider : IFSignatureCalculationDataProvider, IDebugDataProvider
    {
        uint GetSystemHardwareSignature();
    }
}
