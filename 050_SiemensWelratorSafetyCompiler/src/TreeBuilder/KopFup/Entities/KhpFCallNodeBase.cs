/*
 * Base for call nodes built from an ident wrapper and a cross-reference location supplied by the
 * caller, instead of being read from a classic node. It reports itself as a call that has an
 * ident. Its sealed resolve first records the callables of the enclosing block, then runs the
 * ResolveInternalKhpCallNode hook for subclass-specific connections.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using CrossRefLocation = Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    abstract class KhpFCallNodeBase : KhpFNodeBase
    {
        private readonly IIdentWrapper m_IdentWrapper;
        private readonly CrossRefLocation m_XRefLocation;

        protected KhpFCallNodeBase(IFNet fNet, FNodeType fNodeType, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable, IBlCommonFactory blCommonFactory,
            IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver, GateType gateType, TypeClass srcType, TypeClass destType, IIdentWrapper identWrapper, CrossRefLocation xRefLocation, IKopFupBlFactory kopFupBlFactory)
            : base(fNet, fNodeType, pathNumber, fNodeConnectionsEditable, blCommonFactory, usedFModulesResolver, usedFCommunicationResolver, gateType, srcType, destType, kopFupBlFactory)
        {
            m_IdentWrapper = identWrapper;
            m_XRefLocation = xRefLocation;
        }

        protected override bool GetIsCall()
        {
            return true;
        }

        protected sealed override void ResolveInternal()
        {
            ConnectionsEdit.SetPlainCallables(FNet.ParentContentBlock.Callables);
            ResolveInternalKhpCallNode();
        }

        /// <summary>
        /// Empty by default; overrides add called-instance or block-interface data after the
        /// callables are set.
        /// </summary>
        protected virtual void ResolveInternalKhpCallNode()
        { }

        protected override CrossRefLocation GetXRefLocation()
        {
            return m_XRefLocation;
        }

        protected override bool GetHasXRefLocation()
        {
            CrossRefLocation xRefLocation = m_XRefLocation;
            // A location equal to the default value counts as none.
            return !xRefLocation.Equals(default(CrossRefLocation));
        }

        protected override IIdentWrapper GetIdent()
        {
            return m_IdentWrapper;
        }

        protected override bool GetHasIdent()
        {
            // Reported true regardless of the stored wrapper.
            return true;
        }

        /// <summary>
        /// Sealed, so no subclass can turn on this flag or GetIsAckOpParameter.
        /// </summary>
        protected sealed override bool GetIsLibraryParameterWithAllowedStandardReadWrite()
        {
            return false;
        }

        protected sealed override bool GetIsAckOpParameter()
        {
            return false;
        }
    }
}
