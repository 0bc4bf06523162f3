/*
 * Decides whether an FLD node tree holds an element that any of the given checks rejects,
 * searching depth first and stopping at the first rejection. Each check runs on the node itself,
 * and then the method recurses into the node's child chain, which starts at First and continues
 * through Right. The feedback of the failing check is passed out.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;
using Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.NetworkChecks
{
    internal class IllegalNetworkElementIdentifier : IIllegalNetworkElementIdentifier
    {
        public bool ContainsIllegalElements(IFLDNode network, 
            IList<INetworkElementCheck> checks, 
            out InitValueAcquisitionFeedback initValueAcquisitionFeedback)
        {
            if (network == null) throw new ArgumentNullException("network");
            if (checks == null) throw new ArgumentNullException("checks");

            // Success is the answer whenever nothing is rejected, including when the check list is
            // empty.
            initValueAcquisitionFeedback = InitValueAcquisitionFeedback.Success;

            if (checks.Count == 0)
                return false;

            InitValueAcquisitionFeedback checkFeedback;
            foreach (var check in checks)
            {
                // Check if nodes contains an illegal element
                if (check.ContainsIllegalElement(network, out checkFeedback))
                {
                    initValueAcquisitionFeedback = checkFeedback;
                    return true;
                }
            }

            IFLDNode node = network.First;
            // Only the leading Nop gates of the child chain are skipped; Nop nodes after the first
            // other node are still recursed into.
            while (node?.GateType == GateTypeInternal.Nop)
            {
                node = node.Right;
            }

            for (; node != null; node = node.Right)
            {
                if (ContainsIllegalElements(node, checks, out checkFeedback))
                {
                    initValueAcquisitionFeedback = checkFeedback;
                    return true;
                }
            }

            return false;
        }
    }
}
