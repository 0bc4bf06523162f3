using System;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using DOLExternal = Siemens.Welrator.Lang.IdentManager.DOLExternal;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;


namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper
{
    /// <summary>
    /// DebugInformationNodeBase Class
    /// </summary>
    internal class DebugInformationNodeBase
    {
        #region Member
        private DebugInformationNodeBase m_Parent;
        private DebugInformationNodeBase m_Left;
        private DebugInformationNodeBase m_Right;
        private DebugInformationNodeBase m_First;
        private DebugInformationNodeBase m_Last;
        private DebugInformationTreeBase m_DebugInformationTree;
        private IFLDNode m_Node;
        private DebugInformationTreeReferenceBase m_DebugInformationTreeReferenceBase;
        private DebugInformationFldPartsVectorBase m_DebugInformationFldPartsVector;
        private bool? m_IsOrDependent;
        #endregion

        #region Constructor

        ///<summary>
        /// DebugInformationNodeBase Konstruktor 
        /// </summary>
        public DebugInformationNodeBase(DebugInformationTreeBase debugInformationTree, IFLDNode node, DebugInformationNodeBase dINodeParent)
        {

            if (debugInformationTree == null)
                throw new ArgumentNullException("debugInformationTree");

            if (node == null)
                throw new ArgumentNullException("node");

            m_DebugInformationTree = debugInformationTree;
            m_Node = node;
            // Only the parent link is set here. Left, Right, First and Last are filled in later by
            // whoever builds the tree.
            Parent = dINodeParent;
        }

        #endregion

        protected IFLDNode Node
        {
            get { return m_Node; }
        }

        /// <summary>
        /// returns the id of this DINode,
        /// which is the same as the FLDNode.Id
        /// </summary>
        public int NodeId
        {
            get
            {
                return m_Node.NodeId;
            }
        }

        /// <summary>
        /// As a Get Method returns the parent DIBaseNode, if there is one,
        /// otherwise null will be returned.
        /// As a Set Method assign the DIBaseNode as this node's parent.
        /// </summary>
        public DebugInformationNodeBase Parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                m_Parent = value;
            }
        }

        /// <summary>
        /// As a Get Method returns the left DIBaseNode, if there is one,
        /// otherwise null will be returned.
        /// As a Set Method assign the DIBaseNode as this node's left node.
        /// </summary>
        public DebugInformationNodeBase Left
        {
            get
            {
                return m_Left;
            }
            set
            {
                m_Left = value;
            }
        }

        /// <summary>
        /// As a Get Method returns the right DIBaseNode, if there is one,
        /// otherwise null will be returned.
        /// As a Set Method assign the DIBaseNode as this node's right node.
        /// </summary>
        public DebugInformationNodeBase Right
        {
            get
            {
                return m_Right;
            }
            set
            {
                m_Right = value;
            }
        }

        /// <summary>
        /// As a Get Method returns the first sone DIBaseNode, if there is one,
        /// otherwise null will be returned.
        /// As a Set Method assign the DIBaseNode as this node's first node.
        /// </summary>
        public DebugInformationNodeBase First
        {
            get
            {
                return m_First;
            }
            set
            {
                m_First = value;
            }
        }

        /// <summary>
        /// As a Get Method returns the last sone DIBaseNode, if there is one,
        /// otherwise null will be returned.
        /// As a Set Method assign the DIBaseNode as this node's last node.
        /// </summary>
        public DebugInformationNodeBase Last
        {
            get
            {
                return m_Last;
            }
            set
            {
                m_Last = value;
            }
        }

        /// <summary>
        /// Returns the DITree, to whom this Node belongs.
        /// </summary>
        public DebugInformationTreeBase DebugInformationTree
        {
            get
            {
                return m_DebugInformationTree;
            }
        }

        /// <summary>
        /// Gets the gate type of the node.
        /// </summary>
        public GateTypeInternal GateType
        {
            get
            {
                return Node.GateType;
            }
        }

        /// <summary>
        /// Returns the family type.
        /// </summary>
        public FamilyType FamilyType
        {
            get
            {
                return m_Node.FamilyType;
            }
        }

        /// <summary>
        /// Gets the destination type.
        /// Current targets mustn't use this property.
        /// </summary>
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass DestType
        {
            get
            {
                return m_Node.DestType;
            }
        }

        /// <summary>
        /// Gets the source type.
        /// Current targets mustn't use this property.
        /// </summary>
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass SrcType
        {
            get
            {
                return m_Node.SrcType;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this node is negated or not
        /// </summary>
        public bool Negated
        {
            get
            {
                return m_Node.Negated;
            }
        }

        /// <summary>
        /// Gets the part attributes of this node
        /// </summary>
        public IFLDPartAttributes PartAttributes
        {
            get
            {
                return m_Node.PartAttributes;
            }
        }

        /// <summary>
        /// Gets a value that denotes whether this node is following an ident or not
        /// </summary>
        public bool HasIdent
        {
            get
            {
                return m_Node.HasIdent;
            }
        }

        /// <summary>
        /// Gets the gate name if and only if this node represents a box
        /// an empty string is returned otherwise
        /// </summary>
        public string GateName
        {
            get
            {
                if (m_Node != null && m_Node.Gate != null)
                    return m_Node.Gate.Name;

                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the operand of this node.
        /// Returns null if GateType is Node.
        /// </summary>
        public DebugInformationTreeReferenceBase TreeReference
        {
            get
            {
                // The wrapper is created once on the first access and then cached. When the
                // wrapped node has no tree reference the result is null, and the check is repeated
                // on every call.
                if (m_DebugInformationTreeReferenceBase == null &&
                    m_Node.TreeReference != null)
                {
                    m_DebugInformationTreeReferenceBase = GetNewDebugInformationTreeReference(m_Node.TreeReference);
                }

                return m_DebugInformationTreeReferenceBase;
            }
        }

        /// <summary>
        /// Gets a key for the wire represented by this node
        /// </summary>
        public int WireKey
        {
            get
            {
                return m_Node.WireKey;
            }
        }

        /// <summary>
        /// Gets a key for the part represented by this node
        /// </summary>
        public int PartKey
        {
            get
            {
                return m_Node.PartKey;
            }
        }
        /// <summary>
        /// Gets the part that is represented by this node.
        /// </summary>
        public IFLDPart Part
        {
            get
            {
                return m_Node.Part;
            }
        }

        /// <summary>
        /// Gets the wire that is represented by this node.
        /// </summary>
        public IFLDWire Wire
        {
            get
            {
                return m_Node.Wire;
            }
        }

        /// <summary>
        /// Gets the layer to which this node belongs
        /// </summary>
        public IFLDLayer Layer
        {
            get
            {
                return m_Node.Layer;
            }
        }

        /// <summary>
        /// Gets a value that determines if the node is aktually present in the FLD-Net or is a copy created during reconstruction of Tabs.
        /// </summary>
        public bool Visible
        {
            get
            {
                return m_Node.Visible;
            }
        }

        /// <summary>
        /// Gets the sub parts (=wires) that form this node (=part) given that this node was created by FLD-Inline-Handling
        /// </summary>
        public DebugInformationFldPartsVectorBase FldParts
        {
            get
            {
                // The vector wrapper is created lazily and cached. The result stays null when the
                // node has no FLD parts.
                if (m_DebugInformationFldPartsVector == null)
                {
                    if (m_Node != null && m_Node.FldParts != null)
                        m_DebugInformationFldPartsVector = GetNewDebugInformationFldPartsVector(m_Node.FldParts);
                }

                return m_DebugInformationFldPartsVector;
            }
        }

        /// <summary>
        /// Gets a value that determines if the node is dependent on an OR gate or not.
        /// </summary>
        /// <remarks>The value is null as long as it has not been calculated by the visitors</remarks>
        public bool? OrDependent
        {
            get
            {
                return m_IsOrDependent;
            }
        }

        #region Protected Methods
        /// <summary>
        /// Override this to supply target-specific reference wrappers; the result is cached by
        /// TreeReference.
        /// </summary>
        protected virtual DebugInformationTreeReferenceBase GetNewDebugInformationTreeReference(IFLDTreeReference treeReference)
        {
            return new DebugInformationTreeReferenceBase(DebugInformationTree, treeReference);
        }

        /// <summary>
        /// Override this to supply target-specific vector wrappers; the result is cached by
        /// FldParts.
        /// </summary>
        protected virtual DebugInformationFldPartsVectorBase GetNewDebugInformationFldPartsVector(IFldPartsVector fldPartsVector)
        {
            return new DebugInformationFldPartsVectorBase(fldPartsVector, this);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// return true if the gate is an And of an And or vice versa.
        /// </summary>
        public bool IsCodeRelevant()
        {
            return m_Node.IsCodeRelevant();
        }

        /// <summary>
        /// returns number of sons of this node
        /// </summary>
        /// <returns>the number of sons</returns>
        public int CountSons()
        {
            return m_Node.CountSons();
        }

        /// <summary>
        /// returns true if this node has no incoming edge
        /// </summary>
        public bool IsRoot()
        {
            return m_Node.IsRoot();
        }

        /// <summary>
        /// match checker used by the opertator tables for classic targets
        /// to determine whether the operators provided by the tables should
        /// be used or access for test mode is needed e.g. timers with two inputs
        /// </summary>
        /// <returns>true if gate type is supported by the classic targets true
        /// false otherwise</returns>
        public bool ValidForClassicTargets()
        {
            // Throws when the node has no gate; GateName guards against that case, but this method
            // does not.
            return Node.Gate.ValidForClassicTargets();
        }

        /// <summary>
        /// return a network wide unique id for the pin of this node
        /// </summary>
        /// <returns>output pin id</returns>
        public IFLDPartConnectionInternalUId GetOutPinID()
        {
            return m_Node.GetOutPinID();
        }

        public bool IsSetBox()
        {
            return m_Node.IsSetBox();
        }

        public bool IsSetLeaf()
        {
            return m_Node.IsSetLeaf();
        }

        /// <summary>
        /// Returns true if node is a N-node (may have sons) or
        /// a leaf node (may only have a parent) with a set-family gate
        /// </summary>
        public bool IsSetNode()
        {
            return m_Node.IsSetNode();
        }

        /// <summary>
        /// Returns true if node is an A or O logic-family type.
        /// </summary>
        public bool IsAO()
        {
            return m_Node.IsAO();
        }

        /// <summary>
        /// Returns true if node is a leaf node and is a midline coil
        /// </summary>
        public bool IsMidlineCoil()
        {
            return m_Node.IsMidlineCoil();
        }

        /// <summary>
        /// Returns the son of this node which is attached to the pin with the provided number.
        /// Note that the pin no.s are one-based.
        /// </summary>
        public DebugInformationNodeBase GetSon(int sonPinNumberOneBased)
        {
            // Stays null when the pin has no son or when the tree holds no wrapper for that son.
            DebugInformationNodeBase l_dINodeSon = null;

            IFLDNode l_NodeSon = m_Node.GetSon(sonPinNumberOneBased);
            if (l_NodeSon != null)
            {
                // The tree maps each IFLDNode to its one wrapper, so no new wrapper is created
                // here.
                DebugInformationTree.TryGetDINode(l_NodeSon, out l_dINodeSon);
            }

            return l_dINodeSon;
        }

        /// <summary>
        /// Gets the operand pin on this node.
        /// If no operand pin can be found for this node regarding the targettype null is returned.
        /// Please note that a node may have more than one operand pins, the pin depends on the target type.
        /// </summary>
        public IFLDPartConnectionInternalUId OperandPin()
        {
            return m_Node.OperandPin(GetTargteType());
        }

        public virtual TargetType GetTargteType()
        {
            // The target type is read from the compiler settings of the net that owns the node's
            // tree. Subclasses can override this.
            return CompilerSettingsFLD.GetTargetType(m_Node.Tree.Net);
        }

        /// <summary>
        /// Gets the fld reference on nodes which references other blocks or other cross reference entry.
        /// </summary>
        public DebugInformationReferenceBase GetFLDRef()
        {
            DebugInformationReferenceBase dIReference = null;
            IFLDReference node = m_Node.GetFLDRef();
            if (node != null)
            {
                // Returns null when the net holds no wrapper for the reference's UId.
                DebugInformationTree.DebugInformationNet.DebugInformationReferences.TryGetValue(node.UId, out dIReference);

            }
            return dIReference;
        }

        /// <summary>
        /// Returns true if the node is a contact which is connected to a power line - false otherwise.
        /// </summary>
        public bool IsContactConnectedToPowerLine()
        {
            return m_Node.IsContactConnectedToPowerLine();
        }

        /// <summary>
        /// Returns true, if node is an OR-node with only contacts, coils or leaves with OR-family gate.
        /// </summary>
        public bool IsSimpleOr()
        {
            return m_Node.IsSimpleOr();
        }

        /// <summary>
        /// Returns true, if node is an XOR-node with only contacts, coils and operator leaves or leaves with XOR-family gate.
        /// </summary>
        public bool IsSimpleXor()
        {
            return m_Node.IsSimpleXor();
        }

        /// <summary>
        /// Returns true, if this node is a contact connected to power line and has no part key or is a coil with an trigger box parent.
        /// Only these types of contact can not have a part key.
        /// </summary>
        public bool IsContactWithoutPartID()
        {
            return m_Node.IsContactWithoutPartID();
        }

        /// <summary>
        /// Returns true if node is OR-dependent.
        /// </summary>
        public bool IsOrDependent()
        {
            // The first query calculates the flags for the whole tree at once. Later queries read
            // the cached value until the helper runs again and clears it.
            if (!m_IsOrDependent.HasValue)
            {
                DebugInformationNodeBase.IsOrDependentHelper.SetIsOrDependentState(DebugInformationTree);
            }

            // The helper may not reach this node, for example when it is not below the tree's
            // root. The flag then stays null and the method returns false.
            return m_IsOrDependent.GetValueOrDefault();
        }

        /// <summary>
        /// Returns true if node is a superfluous AND-node, false otherwise.
        /// </summary>
        public bool IsSuperflousANDNode()
        {
            return ClassicGeneratorBase.IsSuperflousANDNode(Node);
        }

        /// <summary>
        /// Returns true, if in any kind of depth there is a contact and a coil in sons of the node or at least one trigger box or at least one operator.
        /// </summary>
        public bool HasCoilishDecendent()
        {
            return m_Node.HasCoilishDecendent();
        }

        /// <summary>
        /// Returns true, if the node is an AND/OR/XOR node - which means the gate type is A,O or X.
        /// </summary>
        public bool IsOX()
        {
            return m_Node.IsOX();
        }

        /// <summary>
        /// Returns true if node follows the root of a branch at the left branch.
        /// </summary>
        public bool InLeftBranch()
        {
            return m_Node.InLeftBranch();
        }

        /// <summary>
        /// Gets a value indicating whether the node is Tab-Dependent.
        /// </summary>
        public bool IsTabOperandDependent()
        {
            return m_Node.IsTabOperandDependent();
        }
        #endregion

        /// <summary>
        /// Returns a string represantion of the node and its surroundings e.g. sons, parents.
        /// </summary>
        public override string ToString()
        {
            if (Node == null)
                return base.ToString();

            String delim = ",";
            String gateType = Node.GateType.ToString();
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            // level is fixed at 100, so both sections below always run.
            int level = 100;

            if (level >= 0)
            {
                if (m_IsOrDependent.HasValue)
                {
                    strBuilder.AppendFormat("IsOrDependent: {0}", m_IsOrDependent.Value.ToString());
                }

                // Leaves out the separator before "Negated" when no operand text will follow it.
                if (!Node.HasOperand)
                    delim = "";

                strBuilder.AppendFormat("Node({0}) = {1}", Node.NodeId.ToString(), gateType);
                if (Negated)

                {
                    strBuilder.Append(delim + " Negated");
                    delim = ",";
                }

                if (Node.HasOperand)
                {
                    IdentManager.DOLExternal.Ident.IOperand operand = TreeReference.Operand;
                    strBuilder.Append(delim + " Operand = " + operand.Display());
                    if (operand is IdentManager.DOLExternal.Ident.IStorage
                        && !String.IsNullOrEmpty(((IdentManager.DOLExternal.Ident.IStorage)operand).AbsDispString))
                        strBuilder.Append(" (" + ((IdentManager.DOLExternal.Ident.IStorage)operand).AbsDispString + ")");
                    if (operand is IdentManager.DOLExternal.Ident.ITypeOperand
                        && !String.IsNullOrEmpty(((IdentManager.DOLExternal.Ident.ITypeOperand)operand).AbsDispString))
                        strBuilder.Append(" (" + ((IdentManager.DOLExternal.Ident.ITypeOperand)operand).AbsDispString + ")");
                    delim = ",";
                }

                // The label is printed only when it differs from the operand's display text, so it
                // is never shown twice.
                if (!String.IsNullOrEmpty(Node.OpLabel) &&
                    Node.HasOperand &&
                    Node.OpLabel != TreeReference.Operand.Display())
                {
                    strBuilder.Append(delim + " Label = " + Node.OpLabel.ToString());
                    delim = ",";
                }
            }

            if (level > 0)
            {
                if (m_Parent != null)
                {
                    // The father's id comes from the wrapper, but the gate type comes from the
                    // wrapped node's own parent.
                    strBuilder.Append(delim + String.Format(" - Father({0}) = {1}", m_Parent.NodeId.ToString(), Node.Parent.GateType.ToString()));
                    delim = ",";
                }

                // -1 marks a root node with no parent. That differs from 0, so a root node prints
                // "# Brothers = -1".
                int nBrothers = Parent == null ? -1 : Parent.CountSons() - 1;
                int nSons = CountSons();

                if (nSons >= 1)
                {
                    strBuilder.Append(delim + String.Format(" Sons = {0} ", nSons));
                    delim = ",";
                }

                if (nBrothers != 0)
                {
                    strBuilder.Append(delim + String.Format(" # Brothers = {0}", nBrothers));
                    delim = ",";
                }

                IFLDNode nl = Node.Left;
                if (nl != null)
                {
                    strBuilder.Append(delim + " Left Brother = " + nl.GateType.ToString());
                    delim = ",";
                }

                IFLDNode nr = Node.Right;
                if (nr != null)
                {
                    strBuilder.Append(delim + " Right Brother = " + nr.GateType.ToString());
                    delim = ",";
                }

                if (First != null)
                {
                    // A single son is printed once; separate first and last sons are printed only
                    // when both are set and differ.
                    if (Last == null || Last == First)
                    {
                        strBuilder.Append(delim + " Son = " + First.GateType.ToString());
                        delim = ",";
                    }
                    else
                    {
                        strBuilder.Append(delim + " First Son = " + First.GateType.ToString());
                        strBuilder.Append(", Last Son = " + Last.GateType.ToString());
                    }
                }
            }

            // The runtime type name is always appended, so subclasses are distinguishable in
            // debugger views.
            strBuilder.Append(", {" + GetType().ToString() + "}");

            return strBuilder.ToString();
        }

        private class IsOrDependentHelper
        {
            private DebugInformationTreeBase m_DITree;

            /// <summary>
            /// The constructor is private; instances are created only by SetIsOrDependentState.
            /// </summary>
            private IsOrDependentHelper(DebugInformationTreeBase dITree)
            {
                if (dITree == null)
                    throw new ArgumentNullException("dITree");

                m_DITree = dITree;
            }
            /// <summary>
            /// Recursion reaches every son through First and the Right sibling chain. Its depth
            /// grows with the depth of the tree.
            /// </summary>
            private void ClearOrDependentState(DebugInformationNodeBase dINode)
            {
                if (dINode == null)
                    return;

                dINode.m_IsOrDependent = null;
                if (dINode.First != null)
                {
                    for (DebugInformationNodeBase current = dINode.First; current != null; current = current.Right)
                    {
                        ClearOrDependentState(current);
                    }
                }
            }

            /// <summary>
            /// Walks the tree depth-first and sets m_IsOrDependent on every node it visits.
            /// isOrActive is the OR state handed in by the parent. isOrActiveForParent returns the
            /// state the parent should carry on with. It starts equal to the incoming value and is
            /// replaced only when this node may change it.
            /// </summary>
            private void SetOrDependentState(DebugInformationNodeBase dINode, bool isOrActive, out Boolean isOrActiveForParent)
            {
                // The node's own flag defaults to the incoming OR state; the code below can only
                // raise it to true, never lower it.
                bool isCurrentNodeDependent = isOrActive;
                isOrActiveForParent = isOrActive;
                bool currentCanChangeOrDependentState = true;
                bool isFirstSonOrDependent = false;

                if (dINode != null)
                {
                    if (dINode.First != null)
                    {
                        // Special handling for OR-Gate
                        if (dINode.GateType == GateTypeInternal.O)
                        {
                            // A negated OR blocks the OR state: its sons start with no active OR,
                            // and its result is never handed up to the parent.
                            if (dINode.Negated)
                            {
                                isOrActive = false;
                                currentCanChangeOrDependentState = false;
                            }
                        }
                        else if (dINode.GateType == GateTypeInternal.X && dINode.Negated)
                        {
                            isOrActive = false;
                            currentCanChangeOrDependentState = false;
                        }

                        // Sons are visited from left to right because each son may change
                        // isOrActive for the sons after it. Changing the order changes the result.
                        foreach (DebugInformationSonNodeContainer sonNode in GetListOfSonNodesFromLeftToRightIgnoreSuperfluousNodes(dINode))
                        {
                            bool isOrDependentForSon = isOrActive;
                            bool sonCanChangeOrDependentState = true;
                            UpdateIsOrActiveAndIsOrDependentForSon(dINode, sonNode, ref isOrActive, ref isOrDependentForSon, ref sonCanChangeOrDependentState);

                            // make sure the son's dependency state is only handed to the parent if this nodes says so
                            bool sonIsOrDependent = isOrActive;
                            SetOrDependentState(sonNode.NoneSuperflousSonNode, isOrDependentForSon, out sonIsOrDependent);
                            // The son's result flows on to its right-hand siblings and to the
                            // parent only when the gate rules allow it. Otherwise isOrActive keeps
                            // its value from before this son.
                            if (sonCanChangeOrDependentState)
                            {
                                isOrActive = sonIsOrDependent;
                            }

                            // The first son's dependency is remembered separately because a Tab
                            // node takes it over in the final step.
                            if (sonNode.FirstLevelSon == dINode.First)
                            {
                                isFirstSonOrDependent = sonIsOrDependent;
                            }

                            // Superfluous AND nodes skipped between this node and the son do not
                            // take part in the traversal, so their flag is set here from the state
                            // after this son.
                            SetOrDependentStateOfSkipedSuperflouseNodes(isOrActive, isCurrentNodeDependent, currentCanChangeOrDependentState, sonNode.SuperflousNodes);
                        }
                    }
                }
                // Runs even when dINode is null, and the dereferences below would then throw.
                // Callers always pass a non-null node.
                if (currentCanChangeOrDependentState)
                {
                    isOrActiveForParent = isOrActive;

                    if (isOrActive)
                    {
                        isCurrentNodeDependent = true;
                    }

                    // A Tab node becomes dependent when its first son is dependent, even if the OR
                    // state seen after all sons is false.
                    if (dINode.GateType == GateTypeInternal.Tab && isFirstSonOrDependent)
                    {
                        isCurrentNodeDependent = true;
                    }
                }

                dINode.m_IsOrDependent = isCurrentNodeDependent;
            }

            /// <summary>
            /// Sets the same flag on all skipped superfluous nodes. They take the parent's own
            /// dependency, raised to true only when the parent's sons can change the OR bit and an
            /// OR is currently active. A null or empty list does nothing.
            /// </summary>
            private static void SetOrDependentStateOfSkipedSuperflouseNodes(bool isOrActive, bool isOrDependentNode, bool sonsCouldChangeOrBitOfCurrentNode, IList<DebugInformationNodeBase> superflousNodes)
            {
                if (superflousNodes != null && superflousNodes.Count > 0)
                {
                    bool isANDDependent = isOrDependentNode;
                    if (sonsCouldChangeOrBitOfCurrentNode)
                    {
                        if (isOrActive)
                        {
                            isANDDependent = true;
                        }
                    }
                    foreach (DebugInformationNodeBase node in superflousNodes)
                    {
                        node.m_IsOrDependent = isANDDependent;
                    }
                }
            }

            /// <summary>
            /// Builds wrappers around the classic generator's son list, which already leaves out
            /// superfluous nodes. A null list yields an empty read-only list, so the caller can
            /// always iterate over it.
            /// </summary>
            private static IList<DebugInformationSonNodeContainer> GetListOfSonNodesFromLeftToRightIgnoreSuperfluousNodes(DebugInformationNodeBase parent)
            {
                IList<SonNodeContainer> listOfDebugInformationNodeSonContainers = ClassicGenerator.GetListOfSonNodesFromLeftToRightIgnoreSuperfluousNodes(parent.Node);

                List<DebugInformationSonNodeContainer> l_ListOfSons = new List<DebugInformationSonNodeContainer>(listOfDebugInformationNodeSonContainers == null ? 0 : listOfDebugInformationNodeSonContainers.Count);
                if (listOfDebugInformationNodeSonContainers != null)
                {
                    foreach (SonNodeContainer sonNode in listOfDebugInformationNodeSonContainers)
                    {
                        l_ListOfSons.Add(new DebugInformationSonNodeContainer(parent.DebugInformationTree, sonNode));
                    }
                }

                return l_ListOfSons.AsReadOnly();
            }

            /// <summary>
            /// Adjusts, for one son, the OR state for the following siblings, the OR dependency
            /// handed to the son, and whether the son's result may flow back. Null arguments leave
            /// all three unchanged.
            /// </summary>
            private void UpdateIsOrActiveAndIsOrDependentForSon(DebugInformationNodeBase dINodeCurrent, DebugInformationSonNodeContainer dINodeSon, ref bool isOrActive, ref bool isOrDependentForSon, ref bool sonCanChangeOrDependentState)
            {
                if (dINodeCurrent == null)
                    return;

                if (dINodeSon == null)
                    return;

                switch (dINodeCurrent.FamilyType)
                {
                    // These families produce no OR logic, so the OR state is cleared for every son
                    // and no son can change it.
                    case FamilyType.Timer:
                    case FamilyType.Counter:
                    case FamilyType.TriggerBox:
                    case FamilyType.Coil:
                    case FamilyType.CallBox:
                        // for timer, counter, trigger box, coil and call box no code is generate for or active state and the or dependent state for sons
                        // so we can set both to false
                        isOrActive = false;
                        isOrDependentForSon = false;

                        // the current node has no influence on the dependent state, so it is not changed in an method before
                        // and cannot be changed in an other than this method. so we can set it to false here
                        sonCanChangeOrDependentState = false;
                        break;

                    case FamilyType.Logic:
                        // Special handling for OR-Gate
                        if (dINodeCurrent.GateType == GateTypeInternal.O)
                        {
                            UpdateIsOrActiveAndIsOrDependentForSonCurrentGateTypeO(dINodeCurrent, dINodeSon, ref isOrActive, ref isOrDependentForSon, ref sonCanChangeOrDependentState);
                        }
                        else if (dINodeCurrent.GateType == GateTypeInternal.A)
                        {
                            UpdateIsOrActiveAndIsOrDependentForSonCurrentGateTypeA(dINodeCurrent, dINodeSon, ref isOrDependentForSon, ref sonCanChangeOrDependentState);
                        }
                        else if (dINodeCurrent.GateType == GateTypeInternal.X)
                        {
                            UpdateIsOrActiveAndIsOrDependentForSonCurrentGateTypeX(dINodeCurrent, dINodeSon, ref isOrDependentForSon, ref sonCanChangeOrDependentState);
                        }
                        break;
                    // Tab nodes of the Node family never pass OR dependency down to their sons,
                    // but they still let the sons' results flow back.
                    case FamilyType.Node:
                        if (dINodeCurrent.GateType == GateTypeInternal.Tab)
                            isOrDependentForSon = false;
                        break;
                    // Any other family leaves all three values unchanged.
                    default:
                        break;
                }
            }

            private static bool IsFirstSonOfCombinedLogicGate(DebugInformationNodeBase dINodeCurrent, DebugInformationNodeBase dINodeSon)
            {
                return ClassicGenerator.IsFirstSonOfCombinedLogicGate(dINodeCurrent.Node, dINodeSon.Node);
            }

            /// <summary>
            /// The rules for an AND parent. A son that is a set leaf keeps the values handed in.
            /// Sons that are not the first son of the combined gate are mostly cut off. Being cut
            /// off means they receive no dependency and cannot feed any back.
            /// </summary>
            private void UpdateIsOrActiveAndIsOrDependentForSonCurrentGateTypeA(DebugInformationNodeBase dINodeCurrent, DebugInformationSonNodeContainer sonNode, ref bool isOrDependentForSon, ref bool sonCanChangeOrDependentState)
            {
                if (dINodeCurrent == null)
                    throw new ArgumentNullException("dINodeCurrent");

                if (sonNode == null)
                    throw new ArgumentNullException("sonNode");

                if (dINodeCurrent.GateType != GateTypeInternal.A)
                    throw new ArgumentException("dINodeCurrent is not of GateType A");

                DebugInformationNodeBase dINodeSon = sonNode.NoneSuperflousSonNode;
                DebugInformationNodeBase dINodeFirstLevelSon = sonNode.FirstLevelSon;

                if (dINodeSon == null)
                    throw new ArgumentException("sonNode.NoneSuperflousSonNode is null", "sonNode");

                if (dINodeFirstLevelSon == null)
                    throw new ArgumentException("sonNode.FirstLevelSonNode is null", "sonNode");

                if (!dINodeSon.IsSetLeaf())
                {
                    if (dINodeSon.IsSetBox())
                    {
                        // A set box gets through only as the negated first son of the combined
                        // gate.
                        if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                        {
                            isOrDependentForSon = false;
                            sonCanChangeOrDependentState = false;
                        }
                        else
                        {
                            if (!dINodeSon.Negated)
                            {
                                isOrDependentForSon = false;
                                sonCanChangeOrDependentState = false;
                            }
                        }
                    }
                    else if (dINodeSon.IsSetNode())
                    {
                        // A nested AND is cut off only when it is negated and not the first son of
                        // the combined gate.
                        if (dINodeSon.GateType == dINodeCurrent.GateType)
                        {
                            if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                            {
                                if (dINodeSon.Negated)
                                {
                                    isOrDependentForSon = false;
                                    sonCanChangeOrDependentState = false;
                                }
                            }
                        }
                        else if (dINodeSon.GateType == GateTypeInternal.O || dINodeSon.GateType == GateTypeInternal.X)
                        {
                            if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                            {
                                isOrDependentForSon = false;
                                sonCanChangeOrDependentState = false;
                            }
                            else
                            {
                                if (!dINodeSon.Negated)
                                {
                                    isOrDependentForSon = false;
                                    sonCanChangeOrDependentState = false;
                                }
                            }
                        }
                        else
                        {
                            if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                            {
                                isOrDependentForSon = false;
                                sonCanChangeOrDependentState = false;
                            }
                        }
                    }
                    else if (dINodeSon.IsMidlineCoil())
                    {
                        if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                        {
                            isOrDependentForSon = false;
                            sonCanChangeOrDependentState = false;
                        }
                        else if (dINodeCurrent.Parent.IsAO() &&
                                ((dINodeSon.First.GateType == GateTypeInternal.TabOperand && dINodeSon.Right != null) ||
                                dINodeSon.First.IsTabOperandDependent()))
                        {
                            isOrDependentForSon = false;
                            sonCanChangeOrDependentState = false;
                        }

                    }
                }
            }

            /// <summary>
            /// The rules for an OR parent. Unlike the AND and XOR rules, some cases here switch
            /// isOrActive on for the following siblings and pass OR dependency to the son.
            /// </summary>
            private void UpdateIsOrActiveAndIsOrDependentForSonCurrentGateTypeO(DebugInformationNodeBase dINodeCurrent, DebugInformationSonNodeContainer sonNode, ref bool isOrActive, ref bool isOrDependentForSon, ref bool sonCanChangeOrDependentState)
            {
                if (dINodeCurrent == null)
                    throw new ArgumentNullException("dINodeCurrent");

                if (sonNode == null)
                    throw new ArgumentNullException("sonNode");

                if (dINodeCurrent.GateType != GateTypeInternal.O)
                    throw new ArgumentException("dINodeCurrent is not of GateType O");

                DebugInformationNodeBase dINodeSon = sonNode.NoneSuperflousSonNode;
                DebugInformationNodeBase dINodeFirstLevelSon = sonNode.FirstLevelSon;

                if (dINodeSon == null)
                    throw new ArgumentException("sonNode.NoneSuperflousSonNode is null", "sonNode");

                if (dINodeFirstLevelSon == null)
                    throw new ArgumentException("sonNode.FirstLevelSonNode is null", "sonNode");
                if (!dINodeSon.IsSetLeaf())
                {
                    if (dINodeSon.IsSetBox())
                    {
                        if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                        {
                            isOrDependentForSon = false;
                            sonCanChangeOrDependentState = false;
                        }
                        else
                        {
                            if (!dINodeSon.Negated)
                            {
                                isOrDependentForSon = false;
                                sonCanChangeOrDependentState = false;
                            }
                        }
                    }
                    else if (dINodeSon.IsSetNode())
                    {
                        if (dINodeSon.GateType == dINodeCurrent.GateType)
                        {
                            if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                            {
                                // A negated nested OR that is not the first son of the combined
                                // gate makes the OR active and hands the dependency to that son.
                                if (dINodeSon.Negated)
                                {
                                    isOrActive = true;
                                    isOrDependentForSon = true;
                                }
                            }
                        }
                        else if (dINodeSon.GateType == GateTypeInternal.A)
                        {
                            if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                            {
                                // in this case the son node has nodelines, these lines belongs to this ornode
                                // so this ornode is dependent
                                // and the dependency state can be passed to the sons of this node
                                if (dINodeSon.Negated || dINodeSon.HasCoilishDecendent())
                                {
                                    isOrDependentForSon = false;
                                    sonCanChangeOrDependentState = false;
                                }
                                else
                                {
                                    isOrActive = true;
                                    isOrDependentForSon = true;
                                }
                            }
                        }
                        else if (dINodeSon.GateType == GateTypeInternal.X)
                        {
                            // These two checks are independent. A non-negated XOR is always cut
                            // off, even after the first check has set isOrActive to true;
                            // isOrActive stays true for the siblings that follow.
                            if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                            {
                                isOrActive = true;
                                isOrDependentForSon = true;
                            }
                            if (!dINodeSon.Negated)
                            {
                                isOrDependentForSon = false;
                                sonCanChangeOrDependentState = false;
                            }
                        }
                        else
                        {
                            if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                            {
                                isOrDependentForSon = false;
                                sonCanChangeOrDependentState = false;
                            }
                        }
                    }
                    else if (dINodeSon.GateType == GateTypeInternal.Coil)
                    {
                        if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                        {
                            isOrDependentForSon = false;
                            sonCanChangeOrDependentState = false;
                        }
                    }
                }
            }

            /// <summary>
            /// The rules for an XOR parent mirror the AND rules, with O and A as the foreign gate
            /// types. A coil son is always cut off, whatever its position.
            /// </summary>
            private void UpdateIsOrActiveAndIsOrDependentForSonCurrentGateTypeX(DebugInformationNodeBase dINodeCurrent, DebugInformationSonNodeContainer sonNode, ref bool isOrDependentForSon, ref bool sonCanChangeOrDependentState)
            {
                if (dINodeCurrent == null)
                    throw new ArgumentNullException("dINodeCurrent");

                if (sonNode == null)
                    throw new ArgumentNullException("sonNode");

                if (dINodeCurrent.GateType != GateTypeInternal.X)
                    throw new ArgumentException("dINodeCurrent is not of GateType X");

                DebugInformationNodeBase dINodeSon = sonNode.NoneSuperflousSonNode;
                DebugInformationNodeBase dINodeFirstLevelSon = sonNode.FirstLevelSon;

                if (dINodeSon == null)
                    throw new ArgumentException("sonNode.NoneSuperflousSonNode is null", "sonNode");

                if (dINodeFirstLevelSon == null)
                    throw new ArgumentException("sonNode.FirstLevelSonNode is null", "sonNode");
                if (!dINodeSon.IsSetLeaf())
                {
                    if (dINodeSon.IsSetBox())
                    {
                        if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                        {
                            isOrDependentForSon = false;
                            sonCanChangeOrDependentState = false;
                        }
                        else
                        {
                            if (!dINodeSon.Negated)
                            {
                                isOrDependentForSon = false;
                                sonCanChangeOrDependentState = false;
                            }
                        }
                    }
                    else if (dINodeSon.IsSetNode())
                    {
                        if (dINodeSon.GateType == dINodeCurrent.GateType)
                        {
                            if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                            {
                                if (dINodeSon.Negated)
                                {
                                    isOrDependentForSon = false;
                                    sonCanChangeOrDependentState = false;
                                }
                            }
                        }
                        else if (dINodeSon.GateType == GateTypeInternal.O || dINodeSon.GateType == GateTypeInternal.A)
                        {
                            if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                            {
                                isOrDependentForSon = false;
                                sonCanChangeOrDependentState = false;
                            }
                            else
                            {
                                if (!dINodeSon.Negated)
                                {
                                    isOrDependentForSon = false;
                                    sonCanChangeOrDependentState = false;
                                }
                            }
                        }
                        else
                        {
                            if (!IsFirstSonOfCombinedLogicGate(dINodeCurrent, dINodeFirstLevelSon))
                            {
                                isOrDependentForSon = false;
                                sonCanChangeOrDependentState = false;
                            }
                        }
                    }
                    else if (dINodeSon.GateType == GateTypeInternal.Coil)
                    {
                        isOrDependentForSon = false;
                        sonCanChangeOrDependentState = false;

                    }
                }
            }

            public static void SetIsOrDependentState(DebugInformationTreeBase dITree)
            {
                if (dITree == null)
                    return;

                if (dITree.Root == null)
                    return;

                IsOrDependentHelper helper = new IsOrDependentHelper(dITree);

                // Reset the whole tree first so a fresh run never mixes with flags from an earlier
                // calculation; every node reached from the root gets its flag set again.
                helper.ClearOrDependentState(dITree.Root);

                bool isOrActive;
                // Traversal starts at the root with no OR active; the value passed back up to the
                // caller is discarded.
                helper.SetOrDependentState(dITree.Root, false, out isOrActive);
            }
        }
    }
}
