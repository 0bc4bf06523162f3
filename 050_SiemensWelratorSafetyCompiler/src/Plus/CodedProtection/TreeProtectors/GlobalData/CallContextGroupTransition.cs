/*
 * Turns a call context group into call structures of the global tree. Transform takes the group's
 * elements in a fixed order: read inputs are added, call-written cut points are marked as written
 * and reference elements are wired. Then a call context for the called block is created and
 * registered with that block's context. After that, written cut points are added and call-decident
 * cut points are marked as written. Every step works on the same variable context state, so later
 * steps see what earlier ones stored in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData 
{
    internal class CallContextGroupTransition : GlobalContextGroupTransitionBase<ICallContextGroup> 
    {
        /// <summary>
        /// Set once from the coded tree in the constructor and used to find the block context of
        /// each called code block.
        /// </summary>
        private readonly IGlobalFProgramContext m_GlobalFProgramContext;

        public CallContextGroupTransition(
          Func<IGlobalContextGroup, bool> handlesContextGroup,
          IGlobalTreeFactory globalTreeFactory,
          IInterfaceValueFactory interfaceValueFactory,
          ICodedTree codedTree)
          : base(handlesContextGroup, globalTreeFactory, interfaceValueFactory, codedTree) 
        {
            m_GlobalFProgramContext = codedTree.GlobalFProgramContext;
        }

        protected override void Transform(
          IVariableContextState variableContextState,
          IBlockContextGroup blockContextGroup,
          IGlobalFProgramCallContext callContext,
          ICallContextGroup callContextGroup) 
        {
            // The order of these six steps matters: read inputs, call-written cut points and
            // reference wirings enter the shared state before the call is registered with it,
            // while written and call-decident cut points are handled only after the call. An
            // element that matches none of the filters, such as an input that is not read, is
            // skipped.
            this.AddElements(variableContextState, callContextGroup.Where(t =>
                t.NodeType == GlobalContextNodeType.GLOBAL_CONTEXT_INPUT && t.DirectionType == GlobalContextDirectionType.GLOBAL_CONTEXT_READ), callContext);
            this.SetAsCallWritten(variableContextState, callContextGroup.Where(t =>
                t.NodeType == GlobalContextNodeType.GLOBAL_CONTEXT_CUT && t.DirectionType == GlobalContextDirectionType.GLOBAL_CONTEXT_CALL_WRITTEN), callContext);
            this.AddRefElements(variableContextState, callContextGroup.Where(t =>
                t.NodeType == GlobalContextNodeType.GLOBAL_CONTEXT_REF), callContext);
            this.TransistAndRegisterCall(variableContextState, callContext, callContextGroup);
            this.AddElements(variableContextState, callContextGroup.Where(t =>
                t.NodeType == GlobalContextNodeType.GLOBAL_CONTEXT_CUT && t.DirectionType == GlobalContextDirectionType.GLOBAL_CONTEXT_WRITTEN), callContext);
            this.SetAsCallWritten(variableContextState, callContextGroup.Where(t =>
                t.NodeType == GlobalContextNodeType.GLOBAL_CONTEXT_CUT && t.DirectionType == GlobalContextDirectionType.GLOBAL_CONTEXT_CALL_DECIDENT), callContext);
        }

        /// <summary>
        /// Maps each element and records it as written in the state, with a context that AddContext
        /// builds from the caller's calculation context and the element; an empty sequence does
        /// nothing.
        /// </summary>
        private void SetAsCallWritten(
          IVariableContextState variableContextState,
          IEnumerable<IGlobalContextElement> elements,
          IGlobalFProgramCallContext currentCallContext) 
        {
            foreach (IGlobalContextElement element in elements) 
            {
                IEvtalinbleValue evtalinbleValue = MapElementToDb(element, currentCallContext);
                variableContextState.SetWrite(evtalinbleValue, this.AddContext(currentCallContext.CalculationContext, element));
            }
        }

        /// <summary>
        /// Builds the call context of the called block and registers it with that block's context,
        /// choosing the form by group type. A call instance passes the DInt offset and propagation
        /// expectation indexes, and the returned link goes to the caller. A jump correction passes
        /// only the propagation index, and the returned call with propagation goes to the caller.
        /// Any other type is registered plainly, and the new call context itself is added.
        /// </summary>
        private void TransistAndRegisterCall(
          IVariableContextState variableContextState,
          IGlobalFProgramCallContext callContext,
          ICallContextGroup callContextGroup) 
        {
            IGlobalFProgramBlockContext globalFProgramBlockContext = m_GlobalFProgramContext.GetBlockContext(callContextGroup.CalledCodeBlock);
            ICalculationContext callCalculationContext = variableContextState.GetCalculationContext(callContextGroup, callContext.CalculationContext);
            // The new context keeps the caller's block context group, gets a calculation context
            // the state derives from the caller's, and gets the callable resolved against the
            // caller's evtalinble.
            IGlobalFProgramCallContext globalFProgramCallContext = GlobalTreeFactory.CreateGlobalFProgramCallContext(callContext.BlockContext.BlockContextGroup, globalFProgramBlockContext, callCalculationContext, WireCallable(callContext.CallEvtalinble, callContextGroup.Callable), callContextGroup.LocalCallNumberOfCallable);
            if (callContextGroup.GlobalContextGroupType == GlobalContextGroupType.GLOBAL_CONTEXT_CALL_INSTANCE)
            {
                IGlobalFProgramCallLink fProgramCallLink = globalFProgramBlockContext.RegisterCall(callContextGroup.GlobalContextDbDIntOffsetIndex, callContextGroup.GlobalContextDbPropagationExpectationIndex, globalFProgramCallContext, variableContextState);
                callContext.Add(fProgramCallLink);
            }
            else if (callContextGroup.GlobalContextGroupType == GlobalContextGroupType.GLOBAL_CONTEXT_JUMP_CORRECTION)
            {
                IGlobalFProgramCallWithPropagation fProgramCallWithPropagation = globalFProgramBlockContext.RegisterCall(globalFProgramCallContext, callContextGroup.GlobalContextDbPropagationExpectationIndex, variableContextState);
                callContext.Add(fProgramCallWithPropagation);
            }
            else
            {
                globalFProgramBlockContext.RegisterCall(globalFProgramCallContext, variableContextState);
                callContext.Add(globalFProgramCallContext);
            }
        }


        /// <summary>
        /// For each reference element the real memory of Value is resolved and AdditionalValue is
        /// mapped. The state stores that pair through SetRealMemoryForRef, and a wiring context for
        /// the same pair is added to the call context.
        /// </summary>
        private void AddRefElements(
          IVariableContextState variableContextState,
          IEnumerable<IGlobalContextElement> refElements,
          IGlobalFProgramCallContext callContext) 
        {
          foreach (IGlobalContextElement refElement in refElements) 
          {
            IEvtalinbleValue realMemoryForRef = this.GetRealMemoryForRefValue(refElement.Value, variableContextState, callContext);
            IEvtalinbleValue evtalinbleValue = this.MapValueToDb(refElement.AdditionalValue, callContext);
            variableContextState.SetRealMemoryForRef(realMemoryForRef, evtalinbleValue);
            IReferenceWiringContext referenceWiringContext = this.GlobalTreeFactory.CreateReferenceWiringContext(realMemoryForRef, evtalinbleValue);
            callContext.Add(referenceWiringContext);
          }
        }

        /// <summary>
        /// A value that already has a block evtalinble is used as it is, and it must then have a
        /// data block; any other value is mapped and looked up as a reference.
        /// </summary>
        private IEvtalinbleValue GetRealMemoryForRefValue(
          IInterfaceValue value,
          IVariableContextState variableContextState,
          IGlobalFProgramCallContext callContext) 
        {
          if (value is IEvtalinbleValue evtalinbleValue) {
            if (!evtalinbleValue.BlockEvtalinble.HasDataBlock)
              throw new InvalidOperationException("Tried to get a real memory without a datablock");
            return evtalinbleValue;
          }
          return variableContextState.GetRealMemoryForRef(this.MapValueToDb(value, callContext));
        }

        /// <summary>
        /// A multi-instance callable is resolved to the one child evtalinble of the current
        /// instance that holds it; any other callable is used directly as the evtalinble.
        /// </summary>
        private IBlockEvtalinble WireCallable(
          IBlockEvtalinble currentEvtalinble,
          ICallable callable) 
        {
          if (callable.HasMultiInstance) {
            if (currentEvtalinble == null)
              throw new InvalidOperationException("Something went terrible wrong. An uncalled instance has a multiinstance!");
            // Single throws InvalidOperationException when no child, or more than one, has a
            // callable equal to this one.
            return currentEvtalinble.BlockEvtalinbles.Single((Func<IBlockEvtalinble, bool>) (t =>
            {
                if (!t.HasCallable)
                  return false;
                return t.Callable.Equals(callable);
            }));
          }
          // The cast throws InvalidCastException for a callable that is not also a block
          // evtalinble.
          return (IBlockEvtalinble) callable;
        }
    }
}
