/*
 * Represents a call of a library function, which needs no called instance, so it derives from the
 * call node base directly and takes an explicit ident wrapper. Like the instance-based library
 * call, it uses gate type LibCallBlock with SrcMax types. It keeps the called function and library
 * know-how for computing standard parameters with allowed read/write, and it registers the
 * function on the ident. Resolving records the callables and then the function as the block
 * interface.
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
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    class KhpFLibraryFunctionCallNode : KhpFCallNodeBase, IFLibraryCallNode
    {
        public IFBlock CalledLibBlock { get; }

        public IEnumerable<IMemberInfo> StandardParametersReadWriteAllowed => GetStandardParametersReadWriteAllowed(CalledLibBlock, m_LibraryKnowHowPlus);

        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        public KhpFLibraryFunctionCallNode(IFNet fNet, IFFunction calledLibFunction, IIdentWrapper identWrapper, CrossRefLocation identXRefLocation,
            FNodeType fNodeType, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable, IBlCommonFactory blCommonFactory,
            IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver, ILibraryKnowHowPlus libraryKnowHowPlus, IKopFupBlFactory kopFupBlFactory)
            : base(fNet, fNodeType, pathNumber, fNodeConnectionsEditable, blCommonFactory, usedFModulesResolver, usedFCommunicationResolver, GateType.LibCallBlock, TypeClass.SrcMax, TypeClass.SrcMax, identWrapper, identXRefLocation, kopFupBlFactory)
        {
            if (calledLibFunction == null)
                throw new ArgumentNullException(nameof(calledLibFunction));

            if (libraryKnowHowPlus == null)
                throw new ArgumentNullException(nameof(libraryKnowHowPlus));

            this.m_LibraryKnowHowPlus = libraryKnowHowPlus;
            // Stored as IFBlock, the same type the instance-based library call exposes, so both
            // serve IFLibraryCallNode alike.
            CalledLibBlock = calledLibFunction;
            SetPossibleCalledBlockOnLibraryIdent(identWrapper, calledLibFunction);
        }

        protected override void ResolveInternalKhpCallNode()
        {
            // Runs after the sealed base resolve has set the callables; the function itself
            // supplies the block interface.
            ConnectionsEdit.SetBlockInterface(CalledLibBlock);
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
