/*
 * Represents a call of a library function block through a called instance, with gate type
 * LibCallBlock and SrcMax as both source and destination type. It keeps the called block and the
 * library know-how, from which the standard parameters with allowed read/write are computed on
 * each access. It registers the block on the instance ident during construction. Resolving is
 * inherited unchanged and records the callables and the called instance.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using CrossRefLocation = Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    class KhpFLibraryCallNode : KhpFCallNodeCalledInstanceBase, IFLibraryCallNode
    {
        public IFBlock CalledLibBlock { get; }

        /// <summary>
        /// Expression-bodied, so the helper runs again on every read.
        /// </summary>
        public IEnumerable<IMemberInfo> StandardParametersReadWriteAllowed => GetStandardParametersReadWriteAllowed(CalledLibBlock, m_LibraryKnowHowPlus);

        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        public KhpFLibraryCallNode(IFNet fNet, ICalledInstanceInfo calledInstanceInfo, CrossRefLocation identXRefLocation, FNodeType fNodeType,
            int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable, IBlCommonFactory blCommonFactory, IUsedFModulesResolver usedFModulesResolver,
            IUsedFCommunicationResolver usedFCommunicationResolver, IFBlock calledLibBlock, ILibraryKnowHowPlus libraryKnowHowPlus, IKopFupBlFactory kopFupBlFactory)
            : base(fNet, calledInstanceInfo, fNodeType, pathNumber, fNodeConnectionsEditable, blCommonFactory, usedFModulesResolver, usedFCommunicationResolver,GateType.LibCallBlock, TypeClass.SrcMax, TypeClass.SrcMax, identXRefLocation, kopFupBlFactory)
        {
            // These null checks run after the base constructors, which have already received these
            // arguments.
            if (calledInstanceInfo == null)
                throw new ArgumentNullException(nameof(calledInstanceInfo));

            if (calledLibBlock == null)
                throw new ArgumentNullException(nameof(calledLibBlock));

            if (libraryKnowHowPlus == null)
                throw new ArgumentNullException(nameof(libraryKnowHowPlus));

            this.m_LibraryKnowHowPlus = libraryKnowHowPlus;
            CalledLibBlock = calledLibBlock;
            // The cast throws InvalidCastException if the block is not an IFCodeBlock; it runs
            // after both fields are set.
            SetPossibleCalledBlockOnLibraryIdent(calledInstanceInfo, (IFCodeBlock)calledLibBlock);
        }

        protected override bool GetIsUserCall()
        {
            return false;
        }

        protected override bool GetIsLibraryCall()
        {
            return true;
        }
    }
}
