/*
 * Takes the same three argument types as ISatelliteObjectCreator.HandleObjectCreation: a code
 * block element, a new child element and a basic block. It returns a bool.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  interface ISatelliteElementsHandler
  {
    bool 
      CheckAndAddNeededSatelliteElements(
        ICodeBlockFunctionalElement blockFElement, 
        IFunctionalElement newChildFElement, 
        IBasicBlock<IFunctionalElement> basicBlock);
  }
}
