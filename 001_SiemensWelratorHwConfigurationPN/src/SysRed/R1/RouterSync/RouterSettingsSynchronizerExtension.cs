/*
 * Reacts to a change on a node by copying its IPDefaultRouterIODSync value onto every node of its
 * R1 redundant partner, which leaves nothing for the consistency check to report. Nodes without an
 * R1 partner, signalled by a null query result, are left alone.
 */
using System;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync
{
    internal class RouterSettingsSynchronizerExtension : INodeIEAttributeChangedExtension
    {
        private readonly IR1TargetNodeQuery m_R1TargetNodeQuery;

        internal RouterSettingsSynchronizerExtension(IR1TargetNodeQuery r1TargetNodeQuery)
        {
            m_R1TargetNodeQuery = r1TargetNodeQuery ?? throw new ArgumentNullException(nameof(r1TargetNodeQuery));
        }
        public void OnAttributeChanged(INodeIE node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            var r1TargetNodes = m_R1TargetNodeQuery.QueryR1TargetNodes(node);
            if (r1TargetNodes is null)
            {
                return;
            }

            foreach (var targetNode in r1TargetNodes)
            {
                // Only partner nodes whose value differs are written; nodes that already match are
                // not touched.
                if (targetNode.IPDefaultRouterIODSync != node.IPDefaultRouterIODSync)
                {
                    targetNode.IPDefaultRouterIODSync = node.IPDefaultRouterIODSync;
                }
            }
        }
    }
}
