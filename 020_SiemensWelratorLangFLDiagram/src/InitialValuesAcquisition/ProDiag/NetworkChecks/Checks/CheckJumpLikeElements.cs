/*
 * Flags a node whose gate type is one of nine jump gate types and reports ContainsJmpLikeElement
 * in the out feedback. The decision uses the gate type only, not operands or language.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.NetworkChecks.Checks
{
    internal class CheckJumpLikeElements : INetworkElementCheck
    {

        /// <summary>
        /// Throws ArgumentNullException for a null node. A node with any other gate type returns
        /// false with Unknown feedback.
        /// </summary>
        public bool ContainsIllegalElement(IFLDNode node, out global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback initValueAcquisitionFeedback)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            initValueAcquisitionFeedback = global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback.Unknown;

            bool illegalLanguageElementFound = IsJumpLikeElement(node.GateType);
            if (illegalLanguageElementFound)
            {
                initValueAcquisitionFeedback = global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback.ContainsJmpLikeElement;
            }
            return illegalLanguageElementFound;
        }

        private static bool IsJumpLikeElement(GateTypeInternal gateType)
        {
            // A membership test against a fixed set of gate types. For example, Jmpc or JmpList
            // returns true, while unlisted types such as Wire or Coil fall through to false and
            // pass this check unflagged.
            if (gateType == GateTypeInternal.Jmp
                    || gateType == GateTypeInternal.Jmpc
                    || gateType == GateTypeInternal.Jmpcn
                    || gateType == GateTypeInternal.Jmpn
                    || gateType == GateTypeInternal.Jmpcj
                    || gateType == GateTypeInternal.Jmpcnj
                    || gateType == GateTypeInternal.Jmpj
                    || gateType == GateTypeInternal.Jmpnj
                    || gateType == GateTypeInternal.JmpList
                )
            {
                return true;
            }
            return false;
        }
    }
}
