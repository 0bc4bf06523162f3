/*
 * Functional element that is also an IReferenceHandler and exposes its own SignatureList.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  interface IDedicatedReferenceHandler : IFunctionalElement, IReferenceHandler
  {
      SignatureList Signatures { get; }
  }
}
