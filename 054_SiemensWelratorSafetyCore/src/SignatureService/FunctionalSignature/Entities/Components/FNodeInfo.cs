/*
 * Wraps one diagram node (IFNode) and exposes the facts that signature generation reads: gate and
 * data types, contact, coil, jump, label, tab and macro flags, identifier access and connections.
 * Most answers are forwarded to the wrapped node. Call-related members answer as for a non-call
 * node and, with the gate and data type getters, are virtual so a derived class can override them.
 * The object is its own connection view, compares and hashes as the wrapped node, and holds a
 * lazily created map from parameter nodes to their target functional elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Identifier;
using Siemens.Welrator.Lang.Identifier.Annotation;
using Siemens.Welrator.Lang.Identifier.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using OperandType = global::Siemens.Welrator.Lang.Model.Idents.OperandType;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Contains static information about an FNode (i.e. a contact, function, etc.)
    /// which is relevant to generating a functional signature of the FBlock in which that FNode resides.
    /// </summary>
    internal class FNodeInfo : IFNodeInfo, ISourceElement, ISourceElementConnections<IFNode>, IParameterTargetsResolver<IFNode>
    {
        /// <summary>
        /// The wrapped node that almost every member forwards to; protected so a derived class can
        /// still reach the real node after masking its gate or data types.
        /// </summary>
        protected readonly IFNode m_SourceElement;
        /// <summary>
        /// Stays null until ParameterTargets is first read, so a lookup made before any target was
        /// added finds nothing without creating the map.
        /// </summary>
        private IDictionary<IFNode, IFunctionalElement> m_ParameterTargets;
        private readonly IDataTypeMapper m_DataTypeMapper;

        //Inherited from: ISourceElement
        public IDictionary<IFNode, IFunctionalElement> ParameterTargets => m_ParameterTargets ?? (m_ParameterTargets = new Dictionary<IFNode, IFunctionalElement>());

        //Inherited from: IGraphicalFNode
        public virtual GateType GateType
        {
            get { return m_SourceElement.GateType; }
        }
        //Inherited from: IDataTypedFNode
        public virtual TypeClass SrcType
        {
            get { return m_SourceElement.SrcType; }
        }
        public virtual TypeClass DestType
        {
            get { return m_SourceElement.DestType; }
        }
        public uint CommonSrcType
        {
            get
            {
                // Maps the wrapped node's own source type, read from m_SourceElement rather than
                // the virtual SrcType, so a subclass that overrides SrcType does not change this
                // value.
                return m_DataTypeMapper.GetCommonDataTypeIdentifier(m_SourceElement.SrcType);
            }
        }
        //Inherited from: IConnectableFNode
        public bool IsNegated
        {
            get { return m_SourceElement.IsNegated; }
        }
        public bool EnoIsEnabled
        {
            get { return m_SourceElement.EnoIsEnabled; }
        }

        //Inherited from: IAntecessorFNode
        public virtual bool IsCall
        {
            get { return false; }
        }
        public virtual bool IsUserCall
        {
            get { return false; }
        }
        public virtual bool IsLibraryCall
        {
            get { return false; }
        }
        public bool IsMacro
        {
            get
            {
                // Delay, overflow tab and gate nodes count as macros; the test uses the wrapped
                // node's NodeType, not its gate type.
                return m_SourceElement.NodeType == FNodeType.Delay ||
                    m_SourceElement.NodeType == FNodeType.OverflowTab ||
                    m_SourceElement.NodeType == FNodeType.Gate;
            }
        }
        public bool IsLabel
        {
            get
            {
                // HasIdent is checked before IdentDataAccess is read, so a CG_IDENTLABEL node
                // without an identifier yields false instead of dereferencing null.
                return m_SourceElement.GateType == GateType.CG_IDENTLABEL &&
                    HasIdent &&
                    IdentDataAccess.OperandType == TypeClass.Label;
            }
        }
        public bool IsJump
        {
            get
            {
                return m_SourceElement.GateType == GateType.CG_JMP ||
                    m_SourceElement.GateType == GateType.CG_JMPC ||
                    m_SourceElement.GateType == GateType.CG_JMPCN;
            }
        }

        //Inherited from: IParameterFNode
        public bool IsContact
        {
            get { return m_SourceElement.IsContact; }
        }
        public bool IsInputContact
        {
            // A node reported as an input contact is excluded when it is also an in-out parameter
            // of the call its routable output feeds, so an in-out actual is not treated as a pure
            // input.
            get { return m_SourceElement.IsInputContact && !IsInOutParamOfCall() ; }
        }
        public bool IsCoil
        {
            get { return m_SourceElement.GateType == GateType.CG_COIL; }
        }

        /// <summary>
        /// indicates whether the node is a TabNode
        /// </summary>
        public bool IsTab
        {
            get
            {
                return ( m_SourceElement.GateType == GateType.CG_TAB );
            }
        }
        /// <summary>
        /// indicates whether the node is a TabOperandNode
        /// </summary>
        public bool IsTabOperand
        {
            get
            {
                return ( m_SourceElement.GateType == GateType.CG_TABOUT );
            }
        }

        //Inherited from: IIdentFNode
        public bool HasIdent
        {
            get { return IdentDataAccess != null; }
        }

        public IIdentDataAccess IdentDataAccess { get; }

        //Inherited from: IParameterFNode
        public ISourceElementConnections<IFNode> Connections => this;
        //Inherited from: ISourceElementConnections<IFNode>
        public IEnumerable<IFNode> Inputs
        {
            get { return m_SourceElement.Connections.Inputs; }
        }
        public IEnumerable<IFNode> Outputs
        {
            get { return m_SourceElement.Connections.Outputs; }
        }
        public IEnumerable<IFNode> InOuts
        {
            get { return m_SourceElement.Connections.InOuts; }
        }
        public IFNode RoutableOutput
        {
            get { return m_SourceElement.Connections.RoutableOutput; }
        }
        //Inherited from: ISourceElement
        public virtual bool HasRoutableOutput {
            get { return m_SourceElement.Connections.HasRoutableOutput; }
        }
        public virtual bool HasPotentialRoutableOutput {
            get { return false; }
        }
        //Inherited from: ICallNodeSourceElement
        public virtual string CalleeName {
            get { return string.Empty; }
        }
        public virtual IOfflineBlockBase CalledBlock {
            get { return null; }
        }
        public virtual bool CallHasEn {
            get { return false; }
        }
        public virtual bool CallHasInstanceDataBlock {
            get { return false; }
        }
        public virtual bool CallHasMultiInstance {
            get { return false; }
        }
        public virtual IIdentDataAccess InstanceDataBlockIdentDataAccess {
            get { return null; }
        }
        //Inherited from: IMacroNodeSourceElement
        public string MacroIdentifier
        {
            get
            {
                // Built from the virtual GateType, so a masked gate type is what appears in the
                // identifier.
                return GateType.ToString();
            }
        }

        public FNodeInfo(IFNode sourceElement, IIdentDataAccess identDataAccess, IDataTypeMapper dataTypeMapper)
        {
            // No argument is null-checked; a null source node fails only when a forwarding member
            // is first used.
            m_SourceElement = sourceElement;
            IdentDataAccess = identDataAccess;
            m_DataTypeMapper = dataTypeMapper;
        }

        public override int GetHashCode()
        {
            // Uses the wrapped node's hash so an FNodeInfo and the node it wraps land in the same
            // bucket, matching Equals.
            return m_SourceElement.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is FNodeInfo other)) {
                // Against a plain node, this info is equal when the wrapped node equals it;
                // against another FNodeInfo the two wrapped nodes are compared; anything else is
                // unequal.
                return obj is IFNode && m_SourceElement.Equals(obj);
            }

            return m_SourceElement.Equals(other.m_SourceElement);
        }

        public IFunctionalElement GetFunctionalElementByParameter(IFNode param)
        {
            IFunctionalElement targetElement = null;
            // The null-conditional keeps the lazy map from being created here; if no target was
            // ever added or the parameter is not a key, targetElement stays null and null is
            // returned.
            m_ParameterTargets?.TryGetValue(param, out targetElement);
            return targetElement;
        }

        private bool IsInOutParamOfCall()
        {
            // Only a node with a routable output can be an in-out of the call it feeds;
            // HasRoutableOutput is virtual, so a subclass override decides whether the walk
            // happens.
            if(HasRoutableOutput)
                foreach (var inoutParam in RoutableOutput.Connections.InOuts)
                    if (inoutParam == m_SourceElement) {
                        return true;
                    }
            return false;
        }

        public IFNode SourceElement { get { return m_SourceElement; } }
    }
}
