/*
 * Declares a factory that builds a signature part of a chosen part type for one functional
 * element, and exposes a business-logic factory.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

   internal interface IFSignaturePartFactory
   {
      IFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get; }

      /// <summary>
      /// Extra arguments pass through the untyped params array, so their count and types are not
      /// checked at compile time.
      /// </summary>
      IFSignaturePart GetFSignaturePart(FSignaturePartType fSignaturePartType, IFunctionalElement concerningElement, params object[] additionalParams);
   }
}
