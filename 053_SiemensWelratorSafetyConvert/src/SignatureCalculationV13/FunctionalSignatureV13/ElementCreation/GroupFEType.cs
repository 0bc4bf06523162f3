/*
 * Grouping kinds for functional elements, with lowercase member names no, invariant and variant.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public enum GroupFEType
    {
        no,
        invariant,
        variant
    }
}
