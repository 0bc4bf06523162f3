/*
 * Pre-compile check that yields at most one warning. When the CPU's F-program settings do not
 * report SafetyFeature.DP as supported, a SsvUpdateRequiredWarning is added; otherwise the
 * returned list is empty.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model.FeatureSupport;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks
{
    internal class WrongSsvCheckTask : IFastCommissioningCheckTask
    {
        public FastCommissioningCheckLocation CheckLocation => FastCommissioningCheckLocation.PreCompile;

        public IEnumerable<IFeedbackEntry> Check(IFastCommissioningCheckContext context)
        {
            IList<IFeedbackEntry> feedbackEntries = new List<IFeedbackEntry>();

            if (!context.FCpu.FProgramSettings.FeatureIsSupported(SafetyFeature.DP))
            {
                CreateFeedbackEntryWrongSsv(feedbackEntries, context);
            }

            return feedbackEntries;
        }

        private void CreateFeedbackEntryWrongSsv(IList<IFeedbackEntry> feedbackEntries, IFastCommissioningCheckContext context)
        {
            // The CPU serves both as the object the warning points to and, through its Name, as
            // the only message argument.
            feedbackEntries.Add(FeedbackEntryFactory.CreateFeedbackEntry(context.FeedbackEntryRoot, Siemens.Automation.CommonServices.MessageClass.WARNING, FeedbackMessage.SsvUpdateRequiredWarning,
                context.FCpu, context.FCpu.Name));
        }
    }
}
