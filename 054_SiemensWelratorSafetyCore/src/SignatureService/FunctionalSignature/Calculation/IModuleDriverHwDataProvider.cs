/*
 * Data provider that also yields a driver hardware data signature as uint.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    interface IModuleDriverHwDataProvider : IFSignatureCalculationDataProvider, IDebugDataProvider
    {
        uint GetHwDataSignature();
    }
}
