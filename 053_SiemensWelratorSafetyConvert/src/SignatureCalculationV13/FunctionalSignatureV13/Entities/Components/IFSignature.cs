/*
 * A signature provider that also states which FSignatureType it holds.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IFSignature : IFSignatureProvider
    {
        FSignatureType SignatureType { get; }
    }
}
