/*
 * Operand context over plain tree nodes that also exposes the parent node's info and a list of
 * local converter variables, with a flag for whether any were created.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
   using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

   internal interface IPlainOperandContext : IOperandContext<IFNode>
   {
      IFNodeInfo ParentNodeInfo { get; }
      IList<Variable<IFNode>> CreatedLocalConverters { get; }
      bool HasCreatedLocalConverters { get; }
   }
}
