/*
 * Checks the cycle times of the current plain tree's runtime group against the CPU's limits and
 * against the group's own settings. Groups that are invalid or lack a valid FOB are skipped. Three
 * errors are checked in a fixed order and the first one ends the check. When none occurs, the
 * warning time is compared against the maximum and the FOB cycle time, and warnings can follow.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Rtg
{
    internal class CheckRtgCycleTimes : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            List<IFeedbackEntry> result = new List<IFeedbackEntry>();
            IFRuntimegroup rtg = context.CurrentPlainTree.Runtimegroup;
            if (!rtg.IsValid || !rtg.HasValidFob)
            {
                return result;
            }

            // The group's configured maximum is the reference for the later FOB and warning-time
            // comparisons.
            var maxCycleTime = rtg.MaximumCycletime;

            // Check RTG maximum cycle time against CPU configuration.
            var maxCycleValues = new RuntimegroupValues(context.CurrentCpu);
            var maxRtgCyleTime = maxCycleValues.RtgCycletimeMax;
            // If the group's maximum is above what the CPU allows, the later comparisons against
            // it would be meaningless, so the check returns here.
            if (maxCycleTime > maxRtgCyleTime)
            {
                IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Error, FeedbackMessage.RTG_MAX_RTG_CYCLETIME, rtg, FeedbackEditorDefinitionFactory.CreateSAEDefinition(rtg), rtg.Name, maxRtgCyleTime);
                result.Add(entry);
                return result;
            }

            // Check FOB cycle times of RTG if available.
            var fobCycletime = (rtg.MainBlocks.SafetyMainCaller as IFOrganisationBlock)?.CycleTime ?? -1;
            if (fobCycletime < 0)
            {
                return result;
            }

            var maxFobValues = new RuntimegroupValues(context.CurrentCpu);
            var maxFobCyleTime = maxFobValues.FobCycletimeMax;
            // This compares the FOB cycle time against the CPU-wide FOB limit, which is separate
            // from the group limit used above.
            if (fobCycletime > maxFobCyleTime)
            {
                IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Error, FeedbackMessage.RTG_MAX_FOB_CYCLETIME, rtg, FeedbackEditorDefinitionFactory.CreateSAEDefinition(rtg), fobCycletime, maxFobCyleTime);
                result.Add(entry);
                return result;
            }

            // For example, with a maximum of 200 and a FOB cycle time of 220, this error is
            // reported and no warning is checked.
            if (fobCycletime > maxCycleTime)
            {
                IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Error, FeedbackMessage.RTG_CYCLETIME_EXCEEDED, rtg, FeedbackEditorDefinitionFactory.CreateSAEDefinition(rtg), fobCycletime, maxCycleTime);
                result.Add(entry);
                return result;
            }

            // At most one of the two warnings can fire. If the warning time exceeds the maximum,
            // any FOB time above the warning time would also exceed the maximum, and that case has
            // already returned. For example, with a maximum of 200 and a warning time of 250, a
            // FOB time of 180 gives only the first warning. With a warning time of 150, a FOB time
            // of 180 gives only the second.
            var warningCycleTime = rtg.WarningCycletime;
            if (warningCycleTime > maxCycleTime)
            {
                IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Warning, FeedbackMessage.RTG_CYCLETIME_SETTING_EXCEEDS_TLVALUE, rtg, FeedbackEditorDefinitionFactory.CreateSAEDefinition(rtg), warningCycleTime, maxCycleTime);
                result.Add(entry);
            }
            if (fobCycletime > warningCycleTime)
            {
                IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Warning, FeedbackMessage.RTG_CYCLETIME_EXCEEDED_WARNING_SETTING, rtg, FeedbackEditorDefinitionFactory.CreateSAEDefinition(rtg), fobCycletime, warningCycleTime);
                result.Add(entry);
            }
            return result;
        }
    }
}
