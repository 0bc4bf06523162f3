/*
 * Contract reporting how many items remain unresolved and whether resolution is complete.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IResolvable
    {
        int UnresolvedCount { get; }
        bool IsResolved { get; }
    }
}
