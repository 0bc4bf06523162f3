/*
 * Holds signatures by FSignatureType and is enumerable over them. Callers can test presence and
 * validity, fetch one type, or select the signatures relevant to a type group.
 */
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IFSignatureContainer : IEnumerable<IFSignature>
    {
        /// <summary>
        /// HasSignature and IsValid are separate checks, so a stored signature may still be
        /// reported invalid.
        /// </summary>
        bool HasSignature(FSignatureType sigType);

        bool IsValid(FSignatureType sigType);

        IFSignatureProvider GetSignature(FSignatureType sigType);

        IEnumerable<IFSignature> GetRelevantSignatures(FSignatureTypeGroup fSignatureTypeGroup);
    }
}
