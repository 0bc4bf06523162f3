/*
 * Wraps one IFLDNode of a diagram tree as a debug-information node that holds copies of its AWL
 * statements, two debug-information records and two nullable validity flags. IsPartDIValidForKop
 * and IsWireDIValidForKop walk the tree and store a flag on each node saying whether its part or
 * wire element carries debug information. CopyLogicDebugInformationToChild reads those flags, so
 * they have to be computed first. It follows Link nodes down through their last son and wraps the
 * caller's collected look-at points under an A, O or X child key at each level. At the end it
 * attaches them to the element of a contact's tree reference, a part or a wire. Typed shadows of
 * the base navigation members cast to this class, and the factory overrides create the matching
 * classic V12_0 reference and parts-vector types.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.NetTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.Iterators;
using Siemens.Welrator.Lang.FLDiagram.DOL.MutableUnit;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.StaticDataStorage;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Error;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.UnitInformationCreator;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree;
using Siemens.Welrator.Lang.CompilerWarning;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.LanguageMetamodel.Interfaces;
using Siemens.Welrator.PlcLanguages.LanguageMetamodel.Interfaces.FlgNetTypes;
using Siemens.Welrator.PlcLanguages.LanguageMetamodel.Interfaces.FlgNetTypes.FlgNetError;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0
{
    internal class DebugInformationNodeClassicV12_0 : DebugInformationNodeBase
    {
        #region members

        /// <summary>
        /// Null until IsWireDIValidForKop has run on this node. Children read their parent's value
        /// while computing their own, so the value has to be set top-down.
        /// </summary>
        private bool? m_WireDIValidForKop;
        /// <summary>
        /// Null until IsPartDIValidForKop has run. CopyLogicDebugInformationToChild casts this
        /// value to bool on Link nodes that have a parent, so the part pass must run before the
        /// copy pass.
        /// </summary>
        private bool? m_PartDIValidForKop;
        /// <summary>
        /// Exposed through Visited; CopyLogicDebugInformationToChild may set it, and nothing in
        /// this class reads it.
        /// </summary>
        private bool m_Visited;
        /// <summary>
        /// Created with -1 by InitDebugInformationStorage. CopyLogicDebugInformationToChild copies
        /// it into the wrapping child record, and overwrites it from the parent's record when the
        /// part flag is false.
        /// </summary>
        private DebugInformationFLDClassicV12_0 m_DebugInformationOne;
        /// <summary>
        /// Second record, created and reset together with the first one; in this class it is only
        /// exposed through DebugInformationTwo.
        /// </summary>
        private DebugInformationFLDClassicV12_0 m_DebugInformationTwo;
        /// <summary>
        /// Filled once in the constructor and never replaced, so AwlStatements is never null.
        /// </summary>
        private StatementsVectorV12_0 m_AwlStatements;
        #endregion

        #region constructor

        public DebugInformationNodeClassicV12_0( DebugInformationTreeBase debugInformationTree,  IFLDNode node, DebugInformationNodeBase dINodeParent )
            : base( debugInformationTree, node, dINodeParent )
        {
            // Node is the base-class property, so the base constructor must already have stored
            // the node. The vector stays empty for nodes that are not AwlNode.
            m_AwlStatements = new StatementsVectorV12_0(Node);

            if (node is AwlNode)
            {
                AwlNode opNode = (AwlNode)node;

                // Each of the six vector types is copied on its own, and a statement and a
                // reference are copied independently. A type that has only a reference still gets
                // that reference, and null entries are never added.
                foreach (var vektorType in new StatementsVectorType[]
                                                {   StatementsVectorType.Jump, StatementsVectorType.Negation, 
                                                    StatementsVectorType.NetworkLabel, StatementsVectorType.Operand, 
                                                    StatementsVectorType.Part, StatementsVectorType.Part2 
                                                })
                {                    
                    if (null != opNode.AwlStatements.GetAwlStatement(vektorType))
                    {
                        m_AwlStatements.AddStatement(vektorType, opNode.AwlStatements.GetAwlStatement(vektorType));
                    }

                    if (null != opNode.AwlStatements.GetAwlReference(vektorType))
                    {
                        m_AwlStatements.AddAwlReference(vektorType, opNode.AwlStatements.GetAwlReference(vektorType));
                    }
                }
            }

            // Both records start fresh; ResetDebugInformationStorage repeats this step later.
            InitDebugInformationStorage();
        }

        #endregion constructor

        #region properties

        /// <summary>
        /// These typed navigation properties use "as", so they return null both at the edges of the
        /// tree and when the neighbour is a node of another class. The setters write straight to
        /// the base.
        /// </summary>
        public new DebugInformationNodeClassicV12_0 Parent
        {
            get { return base.Parent as DebugInformationNodeClassicV12_0; }
            set { base.Parent = value; }
        }

        public new DebugInformationNodeClassicV12_0 Right
        {
            get { return base.Right as DebugInformationNodeClassicV12_0; }
            set { base.Right = value; }
        }

        public new DebugInformationNodeClassicV12_0 Left
        {
            get { return base.Left as DebugInformationNodeClassicV12_0; }
            set { base.Left = value; }
        }

        public new DebugInformationNodeClassicV12_0 First
        {
            get { return base.First as DebugInformationNodeClassicV12_0; }
            set { base.First = value; }
        }

        public new DebugInformationNodeClassicV12_0 Last
        {
            get { return base.Last as DebugInformationNodeClassicV12_0; }
            set { base.Last = value;  }
        }

        /// <summary>
        /// A hard cast, unlike the neighbouring "as" casts, so a tree that is not the classic V12_0
        /// type throws InvalidCastException here instead of returning null.
        /// </summary>
        public new DebugInformationTreeClassicV12_0 DebugInformationTree { get { return (DebugInformationTreeClassicV12_0)base.DebugInformationTree; } }
        public DebugInformationFLDClassicV12_0 DebugInformationOne { get { return m_DebugInformationOne; } }

        public DebugInformationFLDClassicV12_0 DebugInformationTwo { get { return m_DebugInformationTwo; } }

        public bool Visited { get { return m_Visited; } set { m_Visited = value; } }

        /// <summary>
        /// Null when the node's gate does not implement IFLDLREFGate.
        /// </summary>
        public IFLDLREFGate LREFGate { get { return Node.Gate as IFLDLREFGate;} }

        /// <summary>
        /// Written by IsWireDIValidForKop and, for Link nodes, copied from the parent in
        /// CopyLogicDebugInformationToChild.
        /// </summary>
        public bool? WireDIValidForKop { get { return m_WireDIValidForKop; } set { m_WireDIValidForKop = value; } }

        public bool? PartDIValidForKop { get { return m_PartDIValidForKop; } set { m_PartDIValidForKop = value; } }

        internal StatementsVectorV12_0 AwlStatements
        {
            get { return m_AwlStatements; }
        }

        /// <summary>
        /// Both shadows return null when the base created an object of another type; the factory
        /// overrides below normally create these classic types.
        /// </summary>
        public new DebugInformationTreeReferenceClassicV12_0 TreeReference { get { return base.TreeReference as DebugInformationTreeReferenceClassicV12_0; } }
        public new DebugInformationFldPartsVectorClassicV12_0 FldParts { get { return base.FldParts as DebugInformationFldPartsVectorClassicV12_0; } }

        #endregion properties

        #region methods
        private void InitDebugInformationStorage()
        {
            // The -1 constructor argument differs from the 0 that CopyLogicDebugInformationToChild
            // uses for the wrapping child record.
            m_DebugInformationOne = new DebugInformationFLDClassicV12_0(-1);
            m_DebugInformationTwo = new DebugInformationFLDClassicV12_0(-1);
        }

        /// <summary>
        /// Factory override called by the base class; it binds the new classic reference to this
        /// node's tree.
        /// </summary>
        protected override DebugInformationTreeReferenceBase GetNewDebugInformationTreeReference(IFLDTreeReference treeReference)
        {
            return new DebugInformationTreeReferenceClassicV12_0(DebugInformationTree, base.Node.TreeReference);
        }

        /// <summary>
        /// Passes this node as owner, so the parts vector can reach back to the node that holds it.
        /// </summary>
        protected override DebugInformationFldPartsVectorBase GetNewDebugInformationFldPartsVector(IFldPartsVector fldPartsVector)
        {
            return new DebugInformationFldPartsVectorClassicV12_0(fldPartsVector, this);
        }

        /// <summary>
        /// Hard cast, so a son of another node class throws InvalidCastException. The pin number
        /// counts from 1.
        /// </summary>
        public new DebugInformationNodeClassicV12_0 GetSon(int sonPinNumberOneBased)
        {
            return (DebugInformationNodeClassicV12_0)base.GetSon(sonPinNumberOneBased);
        }

        /// <summary>
        /// Supplies a default target: when the base reports None the result becomes MC7, and any
        /// other base value, for example an explicit target, is returned unchanged.
        /// </summary>
        public override TargetType GetTargteType()
        {
            TargetType result = base.GetTargteType();
            if (result == TargetType.None)
            {
                result = TargetType.MC7;
            }

            return result;
        }

        /// <summary>
        /// Replaces both records with new objects. Code that still holds the old records keeps the
        /// old data and does not see the reset.
        /// </summary>
        public void ResetDebugInformationStorage()
        {
            InitDebugInformationStorage();
        }

        /// <summary>
        /// Returns null unless the node is negated, has a non-zero wire key and that key exists in
        /// the tree's Wires map. In that case it returns the wire's part on the left pin. The
        /// TabOperand branch of CopyLogicDebugInformationToChild calls this on the parent node.
        /// </summary>
        public IFLDPart GetNotPart()
        {
            IFLDPart notPart = null;

            if (Negated &&
                WireKey != 0)
            {
                IFLDWire wire = null;
                // The ContainsKey check keeps an unknown key from failing the indexer and turns it
                // into a null result instead.
                if (DebugInformationTree.Wires.ContainsKey(WireKey))
                {
                    wire = DebugInformationTree.Wires[WireKey];
                }

                if (wire != null)
                {
                    // every wire has only one not part (not M 21.567 --> the not part exists only for wire M 21.567, but not for M 21.567
                    notPart = wire.GetPart(PinID.Get(PinNames.PinLeft));
                }
            }
            return notPart;
        }

        // class DebugInformationNodeClassicV12_0. depth-first tree iteration. write debug information into parent della debugInformationFLD vom child.
        public void CopyLogicDebugInformationToChild(DebugInformationFLDClassicV12_0 parentChildDI, ClassicGeneratorWriteDebugInformationV12_0 cgwdi)
        {
            // A Nop node with both keys zero has no element to carry debug information, so the
            // whole method does nothing for it. The branches below are tested in order: Link,
            // Contact, part with key, TabOperand, and anything else throws.
            if ((FamilyType != FamilyType.Nop) ||
               (WireKey != 0 || PartKey != 0))
            {
                if (FamilyType == FamilyType.Link)
                {
                    // The new record starts as a copy of this node's first record and becomes the
                    // look-at point that wraps everything collected so far.
                    DebugInformationFLDClassicV12_0 childDI = new DebugInformationFLDClassicV12_0(0);
                    DebugInformationOne.CopyDIInfoTo(childDI, false);
                    DebugInformationFLDClassicV12_0.ChildKeyBase childKey = null;
                    // Chooses the key by gate type; for example, an A gate stores the wrapper
                    // under GetChildKeyLogicA.
                    switch (GateType)
                    {
                        case GateTypeInternal.A:
                            childKey = DebugInformationFLDClassicV12_0.GetChildKeyLogicA();
                            break;
                        case GateTypeInternal.O:
                            childKey = DebugInformationFLDClassicV12_0.GetChildKeyLogicO();
                            break;
                        case GateTypeInternal.X:
                            childKey = DebugInformationFLDClassicV12_0.GetChildKeyLogicX();
                            break;
                        // Only A, O and X reach the code below; every other gate type, Nop
                        // included, throws here.
                        default:
                            // can not reach
                            throw new NodeException("Error in CopyLogicDebugInformationToChild");
                    }

                    childDI.GetOrCreateLookAtPointStatus().ChildKey = childKey;
                    // Moves the caller's look-at points under the wrapper. For example, if
                    // parentChildDI held {Negation: p1} before an O link, afterwards it holds
                    // {LogicO: wrapper} and the wrapper holds {Negation: p1}.
                    foreach (KeyValuePair<DebugInformationFLDClassicV12_0.ChildKeyBase, DebugInformationFLDClassicV12_0.LookAtPoint> lookAtPoint in parentChildDI.GetOrCreateLookAtPointStatus().ChildDebugInformation)
                    {
                        // Each entry is re-added under the look-at point's own ChildKey, not under
                        // the dictionary key it had before.
                        childDI.GetLookAtPointStatus().ChildDebugInformation.Add(lookAtPoint.Value.ChildKey, lookAtPoint.Value);
                    }
                    // After the clear and the add, parentChildDI holds exactly one entry, so each
                    // Link level nests the previous result one level deeper.
                    parentChildDI.GetLookAtPointStatus().ChildDebugInformation.Clear();
                    parentChildDI.GetLookAtPointStatus().ChildDebugInformation.Add(childDI.GetLookAtPointStatus().ChildKey, childDI.GetLookAtPointStatus());

                    if (GateType != GateTypeInternal.Nop)
                    {
                        DebugInformationNodeClassicV12_0 tmpParent = this.Parent;

                        if (tmpParent != null)
                        {                            
                            // it is necessary to copy the part information (AWLSTATEMENTS..)
                            if (!(bool)PartDIValidForKop)
                            {                                
                                // A false part flag means this link's part carries no debug
                                // information of its own. The node therefore takes the parent's
                                // record and both flags before writing to its part and wire, and
                                // the .Value reads require the parent's flags to be computed
                                // already.
                                tmpParent.DebugInformationOne.CopyDIInfoTo(DebugInformationOne, false);
                                PartDIValidForKop = tmpParent.PartDIValidForKop.Value;
                                WireDIValidForKop = tmpParent.WireDIValidForKop.Value;
                                cgwdi.WriteDebugInformationToPartWire(this);
                            }
                        }
                    }
                    else
                    {
                        Visited = true;
                    }
                    // Recursion goes on only through the last son and passes the same
                    // parentChildDI, which now holds the wrapped chain. A Link node without sons
                    // throws.
                    if (Last != null)
                    {
                        Last.CopyLogicDebugInformationToChild(parentChildDI, cgwdi);
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }
                }
                else if (FamilyType == FamilyType.Contact)
                {
                    // The Contact branch needs the full reference chain down to the classic
                    // element; if any link in it is null, the branch throws.
                    if (TreeReference != null &&
                        TreeReference.DebugInformationFLDRef != null &&
                        TreeReference.DebugInformationFLDRef.FldDIElementClassic != null)
                    {

                        DebugInformationFLDClassicV12_0 referenceDI = TreeReference.DebugInformationFLDRef.FldDIElementClassic;

                        // Only the Negation, A, O and X keys are cleared from the target; entries
                        // under other keys, such as UId keys, stay in place.
                        if (referenceDI.GetLookAtPointStatus() != null &&
                            referenceDI.GetLookAtPointStatus().ChildDebugInformation.Count > 0)
                        {
                            // logic operation can not be child of negation and vice versa
                            if (referenceDI.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyNegation()))
                            {
                                referenceDI.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyNegation());
                            }

                            if (referenceDI.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyLogicA()))
                            {
                                referenceDI.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyLogicA());
                            }
                            if (referenceDI.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyLogicO()))
                            {
                                referenceDI.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyLogicO());
                            }
                            if (referenceDI.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyLogicX()))
                            {
                                referenceDI.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyLogicX());
                            }
                        }

                        // GetOrCreateLookAtPointStatus makes sure the target has a status before
                        // the collected look-at points are added under their own keys.
                        if (parentChildDI.GetLookAtPointStatus() != null)
                        {
                            foreach (KeyValuePair<DebugInformationFLDClassicV12_0.ChildKeyBase, DebugInformationFLDClassicV12_0.LookAtPoint> lookAtPoint in parentChildDI.GetLookAtPointStatus().ChildDebugInformation)
                            {
                                referenceDI.GetOrCreateLookAtPointStatus().ChildDebugInformation.Add(lookAtPoint.Value.ChildKey, lookAtPoint.Value);
                            }
                        }
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }
                }
                else if (PartKey != 0 && GateType != GateTypeInternal.TabOperand)
                {
                    // The part is looked up in the net by this node's key; TabOperand nodes are
                    // sent to the next branch even when they have a part key.
                    DebugInformationPartClassicV12_0 part = DebugInformationTree.DebugInformationNet.GetDebugInformationPart(PartKey);

                    if (part.FldDIElementClassic.GetLookAtPointStatus() != null &&
                        part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Count > 0)
                    {
                        // logic operation can not be child of negation and vice versa
                        if (part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyNegation()))
                        {
                            part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyNegation());
                        }

                        if (part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyLogicA()))
                        {
                            part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyLogicA());
                        }
                        if (part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyLogicO()))
                        {
                            part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyLogicO());
                        }
                        if (part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyLogicX()))
                        {
                            part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyLogicX());
                        }
                    }

                    if (parentChildDI.GetLookAtPointStatus() != null)
                    {
                        foreach (KeyValuePair<DebugInformationFLDClassicV12_0.ChildKeyBase, DebugInformationFLDClassicV12_0.LookAtPoint> lookAtPoint in parentChildDI.GetLookAtPointStatus().ChildDebugInformation)
                        {
                            part.FldDIElementClassic.GetOrCreateLookAtPointStatus().ChildDebugInformation.Add(lookAtPoint.Value.ChildKey, lookAtPoint.Value);
                        }
                    }
                }
                else if (GateType == GateTypeInternal.TabOperand)
                {
                    // Only a negated Nop parent with at most one son moves anything. For any other
                    // parent this branch does nothing and, unlike the other branches, does not
                    // throw.
                    if (Parent.GateType == GateTypeInternal.Nop &&
                        Parent.CountSons() <= 1)
                    {
                        if (Parent.Negated)
                        {
                            IFLDPart notPart = Parent.GetNotPart();
                            DebugInformationWireClassicV12_0 wire = DebugInformationTree.DebugInformationNet.GetDebugInformationWire(WireKey);

                            if (notPart != null &&
                                wire != null)
                            {
                                if (wire.FldDIElementClassic.GetLookAtPointStatus() != null &&
                                    wire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Count > 0)
                                {
                                    // Removes the entry that the wire held under the not part's
                                    // UId, so the new look-at point can take that key.
                                    if (wire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyUId(notPart.UId)))
                                    {
                                        wire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyUId(notPart.UId));
                                    }
                                }

                                if (parentChildDI.GetLookAtPointStatus() != null)
                                {
                                    foreach (KeyValuePair<DebugInformationFLDClassicV12_0.ChildKeyBase, DebugInformationFLDClassicV12_0.LookAtPoint> lookAtPoint in parentChildDI.GetLookAtPointStatus().ChildDebugInformation)
                                    {
                                        // The look-at point object itself is re-keyed, so the new
                                        // key is also visible through parentChildDI, which shares
                                        // the same objects.
                                        lookAtPoint.Value.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyUId(notPart.UId);
                                        wire.FldDIElementClassic.GetOrCreateLookAtPointStatus().ChildDebugInformation.Add(lookAtPoint.Value.ChildKey, lookAtPoint.Value);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // maybe, there are cases which are not covered yet
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Delegates the decision to the classic generator using the wrapped node, then maps the
        /// ancestor it found back to its debug-information node in this tree.
        /// </summary>
        public void IsCombinableLogicGate(out bool isCombinableLogicGate, out bool isAlwaysFirstSibling, out bool isAlwaysLastSibling, out DebugInformationNodeClassicV12_0 ancesterLogicGateDINode)
        {
            IFLDNode ancesterLogicGate;
            DOL.ClassicGenerator.ClassicGeneratorBase.IsCombinableLogicGate(Node, out isCombinableLogicGate, out isAlwaysFirstSibling, out isAlwaysLastSibling, out ancesterLogicGate);

            DebugInformationNodeBase diNode;
            // The return value is ignored, so an ancestor that is not in the tree, or that belongs
            // to another node class, yields a null ancesterLogicGateDINode.
            DebugInformationTree.TryGetDINode(ancesterLogicGate, out diNode);
            ancesterLogicGateDINode = diNode as DebugInformationNodeClassicV12_0;
        }

        //decides whether part parts contain debug Information (PART KEY) or not (0)
        public bool IsPartDIValidForKop()
        {
            // Starts as true and recurses into every son before deciding for this node
            // (post-order). The sons' return values are ignored because each son stores its own
            // flag.
            PartDIValidForKop = true;

            DebugInformationNodeClassicV12_0 diNode = First;
            while (diNode != null)
            {
                diNode.IsPartDIValidForKop();
                diNode = diNode.Right;
            }

            // An unnegated O or X node that is the first son of a Nop parent carries no part debug
            // information; for example, the first O son of a Nop parent gets false.
            if ((GateType == GateTypeInternal.O || GateType == GateTypeInternal.X) &&
                Parent != null &&
                Parent.GateType == GateTypeInternal.Nop &&
                ReferenceEquals(Parent.First, this) &&
                !Negated)
            {
                PartDIValidForKop = false;                     
            }
            else if (IsOX())
            {
                if (InLeftBranch())
                {
                    PartDIValidForKop = true;                     
                }
                else if (Parent != null && Parent.IsSetBox())
                {
                    PartDIValidForKop = true;                     
                }
                else if (Negated)
                {
                    PartDIValidForKop = true;                     
                }
                else
                {
                    PartDIValidForKop = false;                     
                }
            }
            // Never null at this point, because the method assigns the flag at its start.
            return (bool)PartDIValidForKop;
        }

        // decides whether wire parts contain debug Information (WIRE KEY) or not (0)
        // see T:\branches\2012\sw\fld\fledGen\fled\DwarfExternal\specification\KOP_DebugInformation_Methodenaufruf_und_Beispiele_120305.docx
        public bool IsWireDIValidForKop()
        {
            // first local part
            {
                // This node's flag is computed before Right and First are visited further down,
                // because sons read Parent.WireDIValidForKop. Root, set-box and Coil nodes always
                // end as true.
                WireDIValidForKop = true;
                if (this.Parent == null)
                {
                    WireDIValidForKop = true;
                }
                else if (IsSetBox())
                {
                    WireDIValidForKop = true;
                }
                else if (GateType == GateTypeInternal.Coil)
                {
                    WireDIValidForKop = true;
                }
                else
                {
                    WireDIValidForKop = true;
                    // A Nop parent applies the positional rules below, and the value starts as
                    // true. Any other parent passes its own value down through the else branch.
                    if (this.Parent.GateType == GateTypeInternal.Nop)
                    {
                        // A false value on a Nop parent carries over to all its sons.
                        if (this.Parent.WireDIValidForKop == false)
                        {
                            WireDIValidForKop = false;
                        }
                        else if (ReferenceEquals(this.Parent.First, this))
                        {
                            // The first son keeps true unless it is negated and it is a midline
                            // coil placed over a tab-operand situation.
                            if (!Negated)
                            {
                                // first direct son of UP or X has debugInformation on wire
                                if (IsSetNode() && (GateType == GateTypeInternal.O || GateType == GateTypeInternal.X))
                                {
                                    WireDIValidForKop = true;
                                }
                            }
                            else
                            {
                                // rule not necessary: always true. a COIL after negation is always connected to the first son.
                                if (IsMidlineCoil() && 
                                   ((this.Parent.Parent != null && this.Parent.Parent.IsAO() &&
                                   First.GateType == GateTypeInternal.TabOperand &&
                                   Right != null) || First.IsTabOperandDependent()))
                                {
                                    // if the gate above is a UP or UX and the sibling is a download tabulatorvariable, then the wire must be covered.
                                    WireDIValidForKop = false;
                                }
                            }
                        }
                        else if (IsSetBox())
                        {
                            // all siblings of a set box must not cover the wire, because the sets can be executed in any order
                            WireDIValidForKop = false;
                        }
                        else if (IsSetNode())
                        {
                            // A set node that is a negated Nop, an O or X gate, or a TriggerBox
                            // gets false; any other set node keeps true.
                            if (Negated && GateType == GateTypeInternal.Nop)
                            {
                                // If there is an operand (M 1.0) after an UX, the run time would not recognize that the operand is the second operand of UX. It interpretes the M 1.0 as a part of a new parallel network, which is wrong. 
                                // That's why we need a zwischensummenmerkerunterbrechung for every SN negation. The wire after a SN belongs to the upper node (an other negation or a up or ux). 
                                // If the upper node is a negation, there must be a zwischensummenmerkerunterbrechung (coil)
                                WireDIValidForKop = false;
                            }
                            // all sons with type UP and UX box must not cover the wire, because the gates can be executed in any order
                            else if (GateType == GateTypeInternal.O || GateType == GateTypeInternal.X)
                            {
                                WireDIValidForKop = false;
                            }
                            // box must not cover the wire, except trigger boxes
                            else if (FamilyType == FamilyType.TriggerBox)
                            {
                                WireDIValidForKop = false;
                            }
                        }
                        else if (IsMidlineCoil())
                        {
                            // all coils must not cover the wire, because the gates can be executed in any order
                            WireDIValidForKop = false;
                        }
                    }
                    else
                    {
                        // next logical parent

                        DebugInformationNodeClassicV12_0 tmpParent = this.Parent;

                        // if the next parent is a coil ignore it. The real parent is the grandparent
                        if (tmpParent != null)
                        {
                            // Coils are skipped while looking for the ancestor to inherit from.
                            // For example, a node under Coil, under Coil, under an A gate inherits
                            // the A gate's flag.
                            while (tmpParent != null && tmpParent.GateType == GateTypeInternal.Coil)
                            {
                                tmpParent = tmpParent.Parent;
                            }
                        }

                        // When only coils lie between the node and the root, the flag is true.
                        if (tmpParent == null)
                        {
                            WireDIValidForKop = true;
                        }
                        else
                        {
                            WireDIValidForKop = tmpParent.WireDIValidForKop;
                        }
                    }
                }
            }
            // The sibling chain is handled before the sons, so a parent's flag is always computed
            // before its sons read it. Called on the root, this reaches every node linked through
            // First and Right.
            if (Right != null)
            {
                Right.IsWireDIValidForKop();
            }
            if (First != null)
            {
                First.IsWireDIValidForKop();
            }
            
            // Never null here, because every path above assigns a value.
            return (bool)WireDIValidForKop;
        }

        /// <summary>
        /// Returns null when the base reference is not the classic V12_0 type.
        /// </summary>
        public new DebugInformationReferenceClassicV12_0 GetFLDRef()
        {
            return base.GetFLDRef() as DebugInformationReferenceClassicV12_0;
        }

        #endregion

    }
}
