/*
 * Sanity check that passes a node only when node, gate and tree exist and it has exactly
 * m_nodeCount sons, which is two.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.NodeChecks
{
    internal class VariantContact2OperandGateCheck : BaseCheck
    {
        /// <summary>
        /// Being const, the value is fixed at compile time. A derived class can read it but cannot
        /// change the count this check uses.
        /// </summary>
        protected const int m_nodeCount = 2;

        public VariantContact2OperandGateCheck(ISanityCheckImplDependeny dependency) : base(dependency)
        {
        }

        protected override bool CheckInternal(IFLDNode node)
        {
            bool isValid = true;
            if (node == null || node.Gate == null || node.Tree == null)
            {
                isValid = false;
            }
            else if (node.CountSons() != m_nodeCount)
            {
                string msg = "We found a " + node.Gate.Family.Type.ToString() + " (" + node.Gate.Type.ToString() +
                             ") with more than " + m_nodeCount.ToString() +
                             "sons. That's not okay! Aborting node sanity check!";
                // One son fails here as well as three, because the test is for inequality.
                isValid = false;
            }

            return isValid;
        }
    }
}
