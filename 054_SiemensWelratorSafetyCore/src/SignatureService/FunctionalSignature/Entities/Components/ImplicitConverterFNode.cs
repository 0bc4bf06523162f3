/*
 * An artificial gate node placed between one input node and one output node during rewriting,
 * carrying the gate type and source and destination types it was built with. It reports itself as
 * a plain gate with no identifier, cross reference, net, negation or call. Members only a real
 * diagram node can answer throw InvalidOperationException, so HasIdent and HasXRefLocation, both
 * false, are what guard reads of Ident and XRefLocation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Represents a node in an FBlock that can be inserted into an FBlock in order to make it eligible for a rewrite.
    /// While its source and destination types are equal, its source and destination data types are not.
    /// Example: Cast an INT node that outputs to an Q Output Parameter to a WORD, so that "1.0" is written to the output.
    /// </summary>
    internal class ImplicitConverterFNode : IFNode, IEquatable<IFNode>, IFNodeVisitable
    {
        public ImplicitConverterFNode(IFPlainSourceBlock plainSourceBlock, GateType gateType, TypeClass srcType, TypeClass destType, IFNode inputNode, IFNode outputNode)
        {
            ParentBlock = plainSourceBlock;

            GateType = gateType;

            SrcType = srcType;
            DestType = destType;

            // Null in-out and all-node collections fall back to empty lists, while a null input or
            // output node still produces a one-element list holding null.
            Connections = new SurrogateFNodeConnections(new[] { inputNode }, new[] { outputNode }, null, null);
        }

        #region Implementation of IGraphicalFNode
        public GateType GateType { get; }
        #endregion

        #region Implementation of IIdentifiableFNode
        /// <summary>
        /// Always reported as a gate, whatever gate type was passed in.
        /// </summary>
        public FNodeType NodeType { get { return FNodeType.Gate; } }
        #endregion

        #region Implementation of IDataTypedFNode
        public GateDataTypeData GateDataTypeData
        {
            // A new value on every read, keyed by gate type and source type only; DestType is not
            // part of it.
            get { return new GateDataTypeData(GateType, SrcType); }
        }
        public TypeClass SrcType { get; }
        public TypeClass DestType { get; }
        #endregion

        #region Implementation of IConnectableFNode
        public IFNet FNet
        {
            // Reading FNet always throws, since the node belongs to no net.
            get { throw new InvalidOperationException("This node is an artificial node without relation to a net"); }
        }
        #endregion

        #region Implementation of IFValidationElement

        public IFPlainSourceBlock ParentBlock { get; }
        public IPlainSourceBlockContent ParentBlockContent { get; }

        #endregion

        #region Implementation of IParameterFNode

        public bool IsNegated => false;
        public bool IsOverflowGate => false;
        public bool EnoIsEnabled => false;
        public bool ConnectedToMultiRoot => false;
        public bool IsCall => false;
        public bool IsUserCall => false;
        public bool IsLibraryCall => false;

        public bool IsContact => false;
        public bool IsInputContact => false;
        public bool IsAckOpParameter => false;
        public bool IsLibraryParameterWithAllowedStandardReadWrite => false;

        /// <summary>
        /// Ident and XRefLocation throw; the HasIdent and HasXRefLocation flags below report false
        /// for them.
        /// </summary>
        public IIdentWrapper Ident => throw new InvalidOperationException();
        public bool HasXRefLocation => false;
        public CrossRefLocation XRefLocation => throw new InvalidOperationException();
        public bool HasIdent => false;
        public int PathNumber => 0;

        #endregion

        #region Implementation of ISourceElement

        public IFNodeConnections Connections { get; }

        #endregion

        #region Overrides of Object

        bool IEquatable<IFNode>.Equals(IFNode other)
        {
            if(ReferenceEquals(other, null)) return false;

            var otherAsIFNode = other;
            // Block, gate type, both data types and the connections object must match; the
            // connections are compared by reference and each instance builds its own, so a
            // separately built converter with the same values is unequal unless it shares that
            // object.
            return (otherAsIFNode.ParentBlock == ParentBlock &&
                otherAsIFNode.GateType == GateType && otherAsIFNode.SrcType == SrcType &&
                otherAsIFNode.DestType == DestType && otherAsIFNode.Connections == Connections);
        }
        public override bool Equals(object obj)
        {
            // A non-IFNode argument becomes null and therefore compares unequal.
            return ((IEquatable<IFNode>)this).Equals(obj as IFNode);
        }

        public override int GetHashCode()
        {
            // XOR of the same members Equals compares, so equal nodes hash alike; Connections
            // contributes its instance's default object hash.
            return ParentBlock.GetHashCode() ^ GateType.GetHashCode() ^
                SrcType.GetHashCode() ^ DestType.GetHashCode() ^
                Connections.GetHashCode();
        }

        #endregion

        #region Implementation of IValidatable

        /// <summary>
        /// An artificial node has nothing to resolve.
        /// </summary>
        public void Resolve() { }

        #endregion

        #region Implementation of IWriteable

        /// <summary>
        /// A new, empty modules object on every read; no fail-safe communications are used either.
        /// </summary>
        public IFModules UsedFModules => new FModules();

        public IEnumerable<IFCommunication> UsedFCommunications => Enumerable.Empty<IFCommunication>();

        public IEnumerable<IOptionalParameter> GetOptionalParameters(OptionalParameterType optionalParameterType)
        {
            // Optional parameters are not available on this node; both accessors throw.
            throw new InvalidOperationException();
        }

        public IEnumerable<IOptionalParameter> OptionalParameters => throw new InvalidOperationException();

        #endregion

        /// <summary>
        /// Same gate-type text that FNodeInfo uses for MacroIdentifier.
        /// </summary>
        public string Name => GateType.ToString();

        #region Implementation of IFNodeVisitable

        public TResult Accept<TData, TResult>(IFNodeVisitor<TData, TResult> visitor, TData data)
        {
            if(visitor == null) throw new ArgumentNullException(nameof(visitor));

            return default;
        }

        #endregion
    }
}
