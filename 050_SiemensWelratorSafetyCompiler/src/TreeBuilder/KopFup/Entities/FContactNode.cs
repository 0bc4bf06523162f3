/*
 * Models a contact gate as a node in the safety net, wired to the node built from its classic
 * parent. Each property getter first calls Resolve(), which runs ResolveInternal(): the parent's
 * node is looked up in the net, and this contact becomes either an input source of that node or
 * its routable output. Which way it goes depends on whether the parent already lists this contact
 * among its inputs, in/outs or enable slot. Source and destination types come from the contact's
 * own ident, or from the connected node when there is no ident. A per-node dictionary of extra
 * compile data lives until disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Common.FOM.TypeData.Extensions;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    /// <summary>
    /// Represents a FContact node with an attached RLO coming from elsewhere.
    /// </summary>
    internal class FContactNode : FNoCallClassicNodeBase, IFCompileNodeInformation
    {
        /// <summary>
        /// Only plain contact gates are accepted by this node type.
        /// </summary>
        public static readonly IEnumerable<GateType> SupportedGateTypes = CreateReadOnlyGateTypes(GateType.Contact);

        /// <summary>
        /// Returned by reference through IFCompileNodeInformation, so callers can add entries; it
        /// is emptied in OnDispose.
        /// </summary>
        private readonly Dictionary<string, object> m_AdditionalCompileInfos = new Dictionary<string, object>();
        /// <summary>
        /// Set only by ResolveInternal; every getter that reads it calls Resolve() first, so it is
        /// not null before disposal.
        /// </summary>
        private IFNode m_ConnectedNode;

        public FContactNode(IClassicNode classicNode, IFNet fNet, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable, IBlCommonFactory blCommonFactory,
            IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver, IKopFupBlFactory kopFupBlFactory)
            : base(classicNode, fNet, FNodeType.FContactNode, pathNumber, fNodeConnectionsEditable, blCommonFactory, SupportedGateTypes, usedFModulesResolver, usedFCommunicationResolver, kopFupBlFactory)
        {
        }

        #region Properties

        /// <summary>
        /// Sealed so that no subclass can stop a contact from being reported as one; Resolve() runs
        /// anyway so that connections exist after any property read.
        /// </summary>
        protected sealed override Boolean GetIsContact()
        {
            Resolve();
            return true;
        }

        protected override Boolean GetIsInputContactNode()
        {
            Resolve();
            // True exactly when ResolveInternal took the branch that made the parent this
            // contact's routable output.
            return this.Connections.HasRoutableOutput;
        }

        protected override TypeClass GetDestType()
        {
            Resolve();
            return ContactType();
        }

        /// <summary>
        /// True only when the connected node is a library call whose called block's extension name
        /// starts with "F_ACK_OP"; the &amp;&amp; chain keeps CalledInstanceInfo from being read
        /// when it is absent.
        /// </summary>
        protected override Boolean GetIsAckOpParameter()
        {
            Resolve();
			return m_ConnectedNode.IsLibraryCall && m_ConnectedNode.Connections.HasCalledInstanceInfo 
				&& m_ConnectedNode.Connections.CalledInstanceInfo.CalledCodeBlock.FBlockExtension.Name.StartsWith("F_ACK_OP");
        }

        /// <summary>
        /// Uses the library call node this contact is connected to; false if the connected node
        /// is not an IFLibraryCallNode.
        /// </summary>
        protected override Boolean GetIsLibraryParameterWithAllowedStandardReadWrite()
        {
            // The called-instance check uses this contact's own connections, while the allowed
            // parameter list comes from the connected node; names must match exactly.
            Resolve();

			// Check if standard read/write is allowed
			return Connections.HasCalledInstanceInfo
				&& Connections.CalledInstanceInfo.CalledCodeBlock.FBlockExtension.Origin == BlockOrigin.Library
				&& m_ConnectedNode is IFLibraryCallNode
				&& ((IFLibraryCallNode)m_ConnectedNode).StandardParametersReadWriteAllowed.Any(t => t.Name.Equals(Ident.Name));
            
        }

        protected override TypeClass GetSrcType()
        {
            Resolve();
            return ContactType();
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// The parent must exist because it is the only node a contact can be attached to.
        /// </summary>
        protected override void ResolveInternal()
        {
            if (ClassicNode.Parent == null)
            {
                throw new InvalidOperationException("The classic node has no parent for a FContactNode!");
            }
            m_ConnectedNode = FNet.GetFNode(ClassicNode.Parent);

            // Not listed by the parent means data flows from the parent into this contact; listed
            // means the contact feeds the parent.
            if (!InInputContactInternal())
            {
                ConnectionsEdit.AddInput(m_ConnectedNode);
            }
            else
            {
                ConnectionsEdit.SetRoutableOutput(m_ConnectedNode);
            }
        }

        protected override Boolean GetTryToConvertBoolAllowed()
        {
            return false;
        }

        /// <summary>
        /// Used for both source and destination type, so a contact never changes type between its
        /// two ends.
        /// </summary>
        private TypeClass ContactType()
        {
            if (!HasIdent)
            {
                // Without an ident only the connected node knows the operand type, for example the
                // parameter type at the slot this contact fills.
                IContactTypeFindable contactTypeFindable = m_ConnectedNode as IContactTypeFindable;
                if (contactTypeFindable == null)
                {
                    throw new InvalidOperationException("The connected node has no contact type finder!");
                }
                return contactTypeFindable.FindOperandTypeForContactNode(this);
            }
            return this.Ident.OperandType;
        }

        /// <summary>
        /// Evaluated in order and stops at the first match.
        /// </summary>
        private bool InInputContactInternal()
        {
            return IsInConnectedNodeInputList()
                || IsInConnectedNodeInOutList()
                || IsConnectedAsEnableContact();
        }

        private bool IsInConnectedNodeInOutList()
        {
            // SingleOrDefault throws InvalidOperationException if this contact appears more than
            // once in the list.
            return m_ConnectedNode.Connections.InOuts.SingleOrDefault(t => t.Equals(this)) != null;
        }

        private bool IsInConnectedNodeInputList()
        {
            return m_ConnectedNode.Connections.Inputs.SingleOrDefault(t => t.Equals(this)) != null;
        }

        private bool IsConnectedAsEnableContact()
        {
            // With an enable input, the first entry of Inputs is the enable slot, so only position
            // 0 is compared.
            if (!m_ConnectedNode.Connections.HasEnableInput)
            {
                return false;
            }
            return m_ConnectedNode.Connections.Inputs.ElementAt(0).Equals(this);
        }
        #endregion Methods

        #region Implementation of IFCompileNodeInformation

        /// <summary>
        /// CheckForDisposed runs before each access, so a disposed node cannot hand out its
        /// dictionary.
        /// </summary>
        Dictionary<String, object> IFCompileNodeInformation.AdditionalCompileInfos 
        {
            get 
            {
                CheckForDisposed();
                return m_AdditionalCompileInfos; 
            }
        }

        #endregion Implementation of IFCompileNodeInformation

        protected override void OnDispose()
        {
            // Base cleanup runs first, while the connected node and the dictionary are still in
            // place.
            base.OnDispose();

            m_ConnectedNode = null;
            m_AdditionalCompileInfos.Clear();
        }

        /// <summary>
        /// Double dispatch: picks the visitor overload for FContactNode and passes the caller's
        /// data through unchanged.
        /// </summary>
        public override TResult Accept<TData, TResult>(IFNodeVisitor<TData, TResult> visitor, TData data)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }
            return visitor.Visit(this, data);
        }
    }
}
