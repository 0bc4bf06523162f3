using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// The global references one block uses, as a functional element of its own.
    /// </summary>
    internal interface IDedicatedReferenceHandler : IFunctionalElement, IReferenceHandler
    {
        SignatureList Signatures { get; }
    }
}
