/*
 * Compares a node's IPDefaultRouterIODSync value with that of every node on its R1 redundant
 * partner and reports an error through the supplied callback for each mismatch. A null query
 * result means the node has no R1 partner, and it is then skipped without any message.
 */
using System;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync
{
    internal class RouterSettingsConsistencyCheckExtension : INodeIEConsistencyCheckExtension
    {
        /// <summary>
        /// Passed as the first callback argument, identifying the feedback service that the message
        /// id belongs to.
        /// </summary>
        private const string s_SysRedFeedbackServiceID                    = "PnFunctionsSystemRedundancyFeedback";
        private const string s_CCMessageId_ErrorRouterSettingsNotSynchronized = "CC_ERROR_ROUTER_SETTINGS_NOT_SYNCHED_R1";

        private readonly IR1TargetNodeQuery  m_R1TargetNodeQuery;

        internal RouterSettingsConsistencyCheckExtension(IR1TargetNodeQuery r1TargetNodeQuery)
        {
           m_R1TargetNodeQuery = r1TargetNodeQuery ?? throw new ArgumentNullException(nameof(r1TargetNodeQuery));
        }

        public void OnConsistencyCheck(INodeIE node, Action<string, string> logCallback)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            if(logCallback == null)
            {
                throw new ArgumentNullException(nameof(logCallback));
            }

            var r1TargetNodes = m_R1TargetNodeQuery.QueryR1TargetNodes(node);
            if (r1TargetNodes is null)
            {
                return;
            }

            foreach (var targetNode in r1TargetNodes)
            {
                // One message is logged per mismatching partner node. For example, two differing
                // partner nodes log the same message twice.
                if (targetNode.IPDefaultRouterIODSync != node.IPDefaultRouterIODSync)
                {
                    logCallback(s_SysRedFeedbackServiceID, s_CCMessageId_ErrorRouterSettingsNotSynchronized);
                }
            }
        }
    }
}
