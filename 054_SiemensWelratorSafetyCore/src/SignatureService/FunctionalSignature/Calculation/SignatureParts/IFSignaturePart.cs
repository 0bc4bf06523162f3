/*
 * Declares one node of a tree of signature parts: each part carries its own signature value, holds
 * child parts and takes part in observation through IObservedObserver.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
   using System.Collections.Generic;
   using Siemens.Welrator.Safety.Interface.SignatureService;

   internal interface IFSignaturePart : IObservedObserver
   {
      /// <summary> Initializes the part.
      /// </summary>
      void Initialize(string suffix);
   
      IFSignatureValue PartSignature { get; }

      void AddSignaturePart(IFSignaturePart part);

      IEnumerable<IFSignaturePart> Parts { get; }

      /// <summary>
      /// Takes the bit width and initial value to reinitialise with, plus a set of parts named for
      /// those already reset.
      /// </summary>
      void ReInitializeValues(HashSet<IFSignaturePart> partsResetted, FSignatureBitWidth bitWidth, IFSignatureValue initialValue);

      bool MayHaveZeroValue { get; }
   }
}
