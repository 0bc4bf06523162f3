/*
 * Writable side of IIdentifierContext: it is reset, filled from a block's context elements, and
 * set or reset from a logic group.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;

   internal interface IIdentifierContextUpdate : IIdentifierContext
   {
      void Reset();
      void SetBlock(IEnumerable<IContextElement> blockContextElements);
      void SetContextFromLogicGroup(LogicGroup element);
      void ResetFrom(LogicGroup element);
   }
}
