/*
 * Two signature ordering choices: order invariant or order variant.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    enum FSignatureOrderAlgorithm
    { OrderInvariant, OrderVariant }
}
