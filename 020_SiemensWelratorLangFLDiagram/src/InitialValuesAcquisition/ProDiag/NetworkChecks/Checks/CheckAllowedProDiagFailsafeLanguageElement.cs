using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.NetworkChecks.Checks
{
    /// <summary>
    /// Accepts only timer and counter boxes from failsafe networks; any other node counts as
    /// illegal for this check.
    /// </summary>
    internal class CheckAllowedProDiagFailsafeLanguageElement : INetworkElementCheck, IAllowedProDiagFailsafeLanguageElementChecker
    {

        public bool ContainsIllegalElement(IFLDNode node, out InitValueAcquisitionFeedback initValueAcquisitionFeedback)
        {
            if(node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            // Stays Unknown when the node is allowed; only a rejection sets a specific reason.
            initValueAcquisitionFeedback = InitValueAcquisitionFeedback.Unknown;

            var illegalLanguageElementFound = !IsAllowedFailsafeLanguageElement(node);

            if (illegalLanguageElementFound)
            {
                initValueAcquisitionFeedback = InitValueAcquisitionFeedback.NotAllowedLanguageElement;
            }
            return illegalLanguageElementFound;
        }

        /// <summary>
        /// Check the Languageelements: allowed values are: FuStructX  with allowed gatenames TOF, TON, TONR, TP, CTD, CTU, CTUD 
        /// </summary>
        public bool IsAllowedFailsafeLanguageElement(IFLDNode node)
        {
            // Unlike ContainsIllegalElement, a null node is treated as not allowed rather than
            // throwing, because the other checker calls this directly.
            if (node == null)
            {
                return false;
            }
            // The language is checked first, so a timer box in a standard network is not accepted
            // here and must pass the basic gate list instead.
            if (!IsFailsafeProgrammingLanguageElement(node))
            {
                return false;
            }
            // only allowed for node.GateType with value 'PolymorphicCallBoxGate'
            if (node.GateType != GateTypeInternal.PolymorphicCallBoxGate)
            {
                return false;
            }
            // The box kind is matched by name because every such box shares the
            // PolymorphicCallBoxGate gate type.
            return IsFailsafeTimerElement(node) || IsFailsafeCounterElement(node);
        }

        /// <summary>
        /// Check that we have a timer box like TON, TOF, TP, TONR
        /// </summary>
        public bool IsFailsafeTimerElement(IFLDNode node)
        {
            // Compares the part's gate name with the enum member names; a missing part or name
            // gives false.
            return node?.Part?.GateName == GateTypeInternal.TOF.ToString() || node?.Part?.GateName == GateTypeInternal.TON.ToString() || node?.Part?.GateName == GateTypeInternal.TONR.ToString() || node?.Part?.GateName == GateTypeInternal.TP.ToString();
        }

        /// <summary>
        /// Check that we have a counter box like CTD, CTU or CTUD
        /// </summary>
        public bool IsFailsafeCounterElement(IFLDNode node)
        {
            return node?.Part?.GateName == GateTypeInternal.CTD.ToString() || node?.Part?.GateName == GateTypeInternal.CTU.ToString() || node?.Part?.GateName == GateTypeInternal.CTUD.ToString();
        }

        /// <summary>
        /// Check that we have a counter box like CTUD
        /// </summary>
        public bool IsFailsafeCounterCTUD(IFLDNode node)
        {
            return node?.Part?.GateName == GateTypeInternal.CTUD.ToString();
        }

        /// <summary>
        /// Check that we use the Failsafe programming language
        /// </summary>
        public bool IsFailsafeProgrammingLanguageElement(IFLDNode node)
        {
            // A null anywhere in the chain leaves the nullable empty, and the node is then treated
            // as not failsafe.
            var programmingLanguage = node?.GetFLDRef()?.Net?.OriginalPlusCompileLanguage;
            if (!programmingLanguage.HasValue)
            {
                return false;
            }
            return programmingLanguage.Value == ProgrammingLanguage.FuStructF || programmingLanguage.Value == ProgrammingLanguage.FuStructH;
        }
    }
}
