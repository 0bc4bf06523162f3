/*
 * Decides whether one diagram node is a language element permitted for initial value acquisition,
 * and reports NotAllowedLanguageElement in the out feedback when it is not. A node passes if the
 * failsafe checker accepts it or if its gate type is in a fixed whitelist. Every other gate type
 * is rejected. The failsafe checker is created on first use and reused for the lifetime of this
 * instance.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.NetworkChecks.Helper;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.NetworkChecks.Checks
{
    internal class CheckAllowedLanguageElements : INetworkElementCheck
    {
        private IAllowedProDiagFailsafeLanguageElementChecker m_FailsafeChecks;
        /// <summary>
        /// Creates the failsafe checker on first access and keeps it in m_FailsafeChecks. Later
        /// calls reuse the same instance, and the field stays null until a check actually runs.
        /// </summary>
        private IAllowedProDiagFailsafeLanguageElementChecker ProDiagFailsafeChecker => m_FailsafeChecks ?? (m_FailsafeChecks = new CheckAllowedProDiagFailsafeLanguageElement()); 

        /// <summary>
        /// Throws ArgumentNullException for a null node. Otherwise the feedback starts as Unknown
        /// and becomes NotAllowedLanguageElement only when the node fails both the failsafe check
        /// and the whitelist, so a false return always comes with Unknown.
        /// </summary>
        public bool ContainsIllegalElement(IFLDNode node, out global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback initValueAcquisitionFeedback)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            initValueAcquisitionFeedback = global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback.Unknown;
            bool illegalLanguageElementFound = !IsAllowedProDiagLanguageElement(node);
            if (illegalLanguageElementFound)
            {
                initValueAcquisitionFeedback = global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback.NotAllowedLanguageElement;
            }
            return illegalLanguageElementFound;
        }

        /// <summary>
        /// Check the language elements: allowed are failsafe timer and counter boxes
        /// and the listed basic LAD/FBD elements
        /// </summary>
        private bool IsAllowedProDiagLanguageElement(IFLDNode node)
        {
            // The failsafe check runs first. It accepts only PolymorphicCallBoxGate nodes of a net
            // in FuStructF or FuStructH whose part gate name is a timer or counter. That gate type
            // is absent from the switch below, so without this step such boxes would be rejected.
            if (ProDiagFailsafeChecker.IsAllowedFailsafeLanguageElement(node))
            {
                return true;
            }
            // The whitelist goes by gate type alone. For example, a Jmp or CallBox gate hits the
            // default branch and is reported as not allowed.
            switch (node.GateType)
            {
                case GateTypeInternal.A:
                case GateTypeInternal.O:
                case GateTypeInternal.Not:
                case GateTypeInternal.Sr:
                case GateTypeInternal.Rs:
                case GateTypeInternal.Eq:
                case GateTypeInternal.Ne:
                case GateTypeInternal.Gt:
                case GateTypeInternal.Lt:
                case GateTypeInternal.Ge:
                case GateTypeInternal.Le:
                case GateTypeInternal.Contact:
                case GateTypeInternal.Coil:
                case GateTypeInternal.SCoil:
                case GateTypeInternal.RCoil:
                case GateTypeInternal.TP:
                case GateTypeInternal.TON:
                case GateTypeInternal.TOF:
                case GateTypeInternal.TONR:
                case GateTypeInternal.CTU:
                case GateTypeInternal.CTD:
                case GateTypeInternal.CTUD:
                case GateTypeInternal.Tab:
                case GateTypeInternal.TabOperand:
                case GateTypeInternal.TabOpenbranch:
                case GateTypeInternal.Nop:
                case GateTypeInternal.Wire:
                case GateTypeInternal.MultiRungRoot:
                    return true;
                default:
                    return false;
            }
        }

    }
}
