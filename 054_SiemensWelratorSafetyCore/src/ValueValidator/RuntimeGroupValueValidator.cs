/*
 * Validates proposed values for a runtime group's settings before they are applied: maximum and
 * warning cycle time, the sys-info block name, the optional processing block, and the cycle time,
 * phase shift, priority and number of the organisation block returned by
 * MainBlocks.SafetyMainCaller. Each check throws on a null group, then runs its tests in a fixed
 * order and returns false with a ValidatorFeedback at the first failure. Per-CPU limits, the time
 * factor and the time unit come from the injected IRuntimegroupLogic, and name uniqueness comes
 * from IBlockService. Two checks return true while still setting feedback, so callers must read
 * feedback even on success.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.StaticBlockInterface;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ValueValidator;
using Siemens.Welrator.Safety.Tia;
using IFProgramCycleOrganisationBlock = global::Siemens.Welrator.Safety.Tia.Common.Euro4Diac.IFProgramCycleOrganisationBlock;
using IFSynchronousInterruptOrganisationBlock = global::Siemens.Welrator.Safety.Tia.FOM.Export.IFSynchronousInterruptOrganisationBlock;

namespace Siemens.Welrator.Safety.Core.ValueValidator
{
    internal class RuntimeGroupValueValidator : IRuntimeGroupValueValidator
    {
        private readonly IRuntimegroupLogic m_RuntimegroupLogic;
        private readonly IBlockService m_BlockService;

        public RuntimeGroupValueValidator(IRuntimegroupLogic runtimegroupLogic, IBlockService blockService)
        {
            // Null dependencies throw here, so later validation calls never run with a missing
            // collaborator.
            m_RuntimegroupLogic = runtimegroupLogic ?? throw new ArgumentNullException(nameof(runtimegroupLogic));
            m_BlockService = blockService ?? throw new ArgumentNullException(nameof(blockService));
        }

        /// <summary>
        /// Checks a new maximum cycle time in this order: the CPU minimum, the group limit from
        /// GetRtgMaxCycleTimeLimit, whole multiples of 1000, and the current organisation block's
        /// cycle time, which must stay strictly below the new value.
        /// </summary>
        bool IRuntimeGroupValueValidator.IsValidMaxCycleTime(IFRuntimegroup rtg, int newMaxCycleTime, out ValidatorFeedback feedback)
        {
            feedback = null;

            if (rtg == null)
            {
                throw new ArgumentNullException(nameof(rtg));
            }

            if (!rtg.HasValidFob)
            {
                // A group without a valid organisation block is rejected before any range check.
                // The message names the group and comes from a different resource set than
                // CreateFeedbackMessage uses.
                feedback = new ValidatorFeedback("FeedbackFCompiler", FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.F_Object_is_faulty_message), new[] { rtg.Name });
                return false;
            }

            string timeUnit = GetTimeUnit(rtg);
            int minimumAllowedCycleTime = GetMinimumAllowedCycleTime(rtg);

            if (newMaxCycleTime < minimumAllowedCycleTime)
            {
                // Limits are held in internal units and divided by GetTimeFactor for display; for
                // example, a minimum of 5000 with a factor of 1000 appears as 5 with the localized
                // unit from GetTimeUnit. Because this is integer division, any remainder is
                // dropped from the shown value.
                feedback = CreateFeedbackMessage("RtgCycletimeMustBeGreaterOrEqualMinimum", (minimumAllowedCycleTime / m_RuntimegroupLogic.GetTimeFactor(rtg.FCpu)).ToString(), timeUnit);
                return false;
            }

            int maximumCycleTimeLimit = m_RuntimegroupLogic.GetRtgMaxCycleTimeLimit(rtg);

            if (newMaxCycleTime > maximumCycleTimeLimit)
            {
                feedback = CreateFeedbackMessage("RtgCycletimeMustBeLessOrEqualMaximum", (maximumCycleTimeLimit / m_RuntimegroupLogic.GetTimeFactor(rtg.FCpu)).ToString(), timeUnit);
                return false;
            }

            // The value must be a whole multiple of 1000: 4000 passes and 4500 is rejected.
            if (newMaxCycleTime % 1000 != 0)
            {
                feedback = CreateFeedbackMessage("RtgCycletimeMustBeDivisibleByThousandWithoutRemainder");
                return false;
            }

            IFOrganisationBlock currentFob = rtg.MainBlocks.SafetyMainCaller as IFOrganisationBlock;

            // An organisation block cycle time equal to the new maximum is rejected as well. When
            // SafetyMainCaller is not an IFOrganisationBlock, this comparison is skipped.
            if (currentFob != null && newMaxCycleTime <= currentFob.CycleTime)
            {
                feedback = CreateFeedbackMessage("FobCycleTimeMustBeLessThanRtgCycletime");
                return false;
            }

            // A warning cycle time above the new maximum does not reject the value: feedback is
            // set and true is still returned, so the caller can show it as a warning.
            if (rtg.WarningCycletime > newMaxCycleTime)
            {
                feedback = CreateFeedbackMessage("RtgCycleTimeMustBeGreaterOrEquaRtgWarnCycletime");
            }

            return true;
        }

        bool IRuntimeGroupValueValidator.IsValidRtgSysInfoName(IFRuntimegroup rtg, string newRtgSysInfoName, out ValidatorFeedback feedback)
        {
            feedback = null;

            if (rtg == null)
            {
                throw new ArgumentNullException(nameof(rtg));
            }

            // This check depends on the group being valid and on ControlBlocks holding a Control1
            // instance, not on the organisation block.
            if (!rtg.IsValid)
            {
                feedback = CreateFeedbackMessage("NT_S7F_ERR_RUNTIME_GROUP_IS_NOT_VALID");
                return false;
            }

            if (rtg.ControlBlocks == null || !rtg.ControlBlocks.HasControl1Instance)
            {
                feedback = CreateFeedbackMessage("NT_S7F_ERR_RUNTIME_GROUP_SYS_INFO_BLOCK_DOESNT_EXIST");
                return false;
            }

            // Null or "" gets the name-empty message, while "   " passes here and fails the next
            // test with the generic incorrect-name message from the block logic resource set.
            if (string.IsNullOrEmpty(newRtgSysInfoName))
            {
                feedback = CreateFeedbackMessage("NT_S7F_ERR_RUNTIME_GROUP_SYS_INFO_BLOCK_NAME_EMPTY");
                return false;
            }

            if (string.IsNullOrWhiteSpace(newRtgSysInfoName))
            {
                feedback = new ValidatorFeedback("FeedbackBlocklogic", FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.DB_name_incorrect_message));
                return false;
            }

            // Names longer than 125 characters are rejected before any character checks run.
            if (newRtgSysInfoName.Length > 125)
            {
                feedback = CreateFeedbackMessage("NT_S7F_ERR_RUNTIME_GROUP_SYS_INFO_BLOCK_NAME_TOO_LONG");
                return false;
            }

            if (IsBlockNameInvalid(newRtgSysInfoName))
            {
                feedback = new ValidatorFeedback("FeedbackBlocklogic", FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.DB_name_incorrect_message));
                return false;
            }

            // The name must be unique among DB blocks of the group's CPU, checked with
            // TRefBehaviour.IgnoreReferences.
            if (!m_BlockService.IsNameUnique(rtg.FCpu.ExtractEncapsulatedCoreObject(), newRtgSysInfoName, ExtendedBlockType.DB, TRefBehaviour.IgnoreReferences))
            {
                feedback = CreateFeedbackMessage("NT_S7F_ERR_OBJECT_NAME_IS_NOT_UNIQUE", newRtgSysInfoName);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirrors IsValidMaxCycleTime, but the upper bound is the CPU-wide GetMaximumCycleTime
        /// rather than the group limit, and exceeding the group's maximum cycle time only produces
        /// a warning.
        /// </summary>
        bool IRuntimeGroupValueValidator.IsValidWarnCycleTime(IFRuntimegroup rtg, int newWarnCycleTime, out ValidatorFeedback feedback)
        {
            feedback = null;

            if (rtg == null)
            {
                throw new ArgumentNullException(nameof(rtg));
            }

            if (!rtg.HasValidFob)
            {
                feedback = new ValidatorFeedback("FeedbackFCompiler", FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.F_Object_is_faulty_message), new[] { rtg.Name });
                return false;
            }

            string timeUnit = GetTimeUnit(rtg);
            int minimumAllowedCycleTime = GetMinimumAllowedCycleTime(rtg);

            if (newWarnCycleTime < minimumAllowedCycleTime)
            {
                feedback = CreateFeedbackMessage("RtgWarnCycletimeMustBeGreaterOrEqualMinimum", (minimumAllowedCycleTime / m_RuntimegroupLogic.GetTimeFactor(rtg.FCpu)).ToString(), timeUnit);
                return false;
            }

            int maximumCycleTime = m_RuntimegroupLogic.GetMaximumCycleTime(rtg.FCpu);

            if (newWarnCycleTime > maximumCycleTime)
            {
                feedback = CreateFeedbackMessage("RtgWarnCycletimeMustBeLessOrEqualMaximum", (maximumCycleTime / m_RuntimegroupLogic.GetTimeFactor(rtg.FCpu)).ToString(), timeUnit);
                return false;
            }

            if (newWarnCycleTime % 1000 != 0)
            {
                feedback = CreateFeedbackMessage("RtgWarnCycletimeMustBeDivisibleByThousandWithoutRemainder");
                return false;
            }

            IFOrganisationBlock currentFob = rtg.MainBlocks.SafetyMainCaller as IFOrganisationBlock;

            if (currentFob != null && newWarnCycleTime <= currentFob.CycleTime)
            {
                feedback = CreateFeedbackMessage("FobCycleTimeMustBeLessThanRtgWarnCycletime");
                return false;
            }

            // For example, a warning of 8000 with MaximumCycletime 6000 sets feedback but returns
            // true. IsValidMaxCycleTime warns about the same pair from the other side, so either
            // field can be edited first.
            if (newWarnCycleTime > rtg.MaximumCycletime)
            {
                feedback = CreateFeedbackMessage("RtgWarnCycletimeMustBeLessOrEqualRtgCycletime");
            }

            return true;
        }

        /// <summary>
        /// The new value must lie within the CPU's organisation block limits, be strictly below
        /// both the group's maximum and warning cycle times, and be strictly above the block's
        /// current phase shift.
        /// </summary>
        bool IRuntimeGroupValueValidator.IsValidFobCycleTime(IFRuntimegroup rtg, int newFobCycleTime, out ValidatorFeedback feedback)
        {
            feedback = null;

            if (rtg == null)
            {
                throw new ArgumentNullException(nameof(rtg));
            }

            IFOrganisationBlock validFob = CheckIfFobParameterAreValid(rtg);

            // CheckIfFobParameterAreValid sets no feedback, so this path returns false with
            // feedback still null.
            if (validFob == null)
            {
                return false;
            }

            string timeUnit = GetTimeUnit(rtg);
            int minimumFobCycleTime = m_RuntimegroupLogic.GetMinimumFobCycleTime(rtg.FCpu);

            if (newFobCycleTime < minimumFobCycleTime)
            {
                feedback = CreateFeedbackMessage("FobCycletimeMustBeGreaterOrEqualMin", (minimumFobCycleTime / m_RuntimegroupLogic.GetTimeFactor(rtg.FCpu)).ToString(), timeUnit);
                return false;
            }

            int maximumFobCycleTime = m_RuntimegroupLogic.GetMaximumFobCycleTime(rtg.FCpu);

            if (newFobCycleTime > maximumFobCycleTime)
            {
                feedback = CreateFeedbackMessage("FobCycletimeMustBeLessOrEqualMax", (maximumFobCycleTime / m_RuntimegroupLogic.GetTimeFactor(rtg.FCpu)).ToString(), timeUnit);
                return false;
            }

            if (newFobCycleTime >= rtg.MaximumCycletime)
            {
                feedback = CreateFeedbackMessage("FobCycleTimeMustBeLessThanRtgCycletime");
                return false;
            }

            if (newFobCycleTime >= rtg.WarningCycletime)
            {
                feedback = CreateFeedbackMessage("FobCycleTimeMustBeLessThanRtgWarnCycletime");
                return false;
            }

            // For example, with a phase shift of 2000, a cycle time of 2000 is rejected and 3000
            // passes. IsValidFobPhaseShift enforces the same pair from the phase shift side.
            if (newFobCycleTime <= validFob.Phaseshift)
            {
                feedback = CreateFeedbackMessage("FobCycletimeMustBeGreaterThanPhaseshift");
                return false;
            }

            return true;
        }

        bool IRuntimeGroupValueValidator.IsValidFobPhaseShift(IFRuntimegroup rtg, int newPhaseShift, out ValidatorFeedback feedback)
        {
            feedback = null;

            if (rtg == null)
            {
                throw new ArgumentNullException(nameof(rtg));
            }

            IFOrganisationBlock validFob = CheckIfFobParameterAreValid(rtg);

            if (validFob == null)
            {
                return false;
            }

            string timeUnit = GetTimeUnit(rtg);

            int minimumFobPhaseShift = m_RuntimegroupLogic.GetMinimumFobPhaseShift(rtg.FCpu);

            if (newPhaseShift < minimumFobPhaseShift)
            {
                feedback = CreateFeedbackMessage("FobPhaseshiftMustBeGreaterOrEqualMinimum", (minimumFobPhaseShift / m_RuntimegroupLogic.GetTimeFactor(rtg.FCpu)).ToString(), timeUnit);
                return false;
            }

            int maximumFobPhaseShift = m_RuntimegroupLogic.GetMaximumFobPhaseShift(rtg.FCpu);

            if (newPhaseShift > maximumFobPhaseShift)
            {
                feedback = CreateFeedbackMessage("FobPhaseshiftMustBeLessOrEqualMaximum", (maximumFobPhaseShift / m_RuntimegroupLogic.GetTimeFactor(rtg.FCpu)).ToString(), timeUnit);
                return false;
            }

            // The phase shift must stay strictly below the block's current cycle time, matching
            // the check in IsValidFobCycleTime.
            if (newPhaseShift >= validFob.CycleTime)
            {
                feedback = CreateFeedbackMessage("FobPhaseshiftMustBeLessThanCycletime");
                return false;
            }

            return true;
        }

        bool IRuntimeGroupValueValidator.IsValidFobPriority(IFRuntimegroup rtg, int newPriority, out ValidatorFeedback feedback)
        {
            feedback = null;

            if (rtg == null)
            {
                throw new ArgumentNullException(nameof(rtg));
            }

            IFOrganisationBlock validFob = CheckIfFobParameterAreValid(rtg);

            if (validFob == null)
            {
                return false;
            }

            // IsFobPriorityValid alone decides acceptance; the range shown in the message is
            // chosen afterwards by block kind.
            if (!m_RuntimegroupLogic.IsFobPriorityValid(rtg, newPriority))
            {
                if (validFob is IFSynchronousInterruptOrganisationBlock)
                {
                    feedback = CreateFeedbackMessage("FobPriorityMustBeInRange", m_RuntimegroupLogic.GetFobPrioritySynchronousMinimum(rtg.FCpu).ToString(), m_RuntimegroupLogic.GetFobPrioritySynchronousMaximum(rtg.FCpu).ToString());
                }
                else if (!(validFob is IFProgramCycleOrganisationBlock))
                {
                    feedback = CreateFeedbackMessage("FobPriorityMustBeInRange", m_RuntimegroupLogic.GetFobPriorityMinimum(rtg.FCpu).ToString(), m_RuntimegroupLogic.GetFobPriorityMaximum(rtg.FCpu).ToString());
                }

                return false;
            }

            return true;
        }

        public bool IsValidFobNumber(IFRuntimegroup rtg, int newNumber, out ValidatorFeedback feedback)
        {
            feedback = null;

            if (rtg == null)
            {
                throw new ArgumentNullException(nameof(rtg));
            }

            IFOrganisationBlock validFob = CheckIfFobParameterAreValid(rtg);

            if (validFob == null)
            {
                return false;
            }

            IBlockNumbersFinder blockNumbersFinder = rtg.FCpu.FailsafeProgram.GetBlockNumbersFinder(m_BlockService);
            System.Collections.Generic.IEnumerable<BlockRange> currentBlockNumberRanges = GetCurrentBlockNumberRanges(rtg, validFob);

            // The number must fall in one of the ranges configured for this kind of organisation
            // block, and the message lists all of them, for example "123 - 145, 200 - 210".
            if (!blockNumbersFinder.SafetyCheck(newNumber, currentBlockNumberRanges))
            {
                feedback = CreateFeedbackMessage("FobNumberIsOutOfRange", FormattedNumberRanges(currentBlockNumberRanges));
                return false;
            }

            // Keeping the block's current number skips the standard check, since the block itself
            // already holds that number; only a changed number must be free among OB numbers.
            if (newNumber != validFob.BlockNumber && !blockNumbersFinder.StandardCheck(Lang.Types.DOLExternal.TypeSystem.BlockClass.OB, newNumber))
            {
                feedback = CreateFeedbackMessage("FobNumberIsUsedByAnotherBlock");
                return false;
            }

            return true;
        }

        bool IRuntimeGroupValueValidator.IsValidProcessingBlock(IFRuntimegroup rtg, string processingBlockName, out ICodeBlockBase processingBlock, out ValidatorFeedback feedback)
        {
            if (rtg == null)
            {
                throw new ArgumentNullException(nameof(rtg));
            }

            processingBlock = null;
            feedback = null;

            // A null or empty name means there is no processing block: true is returned with
            // processingBlock null.
            if (!string.IsNullOrEmpty(processingBlockName))
            {
                // SingleOrDefault yields null when no code block has this name and throws
                // InvalidOperationException when more than one does.
                processingBlock = rtg.FCpu.GetAllBlocks().OfType<ICodeBlockBase>().SingleOrDefault(t => t.Name == processingBlockName);
                // Only standard FC blocks qualify; the pattern match also treats a null lookup
                // result as invalid.
                bool blockValid = processingBlock is IStandardBlock standardBlock && standardBlock.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.FC;

                // On CPUs that support software units, the FC must also be accessible by the
                // safety host according to SwUnitFilterAspects.
                if (blockValid && SwUnit.SupportsUnits(rtg.FCpu.ExtractEncapsulatedCoreObject()))
                {
                    blockValid = new SwUnitFilterAspects().IsObjectAccessibleBySafetyHost(processingBlock);
                }

                if (!blockValid)
                {
                    // processingBlock is cleared so a rejected block is never handed back through
                    // the out parameter.
                    processingBlock = null;
                    feedback = CreateFeedbackMessage("PrePostProcessingInvalidOrMissingBlock", processingBlockName);

                    return false;
                }
            }

            return true;
        }

        private int GetMinimumAllowedCycleTime(IFRuntimegroup rtg)
        {
            return m_RuntimegroupLogic.GetMinimumCycleTime(rtg.FCpu);
        }

        private string GetTimeUnit(IFRuntimegroup rtg)
        {
            // Any unit other than TimeUnit.Millisecond is shown as the microsecond text.
            return m_RuntimegroupLogic.GetTimeUnit(rtg.FCpu) == TimeUnit.Millisecond ? new MultiLanguageString("UnitMillisecond", typeof(FailsafeUserFeedback)).ToString() : new MultiLanguageString("UnitMicrosecond", typeof(FailsafeUserFeedback)).ToString();
        }

        /// <summary>
        /// The organisation block kind selects the configured number ranges: synchronous and
        /// program-cycle blocks have their own lists, and every other kind uses the
        /// cyclic-interrupt ranges.
        /// </summary>
        private System.Collections.Generic.IEnumerable<BlockRange> GetCurrentBlockNumberRanges(IFRuntimegroup rtg, IFOrganisationBlock fob)
        {
            if (fob is IFSynchronousInterruptOrganisationBlock)
            {
                return rtg.FCpu.FProgramSettings.BlockRanges.FobSynchronousCycle;
            }

            if (fob is IFProgramCycleOrganisationBlock)
            {
                return rtg.FCpu.FProgramSettings.BlockRanges.FobProgramCycle;
            }

            return rtg.FCpu.FProgramSettings.BlockRanges.FobCyclicInterrupt;
        }

        private string FormattedNumberRanges(System.Collections.Generic.IEnumerable<BlockRange> numberRangeList)
        {
            return string.Join(", ", numberRangeList.Select(z => string.Format("{0} - {1}", z.LowerBound, z.UpperBound)));
        }

        /// <summary>
        /// Returns SafetyMainCaller as an IFOrganisationBlock only when HasValidFob is set and the
        /// cast succeeds; otherwise it returns null, and callers stop without feedback.
        /// </summary>
        private IFOrganisationBlock CheckIfFobParameterAreValid(IFRuntimegroup rtg)
        {
            if (!rtg.HasValidFob)
            {
                return null;
            }

            IFOrganisationBlock validFob = rtg.MainBlocks.SafetyMainCaller as IFOrganisationBlock;

            if (validFob == null)
            {
                return null;
            }

            return validFob;
        }

        /// <summary>
        /// Every message built here uses the "FeedbackSafetyTia" resource set, with ressourceId
        /// naming the text within it.
        /// </summary>
        private ValidatorFeedback CreateFeedbackMessage(string ressourceId, params string[] parameters)
        {
            return new ValidatorFeedback("FeedbackSafetyTia", ressourceId, parameters);
        }

        /// <summary>
        /// Rejects names that ContainsInvalidChars reports, names with any double quote, and names
        /// with leading or trailing whitespace; for example, "  Valve" has length 7 but trims to 5,
        /// so it is invalid.
        /// </summary>
        private bool IsBlockNameInvalid(string blockName)
        {
            if (blockName == null)
            {
                throw new ArgumentNullException(nameof(blockName));
            }

            return Siemens.Automation.Basics.DataBinding.Utilities.ContainsInvalidChars(blockName, out _)
                   || blockName.Contains("\"")
                   || !blockName.Trim().Length.Equals(blockName.Length);
        }
    }
}
