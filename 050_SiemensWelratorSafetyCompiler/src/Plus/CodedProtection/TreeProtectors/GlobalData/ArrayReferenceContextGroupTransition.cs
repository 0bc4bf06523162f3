/*
 * Turns an array-reference context group into an array-reference context on the current call.
 * Transform maps the group's array value through the base MapValueToDb and looks up the real
 * memory that the variable context state holds for that mapped reference. It maps the index value
 * the same way, then adds the context the global tree factory builds from these to the call
 * context.
 */
using System;

using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData 
{
    internal class ArrayReferenceContextGroupTransition : GlobalContextGroupTransitionBase<IArrayReferenceContextGroup> 
    {
        public ArrayReferenceContextGroupTransition(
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
          IArrayReferenceContextGroup contextGroup) 
        {
            // All four arguments are checked before any mapping, so a null argument throws
            // ArgumentNullException and leaves the call context unchanged.
            if(variableContextState == null)
                throw new ArgumentNullException(nameof(variableContextState));
            if(blockContextGroup == null)
                throw new ArgumentNullException(nameof(blockContextGroup));
            if(callContext == null)
                throw new ArgumentNullException(nameof(callContext));
            if(contextGroup == null)
                throw new ArgumentNullException(nameof(contextGroup));
            IEvtalinbleValue mappedArrayValue = this.MapValueToDb(contextGroup.ArrayValue, callContext);
            IEvtalinbleValue kvpValue = variableContextState.GetRealMemoryForRef(mappedArrayValue);
            // Only the array value goes through GetRealMemoryForRef; the index is used just as
            // mapped.
            IEvtalinbleValue mappedIndexValue = this.MapValueToDb(contextGroup.IndexValue, callContext);
            callContext.Add(this.GlobalTreeFactory.CreateArrayReferenceGlobalFProgramContext(callContext, kvpValue, mappedIndexValue, contextGroup));
        }
    }
}
