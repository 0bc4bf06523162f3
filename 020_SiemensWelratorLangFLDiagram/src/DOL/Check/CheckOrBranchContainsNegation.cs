using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
    /// <summary>
    /// Finds a negated contact inside an OR branch whose subtree has no input wired to the power
    /// rail.
    /// </summary>
    internal class CheckOrBranchContainsNegation
    {
        public bool CheckNegationInOrBranch(IFLDTree tree, out int partUId)
        {
            return IsNegationWithinOrBranch(tree.Root, out partUId);
        }

        /// <summary>
        /// Depth-first search that stops at the first OR branch not fed from the power rail. That
        /// branch is searched for a negation, and its sons are not searched again for further OR
        /// branches. A null root reaches the else branch and yields no sons.
        /// </summary>
        private static bool IsNegationWithinOrBranch(IFLDNode root, out int partUId)
        {
            partUId = 0;
            bool negationIsFound = false;
            // find "OR"-branch that is not connected to a powerline
            if (root != null && root.GateType == GateTypeInternal.O && !IsConnectedToPowerline(root))
            {
                // check for negation in subtree
                negationIsFound = SubtreeContainsNegation(root, out partUId);
            }
            else
            {
                // GetSonNodes may return null, so it is treated as an empty list. The shared out
                // parameter keeps the UId of the son that matched, because the loop breaks right
                // after a hit.
                foreach (var node in root?.GetSonNodes() ?? Enumerable.Empty<IFLDNode>())
                {
                    if (IsNegationWithinOrBranch(node, out partUId))
                    {
                        negationIsFound = true;
                        break;
                    }
                }
            }
            return negationIsFound;
        }

        /// <summary>
        /// Returns the first negated plain contact (GateType None) in depth-first order. partUId is
        /// 0 if no negation is found or if no Not part is wired to the contact.
        /// </summary>
        private static bool SubtreeContainsNegation(IFLDNode node, out int partUId)
        {
            partUId = 0;
            bool negationIsFound = false;
            // check if current node is a negated contact
            if (node != null && node.Negated && node.GateType == GateTypeInternal.None)
            {
                partUId = GetUIdForNegatedElement(node);
                return true;
            }
            // perform recursion for sons
            foreach (var son in node.GetSonNodes() ?? Enumerable.Empty<IFLDNode>())
            {
                if (SubtreeContainsNegation(son, out partUId))
                {
                    negationIsFound = true;
                    break;
                }
            }
            return negationIsFound;
        }

        /// <summary>
        /// True if this node or any descendant has a first input connection whose wire is the power
        /// rail. One fed leaf is enough to mark the whole branch as connected.
        /// </summary>
        private static bool IsConnectedToPowerline(IFLDNode node)
        {

            bool negationIsConnectedToPowerline = false;
            if (node != null)
            {
                var firstConnection = node.Part?.GateFacade.GetFirstInputConnection();
                if(firstConnection?.Wire?.Powerline == true)
                    return true;
            }
            // perform recursion for sons
            foreach (var son in node.GetSonNodes() ?? Enumerable.Empty<IFLDNode>())
            {
                if (IsConnectedToPowerline(son))
                {
                    negationIsConnectedToPowerline = true;
                    break;
                }
            }
            return negationIsConnectedToPowerline;
        }

        /// <summary>
        /// Gets UId for negated contact or for negated orbranch.
        /// </summary>
        private static int GetUIdForNegatedElement(IFLDNode node)
        {
            // Looks for the Not part whose output pin drives this node's wire. That part's UId
            // identifies the negation, and 0 means none was found.
            var wireConnectionsFromNode = node?.Wire?.Connections;
            foreach (IFLDWireConnection wireConnection in wireConnectionsFromNode ?? Enumerable.Empty<IFLDWireConnection>())
            {
                if (wireConnection != null)
                {
                    if (wireConnection.AsPartConnection?.Pin?.Dir == PinDirection.Out)
                    {
                        if (wireConnection.AsPartConnection?.Part?.Gate?.Type == GateTypeInternal.Not)
                        {
                            return wireConnection.AsPartConnection.Part.UId;
                        }
                    }
                }
            }
            return 0;
        }
    }
}
