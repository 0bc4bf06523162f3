/*
 * Extends the call node base for calls that go through a called instance. The instance info
 * doubles as the node's ident wrapper, and resolving records it with the node's cross-reference
 * location after the callables.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using CrossRefLocation = Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    abstract class KhpFCallNodeCalledInstanceBase : KhpFCallNodeBase
    {
        protected KhpFCallNodeCalledInstanceBase(IFNet fNet, ICalledInstanceInfo calledInstanceInfo, FNodeType fNodeType, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable,
            IBlCommonFactory blCommonFactory, IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver, GateType gateType, TypeClass srcType,
            TypeClass destType, CrossRefLocation identXRefLocation, IKopFupBlFactory kopFupBlFactory)
            : base(fNet, fNodeType, pathNumber, fNodeConnectionsEditable, blCommonFactory, usedFModulesResolver, usedFCommunicationResolver, gateType, srcType, destType, calledInstanceInfo, identXRefLocation, kopFupBlFactory)
        {
            // This check runs after the base constructor has already stored the instance info as
            // the ident.
            if (calledInstanceInfo == null)
                throw new ArgumentNullException(nameof(calledInstanceInfo));
            CalledInstanceInfo = calledInstanceInfo;
        }

        private ICalledInstanceInfo CalledInstanceInfo { get; }

        protected override void ResolveInternalKhpCallNode()
        {
            // Called from the sealed ResolveInternal of the base, so the callables are always set
            // before the instance info.
            ConnectionsEdit.SetCalledInstanceInfo(CalledInstanceInfo, GetXRefLocation());
        }
    }
}
