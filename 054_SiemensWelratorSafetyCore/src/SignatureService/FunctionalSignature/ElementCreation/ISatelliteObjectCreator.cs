/*
 * HandlesElement tells whether this creator applies to an element, and HandleObjectCreation
 * creates objects for a new element within a code block element and a basic block.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  interface ISatelliteObjectCreator
  {
      bool HandlesElement(IFunctionalElement functionalElement);

      bool HandleObjectCreation(
          ICodeBlockFunctionalElement blockFElem,
          IFunctionalElement newFE,
          IBasicBlock<IFunctionalElement> basicBlock);
    }
}
