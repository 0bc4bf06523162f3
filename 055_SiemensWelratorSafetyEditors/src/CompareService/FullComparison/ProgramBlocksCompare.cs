/*
 * Compares the failsafe programs of two CPUs by device family, cached consistency state and
 * overall signature. Each CPU is classified first, and when neither is failsafe the result is
 * equal with no text. A side that is not failsafe, or lives in library persistence, gets state
 * Unknown and signature 0, and the signature is then formatted as eight hex digits. Differing
 * device families end the comparison with a single message. Otherwise the text depends on whether
 * both sides share one consistency state, and every return passes areEqual, which is never set to
 * false.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Editors.CompareService.FullComparison
{
    internal class ProgramBlocksCompare: IFullCompare<ICpuBase>
    {
        public ProgramBlocksCompare(IClassifier classifier, IConsistencyCheckService consistencyCheckService,
                                    IFailsafeSignatureService failsafeSignatureService)
        {
            this.m_Classifier = classifier;
            this.m_ConsistencyCheckService = consistencyCheckService;
            this.m_FailsafeSignatureService = failsafeSignatureService;
        }

        public FullCompareResult Compare(ICpuBase left, ICpuBase right)
        {
            bool areEqual = true;
            var resultText = new MultiLanguageString(string.Empty);

            var isF = (left, right).CompareBy(cpu => this.IsF(cpu));
            if (!isF.Left && !isF.Right)
            {
                return new FullCompareResult(true, resultText);
            }

            var deviceType = (left, right).CompareBy(cpu => cpu.TypeInformation.IsClassic);
            // ConsistentFully is collapsed to Consistent before comparing, so a fully consistent
            // CPU and a plainly consistent CPU count as the same state.
            var consistencyState = (left, right).CombinedCompareBy(isF, (cpu, isF) => isF && !cpu.IsInLibraryPersistence ?
                    ProgramBlocksCompare.ProcessNotCompletelyConsistent(m_ConsistencyCheckService.GetConsistencyStateCached(cpu)) : FailsafeConsistencyState.Unknown);
            var signatures = (left, right).CombinedCompareBy(isF, (cpu, isF) => isF && !cpu.IsInLibraryPersistence ?
                    m_FailsafeSignatureService.CalculateOverallSignature(cpu, true) : 0);

            // X08 pads to eight uppercase hex digits, so 0 becomes 0x00000000 and 255 becomes
            // 0x000000FF.
            var leftPart = new MultiLanguageString(string.Format("0x{0:X08}", signatures.Left));
            var rightPart = new MultiLanguageString(string.Format("0x{0:X08}", signatures.Right));

            var compareMsg = !deviceType.AreEqual
                ? new MultiLanguageString("MsgNoCompareOfCpuPossible", typeof(FailsafeCompareService))
                : new MultiLanguageString(string.Empty);

            // This is non-empty only when the device families differ; the comparison then ends
            // without looking at consistency or signatures.
            if (!string.IsNullOrEmpty(compareMsg.ToString()))
            {
                resultText.Append(compareMsg);
                return new FullCompareResult(areEqual, resultText);
            }

            MultiLanguageString text = new MultiLanguageString(string.Empty);
            if (consistencyState.AreEqual)
            {
                // Both sides share this state here. Unknown on both sides arises when each side is
                // either not failsafe or library-persisted, for example a standard CPU against a
                // library CPU, and it is reported like inconsistency. Any state not listed leaves
                // the text empty.
                switch (consistencyState.Left)
                {
                    case FailsafeConsistencyState.Consistent:
                        var textConsistent = !signatures.AreEqual
                            ? new MultiLanguageString("MsgFolderDifferent", typeof(FailsafeCompareService), leftPart, rightPart)
                            : new MultiLanguageString("MsgFolderEqual", typeof(FailsafeCompareService), leftPart);
                        text = textConsistent;
                        break;
                    case FailsafeConsistencyState.Unknown:
                    case FailsafeConsistencyState.Inconsistent:
                        text = new MultiLanguageString("MsgFolderBothInconsistent", typeof(FailsafeCompareService));
                        break;
                    case FailsafeConsistencyState.Modified:
                        text = new MultiLanguageString("MsgFolderBothModified", typeof(FailsafeCompareService));
                        break;
                }
                resultText.Append(text);
                return new FullCompareResult(areEqual, resultText);
            }

            // The states differ, so each side is described on its own and the two texts are joined
            // by the separator.
            var leftText = GetTextForDifferentConsistency(isF.Left, consistencyState.Left, leftPart);
            var rightText = GetTextForDifferentConsistency(isF.Right, consistencyState.Right, rightPart);
            resultText.Append(leftText);
            resultText.Append(FullCompareResources.Separator);
            resultText.Append(rightText);

            return new FullCompareResult(areEqual, resultText);
        }

        /// <summary>
        /// The failsafe flag is checked before the state, so a non-failsafe side always reads as
        /// not failsafe. Unknown, as given to library-persisted CPUs, falls to the default and
        /// reads as not available. Only the consistent text carries the signature.
        /// </summary>
        private MultiLanguageString GetTextForDifferentConsistency(bool isFailsafe, FailsafeConsistencyState consistencyState, MultiLanguageString signature)
        {
            if (!isFailsafe)
            {
                return new MultiLanguageString("MsgFolderNotFailsafe", typeof(FailsafeCompareService));
            }

            switch (consistencyState)
            {
                case FailsafeConsistencyState.Consistent:
                    return new MultiLanguageString("MsgFolderConsistent", typeof(FailsafeCompareService), signature);
                case FailsafeConsistencyState.Inconsistent:
                    return new MultiLanguageString("MsgFolderInconsistent", typeof(FailsafeCompareService));
                case FailsafeConsistencyState.Modified:
                    return new MultiLanguageString("MsgFolderModified", typeof(FailsafeCompareService));
                default:
                    return new MultiLanguageString("MsgFolderNotAvailable", typeof(FailsafeCompareService));
            }
        }

        private bool IsF(ICpuBase cpu)
        {
            return m_Classifier.IsInDomain(cpu.ExtractEncapsulatedCoreObject()) == ClassifierResult.Success;
        }

        /// <summary>
        /// Every state other than ConsistentFully passes through unchanged.
        /// </summary>
        internal static FailsafeConsistencyState ProcessNotCompletelyConsistent(FailsafeConsistencyState consistencyState)
        {
            return consistencyState == FailsafeConsistencyState.ConsistentFully
                ? FailsafeConsistencyState.Consistent
                : consistencyState;
        }

        private readonly IClassifier m_Classifier;
        private readonly IConsistencyCheckService m_ConsistencyCheckService;
        private readonly IFailsafeSignatureService m_FailsafeSignatureService;
    }
}
