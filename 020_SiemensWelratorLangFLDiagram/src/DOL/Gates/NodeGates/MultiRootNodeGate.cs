using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.StatusEvaluation.Extension;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.NodeGates
{
    // Additional check functionality used for multi sons nodes.
    internal class MultiRootNodeGate : NodeGate
    {
        public MultiRootNodeGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) {   }

        // Check if the number of sons is correct.
        protected virtual bool NodeCountOK(IFLDNode parent, int nSon)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            // Only a lower bound: more sons than NoOfNodes still pass. A null parent throws
            // instead of counting as a failed check.
            return nSon >= NoOfNodes(parent.PartAttributes);
        }

        // Processing the first and later sons with post processing.
        public override void Parse(IFLDNode current, IFLDPlusFragment frag)
        {
            foreach (IFLDNode node in current.GetSonNodes())
            {
                // Compared by reference to current.First. Every other son is always parsed after
                // LatterSonPreprocess.
                if (node != current.First)
                {
                    LatterSonPreprocess(current, frag, node);
                    node.Gate.Parse(node, frag);
                }
                else if (!node.IsSetLeaf())
                {
                    // A first son that is a set leaf is neither preprocessed nor parsed, but still
                    // gets PostRungProcessing.
                    FirstSonLogicPreprocess(current, frag);
                    node.Gate.Parse(node, frag);
                }
                // Runs for every son, including a first son that was skipped.
                PostRungProcessing(node);
            }
        }

        // Prepare the logic before processing the first son of a
        // multi sons node.
        protected virtual void FirstSonLogicPreprocess(IFLDNode node, IFLDPlusFragment frag)
        { } 

        // Prepare the logic before processing a latter son of a
        // multi sons node.
        protected virtual void LatterSonPreprocess(IFLDNode current, IFLDPlusFragment frag, IFLDNode son)
        { }

        // Processing of a multi sons node after the processing of the son itself.
        protected virtual void PostRungProcessing(IFLDNode son)
        { }
    }

    // Special node with two sons and rung logic for the sons nodes.
    internal class MultiRungRootGate : MultiRootNodeGate
    {
        public MultiRungRootGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) { }

        // Do not apply negated rung status to the true preset left rung of a comparator.
        protected override void PostRungProcessing(IFLDNode son) { }

        // Fixed number of sons.
        public override int NoOfNodes(IFLDPartAttributes partAttributes)
        {
            return 2;
        }

        // Additional sanity checks for comparator specific sons.
        public override ErrorMessage CheckNode(IFLDNode current)
        {
            ErrorMessage result = null;
            int n = current.CountSons();
            IFLDNode lastNode = null;
            var gateType = current.GateType;
            // NodeCountOK only requires at least two sons, so more are accepted and all of them
            // are walked below.
            if (!NodeCountOK(current, n))
            {
                return new ErrorMessage(null, ErrorCode.AST_TOO_FEW_SONS_FOR_NODE, gateType.ToString());
            }

            lastNode = current.Last;
            // Walks the sons from the last one leftwards through Left. The Left chain must reach n
            // sons, or lastNode becomes null.
            while (n > 0)
            {
                if (lastNode.IsSetNode() || lastNode.IsSetLeaf() ||
                    lastNode.FamilyType == FamilyType.Compare ||
                    lastNode.FamilyType == FamilyType.TriggerBox ||
                    lastNode.FamilyType == FamilyType.TriggerContact)
                {
                    return new ErrorMessage(null, ErrorCode.LNCT_GATETYPE_NOT_VALID_FOR_PARENT, lastNode.GateType.ToString(), gateType.ToString());
                }
                lastNode = lastNode.Left;
                n = n - 1;
            }

            if (result == null)
            {
                // Sub nodes are checked only after every son passed the type check, so at most one
                // error comes back.
                result = current.Gate.CheckSubNodes(current);
            }
            return result;
        }

        /// <summary>
        /// Fix for the true preset. Left Rung in a comparator.
        /// It can be a logically true value
        /// </summary>
        /// <param name="node">Node.</param>
        /// <param name="frag">Frag.</param>
        protected override void FirstSonLogicPreprocess(IFLDNode node, IFLDPlusFragment frag)
        {
            // Resets the debug RLO before the first rung so that its status starts from a
            // logically true value.
            frag.DebugRlo = frag.PartStatusCalculator.GetTrue();
            base.FirstSonLogicPreprocess(node, frag);
        }

        /// <summary>
        /// Fix for the true preset. Right Rung in a comparator.
        /// It can be a logically true value
        /// </summary>
        /// <param name="current">Current.</param>
        /// <param name="frag">Frag.</param>
        /// <param name="son">Son.</param>
        protected override void LatterSonPreprocess(IFLDNode current, IFLDPlusFragment frag, IFLDNode son)
        {
            // Each later rung is reset to true as well, so the status left by the previous son
            // does not carry over.
            frag.DebugRlo = frag.PartStatusCalculator.GetTrue();
            base.LatterSonPreprocess(current, frag, son);
        }
    }
}
