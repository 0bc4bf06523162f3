/*
 * A call node for user calls, built on KhpFCallNodeCalledInstanceBase with fixed gate and type
 * values. It reports itself as a user call and never as a library call.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class KhpFUserCallNode : KhpFCallNodeCalledInstanceBase
    {
        /// <summary>
        /// The caller supplies the called instance and the cross-reference location.
        /// GateType.OrByte and TC_NONE for both types are fixed here, so two user call nodes that
        /// share path, net, node type and parent block also share these identifying values.
        /// </summary>
        public KhpFUserCallNode(IFNet fNet, ICalledInstanceInfo calledInstanceInfo, CrossRefLocation identXRefLocation, FNodeType fNodeType, 
            int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable, IBlCommonFactory blCommonFactory, IUsedFModulesResolver usedFModulesResolver, 
            IUsedFCommunicationResolver usedFCommunicationResolver, IKopFupBlFactory kopFupBlFactory)
            : base(
                fNet,
                calledInstanceInfo,
                fNodeType,
                pathNumber,
                fNodeConnectionsEditable,
                blCommonFactory,
                usedFModulesResolver,
                usedFCommunicationResolver,
                GateType.OrByte,
                TypeClass.TC_NONE,
                TypeClass.TC_NONE,
                identXRefLocation,
                kopFupBlFactory)
        {
        }

        /// <summary>
        /// The two flags are fixed: true for a user call and false for a library call. Code that
        /// branches on them treats this node only as a user call.
        /// </summary>
        protected override bool GetIsUserCall()
        {
            return true;
        }

        protected override bool GetIsLibraryCall()
        {
            return false;
        }
    }
}
