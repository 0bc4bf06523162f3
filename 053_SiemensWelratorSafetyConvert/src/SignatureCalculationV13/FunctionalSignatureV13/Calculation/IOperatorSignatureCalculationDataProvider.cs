/*
 * Operator provider contract extending the FE provider with a numeric operator identifier and a
 * debug text.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IOperatorSignatureCalculationDataProvider : IFEFSignatureCalculationDataProvider, IFSignatureCalculationDataProvider
    {
        uint GetOperatorIdentifier();
        string GetDebugInfo();
    }
}
