/*
 * Composite signature part that both observes and is observed, holds its own value and child
 * parts, and is initialized with a suffix.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
    internal interface IFSignaturePart : IObservedObserver
    {
        void Initialize(string suffix);
        IFSignatureValue PartSignature { get; }

        void AddSignaturePart(IFSignaturePart part);
        IEnumerable<IFSignaturePart> Parts { get; }

        /// <summary>
        /// The caller passes a shared set, which can record parts already reset while walking
        /// nested parts, together with the bit width and starting value to apply.
        /// </summary>
        void ReInitializeValues(HashSet<IFSignaturePart> partsResetted, FSignatureBitWidth bitWidth, IFSignatureValue initialValue);
    }
}
