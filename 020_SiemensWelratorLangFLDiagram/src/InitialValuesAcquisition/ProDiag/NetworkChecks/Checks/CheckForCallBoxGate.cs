/*
 * Flags a node whose gate type is exactly CallBox and reports NotExecutedCall in the out feedback.
 * Any other gate type passes, including PolymorphicCallBoxGate.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.NetworkChecks.Checks
{
    internal class CheckForCallBoxGate : INetworkElementCheck
    {
        /// <summary>
        /// Throws ArgumentNullException for a null node. A node that passes returns false with the
        /// feedback left at Unknown.
        /// </summary>
        public bool ContainsIllegalElement(IFLDNode node, out global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback initValueAcquisitionFeedback)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            initValueAcquisitionFeedback = global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback.Unknown;
            bool illegalLanguageElementFound = IsCallBoxGate(node.GateType);
            if (illegalLanguageElementFound)
            {
                initValueAcquisitionFeedback = global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback.NotExecutedCall;
            }
            return illegalLanguageElementFound;
        }
        /// <summary>
        /// This is a direct enum comparison, so only the single CallBox value matches.
        /// </summary>
        private static bool IsCallBoxGate(GateTypeInternal gateType)
        {
            return gateType == GateTypeInternal.CallBox;
        }
    }
}
