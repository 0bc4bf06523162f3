/*
 * Enumerable block of elements that also accepts added child elements.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal interface IBasicBlock<TElem> : IEnumerable<TElem>
  {
    void AddChildElement(TElem child);
  }
}
