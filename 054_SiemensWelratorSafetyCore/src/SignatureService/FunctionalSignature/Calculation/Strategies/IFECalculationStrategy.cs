/*
 * Declares one strategy for starting the calculation of a data provider within one signature type
 * group.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Strategies
{
   internal interface IFECalculationStrategy
   {
      bool StartCalculate(IFSignatureCalculationDataProvider calculatableElement, FSignatureTypeGroup signatureTypeGroup);
   }
}
