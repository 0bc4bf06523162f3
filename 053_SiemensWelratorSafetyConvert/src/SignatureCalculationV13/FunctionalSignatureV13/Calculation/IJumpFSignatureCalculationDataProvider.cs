/*
 * Data provider contract for a jump element that adds the name of its target label.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IJumpFSignatureCalculationDataProvider : IFSignatureCalculationDataProvider
    {
        string TargetLabelName { get; }
    }
}
