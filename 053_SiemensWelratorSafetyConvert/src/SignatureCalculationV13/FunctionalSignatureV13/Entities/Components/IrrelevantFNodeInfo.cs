/*
 * Gives fixed answers for every IFNodeInfo member: no source node, no ident, no connections,
 * undefined source and destination types, and a common type identifier of 0. This lets a node
 * whose data type is ignored still be handed around as a complete info object.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    /// <summary>
    /// A placeholder node info for data types that are not relevant for the functional signature: no ident, no
    /// connections, an undefined type.
    /// </summary>
    internal sealed class IrrelevantFNodeInfo : IFNodeInfo
    {

        /// <summary>
        /// A new empty dictionary is returned on each read, so anything added through this property
        /// is not kept.
        /// </summary>
        public IDictionary<IFNode, IFunctionalElement> ParameterTargets => new Dictionary<IFNode, IFunctionalElement>();
        public IFNode RoutableOutput => null;
        public bool HasRoutableOutput => false;
        public bool HasPotentialRoutableOutput => false;
        public IFNode SourceElement => null;
        /// <summary>
        /// Reports the label gate type, yet IsLabel stays false because there is no ident.
        /// </summary>
        public GateType GateType => GateType.CG_IDENTLABEL;
        public TypeClass SrcType => TypeClass.TC_UNDEFINED;
        public TypeClass DestType => TypeClass.TC_UNDEFINED;
        public uint CommonSrcType => 0;
        public bool IsNegated => false;
        public bool IsOverflowGate => false;
        public bool IsCall => false;
        public bool IsUserCall => false;
        public bool IsLibraryCall => false;
        /// <summary>
        /// Reports itself as a contact, but never as an input contact.
        /// </summary>
        public bool IsContact => true;
        public bool IsLabel => false;
        public bool IsInputContact => false;
        public bool IsTab => false;
        public bool IsTabOperand => false;
        public bool IsCoil => false;
        public bool IsMacro => false;
        public bool IsJump => false;
        public bool HasIdent => false;
        public IIdentDataAccess IdentDataAccess => null;
        public string MacroIdentifier => string.Empty;
        public IFBlock CalledBlock => null;
        public bool CallHasEn => false;
        public bool CallHasInstanceDataBlock => false;
        public IIdentDataAccess InstanceDataBlockIdentDataAccess => null;
        public bool CallHasMultiInstance => false;
        /// <summary>
        /// The object is its own connection view, and all three connection sequences are empty.
        /// </summary>
        public ISourceElementConnections<IFNode> Connections => this;
        public IEnumerable<IFNode> Inputs => Enumerable.Empty<IFNode>();
        public IEnumerable<IFNode> Outputs => Enumerable.Empty<IFNode>();
        public IEnumerable<IFNode> InOuts => Enumerable.Empty<IFNode>();

    }
}
