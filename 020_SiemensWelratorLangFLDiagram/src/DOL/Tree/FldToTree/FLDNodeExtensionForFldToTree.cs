/*
 * Attaches an FLD reference to a node by creating its tree reference from the reference and the
 * node's tree net when none exists, or otherwise by passing the reference to the existing one.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.FldToTree
{
    internal static class FLDNodeExtensionForFldToTree
    {
        public static void SetFLDRef(this IFLDNode node, IFLDReference zRef)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (zRef == null)
            {
                throw new ArgumentNullException("zRef");
            }
            // Creating the tree reference requires node.Tree to be non-null.
            if (node.TreeReference == null)
            {
                node.TreeReference = new TreeReference(zRef, node.Tree.Net);
                return;
            }
            node.TreeReference.SetFLDRef(zRef);
        }
    }
}
