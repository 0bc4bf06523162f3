/*
 * Wraps one IFNode for the V13 signature. Most facts are forwarded to the node, and others are
 * derived from its gate type and node type. The call-related members return defaults here and are
 * virtual, so call subclasses can answer them. The object is also its own connection view, because
 * Connections returns this. It keeps a lazily created map from parameter nodes to functional
 * elements, which is filled through ParameterTargets and read through
 * GetFunctionalElementByParameter. Equality and hashing follow the wrapped node.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    /// <summary>
    /// What the V13 functional signature needs to know of an FNode (a contact, a function …): its
    /// gate and types, what kind of element it is, its ident and its connections. Call nodes
    /// override the call members.
    /// </summary>
    internal class FNodeInfo : IFNodeInfo, IParameterTargetsResolver<IFNode>
    {
        protected readonly IFNode m_SourceElement;
        private readonly IDataTypeMapper m_DataTypeMapper;
        private IDictionary<IFNode, IFunctionalElement> m_ParameterTargets;

        public FNodeInfo(IFNode sourceElement, IIdentDataAccess identDataAccess, IDataTypeMapper dataTypeMapper)
        {
            m_SourceElement = sourceElement;
            IdentDataAccess = identDataAccess;
            m_DataTypeMapper = dataTypeMapper;
        }

        public IFNode SourceElement => m_SourceElement;

        /// <summary>
        /// The getter creates the dictionary on first access, so any caller that adds through this
        /// property also brings the map into being.
        /// </summary>
        public IDictionary<IFNode, IFunctionalElement> ParameterTargets => m_ParameterTargets ?? (m_ParameterTargets = new Dictionary<IFNode, IFunctionalElement>());

        public virtual GateType GateType => m_SourceElement.GateType;

        public virtual TypeClass SrcType => m_SourceElement.SrcType;

        public virtual TypeClass DestType => m_SourceElement.DestType;

        /// <summary>
        /// Reads the node's own SrcType, not the virtual SrcType, so a subclass that masks the
        /// source type does not change this identifier.
        /// </summary>
        public uint CommonSrcType => m_DataTypeMapper.GetCommonDataTypeIdentifier(m_SourceElement.SrcType, true);

        public bool IsNegated => m_SourceElement.IsNegated;

        public bool IsOverflowGate => m_SourceElement.IsOverflowGate;

        public virtual bool IsCall => false;

        public virtual bool IsUserCall => false;

        public virtual bool IsLibraryCall => false;

        public bool IsContact => m_SourceElement.IsContact;

        /// <summary>
        /// A contact wired as an in/out parameter of the call it feeds is written as well as read.
        /// </summary>
        public bool IsInputContact => m_SourceElement.IsInputContact && !IsInOutParamOfCall();

        /// <summary>
        /// IsTab, IsTabOperand and IsCoil compare the node's real gate type, not the virtual
        /// GateType, so masking the gate type leaves them unchanged.
        /// </summary>
        public bool IsTab => m_SourceElement.GateType == GateType.CG_TAB;

        public bool IsTabOperand => m_SourceElement.GateType == GateType.CG_TABOUT;

        public bool IsCoil => m_SourceElement.GateType == GateType.CG_COIL;

        /// <summary>
        /// Decided by node type, not gate type: only the Delay, OverflowTab and Gate node types
        /// count as macros.
        /// </summary>
        public bool IsMacro => m_SourceElement.NodeType == FNodeType.Delay || m_SourceElement.NodeType == FNodeType.OverflowTab || m_SourceElement.NodeType == FNodeType.Gate;

        /// <summary>
        /// All three conditions must hold. A CG_IDENTLABEL node without an ident is not a label,
        /// and the short-circuit keeps IdentDataAccess from being read when it is null.
        /// </summary>
        public bool IsLabel => m_SourceElement.GateType == GateType.CG_IDENTLABEL && HasIdent && IdentDataAccess.OperandType == TypeClass.Label;

        /// <summary>
        /// Any of the three jump gate types makes the node a jump.
        /// </summary>
        public bool IsJump => m_SourceElement.GateType == GateType.CG_JMP || m_SourceElement.GateType == GateType.CG_JMPC || m_SourceElement.GateType == GateType.CG_JMPCN;

        public bool HasIdent => IdentDataAccess != null;

        public IIdentDataAccess IdentDataAccess { get; }

        public virtual IFBlock CalledBlock => null;

        public virtual bool CallHasEn => false;

        public virtual bool CallHasInstanceDataBlock => false;

        public virtual IIdentDataAccess InstanceDataBlockIdentDataAccess => null;

        public virtual bool CallHasMultiInstance => false;

        /// <summary>
        /// Uses the virtual GateType, so a node masked to another gate type reports that masked
        /// type's enum name.
        /// </summary>
        public string MacroIdentifier => GateType.ToString();

        public ISourceElementConnections<IFNode> Connections => this;

        public IEnumerable<IFNode> Inputs => m_SourceElement.Connections.Inputs;

        public IEnumerable<IFNode> Outputs => m_SourceElement.Connections.Outputs;

        public IEnumerable<IFNode> InOuts => m_SourceElement.Connections.InOuts;

        public IFNode RoutableOutput => m_SourceElement.Connections.RoutableOutput;

        public virtual bool HasRoutableOutput => m_SourceElement.Connections.HasRoutableOutput;

        public virtual bool HasPotentialRoutableOutput => false;

        /// <summary>
        /// Returns null when nothing is stored for the parameter, or when the map was never
        /// created; the ?. keeps a read from creating the map.
        /// </summary>
        public IFunctionalElement GetFunctionalElementByParameter(IFNode param)
        {
            IFunctionalElement targetElement = null;
            m_ParameterTargets?.TryGetValue(param, out targetElement);
            return targetElement;
        }

        public override int GetHashCode()
        {
            return m_SourceElement.GetHashCode();
        }

        /// <summary>
        /// Equal to another info over the same node, and to the bare node itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If obj is not an FNodeInfo, the result is true only for an IFNode that equals the
            // wrapped node; null therefore gives false.
            if (!(obj is FNodeInfo other))
            {
                return obj is IFNode && m_SourceElement.Equals(obj);
            }
            return m_SourceElement.Equals(other.m_SourceElement);
        }

        /// <summary>
        /// Looks at the node this one routes its output to, and reports whether this node is among
        /// that node's in/out connections. With no routable output the answer is false.
        /// </summary>
        private bool IsInOutParamOfCall()
        {
            if (HasRoutableOutput)
            {
                foreach (var inoutParam in RoutableOutput.Connections.InOuts)
                {
                    // Both sides are interface-typed, so == compares references and does not call
                    // Equals.
                    if (inoutParam == m_SourceElement)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
