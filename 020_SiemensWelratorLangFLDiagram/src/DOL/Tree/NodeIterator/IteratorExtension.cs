/*
 * Depth-first walks over an IFLDNode tree that follow the First and Right links, or Last and Left
 * in reverse. Each walk calls prolog on a node before its children and epilog after them. A false
 * from any callback stops the walk, skips the remaining epilogs and is returned to the caller.
 * IterateNodes walks a second tree in step with the first.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.NodeIterator
{
    internal static class IteratorExtension
    {
        /// <summary>
        /// Returns true only if every callback returned true and each child of node had a
        /// counterpart in other; any children of other beyond node's count are not visited.
        /// </summary>
        public static bool IterateNodes(this IFLDNode node, IterateNodesDelegate prolog, IterateNodesDelegate epilog, IFLDNode other, params object[] extraData)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            bool result = true;
            if (prolog != null)
            {
                result = prolog.Invoke(node, other, extraData);
            }
            IFLDNode mutableNode = node.First;
            IFLDNode mutableOther = other.First;
            while (mutableNode != null && other != null && result)
            {
                if (mutableOther != null)
                {
                    // Both siblings are read before recursing, so the walk keeps its place even if
                    // a callback relinks the current children.
                    IFLDNode right = mutableNode.Right;
                    IFLDNode otherRight = mutableOther.Right;
                    result = IterateNodes(mutableNode, prolog, epilog, mutableOther, extraData);
                    mutableNode = right;
                    mutableOther = otherRight;
                }
                else
                {
                    // other has run out of children first, so the pair counts as mismatched; the
                    // loop ends and the epilog is skipped.
                    result = false;
                }
            }
            if (result && epilog != null)
            {
                result = epilog.Invoke(node, other, extraData);
            }
            return result;
        }

        public static bool IterateNode(this IFLDNode node, IterateNodeDelegate prolog, IterateNodeDelegate epilog, params object[] extraData)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            bool result = true;
            if (prolog != null)
            {
                result = prolog.Invoke(node, extraData);
            }
            IFLDNode n = node.First;
            while (n != null && result)
            {
                IFLDNode next = n.Right;
                result = n.IterateNode(prolog, epilog, extraData);
                n = next;
            }
            if (result && epilog != null)
            {
                result = epilog.Invoke(node, extraData);
            }
            return result;
        }

        public static bool IterateNodeReverseSons(this IFLDNode node, IterateNodeDelegate prolog, IterateNodeDelegate epilog, params object[] extraData)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            bool result = true;
            if (prolog != null)
            {
                result = prolog.Invoke(node, extraData);
            }
            // The walk matches IterateNode, but children are visited from Last leftward.
            IFLDNode n = node.Last;
            while (n != null && result)
            {
                IFLDNode prev = n.Left;
                result = n.IterateNodeReverseSons(prolog, epilog, extraData);
                n = prev;
            }
            if (result && epilog != null)
            {
                result = epilog.Invoke(node, extraData);
            }
            return result;
        }
    }
}
