/*
 * Base for nodes built from a classic diagram node, which it wraps and exposes through its gate
 * type, source and destination types, ident, negation and cross-reference location. The
 * constructor rejects gate types that the derived class does not list and captures the
 * cross-reference location once. It gives derived classes helpers to walk the child chain and to
 * record the parent as a routable output. It answers operand-type queries for contact nodes only
 * after resolving and checking that the contact is connected to this node, and its equality and
 * hashing follow the wrapped classic node.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    abstract class FClassicNodeBase : FNodeBase, IContactTypeFindable
    {
        private IIdentWrapper m_IdentWrapper;
        private readonly CrossRefLocation m_IdentXRefLocation;

        /// <summary>
        /// Captured in the constructor; when it is false, the location field keeps its default
        /// value.
        /// </summary>
        private readonly bool m_HasXRefLocation;

        protected FClassicNodeBase(IClassicNode classicNode, IFNet fNet, FNodeType fNodeType, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable, IBlCommonFactory blCommonFactory, IEnumerable<GateType> supportedGateTypes, IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver, IKopFupBlFactory kopFupBlFactory)
            : base(fNet, fNodeType, pathNumber, fNodeConnectionsEditable, blCommonFactory, usedFModulesResolver, usedFCommunicationResolver, kopFupBlFactory)
        {
            if (classicNode == null)
                throw new ArgumentNullException(nameof(classicNode));

            // Runs before ClassicNode is assigned, and its message names the concrete derived type
            // through GetType.
            CheckSupportedGateTypes(supportedGateTypes, classicNode.GateType);
            ClassicNode = classicNode;
            m_HasXRefLocation = ClassicNode.XRefLocation.HasValue;
            if (m_HasXRefLocation)
            {
                m_IdentXRefLocation = ClassicNode.XRefLocation.Value;
            }
        }

        private void CheckSupportedGateTypes(IEnumerable<GateType> supportedGateTypes, GateType gateType)
        {
            if (!supportedGateTypes.Contains(gateType))
                throw new InvalidOperationException(gateType + " is not supported by: " + GetType().FullName);
        }

        protected override bool GetTryToConvertBoolAllowed()
        {
            return true;
        }

        protected IClassicNode ClassicNode { get; }

        protected override GateType GetGateType()
        {
            return ClassicNode.GateType;
        }

        protected override TypeClass GetSrcType()
        {
            return ClassicNode.SrcType;
        }

        protected override TypeClass GetDestType()
        {
            return ClassicNode.DestType;
        }

        /// <summary>
        /// Builds the failsafe ident from the classic node's ident on the first call and returns
        /// the same wrapper afterwards. OnDispose resets this cache.
        /// </summary>
        protected override IIdentWrapper GetIdent()
        {
            if (m_IdentWrapper == null)
            {
                m_IdentWrapper = BlCommonFactory.CreateFailsafeIdent(ClassicNode.Ident);
            }

            return m_IdentWrapper;
        }

        protected override bool GetHasIdent()
        {
            return ClassicNode.Ident != null;
        }

        protected override bool GetHasXRefLocation()
        {
            return m_HasXRefLocation;
        }

        protected override CrossRefLocation GetXRefLocation()
        {
            return m_IdentXRefLocation;
        }

        protected override bool GetIsNegated()
        {
            return ClassicNode.Negated;
        }

        /// <summary>
        /// True only when a parent exists and is a Multiroot gate.
        /// </summary>
        protected override bool GetConnectedToMultiRoot()
        {
            if (ClassicNode.Parent != null && 
                ClassicNode.Parent.GateType == GateType.Multiroot)
            {
                return true;
            }
            return false;
        }

        protected override int GetHashCodeInternal()
        {
            return ClassicNode.GetHashCode();
        }

        /// <summary>
        /// Any two FClassicNodeBase instances, whatever their concrete type, are equal when they
        /// wrap equal classic nodes, which matches GetHashCodeInternal.
        /// </summary>
        protected override bool EqualsInternal(object obj)
        {
            if (!(obj is FClassicNodeBase fNodeBase))
            {
                return false;
            }

            return ClassicNodesAreEqual(fNodeBase);
        }

        /// <summary>
        /// The node is resolved before validation, because the connection lists checked next are
        /// filled during resolving. Throws when the given node is not a contact or is not connected
        /// to this node. Derived classes must override the internal method, or every valid request
        /// still throws.
        /// </summary>
        public TypeClass FindOperandTypeForContactNode(IFNode fNode)
        {
            CheckForDisposed();

            if (fNode == null)
                throw new ArgumentNullException(nameof(fNode));

            Resolve();
            ValidateContactNode(fNode);
            return FindOperandTypeForContactNodeInternal(fNode);
        }

        protected virtual TypeClass FindOperandTypeForContactNodeInternal(IFNode fNode)
        {
            throw new InvalidOperationException("This node: " + GetType().Name + " has an unconnected node, which is not allowed!");
        }

        /// <summary>
        /// The parent is recorded as the routable output unless it is missing, is a Multiroot, or
        /// is a CALL gate of which this node is not the first son.
        /// </summary>
        protected void AddParentToRoutableOutput()
        {
            if (ParentConnectionIsARoutableOutput())
            {
                ConnectionsEdit.SetRoutableOutput(FNet.GetFNode(ClassicNode.Parent));
            }
        }

        /// <summary>
        /// Walks the sibling chain in order, from FirstSon through Right, and calls the action only
        /// for sons that the net holds. A null FirstSon means the action is never called.
        /// </summary>
        protected void IterateSons(Action<IFNode> forEachSon)
        {
            for (IClassicNode son = ClassicNode.FirstSon; son != null; son = son.Right)
            {
                if (HasNodeFromNet(son))
                {
                    forEachSon(GetFNodeFromNet(son));
                }
            }
        }

        private bool HasNodeFromNet(IClassicNode node)
        {
            return FNet.HasNode(node);
        }

        protected IFNode GetFNodeFromNet(IClassicNode son)
        {
            return FNet.GetFNode(son);
        }

        private bool ClassicNodesAreEqual(FClassicNodeBase fNodeBase)
        {
            return ClassicNode.Equals(fNodeBase.ClassicNode);
        }

        private bool ParentConnectionIsARoutableOutput()
        {
            if (ClassicNode.Parent == null || 
                ClassicNode.Parent.GateType == GateType.Multiroot)
            {
                return false;
            }

            // Among a CALL gate's sons, only the first routes the parent as an output.
            if (ClassicNode.Parent.GateType == GateType.CALL && ClassicNode.Parent.FirstSon != ClassicNode)
            {
                return false;
            }

            return true;
        }

        private void ValidateContactNode(IFNode fNode)
        {
            if (!fNode.IsContact)
            {
                throw new InvalidOperationException("This mode is only allowed for ContactNodes!");
            }

            ValidateIsConnectedToThisNode(fNode);
        }

        /// <summary>
        /// Input contacts must sit on an input or an in-out; every other contact must sit on an
        /// output.
        /// </summary>
        private void ValidateIsConnectedToThisNode(IFNode fNode)
        {
            if (fNode.IsInputContact)
            {
                ValidateIsConnectedAsInOrInout(fNode);
                return;
            }

            ValidateIsConnectedAsOutput(fNode);
        }

        private void ValidateIsConnectedAsInOrInout(IFNode fNode)
        {
            if (!Connections.Inputs.Contains(fNode) && !Connections.InOuts.Contains(fNode))
            {
                throw new InvalidOperationException("A contact node is not connected to an input of this node!");
            }
        }

        private void ValidateIsConnectedAsOutput(IFNode fNode)
        {
            if (!Connections.Outputs.Contains(fNode))
            {
                throw new InvalidOperationException("A contact node is not connected to an output of this node!");
            }
        }

        protected override void OnDispose()
        {
            m_IdentWrapper = null;
        }
    }
}
