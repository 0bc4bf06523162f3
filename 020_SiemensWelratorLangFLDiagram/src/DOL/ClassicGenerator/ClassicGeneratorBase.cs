/*
 * Shared helpers for the classic code generators that inspect a tree of logic nodes.
 * IsSuperflousANDNode decides whether a single-input AND node can be dropped.
 * IsCombinableLogicGate finds how far a logic box gate can be merged upward into ancestors of the
 * same gate type, stepping over single-input AND wrappers, and whether it sits at the first or
 * last position among the merged siblings. ErrorMessage and SonNodeContainer are plain holders for
 * error data and for a pair of son nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextualSTL;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.Debugging;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOL2Bytecode;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using GateFamilyTypeInternal = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator
{
    //helper
    internal class ErrorMessage
    {
        private int m_errorNumber;       // error number
        private string[] m_errorText;     // error text parameter
        private string m_errorID;     // error id
        private int m_UId;                   // Error related to Graphical Element


        public int ErrorNumber
        {
            get { return m_errorNumber; }
        }

        public string[] ErrorText
        {
            get { return m_errorText; }
        }

        public int UId
        {
            get { return m_UId; }
        }

        public string ErrorID
        {
            get { return m_errorID; }
        }

        public ErrorMessage(string errorID, int number, params string[] text)  // creator
        {
            m_errorID = errorID;
            m_errorNumber = number;
            m_errorText = text;
        }
        /// <summary>
        /// The other constructor leaves UId at 0; only this one ties the error to a graphical
        /// element.
        /// </summary>
        public ErrorMessage(int uid,string errorID, int number, params string[] text)  // creator
        {
            m_errorID = errorID;
            m_errorNumber = number;
            m_errorText = text;
            m_UId = uid;
        }

    }

    //helper
    internal class SonNodeContainer
    {
        private IFLDNode m_FirstLevelSon;
        private IFLDNode m_NoneSuperflousSonNode;

        public SonNodeContainer(IFLDNode firstLevelSon = null, IFLDNode noneSuperflousSonNode = null)
        {
            m_FirstLevelSon = firstLevelSon;
            m_NoneSuperflousSonNode = noneSuperflousSonNode;
        }

        public IFLDNode FirstLevelSon
        {
            get { return m_FirstLevelSon; }
            set { m_FirstLevelSon = value; }
        }

        public IFLDNode NoneSuperflousSonNode
        {
            get { return m_NoneSuperflousSonNode; }
            set { m_NoneSuperflousSonNode = value; }
        }
    }

    /// <summary>
    /// Base class for all classical language code generators.
    /// Content STL, FC and FMT
    /// </summary>
    public abstract class ClassicGeneratorBase
    {

        protected ClassicGeneratorBase()
        {
        }

        /// <summary>
        /// Returns true only for a non-negated AND node that has a parent and exactly one son. The
        /// exception is when the node where the upward climb stops is a Tab gate and that son is a
        /// Contact or TabOperand. Null, root, negated, non-AND and multi-son nodes all give false.
        /// Example: an AND with one Contact son directly below a Tab is kept (false), while the
        /// same AND below an OR is superfluous (true).
        /// </summary>
        internal static bool IsSuperflousANDNode(IFLDNode andNode)
        {
            bool isSuperflousANDNode = false;

            if ((andNode != null)
                && (andNode.Gate.Type == GateTypeInternal.AND)
                && (andNode.Parent != null))
            {
                if (
                    //has nur one child
                    (andNode.CountSons() == 1)
                    //is not negeted
                    && (!andNode.Negated))
                {
                    //parents relevant
                    IFLDNode parent = andNode;
                    // The climb takes at least one step, which cannot fail because the parent was
                    // checked to be non-null. It continues while the node above exists, has
                    // GateType AND, and the current node is not negated, so every step after the
                    // first lands on an AND node.
                    do
                    {
                        parent = parent.Parent;
                    } while ((parent.Parent != null) &&
                        ((parent.Parent.GateType == GateTypeInternal.AND)
                         && (!parent.Negated)));
                    if ((parent.Gate.Type == GateTypeInternal.Tab) && (andNode.First.Gate.Type == GateTypeInternal.Contact))
                    {
                        isSuperflousANDNode = false;
                    }
                    else if ((parent.Gate.Type == GateTypeInternal.Tab) && (andNode.First.Gate.Type == GateTypeInternal.TabOperand))
                    {
                        isSuperflousANDNode = false;
                    }
                    else
                    {
                        isSuperflousANDNode = true;
                    }
                }
                else
                {
                    //more than one child
                    isSuperflousANDNode = false;
                }
            }

            return isSuperflousANDNode;
        }

        /// <summary>
        /// Climbs from a logic box gate past single-son, non-negated AND wrappers; while the
        /// ancestor reached has the same gate type, it merges and repeats from there. The sibling
        /// flags survive only if every merged branch is the ancestor's first or last son, and the
        /// returned ancestor is the highest merge or current. Example: for OR(a, AND(OR(x, y)))
        /// with the outer OR at the root and current the inner OR, the AND is skipped and the outer
        /// OR merges. The branch is its last son, so the result is combinable, first false, last
        /// true, ancestor the outer OR.
        /// </summary>
        internal static void IsCombinableLogicGate(IFLDNode current, out bool isCombinableLogicGate, out bool isAlwaysFirstSibling, out bool isAlwaysLastSibling, out IFLDNode ancesterLogicGateNode)
        {
            // init output
            isCombinableLogicGate = false;
            isAlwaysFirstSibling = false;
            isAlwaysLastSibling = false;
            ancesterLogicGateNode = current;
            // Null, non-logic-box and root nodes leave every output at its not-combinable default,
            // with the ancestor equal to current.
            if (current == null) return;
            if (current.Gate.Family.Type != GateFamilyTypeInternal.LogicBox)
                return;
            if (current.Parent == null) return; //root node

            GateTypeInternal gateType = current.Gate.Type;

            // Both start true and are only cleared by a merge step.
            isAlwaysFirstSibling = true;
            isAlwaysLastSibling = true;
            IFLDNode rootCurrentGate = current;

            if (rootCurrentGate.Gate.Type == gateType && !rootCurrentGate.Negated) //gate is not combinable if it's inverting
            {
                while (rootCurrentGate != null)
                {
                    IFLDNode candidateRootNode = rootCurrentGate;

                    List<IFLDNode> ancestors = new List<IFLDNode>();

                    // Each pass steps up one level. The climb continues only through non-negated
                    // AND nodes with a single son, so candidateRootNode ends on the first other
                    // ancestor, or on null above the root.
                    while (true)//move up the tree until an unnegeted node is reached            
                    {
                        bool readyToExit = false;

                        // The loop runs at least once. Climbing above the root yields null, which
                        // ends the climb.
                        candidateRootNode = candidateRootNode.Parent;
                        if (candidateRootNode == null) break;
                        ancestors.Add(candidateRootNode);

                        //allow combining with single AndNode
                        if ((!candidateRootNode.Negated) && (candidateRootNode.Gate.Type == GateTypeInternal.AND)
                            && (candidateRootNode.First == candidateRootNode.Last))
                            readyToExit = true;

                        if (!readyToExit) break;
                    }

                    // A negated lower gate ends the chain here, so a negated gate can still become
                    // the top ancestor, but nothing above it is merged.
                    if (rootCurrentGate.Negated || candidateRootNode == null || candidateRootNode.Gate.Type != gateType)
                        break;

                    isCombinableLogicGate = true;

                    // This is the node directly below candidateRootNode on the climbed path: the
                    // gate itself when it is the immediate child, otherwise the last AND wrapper
                    // that was skipped.
                    IFLDNode parent = rootCurrentGate;
                    if (ancestors.Count > 1)
                        parent = ancestors[ancestors.Count - 2];

                    if (parent != candidateRootNode.First)
                        isAlwaysFirstSibling = false;
                    if (parent != candidateRootNode.Last)
                        isAlwaysLastSibling = false;

                    //we are combining lower LogicBoxes with the higher
                    rootCurrentGate = candidateRootNode;
                }
            }


            // The flags were set to true before the loop, so they must be cleared again when
            // nothing merged.
            if (!isCombinableLogicGate)
            {
                // init output
                isAlwaysFirstSibling = false;
                isAlwaysLastSibling = false;
                ancesterLogicGateNode = current;
                return;
            }
            ancesterLogicGateNode = rootCurrentGate; // new object as limit for expansion
        }

    }
}
