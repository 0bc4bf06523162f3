/*
 * Handles a cut point context group by passing all of its elements, with the variable context
 * state and the call context, to the base AddElements.
 */
using System;

using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData 
{
    internal class CutPointContextGroupTransition : GlobalContextGroupTransitionBase<ICutPointContextGroup> 
    {
        public CutPointContextGroupTransition(
          Func<IGlobalContextGroup, bool> handlesContextGroup,
          IGlobalTreeFactory globalTreeFactory,
          IInterfaceValueFactory interfaceValueFactory,
          ICodedTree codedTree)
          : base(handlesContextGroup, globalTreeFactory, interfaceValueFactory, codedTree) 
        {
        }

        protected override void Transform(
          IVariableContextState variableContextState,
          IBlockContextGroup blockContextGroup,
          IGlobalFProgramCallContext callContext,
          ICutPointContextGroup contextGroup) 
        {
          // No filter by node or direction type is applied here, unlike in the call transition, so
          // every element of the group is added.
          this.AddElements(variableContextState, contextGroup, callContext);
        }
    }
}
