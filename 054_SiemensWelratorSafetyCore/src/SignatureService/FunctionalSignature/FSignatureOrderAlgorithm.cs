/*
 * Selects whether signature calculation depends on element order; OrderInvariant is implicitly 0,
 * the default.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    enum FSignatureOrderAlgorithm
    {
        OrderInvariant,
        OrderVariant
    }
}
