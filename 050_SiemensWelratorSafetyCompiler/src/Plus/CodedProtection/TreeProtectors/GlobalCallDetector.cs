/*
 * Walks instruction blocks depth first, collecting for each block its calls, deep calls, call
 * references and the global variables it touches. Every coded call first processes the called
 * block in full, then wires the callable's own context and copies it into the calling block's
 * context. System globals are then passed upward through the callable. One scan state is shared
 * across the recursion: it holds the block being filled and the set of blocks and callables
 * already done. Each block is configured and marked done only after its visit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Gobal means globally declared variables or instances___see IFOM.EvaluationBasePath 
    /// or local declared instances (__first parameter)
    /// </summary>
    internal sealed class GlobalCallDetector : TreeProtectorRecursiveVisitorBase<IContextScanState>
    {
        /// <summary>
        /// This is the same object passed to the Accept methods as data, because
        /// ProtectInitialBlock hands it to Visit.
        /// </summary>
        private readonly IContextScanState m_ScanState;
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;
        private readonly IInstructionBlockConfigurator m_InstructionBlockConfigurator;

        public GlobalCallDetector(IContextScanState scanState, IInterfaceValueFactory interfaceValueFactory, IInstructionBlockConfigurator instructionBlockConfigurator)
        {
            m_ScanState = scanState;
            m_InterfaceValueFactory = interfaceValueFactory;
            m_InstructionBlockConfigurator = instructionBlockConfigurator;
        }

        #region TreeProtectorRecursiveVisitorBase implementation

        /// <summary>
        /// This method is re-entered for callee blocks during a parent's visit, which is why the
        /// current block is saved and restored around the visit.
        /// </summary>
        protected override void ProtectInitialBlock(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null)
            {
                throw new ArgumentNullException("instructionBlock");
            }

            // Already processed blocks are skipped, so a block called from several places is
            // scanned only once.
            if (m_ScanState.HasBeenProgressed(instructionBlock))
            {
                return;
            }

            IInstructionBlock parentInstructionBlock = null;
            if (m_ScanState.HasCurrentInstructionBlock)
            {
                parentInstructionBlock = m_ScanState.CurrentInstructionBlock;
            }

            // The finally block restores the caller's block even when the visit throws, so the
            // remaining instructions of the parent still write into the parent's context.
            try
            {
                m_ScanState.SetCurrentInstructionBlock(instructionBlock);
                instructionBlock.Visit(this, m_ScanState);
            }
            finally
            {
                if (parentInstructionBlock == null)
                {
                    m_ScanState.ClearCurrentInstructionBlock();
                }
                else
                {
                    m_ScanState.SetCurrentInstructionBlock(parentInstructionBlock);
                }

                // Configure and AddProgressed run only after the parent has been restored, so a
                // block counts as done only once its whole subtree has been visited.
                m_InstructionBlockConfigurator.Configure();
                m_ScanState.AddProgressed(instructionBlock);
            }
        }

        protected override bool Accept(IContextScanState data, IMacroInstruction macro)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");

            }

            if (macro == null)
            {
                throw new ArgumentNullException("macro");
            }

            IInstructionBlockEdit currentBlock = data.CurrentInstructionBlock;

            ICodedTree macroTree = macro.CodedTree;

            // Only elementary members whose type is GlobalVariable are recorded; locals and other
            // value kinds pass through unrecorded.
            foreach (IEvtalinbleValue evtalinbleValue in GetEvtalinbleValuesOf(macro))
            {
                if (evtalinbleValue.ValueType == InterfaceValueType.GlobalVariable)
                {
                    currentBlock.AddGlobalAccessesWhichAreFlaggedLocalIdb(new[] { evtalinbleValue });
                    macroTree.UsedVariableState.AddUsed(evtalinbleValue);
                }
            }
            
            // Every macro is accepted; this method only collects and never filters.
            return true;
        }

        protected override bool Accept(IContextScanState data, IGenericInstruction generic)
        {
            if (generic == null)
            {
                throw new ArgumentNullException("generic");
            }

            // Non-call instructions fall straight through to the macro handling below.
            if (generic.IsCall)
            {
                // Calls without a callable, or to callables that are not coded, return early.
                // Their parameters are therefore not scanned for global variables.
                if (!generic.CallParameter.Value.HasCallable)
                {
                    return true;
                }

                var callable = generic.CallParameter.Value.Callable;

                if (!callable.IsCoded)
                {
                    return true;
                }

                // The child is processed first so that its call context and system globals are
                // complete before they are wired and copied into the current block.
                ProcessChildInstructionBlock(data, generic.CalledBlock);

                AddCallableContextToMyInstructionBlockContext(data, callable);

                AddAndWireSystemGlobals(data, callable);
            }
            
            return Accept(data, (IMacroInstruction)generic);
        }

        #endregion

        /// <summary>
        /// Fills the callable's own call context from its code block's context. Deep references are
        /// rewired to this callable, and references that cannot be rewired are dropped. The cast
        /// throws InvalidCastException if the call context is not editable.
        /// </summary>
        private void WireCallable(ICallable callable)
        {
            IInstructionBlock instructionBlock = callable.CodeBlock;
            ICallContextEdit calledCallContext = (ICallContextEdit)callable.CallContext;

            calledCallContext.AddCall(instructionBlock.CallContext.CalledInstructionBlocks.ToArray());
            calledCallContext.AddCallDeep(instructionBlock.CallContext.CalledInstructionBlocksDeep.ToArray());
            
            calledCallContext.AddCallReferenceDeep(FindInContextFor(callable, instructionBlock.CallContext.CallReferencesDeep).ToArray());
        }

        /// <summary>
        /// Records the callable's code block as both a direct and a deep call, together with all of
        /// its deep calls. It also records the callable itself as a direct reference, and the
        /// callable plus its deep references as deep references.
        /// </summary>
        private void CopyCallableContextToMyContext(IContextScanState data, ICallable callable)
        {
            ICallContextEdit myCallContext = data.CurrentCallContextOfInstructionBlock;

            myCallContext.AddCall(callable.CodeBlock);
            myCallContext.AddCallDeep(callable.CodeBlock);

            myCallContext.AddCallDeep(callable.CallContext.CalledInstructionBlocksDeep.ToArray());

            myCallContext.AddCallReference(callable);

            var callableAndReferenceOfCallables = (new IBlockEvtalinble[] { callable }).Concat(callable.CallContext.CallReferencesDeep).ToArray();
            
            myCallContext.AddCallReferenceDeep(callableAndReferenceOfCallables);
        }

        /// <summary>
        /// The selection is lazy and is evaluated only when the receiving Add method enumerates it.
        /// </summary>
        private IEnumerable<IEvtalinbleValue> WireToMyContext(ICallable callable, IEnumerable<IEvtalinbleValue> globals)
        {
            return globals.Select(t => WireToMyContext(t, callable));
        }

        private void AddAndWireSystemGlobals(IContextScanState data, ICallable callable)
        {
            //Remember it under Callable, it is used by pouinstance handling
            callable.AddSystemGlobalUnderMyContextDeep(WireToMyContext(callable, callable.CodeBlock.SystemGlobalsUnderMyContext));
            // The current block takes the callable's accumulated system globals. Because callees
            // are handled first, globals from nested calls reach each caller level by level.
            data.CurrentInstructionBlock.AddSystemGlobalUnderMyContextDeep(callable.SystemGlobalsUnderMyContext);
        }

        private void ProcessChildInstructionBlock(IContextScanState data, IInstructionBlock childBlock)
        {
            if (!data.HasBeenProgressed(childBlock))
            {
                ProtectInitialBlock(childBlock);
            }
        }

        /// <summary>
        /// Parameters without a value and non-evtalinble values are skipped. Structured values are
        /// expanded to their elementary members, so a value with three elementary members
        /// contributes three entries.
        /// </summary>
        private IEnumerable<IEvtalinbleValue> GetEvtalinbleValuesOf(IMacroInstruction macro)
        {
            return macro.InterfaceParameters
                   .Where(t => t.HasValue).Select(t => t.Value)
                   .OfType<IEvtalinbleValue>()
                   .SelectMany(t => t.AllContainedElementaryMembers)
                   .OfType<IEvtalinbleValue>();
        }

        /// <summary>
        /// Wiring happens once per callable, guarded by the progressed set, but copying runs for
        /// every calling block so that each caller gets the entries.
        /// </summary>
        private void AddCallableContextToMyInstructionBlockContext(IContextScanState data, ICallable callable)
        {
            //If not yet done. Do as for a regular progress...
            if (!data.HasBeenProgressed(callable))
            {
                //This completes the call context for the child. The child is treated as a regular one wired directly inside where we are
                WireCallable(callable);
                // Marking the callable prevents a second call to the same instance from appending
                // the same entries to its context again.
                data.AddProgressed(callable);
            }

            //Copy the my childs instruction block context to my instruction block context.
            CopyCallableContextToMyContext(data, callable);
        }

        ///<summary>
        /// Wire isCoding and Call-Nodes to usable nodes in current context
        /// To a captured local call parameter, nothing is rewired. Is always available
        ///</summary>
        private IEnumerable<IBlockEvtalinble> FindInContextFor(ICallable callable, IEnumerable<IBlockEvtalinble> blockEvtalinblesOfInstructionBlock)
        {
            // References that are not IBlockEvtalinbleWiring are dropped rather than passed on
            // unchanged.
            foreach (IBlockEvtalinble blockEvtalinble in blockEvtalinblesOfInstructionBlock)
            {
                var wiring = blockEvtalinble as IBlockEvtalinbleWiring;
                if (wiring != null)
                {
                    // WireTo returns the reference bound to the given callable. The sequence is
                    // evaluated by the ToArray call in WireCallable.
                    yield return wiring.WireTo(callable);
                }
            }
        }

        private IEvtalinbleValue WireToMyContext(IEvtalinbleValue global, ICallable wireTo)
        {
            // Wire to instance of Pou-Instance-Interface-Value if the value is a DataMember or a member of a complex variable
            if (global.HasDataMember && global.CompileIntefaceMember.IsMemberOfMultiInstanceDeep && !global.BlockEvtalinble.HasDataBlock)
            {
                //We need a callable instance. This is our current block or a new one which is a copy of the callable instance
                return m_InterfaceValueFactory.CreateInterfaceInstanceValueForGlobal(wireTo, global.CompileIntefaceMember, wireTo.CodeBlock.CodedTree);
            }
            
            // Values that fail any of the three conditions are passed through as the same object.
            return global;
        }
    }
}
