/*
 * Base for tree nodes that carry a gate type and source and destination type classes, each set
 * once at construction. For every subclass it fixes the contact, input-contact, negation and
 * multi-root flags to false. It defines equality and hashing over the node's seven identifying
 * values. It also dispatches visitors with the node typed as KhpFNodeBase.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    abstract class KhpFNodeBase : FNodeBase
    {
        /// <summary>
        /// These three fields are set only in the constructor and returned by sealed getters, so
        /// subclasses choose their values only through the constructor arguments.
        /// </summary>
        private readonly GateType m_GateType;
        private readonly TypeClass m_SrcType;
        private readonly TypeClass m_DestType;
        protected KhpFNodeBase(IFNet fNet, FNodeType fNodeType, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable, IBlCommonFactory blCommonFactory,
            IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver, GateType gateType, TypeClass srcType, TypeClass destType, 
            IKopFupBlFactory kopFupBlFactory)
            : base(fNet,
                fNodeType,
                pathNumber,
                fNodeConnectionsEditable,
                blCommonFactory,
                usedFModulesResolver,
                usedFCommunicationResolver,
                kopFupBlFactory)
        {
            m_GateType = gateType;
            m_SrcType = srcType;
            m_DestType = destType;
        }

        /// <summary>
        /// Hashes the same seven values that EqualsInternal compares, so equal nodes get equal hash
        /// codes. GetHashCode is called on each value directly, so ParentBlock must not be null
        /// when a node is hashed.
        /// </summary>
        protected override int GetHashCodeInternal() => PathNumber.GetHashCode() ^ FNet.GetHashCode() ^ NodeType.GetHashCode() ^ ParentBlock.GetHashCode()
                                                        ^ GateType.GetHashCode() ^ SrcType.GetHashCode() ^ DestType.GetHashCode();

        protected override bool EqualsInternal(object obj)
        {
            // Any KhpFNodeBase subclass passes this test. Two nodes of different concrete types
            // therefore compare equal when all seven values match.
            var otherNode = obj as KhpFNodeBase;
            if (otherNode == null)
            {
                return false;
            }

            return otherNode.PathNumber.Equals(PathNumber) && otherNode.FNet.Equals(FNet)
                                                           && otherNode.NodeType.Equals(NodeType) && otherNode.ParentBlock.Equals(ParentBlock)
                                                           && otherNode.GateType.Equals(GateType) && otherNode.SrcType.Equals(SrcType)
                                                           && otherNode.DestType.Equals(DestType);
        }
        protected sealed override GateType GetGateType()
        {
            return m_GateType;
        }

        protected sealed override TypeClass GetDestType()
        {
            return m_DestType;
        }

        protected sealed override TypeClass GetSrcType()
        {
            return m_SrcType;
        }

        /// <summary>
        /// This getter and the three after it are sealed to false. No subclass can present itself
        /// as a contact, an input contact, negated, or connected to a multi-root.
        /// </summary>
        protected sealed override bool GetIsContact()
        {
            return false;
        }

        protected sealed override bool GetIsInputContactNode()
        {
            return false;
        }

        protected sealed override bool GetIsNegated()
        {
            return false;
        }

        protected sealed override bool GetConnectedToMultiRoot()
        {
            return false;
        }

        public override TResult Accept<TData, TResult>(IFNodeVisitor<TData, TResult> visitor, TData data)
        {
            // Throws ArgumentNullException for a null visitor before dispatching.
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }
            // The call is bound at compile time with this typed as KhpFNodeBase. Every subclass
            // reaches the same Visit overload unless it overrides Accept.
            return visitor.Visit(this, data);
        }
        /// <summary>
        /// Unlike the flag getters above, this one is not sealed, so a subclass may turn off the
        /// bool conversion.
        /// </summary>
        protected override bool GetTryToConvertBoolAllowed()
        {
            return true;
        }
    }
}
