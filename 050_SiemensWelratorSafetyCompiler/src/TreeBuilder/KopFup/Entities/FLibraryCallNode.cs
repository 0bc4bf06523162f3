/*
 * Represents a call of a library block, either a function call or a generic interface call, in a
 * safety network. The called block is chosen once by the first selection strategy that accepts the
 * generic interface, and both it and its interface are cached. Setup() needs that generic
 * interface and runs first. It stores instance info, the block interface and the callables, then
 * derives the input, in/out and output counts. Contact operand types are then read from the cached
 * interface by parameter position, with an optional EN slot first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Common.FOM.TypeData.Extensions;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    /// <summary>
    /// Represents a call node for a library block. This call could be a function call or a call of a generic interface block (i.e. F_SendD etc.).
    /// </summary>
    internal class FLibraryCallNode : FCallNodeBase, IFLibraryCallNode
    {
        /// <summary>
        /// Only generic interface and function call gates are handled here.
        /// </summary>
        public static readonly IEnumerable<GateType> SupportedGateTypes = CreateReadOnlyGateTypes(GateType.GenericInterface, GateType.FunctionCall);

        /// <summary>
        /// Tried in order; GetBlock uses the first one whose CanSelect accepts the generic
        /// interface.
        /// </summary>
        private readonly IEnumerable<ILibBlockSelectionStrategy> m_SelectionStrategies;
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        /// <summary>
        /// Filled lazily by GetBlock and then reused for every later access.
        /// </summary>
        private IFBlock m_Block;
        /// <summary>
        /// Filled by GetBlockInterface during Setup(); FindOperandTypeForContactNodeInternal reads
        /// it directly, so it needs Setup() to have run.
        /// </summary>
        private IBlockInterface m_BlockInterface;

        public FLibraryCallNode(IClassicNode classicNode, IFNet fNet, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable, 
            IBlCommonFactory blCommonFactory, IEnumerable<ILibBlockSelectionStrategy> selectionStrategies, IUsedFModulesResolver usedFModulesResolver, 
            IUsedFCommunicationResolver usedFCommunicationResolver, ILibraryKnowHowPlus libraryKnowHowPlus, IKopFupBlFactory kopFupBlFactory)
            : base(classicNode, fNet, FNodeType.FLibraryCallNode, pathNumber, fNodeConnectionsEditable, blCommonFactory, SupportedGateTypes, 
                   usedFModulesResolver, usedFCommunicationResolver, kopFupBlFactory)
        {
            if (selectionStrategies == null)
            {
                throw new ArgumentNullException("selectionStrategies");
            }
            if (libraryKnowHowPlus == null)
            {
                throw new ArgumentNullException("libraryKnowHowPlus");
            }

            m_SelectionStrategies = selectionStrategies;
            m_LibraryKnowHowPlus = libraryKnowHowPlus;

        }

        #region Properties

        protected override Boolean GetIsLibraryCall()
        {
            return true;
        }

        protected override Boolean GetIsUserCall()
        {
            return false;
        }


        protected override Boolean GetHasIdent()
        {
            return ClassicNode.GenericInterface != null;
        }

        protected override IIdentWrapper GetIdent()
        {
            // The ident is rebuilt on each call and linked to the called block; the cast throws
            // InvalidCastException if the selected block is not an IFCodeBlock.
            IIdentWrapper ident = BlCommonFactory.CreateFailsafeIdent(ClassicNode.GenericInterface);            
            SetPossibleCalledBlockOnLibraryIdent(ident, (IFCodeBlock)CalledLibBlock);
            return ident;
        }

        public IFBlock CalledLibBlock
        {
            get
            {
                CheckForDisposed();
                return GetBlock();
            }
        }

        /// <summary>
        /// Recomputed from the called block and the know-how source on every access rather than
        /// cached.
        /// </summary>
        public IEnumerable<IMemberInfo> StandardParametersReadWriteAllowed 
        {
            get 
            {
                return GetStandardParametersReadWriteAllowed(this.CalledLibBlock, m_LibraryKnowHowPlus);
            }
        }
        #endregion Properties

        #region Methods
        protected override void Setup()
        {
            // Every later step reads the generic interface, so its absence stops setup at once.
            if (ClassicNode.GenericInterface == null)
            {
                throw new InvalidOperationException("A genericInterface call node has no generic interface!");
            }

            // Instance info is recorded only when the classic node carries an ident; otherwise the
            // node has no called instance.
            if (ClassicNode.Ident != null)
            {
                var calledInstanceInfo = CreateCalledInstanceInfo(ClassicNode.Ident);
                ConnectionsEdit.SetCalledInstanceInfo(calledInstanceInfo, ClassicNode.XRefLocation.Value);
            }
            
            ConnectionsEdit.SetBlockInterface(GetBlock());
            ConnectionsEdit.SetPlainCallables(FNet.ParentContentBlock.Callables);

            // With EN/ENO, index 0 of the parameters is the enable input, which the lookup in
            // FindOperandTypeForContactNodeInternal relies on.
            FirstIndexIsEn = ClassicNode.GenericInterface.LibraryElementServices.EnEno;

            SetupCounts();
        }

        protected override TypeClass FindOperandTypeForContactNodeInternal(IFNode fNode)
        {
            // For example, with EN/ENO an overall index of 3 becomes 2 after skipping EN, and
            // index 0 always gives Bool.
            int index = GetOverallIndex(fNode);

            if (ClassicNode.GenericInterface.LibraryElementServices.EnEno)
            {
                if (index == 0)
                {
                    return TypeClass.Bool;
                }
                index--;
            }
            return m_BlockInterface.Children.ElementAt(index).TypeData.OperandType;
        }

        #region Count Helper
        private void SetupCounts()
        {
            var blockInterface = GetBlockInterface();

            SetupInputCount(blockInterface);
            SetupInOutCount(blockInterface);
            SetupOutputCount(blockInterface);
        }

        private IFBlock GetBlock()
        {
            if (m_Block == null)
            {
                // First throws InvalidOperationException when no strategy accepts the generic
                // interface; the selection also depends on the source and destination types and
                // the CPU of the parent block.
                var block = m_SelectionStrategies.First(t => t.CanSelect(ClassicNode.GenericInterface)).
                    Select(ClassicNode.SrcType, ClassicNode.DestType, ClassicNode.GenericInterface, FNet.ParentBlock.FBlock.FCpu);
                m_Block = block;
            }
            return m_Block;
        }

        private IBlockInterface GetBlockInterface()
        {
            if (m_BlockInterface == null)
            {
                m_BlockInterface = GetBlock().BlockInterface;
            }
            return m_BlockInterface;
        }

        private void SetupInputCount(IBlockInterface blockInterface)
        {
            InputsCount = blockInterface.Inputs.Children.Count();
        }

        private void SetupInOutCount(IBlockInterface blockInterface)
        {
            InOutsCount = blockInterface.InOuts.Children.Count();
        }

        private void SetupOutputCount(IBlockInterface blockInterface)
        {
            OutputsCount = blockInterface.Outputs.Children.Count();
            // Return values count as outputs, for example 2 outputs plus 1 return gives 3 and sets
            // HasRetVal.
            if (blockInterface.HasReturns)
            {
                OutputsCount += blockInterface.Returns.Children.Count();
                HasRetVal = true;
            }
            //For type functions the function call has no out parameters.
            if (ClassicNode.Parent != null && ClassicNode.Parent.GateType != GateType.TypeFunctionCall && ClassicNode.Parent.GateType != GateType.TypeFunction)
            {
                // One output is dropped when a parent exists and is neither TypeFunctionCall nor
                // TypeFunction, so the 3 above becomes 2; with no parent nothing is subtracted.
                OutputsCount -= 1;
            }
        }
        #endregion Count Helper

        #endregion Methods

        public override String Name
        {
            get
            {
                // Falls back to the base name only when there is no generic interface.
                if (ClassicNode.GenericInterface != null)
                {
                    return ClassicNode.GenericInterface.Name;
                }

                return base.Name;
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            // Only the cached interface is dropped, after base disposal.
            m_BlockInterface = null;
        }

        /// <summary>
        /// Double dispatch to the visitor overload for FLibraryCallNode; a null visitor throws
        /// ArgumentNullException.
        /// </summary>
        public override TResult Accept<TData, TResult>(IFNodeVisitor<TData, TResult> visitor, TData data)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }
            return visitor.Visit(this, data);
        }
    }
}
