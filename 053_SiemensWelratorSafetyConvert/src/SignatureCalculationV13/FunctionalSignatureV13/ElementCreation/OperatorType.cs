/*
 * Distinguishes a plain move operation from a call.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public enum OperatorType
    {
        PlainMove,
        Call
    }
}
