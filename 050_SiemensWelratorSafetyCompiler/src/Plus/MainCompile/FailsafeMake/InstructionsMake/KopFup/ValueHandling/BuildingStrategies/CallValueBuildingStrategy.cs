/*
 * Builds the interface value for a call instruction's instance parameter by choosing the callable
 * instance the call runs against, appending the coded call to it and wrapping it in a call value.
 * Build picks one of three cases. When the called plain block is an IFFunction, it resolves a
 * member of the caller's compile interface named after that plain block. A single-instance call
 * uses the coded counterpart of the plain instance data block and records it as a used system
 * block of the runtime group. A multi-instance call uses the caller member named after the
 * component plus "_C". Build ignores its own arguments and uses the coded tree and runtime group
 * stored by the constructor.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.Caching;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System;
using ICompileInterfaceMember = global::Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    internal class CallValueBuildingStrategy : IInterfaceValueBuildingStrategy
    {
        private readonly IFRuntimegroup m_Runtimegroup;
        private readonly ICodedTree m_CodedTree;
        private readonly IGenericInstruction m_CallInstruction;
        private readonly IDataForStrategies m_DataForStrategies;

        public CallValueBuildingStrategy(IFNode fNode, IInterfaceValueFactory interfaceValueFactory, IFFunctionBlock calledCodedBlock, IFRuntimegroup runtimegroup, ICodedTree codedTree, IGenericInstruction callInstruction, IDataForStrategies dataForStrategies)
        {
            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }
            if (callInstruction == null)
            {
                throw new ArgumentNullException("callInstruction");
            }
            // Build relies on CodedCall and on the parent instruction block, which only a call
            // instruction supplies, so any other instruction is rejected here.
            if (!callInstruction.IsCall)
            {
                throw new ArgumentOutOfRangeException("callInstruction", "Must be a call");
            }

            m_Runtimegroup = runtimegroup;
            m_CodedTree = codedTree;
            m_CallInstruction = callInstruction;
            m_DataForStrategies = dataForStrategies;
            FNode = fNode;
            InterfaceValueFactory = interfaceValueFactory;
            CalledCodedBlock = calledCodedBlock;
        }

        private IFNode FNode { get; }
        private IInterfaceValueFactory InterfaceValueFactory { get; }
        private IFFunctionBlock CalledCodedBlock { get; }
        private IFFunctionBlock CallerCodeBlock { get { return (IFFunctionBlock)((IInstructionBlock)m_CallInstruction.Parent).Block; } } // a call's parent is its instruction block, as the propagation factory casts it

        public IInterfaceValue Build(ICodedTree codedTree, IFRuntimegroup runtimegroup)
        {
            ICallable calledInstanceDataBlock;

            // Function calls have no instance data block of their own, so their instance is taken
            // from a member of the caller's interface.
            if (IsFunctionCall)
            {
                calledInstanceDataBlock = GetFcMultiInstance();
            }
            else if (!FNode.Connections.CalledInstanceInfo.IsMultiInstance)
            {
                // The instance data block named by the connection belongs to the plain program, so
                // it is first mapped to its coded block before the callable is fetched for the
                // runtime group.
                calledInstanceDataBlock = GetInstance(GetCodedInstanceDataBlock(FNode.Connections.CalledInstanceInfo.InstanceDataBlock));

                // Only this branch registers a system block, because multi-instance and function
                // cases live inside the caller's own data.
                m_CodedTree.UsedSystemBlocks.AddCodedSystemBlockForRuntimegroup(calledInstanceDataBlock, m_Runtimegroup);
            }
            else
            {
                // Example: a component named Motor1 resolves the caller's compile interface member
                // Motor1_C.
                calledInstanceDataBlock = GetInstance(FNode.Connections.CalledInstanceInfo.MultiInstanceAccess.ComponentName + "_C");
            }

            // Append puts the call after any calls already added, so the instance keeps calls in
            // the order Build is invoked for them.
            calledInstanceDataBlock.AddCall(m_CallInstruction.CodedCall, CallOrderInsertionMode.Append);
            
            return InterfaceValueFactory.CreateCallValue(calledInstanceDataBlock);
        }

        private IFInstanceDataBlock GetCodedInstanceDataBlock(IFInstanceDataBlock instanceDataBlock)
        {
            // The plain instance block's extension must be an IFPlainBlock, otherwise the cast
            // throws InvalidCastException.
            return ((IFPlainBlock)instanceDataBlock.FBlockExtension).CodedBlock.GetFBlock<IFInstanceDataBlock>();
        }

        private ICallable GetFcMultiInstance()
        {
            IFBlock fBlockForMultiinstanceAccess = CalledCodedBlock.GetFBlockExtension<IFCodedBlock>().PlainBlock.FBlock;

            // In a protected and locked plain block the member was named after the block's old
            // name, so the reversed table maps the block back to that name; a block missing from
            // the table makes the dictionary lookup throw.
            var multiinstanceName = m_DataForStrategies.IsPlainUserKnowHowProtectedAndLocked ? m_DataForStrategies.ReversedPlainNameLut[(IOfflineBlockBase)fBlockForMultiinstanceAccess] : fBlockForMultiinstanceAccess.Name;

            return GetInstance(multiinstanceName);
        }

        private ICallable GetInstance(string multiinstanceName)
        {
            // The callable is keyed by the caller's compile interface member, so every call to the
            // same member name resolves the same entry in the coded tree.
            return m_CodedTree.GetOrCreateEvtalinble<ICallable>(GetMultInstanceMember(multiinstanceName));
        }

        private ICallable GetInstance(IFInstanceDataBlock calledInstance)
        {
            return m_CodedTree.GetOrCreateCallable(m_Runtimegroup, calledInstance);
        }

        private ICompileInterfaceMember GetMultInstanceMember(string multiinstanceName)
        {
            return CallerCodeBlock.CompileInterface.GetCompileInterfaceMember(multiinstanceName);
        }

        private bool IsFunctionCall
        {
            get
            {
                // The decision rests on the plain block behind the called coded block, not on the
                // coded block itself.
                return CalledCodedBlock.GetFBlockExtension<IFCodedBlock>().PlainBlock.FBlock is IFFunction;
            }
        }
    }
}
