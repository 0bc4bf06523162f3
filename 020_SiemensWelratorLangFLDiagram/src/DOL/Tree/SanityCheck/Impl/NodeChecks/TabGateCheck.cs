/*
 * Sanity check on the parent of a node. With node, gate and tree present, it passes at the tree
 * top or under a Tab. Under a MultiRungRoot it passes only while the tree's ConvertTree flag is
 * set.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.NodeChecks
{
    internal class TabGateCheck : BaseCheck
    {
        public TabGateCheck(ISanityCheckImplDependeny dependency): base(dependency)
        {
        }

        protected override bool CheckInternal(IFLDNode node)
        {
            bool isValid = true;
            if (node == null || node.Gate == null || node.Tree == null)
            {
                isValid = false;
            }
            else
            {
                bool hasValidParent = false;
                // The MultiRungRoot case depends on this conversion flag of the node's tree.
                bool inConvertMode = node.Tree.ConvertTree;
                // A node without a parent counts as a valid top.
                if (node.Parent == null)
                {
                    hasValidParent = true;
                }
                else if (node.Parent.Gate.Type == GateTypeInternal.Tab)
                {
                    hasValidParent = true;
                }
                else if (inConvertMode && node.Parent.Gate.Type == GateTypeInternal.MultiRungRoot)
                {
                    hasValidParent = true;
                }

                // Reached only with a non-null parent, since a missing parent was already
                // accepted. Example: a MultiRungRoot parent with ConvertTree false ends here.
                if (!hasValidParent)
                {
                    string msg = "Found a TAB that has a parent, whos not a TAB. It's a " +
                                 node.Parent.Gate.Family.Type.ToString() + "/" + node.Parent.Gate.Type.ToString() +
                                 ". Aborting node sanity check!";
                    isValid = false;
                }
            }

            return isValid;
        }
    }
}
