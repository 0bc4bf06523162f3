/*
 * Turns a code template into functional elements under a parent container, with context elements
 * supplied, and reports success as a bool.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

   internal interface IExpectationsToFunctionalElementsTransformer
   {
      bool Transform(IContainerFunctionalElement parentElement, CodeTemplate codeTemplate, IEnumerable<IContextElement> contextElements);
   }
}
