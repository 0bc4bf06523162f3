/*
 * Describes a call of a user block. Setup takes the input, in/out and output counts from the
 * classic node's sections and adds one output for a return value. It then marks the first index as
 * the enable and records the called block interface and the callables of the enclosing block, plus
 * the called instance for a function block. Operand types for connected contact nodes come from
 * the block interface: BOOL for the enable, the matching parameter's type otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Factories.TreeBuilder.KopFup.Entities;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using GateType = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    class FUserCallNode : FCallNodeBase
    {
        public static readonly IEnumerable<GateType> SupportedGateTypes = CreateReadOnlyGateTypes(GateType.UserCallBlock);
        // The overall index of the enable input (the parameters follow it), as FNumericEnableNode numbers its sons.
        private const int EnIndex = 0;

        public FUserCallNode(IClassicNode classicNode, IFNet fNet, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable,
            IBlCommonFactory blCommonFactory, IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver,
            IKopFupBlFactory kopFupBlFactory)
            : base(classicNode, fNet, FNodeType.FUserCall, pathNumber, fNodeConnectionsEditable, blCommonFactory, SupportedGateTypes, usedFModulesResolver, usedFCommunicationResolver,
            kopFupBlFactory)
        {
        }

        protected override bool GetIsUserCall()
        {
            return true;
        }

        protected override bool GetIsLibraryCall()
        {
            return false;
        }

        private bool IsFbBlock
        {
            get
            {
                // An ident is required here; SetupIndices relies on it being an
                // ICodeBlockCallWrapper.
                if (!HasIdent)
                    throw new InvalidOperationException("A call box has no ident!");
                // True only when the wrapped code block is an IFFunctionBlock; any other ident
                // gives false.
                return Ident is ICodeBlockCallWrapper && ((ICodeBlockCallWrapper)Ident).CodeBlock is IFFunctionBlock;
            }
        }

        private IBlockInterfaceInfo BlockInterfaceInfo
        {
            get
            {
                // The interface info is read from the first son's ident on every access, so it is
                // not cached.
                IBlockInterfaceInfo info = ClassicNode.FirstSon.Ident as IBlockInterfaceInfo;
                if (info == null)
                    throw new ArgumentException("The block interface info is null!");
                return info;
            }
        }

        private bool HasReturnValue
        {
            get
            {
                // Any parameter in the Return section counts; Setup uses this to add one output
                // beyond the counted sections.
                return BlockInterfaceInfo.BlockParameterInfos.Count(t => t.Section == Section.Return) > 0;
            }
        }

        protected override void Setup()
        {
            // When CountSections fails, no count is written and the node cannot be set up.
            if (!SetCountsOverNodeSections())
                throw new InvalidOperationException("Cannot get counts for a pure call gate!");
            if (HasReturnValue)
                OutputsCount++;
            SetupIndices();
        }

        protected override TypeClass FindOperandTypeForContactNodeInternal(IFNode fNode)
        {
            int index = GetOverallIndex(fNode);
            if (index == EnIndex)
                return TypeClass.BOOL;
            // Parameters are numbered from 1 after the enable: overall index 3 maps to
            // BlockParameterInfos[2].
            return BlockInterfaceInfo.BlockParameterInfos[index - 1].Type.TypeClass;
        }

        private bool SetCountsOverNodeSections()
        {
            int inputsCount, outputsCount, inOutsCount;
            bool result = ClassicNode.CountSections(out inputsCount, out outputsCount, out inOutsCount);
            if (result)
            {
                InputsCount = inputsCount;
                InOutsCount = inOutsCount;
                OutputsCount = outputsCount;
            }
            return result;
        }

        private void SetupIndices()
        {
            FirstIndexIsEn = true;
            // Only a function block call has an instance; its node is the right neighbour of the
            // first son, and its XRefLocation is unwrapped with Value.
            if (IsFbBlock)
            {
                IClassicNode calledInstanceNode = ClassicNode.FirstSon.Right;
                ICalledInstanceInfo calledInstanceInfo = CreateCalledInstanceInfo(calledInstanceNode.Ident);
                ConnectionsEdit.SetCalledInstanceInfo(calledInstanceInfo, calledInstanceNode.XRefLocation.Value);
            }

            // Unlike the check in IsFbBlock, this cast is unconditional and throws
            // InvalidCastException if Ident is not an ICodeBlockCallWrapper.
            ConnectionsEdit.SetBlockInterface(((ICodeBlockCallWrapper)Ident).CodeBlock);
            ConnectionsEdit.SetPlainCallables(FNet.ParentContentBlock.Callables);
        }

        public override TResult Accept<TData, TResult>(IFNodeVisitor<TData, TResult> visitor, TData data)
        {
            if (visitor == null)
                throw new ArgumentNullException(nameof(visitor));
            return visitor.Visit(this, data);
        }
    }
}
