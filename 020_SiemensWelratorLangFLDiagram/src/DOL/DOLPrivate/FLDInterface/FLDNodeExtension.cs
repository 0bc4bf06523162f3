using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// Tree helpers over the First/Last/Left/Right/Parent links of IFLDNode. Every edit must keep
    /// both directions of each link in step, because the walkers below follow only First and Right.
    /// </summary>
    internal static class FLDNodeExtension
    {
        #region Tree handling

        #region Debug

        /// <summary>
        /// Compiled only in DEBUG builds, and it rewrites the node in place: an operandless contact
        /// becomes Nop, and MoveUp/MoveDown nodes lose their tree reference.
        /// </summary>
        [Conditional("DEBUG")]
        private static void DebugStrip(this IFLDNode node)
        {
            switch (node.GateType)
            {
                case GateTypeInternal.Contact:
                    {
                        if (!node.HasOperand)
                        {
                            node.GateType = GateTypeInternal.Nop;
                        }
                        break;
                    }

                case GateTypeInternal.MoveUp:
                case GateTypeInternal.MoveDown:
                    {
                        node.TreeReference = null;
                        break;
                    }
            }
        }

        /// <summary>
        /// Null gives false. A leaf contact that is the first son of a Logic-family parent counts
        /// as powered, because the box it feeds is what sits on the power line.
        /// </summary>
        private static bool IsFirstInputWirePowerline(this IFLDNode node)
        {
            if (node == null)
            {
                return false;
            }

            if (node.Gate.Type == GateTypeInternal.Contact && node.Parent != null && node.Parent.Gate.Family.Type == FamilyType.Logic)
            {
                // the contact is leaf and does not have a wire
                // however the parent is a box that is connected to the power line
                if (node.CountSons() == 0 && node.Parent.First == node)
                {
                    return true;
                }
                return false;
            }

            // With no wire part, only a contact counts, and only when its wire's second connection
            // is an output pin. For other nodes the answer comes from the first input wire's
            // Powerline flag.
            var part = node.FldParts.PartSelector(FldPartsVectorType.PartWire);

            if (part == null)
            {
                IFLDWire wire = node.FldParts.WireSelector(FldPartsVectorType.PartWire);

                // If it is an empty contact in a disabled branch, we make it enabled oul
                // so that we will see powerline in the debug mode
                if (node.Gate.Type == GateTypeInternal.Contact && wire != null && wire.AccessHelper.ConnectionCount >= 2
                   && wire.Connections[1] is IFLDPartConnection && ((IFLDPartConnection)wire.Connections[1]).Pin.Dir == PinDirection.Output)
                {
                    return true;
                }
                return false;
            }

            var wire2 = part.GateFacade.GetFirstInputConnection().Wire;
            if (wire2 == null)
            {
                return false;
            }

            return wire2.Powerline;
        }

        #endregion

        /// <summary>
        /// Walk down the tree to the farthest right bottom node.
        /// </summary>
        /// <param name="node">This node.</param>
        /// <returns>The node at the end of the bottom.</returns>
        public static IFLDNode GetLastDescendant(this IFLDNode node)
        {
            // Follows Last links only. A node with no sons returns null, not itself.
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            IFLDNode bottom = node.Last;
            while (null != bottom)
            {
                if (null == bottom.Last)
                {
                    break;
                }
                bottom = bottom.Last;
            }
            return bottom;
        }

        /// <summary>
        /// Get the rightmost brother including self.
        /// </summary>
        /// <param name="node">This node.</param>
        /// <returns>The rightmost brother.</returns>
        public static IFLDNode GetRightMostBrother(this IFLDNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // Includes the node itself, so a node with no right brother returns itself.
            IFLDNode brother = node;
            while (null != brother.Right)
            {
                brother = brother.Right;
            }
            return brother;
        }

        /// <summary>
        /// Test of the tree to see if the structure is correct.
        /// </summary>
        /// <param name="node">This node.</param>
        public static void TestTreeStruckture(this IFLDNode node)
        {
        }

        /// <summary>
        /// Recursive test of the tree to see if the structure is correct.
        /// </summary>
        /// <param name="node">This node.</param>
        /// <param name="depth">Depth in the calling tree: rootnode == 0.</param>
        /// <param name="width">Width in the current depth: Child == 0. 1=1+1 And: son == 1, 2 = 2+1 Or: sonSon == 2 and</param>
        /// <remarks>
        /// Rules checked:
        ///   - Right brother->Left == this node
        ///   - my son's parent is always me    
        ///   - my Parent >=< my left AND my right
        ///   - Not both first and last son to the right
        ///   - we don't have the same son twice (no loops in brother relation)
        /// </remarks>
        public static void TestTreeStruckture(this IFLDNode node, int depth, int width)
        {
            // Throws NodeException on the first broken rule it finds and returns normally when the
            // subtree is consistent. First and Last must be both null or both set.
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            if ((node.First == null) && (node.Last != null))
            {
                #region Check first == null && Last != null
                throw new NodeException("Found node with m_Last but no m_First");
                #endregion
            }

            if ((node.First != null) && (node.Last == null))
            {
                #region Check First != null && Last == null
                throw new NodeException("Found node with m_First but no m_Last");
                #endregion
            }

            if (node.First != null && node.Last != null)
            {
                if (node.First == node.Last)
                {
                    #region Check First == Last
                    if (null != node.First.Left)
                    {
                        throw new NodeException("I have only one son, but my first son has a left brother");
                    }
                    if (null != node.Last.Right)
                    {
                        throw new NodeException("I have only one son, but my last son has a right brother");
                    }
                    #endregion
                }
                if (node.First.Left != null)
                {
                    throw new NodeException("My first son has a left brother");
                }
                if (node.Last.Right != null)
                {
                    throw new NodeException("My last son has a right brother");
                }

                // three check loops: Parent, LeftBrother and RightBrother
                IFLDNode currentNode = node.First;
                // Counts the sons in this loop, but the count is not used after the loop.
                int maxSonWith = 0;

                while (currentNode != null)
                {
                    // check parent
                    if (currentNode.Parent != node)
                    {
                        throw new NodeException("I'm not the parent of my son");
                    }
                    if (currentNode == node)
                    {
                        throw new NodeException("This son is actually the parent. ???");
                    }

                    // check brother chain and count width
                    IFLDNode lastNode = currentNode;
                    currentNode = currentNode.Right;
                    maxSonWith++;

                    if (currentNode != null && currentNode.Left != lastNode)
                    {
                        throw new NodeException("I'm the right brother of some node, but he is not my left brother");
                    }
                    // Coming back to First means the brother chain is a ring. This check stops the
                    // walk from running forever.
                    if (node.First == currentNode)
                    {
                        throw new NodeException("I'm back at the son this loop started with. This check always went to the right and found the first node again!!!");
                    }
                }

                // depth + 1 below would overflow. Each recursion level adds one, so this bound is
                // reached only through a very deep or cyclic parent chain.
                if (depth == Int32.MaxValue)
                {
                    throw new System.ArgumentOutOfRangeException("depth");
                }

                currentNode = node.First;
                int theSonDepth = depth + 1;
                int sonWide = 0;
                while (currentNode != null)
                {
                    if (sonWide == Int32.MaxValue)
                    {
                        throw new NodeException("sonWidth is out of range");
                    }
                    // Each son is checked with the next depth and a zero-based position among its
                    // brothers.
                    TestTreeStruckture(currentNode, theSonDepth, sonWide++);
                    currentNode = currentNode.Right;
                }
            }
        }

        /// <summary>
        /// New node is child of this node. Insert it before all old children.
        /// </summary>
        /// <param name="node">This node (parent).</param>
        /// <param name="childNode">Node to insert.</param>
        public static void InsertChild(this IFLDNode node, IFLDNode childNode)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            if (childNode == null)
            {
                throw new System.ArgumentNullException("childNode");
            }

            // The new child takes over every old son as its own sons, so it becomes the only son
            // of node. It does not become a first brother.
            childNode.First = node.First;
            childNode.Last = node.Last;
            childNode.Parent = node;
            // The sons still hang off node.First here, so they must be re-parented before
            // node.First is overwritten on the next step.
            foreach (IFLDNode currentNode in node.GetSonNodes())
            {
                currentNode.Parent = childNode;
            }
            node.First = node.Last = childNode;
            node.TestTreeStruckture();
        }

        /// <summary>
        /// Insert right.
        /// </summary>
        /// <param name="node">This node.</param>
        /// <param name="rightNode">Node to insert right.</param>
        public static bool InsertRight(this IFLDNode node, IFLDNode rightNode)
        {
            // Returns false when a node is inserted next to itself, but the links are rewritten
            // anyway. Callers have to act on the false result.
            bool result = true;

            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            if (rightNode == null)
            {
                throw new System.ArgumentNullException("rightNode");
            }

            if (node.Parent != null)
            {
                node.Parent.TestTreeStruckture();
            }

            if (node == rightNode)
            {
                result = false;
            }

            // Takes node's old right neighbour before node.Right is overwritten further down.
            // Doing it later would lose the rest of the chain.
            rightNode.Right = node.Right;
            rightNode.Left = node;
            if (node.Right != null)
            {
                node.Right.Left = rightNode;
            }

            node.Right = rightNode;
            rightNode.Parent = node.Parent;

            // Only the parent's Last pointer needs moving, because the new node always lands to
            // the right of node.
            if (node.Parent != null && node.Parent.Last == node)
            {
                node.Parent.Last = rightNode;
            }
            if (node.Parent != null)
            {
                node.Parent.TestTreeStruckture();
            }
            return result;
        }

        /// <summary>
        /// Insert left.
        /// </summary>
        /// <param name="node">This node.</param>
        /// <param name="leftNode">Node to insert left.</param>
        public static void InsertLeft(this IFLDNode node, IFLDNode leftNode)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            if (leftNode == null)
            {
                throw new System.ArgumentNullException("leftNode");
            }

            // Mirror of InsertRight: leftNode is spliced in between node.Left and node, and the
            // parent's First moves if node was first.
            leftNode.Left = node.Left;
            leftNode.Right = node;
            if (node.Left != null)
            {
                node.Left.Right = leftNode;
            }

            node.Left = leftNode;
            leftNode.Parent = node.Parent;

            if (node.Parent != null && node.Parent.First == node)
            {
                node.Parent.First = leftNode;
            }
            if (node.Parent != null)
            {
                node.Parent.TestTreeStruckture();
            }
        }

        /// <summary>
        /// Cut node without removing subnodes.
        /// </summary>
        /// <param name="node">Node to remove from tree.</param>
        /// <remarks>
        /// Will keep all child nodes intact regardless of position within the tree
        /// </remarks>
        public static void CutOut(this IFLDNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // Unlinks the node from its brothers and parent but keeps First and Last, so the
            // removed node still owns its subtree.
            if (node.Left != null)
            {
                node.Left.Right = node.Right;
            }
            if (node.Right != null)
            {
                node.Right.Left = node.Left;
            }
            if (node.Parent != null)
            {
                if (node.Parent.First == node)
                {
                    node.Parent.First = node.Right;
                }
                if (node.Parent.Last == node)
                {
                    node.Parent.Last = node.Left;
                }
            }
            else
            {
                // A node without a parent is cleared from Tree.Root only when it actually is the
                // root. Other detached nodes leave the root alone.
                if (node.Tree.Root == node)
                {
                    node.Tree.Root = null;
                }
            }
            if (node.Parent != null)
            {
                node.Parent.TestTreeStruckture();
            }
            if (node.Left != null)
            {
                node.Left.TestTreeStruckture();
            }
            if (node.Right != null)
            {
                node.Right.TestTreeStruckture();
            }
            // Clears the outgoing links only after the checks above, which still need node.Left
            // and node.Right.
            node.Right = node.Left = node.Parent = null;
        }

        /// <summary>
        /// Purge node, moving this node's children into here.
        /// </summary>
        /// <param name="node">Node to remove purge.</param>
        /// <remarks>
        /// Very powerful function - WILL MOVE ANCESTRY CHAINS AROUND TO NODE'S CURRENT POSITION!
        /// </remarks>
        public static void Purge(this IFLDNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // At the root every son is made parentless and First becomes the new root. Second and
            // later sons keep their brother links to it.
            if (node == node.Tree.Root)	 // we are at the root detach everyone	//send everyone up
            {
                //Set all as parentless
                foreach (IFLDNode son in node.GetSonNodes())
                {
                    son.Parent = null;
                }
                //Set node.First as new root wich has no Left and Right value
                node.Tree.Root = node.First;
            }
            else if (node.First != null)	 // we have a first (and last) son - move them up
            {
                foreach (IFLDNode son in node.GetSonNodes())
                {
                    son.Parent = node.Parent;
                }
                // Splices the son chain First to Last into node's place among its brothers.
                // Parent.First or Parent.Last is updated only where node sat at an end of the
                // chain.
                if (node.Left != null)
                {
                    node.Left.Right = node.First;
                    node.First.Left = node.Left;
                    if (node.Right == null)
                    {
                        if (node.Parent != null)
                        {
                            node.Parent.Last = node.Last;
                        }
                    }
                    else
                    {
                        node.Last.Right = node.Right;
                        node.Right.Left = node.Last;
                    }
                }
                else if (node.Right != null)
                {
                    node.Right.Left = node.Last;
                    node.Last.Right = node.Right;
                    if (node.Parent != null)
                    {
                        node.Parent.First = node.First;
                    }
                }
                else
                {
                    if (node.Parent != null)
                    {
                        node.Parent.Last = node.Last;
                        node.Parent.First = node.First;
                    }
                    else if (node.Tree.Root == node)
                    {
                        node.Tree.Root = null;
                    }
                }
            }
            else  // just put whatever there is onto whatever space we have left
            {
                // The leafless branch reads node.Parent without a null check, so a parentless
                // non-root leaf throws here.
                if (node.Left != null)
                {
                    if (node.Right == null)
                    {
                        node.Parent.Last = node.Left;
                        node.Left.Right = null;
                    }
                    else
                    {
                        node.Left.Right = node.Right;
                        if (node.Right == null)
                        {
                            node.Parent.First = node.Left;
                        }
                        else
                        {
                            node.Right.Left = node.Left;
                        }
                    }
                }
                else if (node.Right != null)
                {
                    node.Right.Left = null;
                    node.Parent.First = node.Right;
                }
                else
                {
                    // Node was the only son, so the parent ends up with no sons at all.
                    node.Parent.Last = null;
                    node.Parent.First = null;
                }
            }

            if (node.Parent != null)
            {
                node.Parent.TestTreeStruckture();
            }
            // Every link of the purged node is cleared, so it cannot be reached from the tree and
            // no longer points into it.
            node.Parent = null;
            node.Right = null;
            node.Left = null;
            node.First = null;
            node.Last = null;
        }

        /// <summary>
        /// Insert child left.
        /// </summary>
        /// <param name="node">This node.</param>
        /// <param name="sonNode">Node to insert left.</param>
        public static void PrependSon(this IFLDNode node, IFLDNode sonNode)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // Unlike InsertLeft, sonNode is not null-checked. In the empty case it is linked in
            // directly, and its old Left/Right links are kept.
            if (node.First != null)
            {
                InsertLeft(node.First, sonNode);
            }
            else
            {
                node.First = node.Last = sonNode;
                sonNode.Parent = node;
            }
        }

        /// <summary>
        /// Adding new '1' gate, if this node has a single input conjunction.
        /// </summary>
        /// <param name="node">This node who shall have a Pseudo && gate added.</param>
        public static void InsertOneArmAnd(this IFLDNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // Post-order: the sons are processed first, so an A node added below is never visited
            // again in this call.
            foreach (IFLDNode child in node.GetSonNodes().ToList())
            {
                InsertOneArmAnd(child);
            }

            // Only a contact that is the first son of a Tab is wrapped in a new A node, which
            // takes the contact's place in the brother chain. Other sons are left as they are.
            if (node.GateType == GateTypeInternal.Contact && node.Parent != null && node.Parent.GateType == GateTypeInternal.Tab)
            {
                IFLDNode anAndNode = new Node(node.Tree);
                anAndNode.GateType = GateTypeInternal.A;
                IFLDNode parent = null;
                IFLDNode rightBrother = null;
                if (node.Parent.First == node)
                {
                    parent = node.Parent;
                    rightBrother = node.Right;
                    parent.First = anAndNode;
                    anAndNode.Parent = parent;
                    // The right brother is linked back to the new node. Without one, the new
                    // node becomes the parent's last son.
                    if (rightBrother != null)
                    {
                        rightBrother.Left = anAndNode;
                    }
                    else
                    {
                        parent.Last = anAndNode;
                    }
                    anAndNode.Right = rightBrother;
                    node.Right = null;
                    anAndNode.First = node;
                    anAndNode.Last = node;
                    node.Parent = anAndNode;
                    anAndNode.Left = null;
                }
            }
        }

        /// <summary>
        /// Know if a node is within the left branch of the schematics.
        /// </summary>
        /// <param name="current">Node to decide if it is in the left branch.</param>
        /// <returns>True, if the node is within the left branch.</returns>
        public static bool InLeftBranch(this IFLDNode current)
        {
            if (current == null)
            {
                throw new System.ArgumentNullException("current");
            }

            // The root and every node reached only through First links count as being in the left
            // branch.
            if (current.Parent == null)
            {
                return true;
            }
            if (current != current.Parent.First)
            {
                return false;
            }
            return InLeftBranch(current.Parent);
        }

        /// <summary>
        /// True when the node has exactly one son, whatever its gate type. Null gives false.
        /// </summary>
        public static bool IsSingleInputAND(this IFLDNode node)
        {
            return ((node != null) && (node.First != null) && (node.First.Right == null));
        }

        /// <summary>
        /// XORs the Negated flags down a chain of single-son nodes. For example, two negations on
        /// the chain cancel out, so the result is false.
        /// </summary>
        public static bool RecursivelyNegated(this IFLDNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            bool result = false;

            if (IsSingleInputAND(node))
            {
                result = node.Negated;
                // The deepest node in the chain has no sons, so its own Negated flag is not
                // included.
                result ^= RecursivelyNegated(node.First);
            }
            return result;
        }

        public static bool IsSetNode(this IFLDNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            return ((FamilyType.Logic == node.FamilyType) || (FamilyType.TriggerBox == node.FamilyType));
        }

        public static bool IsGT(this IFLDNode node, GateTypeInternal gt)
        {
            return ((node != null) && gt == node.GateType);
        }

        public static bool IsOX(this IFLDNode node)
        {
            return ((node != null) && ((GateTypeInternal.X == node.GateType) || (GateTypeInternal.O == node.GateType)));
        }

        public static bool IsAO(this IFLDNode node)
        {
            return ((node != null) && (IsGT(node, GateTypeInternal.A) || IsGT(node, GateTypeInternal.O)));
        }

        public static bool IsSetCoil(this IFLDNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            return (node.Gate.IsCoilType());
        }

        public static bool IsSetLogic(this IFLDNode node)
        {
            return node != null && FamilyType.Logic == node.FamilyType;
        }

        public static bool IsSetTab(this IFLDNode node)
        {
            return node != null && node.GateType == GateTypeInternal.Tab;
        }

        public static bool IsSetLeaf(this IFLDNode node)
        {
            if (node == null)
            {
                return false;
            }

            GateTypeInternal gt = node.GateType;
            // A node counts as a leaf when it is a Flag-family node, a contact, a tab operand or a
            // Nop, whether or not it has sons.
            return ((FamilyType.Flag == node.FamilyType)			// n0 is a placeholder for terminals
                    || (GateTypeInternal.Contact == gt)    // n0 is a contact
                    || (GateTypeInternal.TabOperand == gt)   // n0 is a tab and has an operand
                    || (GateTypeInternal.Nop == gt) // Just a placeholder without operand for search feature except if contact
            );
        }

        public static bool IsSetBox(this IFLDNode node)
        {
            if (node == null)
            {
                return false;
            }
            return node.Gate.IsBoxType();
        }

        public static bool IsSetBoxNodeOrConnectedLeaf(this IFLDNode node)
        {
            if (node == null)
            {
                return false;
            }
            // By precedence this reads (leaf && code relevant) || set node.
            if (IsSetLeaf(node) && IsCodeRelevant(node) || IsSetNode(node))
            {
                return true;
            }
            return IsSetBox(node) || IsMidlineCoil(node);
        }

        public static bool IsSetBoxNodeOrLeaf(this IFLDNode node)
        {
            if (node == null)
            {
                return false;
            }
            return (IsSetLeaf(node) || IsSetNode(node) || IsSetBox(node) || IsMidlineCoil(node));
        }

        public static bool IsRoot(this IFLDNode node)
        {
            if (node == null)
            {
                return false;
            }
            // Besides the parentless root, every son of a Tab except the first counts as a root of
            // its own.
            return node.Parent == null || (node.Parent.GateType == GateTypeInternal.Tab && node.Parent.First != node);
        }

        /// <summary>
        /// Add a new parent for a given node. This node should be
        /// the first child of it's parent, if any.
        /// </summary>
        /// <param name="node">Node to add new parent for.</param>
        /// <param name="newParentNode">New parent node.</param>
        public static void InsertParent(this IFLDNode node, IFLDNode newParentNode)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            if (newParentNode == null)
            {
                throw new System.ArgumentNullException("newParentNode");
            }

            // With no brothers, the new parent goes between node and its parent through
            // InsertChild, which takes over all of the parent's sons. With brothers, the new
            // parent takes node's slot and node becomes its only son.
            if (node.Right == null && node.Left == null)
            {
                // just one child
                if (node.Parent != null)
                {
                    node.Parent.InsertChild(newParentNode);  // insert the node in between.
                }
                else
                {
                    if (node.Tree.Root == node)
                    {
                        node.Tree.Root = newParentNode;
                    }
                    // A parentless node gets the new parent linked downward, but the new parent's
                    // own Parent link is not set here.
                    node.Parent = newParentNode;
                    newParentNode.First = newParentNode.Last = node;
                }
            }
            else
            {
                newParentNode.Replace(node);
                newParentNode.AppendSon(node);
            }
            newParentNode.TestTreeStruckture();
        }

        // OBSOLETE! USE TO OBTAIN REFERENCE TO TABOP AS STARTING POINT FOR DELETION OF GW CONNECTED TO TWO TAB OP NODES!!! DO NOT USE THIS METHOD
        public static bool ContainsTabOp(this IFLDNode node, int wireKey)
        {
            if (node == null)
            {
                return false;
            }

            foreach (IFLDNode childNode in node.GetSonNodes())
            {
                if (childNode.ContainsTabOp(wireKey))
                {
                    return true;
                }
            }

            return node.Gate is IFLDTabOperandGate && node.WireKey == wireKey;
        }

        public static void DebugStripForCompare(this IFLDNode node)
        {
        }

        public static void DebugOptimize(this IFLDNode node)
        {
        }

        /// <summary>
        /// Function to detect a Rung with a SR with a coil as LastSon in a list of Ands where an enable is missing
        /// </summary>
        public static bool HasCoilishDecendent(this IFLDNode node)
        {
            if (node == null)
            {
                return false;
            }

            // Looks only at descendants, never at the node itself. Coils and TriggerBox nodes
            // anywhere below count.
            foreach (IFLDNode child in node.GetSonNodes())
            {
                if (child.IsSetCoil() || FamilyType.TriggerBox == child.FamilyType || child.HasCoilishDecendent())
                {
                    return true;
                }
            }
            return false;
        }

        // Returns true if the input node is an Or-dependent
        // which can be reordered for easy FLD generation.
        public static bool IsOrDependent(this IFLDNode node)
        {
            bool result = false;

            if (node == null)
            {
                result = false;
            }
            else if (node.Parent == null)
            {
                result = false;
            }
            else if (GateTypeInternal.O == node.Parent.GateType)
            {
                // A son of an O counts only if it is not negated and is not the first son. Through
                // a contact or X parent the question is passed up one level.
                if (!node.Negated && (node.Parent.First != node))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else if (GateTypeInternal.Contact == node.Parent.GateType || GateTypeInternal.X == node.Parent.GateType)
            {
                result = node.Parent.IsOrDependent();
            }
            return result;
        }

        //Returns true if the node is a simple contact/flag without any incomming/outgoing links
        //connected to an Or
        public static bool IsSimpleOr(this IFLDNode node)
        {
            // Reads node.Parent without a null check, so a parentless contact or flag throws. The
            // same holds for IsSimpleXor.
            return (node != null && node.IsContactOrFlag() && (node.Parent.GateType == GateTypeInternal.O));
        }

        //Returns true if the node is a simple contact/flag without any incomming/outgoing links
        //connected to a XOr
        public static bool IsSimpleXor(this IFLDNode node)
        {
            return (node != null && node.IsContactOrFlag() && (node.Parent.GateType == GateTypeInternal.X));
        }

        //Is node a contact or a flag - useful for various tech reasons
        public static bool IsContactOrFlag(this IFLDNode node)
        {
            return (node != null && GateTypeInternal.Contact == node.GateType
                 || (node != null && node.FamilyType == FamilyType.Flag));
        }

        /// <summary>
        /// Returns true if the node is a simple contact/flag without any incomming/outgoing links
        /// connected directly to the PowerLine
        /// </summary>
        public static bool IsContactConnectedToPowerLine(this IFLDNode node)
        {
            return (node != null && node.IsContactOrFlag() && node.IsFirstInputWirePowerline());
        }

        //returns true when n0 is the root to a tree 
        //where all the parents and sons has one and
        //only one child
        public static bool HasSingleSon(this IFLDNode node)
        {
            if (node == null)
            {
                return false;
            }

            // Despite the comment above, this checks only the node's own sons: exactly one son.
            return ((node.First == node.Last) && node.First != null);
        }

        //will return true if the node has a parent, i.e. is not the root,
        //and no left and right pointers, i.e. is totally isolated.
        public static bool IsSingleSon(this IFLDNode node)
        {
            return node != null && (node.Left == null && node.Right == null && node.Parent != null);
        }

        //will return true node represents a coil not in a tab
        //and not the first son in a tab
        public static bool IsMidlineCoil(this IFLDNode node)
        {
            if (node != null && node.Gate.IsCoilType())
            {
                var parent = node.Parent;
                if (parent != null)
                {
                    if (GateTypeInternal.Tab != parent.GateType)
                    {
                        return true;
                    }
                    if (node == parent.First)
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns true if the Node is a TabOperand and is process-operand dependent.
        /// </summary>
        public static bool IsTabOperandDependent(this IFLDNode node)
        {
            if (node == null)
            {
                return false;
            }
            if (IsGT(node, GateTypeInternal.TabOperand))
            {
                return true;
            }
            if (IsAO(node) && HasSonOfType(node, GateTypeInternal.TabOperand))
            {
                return true;
            }
            return false;
        }

        //returns true if this node has a son of passed type
        public static bool HasSonOfType(this IFLDNode node, GateTypeInternal type)
        {
            if (node != null)
            {
                foreach (IFLDNode child in node.GetSonNodes())
                {
                    if (type == child.GateType)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Count number of sons
        /// </summary>
        /// <returns>Number of sons</returns>
        public static int CountSons(this IFLDNode node)
        {
            int sonCount = 0;

            if (node != null)
            {
                foreach (IFLDNode sonNode in node.GetSonNodes())
                {
                    // A son whose right brother is First marks a ring of brothers, and counting
                    // stops there.
                    if (sonNode.Right == node.First)
                    {
                        break;  // we just never arrive at this spot in the normal case
                    }
                    // sonCount only goes negative if the increment wraps past int.MaxValue.
                    if (sonCount < 0)
                    {
                        throw new NodeException("Node.CountSons: The count exceedet the maximum value!");
                    }
                    sonCount++;
                }
            }
            return sonCount;
        }

        //will replace the node nodeToBeReplaced in the FLD tree with another node 
        //and then return the added node
        public static IFLDNode Replace(this IFLDNode node, IFLDNode nodeToBeReplaced)
        {
            // The replacing node takes over the old node's parent and brother links. Its own sons
            // stay, and its old links are overwritten without unlinking it from where it was.
            if (nodeToBeReplaced == null)
            {
                throw new System.ArgumentNullException("node");
            }

            if (nodeToBeReplaced.Left != null)
            {
                nodeToBeReplaced.Left.Right = node;
            }
            if (nodeToBeReplaced.Right != null)
            {
                nodeToBeReplaced.Right.Left = node;
            }
            if (nodeToBeReplaced.Parent != null)
            {
                if (nodeToBeReplaced.Parent.First == nodeToBeReplaced)
                {
                    nodeToBeReplaced.Parent.First = node;
                }
                if (nodeToBeReplaced.Parent.Last == nodeToBeReplaced)
                {
                    nodeToBeReplaced.Parent.Last = node;
                }
            }
            node.Left = nodeToBeReplaced.Left;
            node.Right = nodeToBeReplaced.Right;
            node.Parent = nodeToBeReplaced.Parent;

            nodeToBeReplaced.Parent = nodeToBeReplaced.Left = nodeToBeReplaced.Right = null;
            return node;
        }

        //will move up a node in the FLD tree
        public static void MoveUp(this IFLDNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // Node takes its parent's place among the grandparent's sons. It keeps its own
            // brothers' links pointing at it, and the old parent's First/Last still point at node.
            node.Left = node.Parent.Left;
            if (node.Left != null)
            {
                node.Left.Right = node;
            }
            node.Right = node.Parent.Right;
            if (node.Right != null)
            {
                node.Right.Left = node;
            }
            var parent = node.Parent.Parent;
            if (parent != null)
            {
                if (parent.First == node.Parent)
                {
                    parent.First = node;
                }
                if (parent.Last == node.Parent)
                {
                    parent.Last = node;
                }
            }
            // Folds the parent's negation into node before the parent link is replaced, because
            // the parent is no longer reachable afterwards.
            node.Negated = node.Negated ^ node.Parent.Negated;
            node.Parent = parent;
        }

        /// <summary>
        /// True if n0 is a TabOperand. This function will also return true if the node is
        /// a dependent tabop.
        /// </summary>		
        public static bool IsTabOperand(this IFLDNode node)
        {
            return (node != null && IsGT(node, GateTypeInternal.TabOperand));
        }

        //returns true if the node will generate code,
        //that is has proper type, reference, etc
        public static bool IsCodeRelevant(this IFLDNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            bool result = true;         // most nodes are relevant

            // For code layers, or nodes with no layer, only Nop-family gates generate no code. On
            // other layers a contact needs a display name or an ident.
            if (node.Layer == null || node.Layer.IsLayerCode)
            {
                // if n0 would render no code if optimized
                if (node.Gate.Family.Type == FamilyType.Nop)
                {
                    result = false;
                }
            }
            else if (node.GateType == GateTypeInternal.Contact)
            {
                if (((node.TreeReference != null) &&
                    (!string.IsNullOrEmpty(node.TreeReference.DisplayName) || (node.TreeReference.Ident != null))))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        //returns true if the node is a contact and
        //has not been associated with a partID
        public static bool IsContactWithoutPartID(this IFLDNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // No wire part on a contact means the contact was created during compilation. With a
            // part, the part's own gate type decides the answer.
            var part = node.FldParts.PartSelector(FldPartsVectorType.PartWire);
            if ((part == null) && (node.GateType != GateTypeInternal.Contact))
            {
                return false;
            }
            else if (part == null && node.GateType == GateTypeInternal.Contact)
            {
                //newly created contact
                return true;
            }
            return !(part.GateFacade.GateType == GateTypeInternal.Contact);
        }

        /// <summary>
        /// Node will become child node of this node. Insert is made at end of list of children.
        /// </summary>
        /// <param name="sonNode">Node to add.</param>
        public static bool AppendSon(this IFLDNode node, IFLDNode sonNode)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            if (sonNode == null)
            {
                throw new System.ArgumentNullException("sonNode");
            }

            bool result = true;

            // A son that already has this node as its parent is refused, because re-linking it to
            // the right of Last would create a loop of brothers.
            if (node.Last != null)      // we have sons
            {
                // prepose a bug analysis to help  FIR 129752
                if ((sonNode.Parent != null) || (sonNode.Left != null))
                {
                    // in FIR 35132 the node came in without left and right but with node.parent= the node i'm trying to make sonNode as the parent of.   
                    // this caused an infinite loop. Just don't add it to the son nodes. 
                    if (sonNode.Parent == node)
                    {
                        result = false;
                    }
                }
                if (result)
                {
                    node.Last.InsertRight(sonNode);
                }
            }
            else   // we are empty
            {
                // In the empty case the son's old brother links are cleared, but links pointing
                // back at it from elsewhere are left alone.
                node.First = node.Last = sonNode;
                sonNode.Parent = node;
                sonNode.Left = null;
                sonNode.Right = null;
            }
            return result;
        }

        /// <summary>
        /// Reorganize Right Tree
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>The now ClassicNode</returns>
        public static IFLDNode Rochade(this IFLDNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // Detach node
            IFLDNode detachedNode = node.First;
            // Reads First's right brother before the cut, because CutOut clears node.Right.
            // Node.First must not be null.
            IFLDNode detachedNodesRight = detachedNode.Right;
            detachedNode.CutOut();
            if (detachedNodesRight != null)
            {
                detachedNodesRight.CutOut();
                // The second son is lifted out and takes the first son as its new first son. The
                // result is returned detached, so the caller must link it into the tree.
                detachedNodesRight.PrependSon(detachedNode);
                return detachedNodesRight;
            }
            return detachedNode;
        }

        //set all children to the new tree
        public static void Hijack(this IFLDNode node, IFLDTree tree)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // Re-points the whole subtree at the new tree, depth first. The tree's Root is not
            // changed.
            node.Tree = tree;
            foreach (IFLDNode sonNode in node.GetSonNodes())
            {
                sonNode.Hijack(tree);
            }
        }

        #endregion Tree handling

        #region FLDDecorator handling

        /// <summary>
        /// common code added for parts without partid deleting a GW.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="ident">The ident.</param>
        /// <param name="bTemp">if set to <c>true</c> [b temp].</param>
        /// <param name="bLabelDef">if set to <c>true</c> [b label def].</param>
        /// <param name="net">The net.</param>
        public static void SetIdent(this IFLDNode node, IIdent ident, bool bTemp, bool bLabelDef, IFLDNet net)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            if (node.TreeReference == null)
            {
                node.TreeReference = new TreeReference(ident, bTemp, bLabelDef, net);
            }
            else
            {
                node.TreeReference.Ident = ident;
                node.TreeReference.bTemp = bTemp;
                node.TreeReference.LabelDef = bLabelDef;
                // For an existing reference, Net is never overwritten. A reference whose net
                // differs from the tree's net throws only after ident and flags are already
                // changed.
                if (node.TreeReference.Net != node.Tree.Net)
                {
                    throw new NetException("invalid net reference");
                }
            }
        }

        //The MC7+ generation expects each FLD node to repesent a 
        //specific FLD part.  If it is discovered that certain nodes represent
        //multiple parts e.g. two coils in a single FLD wire - they needs also
        //to be converted into ornets each with a single node representing
        //a single FLD part.  See method n0.converttoornet
        public static bool AddFldPart(this IFLDNode node, INetDebugInformationProvider fldPart, bool addPartToOrigFldContentToo = false)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            bool result = false;
            if (fldPart == null)
            {
                throw new System.ArgumentNullException("fldPart");
            }
            // Parts are kept unique by UId. A duplicate returns false and is not added. The second
            // flag is not used.
            if (node.FldParts.ContainsUId(fldPart.UId))
            {
                result = false;
            }
            else
            {
                node.FldParts.Add(fldPart);
                result = true;
            }
            return result;
        }

        #endregion FLDDecorator handling
        public static IFLDNode GetSon(this IFLDNode node, int sonNumberOneBased)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // The index is one-based: 1 returns First. An index below 1, or past the last son,
            // returns null.
            if (sonNumberOneBased < 1)
            {
                return null;
            }
            int counter = 1;
            IFLDNode result = node.First;
            while ((result != null) && (sonNumberOneBased > counter))
            {
                result = result.Right;
                counter++;
            }
            return result;
        }

        public static IEnumerable<IFLDNode> GetSonNodes(this IFLDNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // The sons are yielded left to right by following Right. Unlinking the current son
            // while iterating ends the loop, because its Right link becomes null.
            var son = node.First;
            while (son != null)
            {
                yield return son;
                son = son.Right;
            }
        }

        public static IEnumerable<IFLDAwlNode> GetSonNodes(this IFLDAwlNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            var son = node.First;
            while (son != null)
            {
                yield return son;
                son = son.Right;
            }
        }

        /// <summary>
        /// Iterates over the nodes direct sons (right to left order).
        /// </summary>
        /// <param name="node">This node.</param>
        /// <returns>IEnumerable interface.</returns>
        public static IEnumerable<IClassicNode> GetSonNodes(this IClassicNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            var son = node.FirstSon;
            while (son != null)
            {
                yield return son;
                son = son.Right;
            }
        }

        /// <summary>
        /// Iterates over the nodes direct sons (right to left order).
        /// </summary>
        /// <param name="node">This node.</param>
        /// <returns>IEnumerable interface.</returns>
        public static IEnumerable<UrNode> GetSonNodes(this UrNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            var son = node.First;
            while (son != null)
            {
                yield return son;
                son = son.Right;
            }
        }
    }
}
