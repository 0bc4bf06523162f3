/*
 * Flags a node whose referenced operand is an IInterfaceAccess and reports AccessToInterface in
 * the out feedback. Nodes without a reference or operand pass.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.NetworkChecks.Checks
{
    internal class CheckIllegalInterfaceAccess : INetworkElementCheck
    {

        /// <summary>
        /// Throws ArgumentNullException for a null node. Otherwise the feedback starts as Unknown
        /// and changes only when an interface access is detected.
        /// </summary>
        public bool ContainsIllegalElement(IFLDNode node, out global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback initValueAcquisitionFeedback)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            initValueAcquisitionFeedback = global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback.Unknown;              
 
            bool illegalLanguageElementFound = IsInterfaceAccess(node);
            if (illegalLanguageElementFound)
            {
                initValueAcquisitionFeedback = global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback.AccessToInterface;
            }
            return illegalLanguageElementFound;
        }

        private static bool IsInterfaceAccess(IFLDNode node)
        {
            // A type test on the operand. The null-conditional chain yields null when the
            // reference or operand is missing, and 'is' is false for null, so such nodes are not
            // flagged.
            if (node?.GetFLDRef()?.Operand is IInterfaceAccess)
            {
                return true;
            }
            return false;
        }
    }
}
