/*
 * Checks before compiling that the safety system version stored in the CPU's program settings
 * agrees with the know-how service. Two independent tests run in turn. The stored version must be
 * among the applicable versions, and it must equal the current version reported through the
 * standard library service. Each failure sends its own error under one shared CPU section, with an
 * editor link to the stored safety system version setting, so one CPU can get both errors.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks
{
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Feedback;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.KnowHow;

    internal class CheckForIncompatibleSafetySystemVersions : PreCompileConditionCheckBase
    {
        /// <summary>
        /// Supplies both the list of applicable versions and the current version for a CPU.
        /// </summary>
        private readonly ILibraryKnowHowPlus m_KnowHowPlus;

        public CheckForIncompatibleSafetySystemVersions(ICompileFeedback compileFeedback, ILibraryKnowHowPlus knowHowPlus)
            : base(compileFeedback)
        {
            m_KnowHowPlus = knowHowPlus;
        }

        public override CompileReturnValue Check(IFCpu fCpu)
        {
            CompileReturnValue feedbackReturnValue = CompileReturnValue.OK;
            IFeedbackEntry feedbackOuter = FeedbackEntryFactory.CreateCpuSection(FeedbackType.FeedbackCheck, fCpu);

            if (!m_KnowHowPlus.GetApplicableSafetySystemVersions(fCpu).Contains(fCpu.FProgramSettings.SafetySystemVersion))
            {
                IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                    feedbackOuter,
                    Automation.CommonServices.MessageClass.Error,
                    FeedbackMessage.IncompatibleSafetySystemVersionForConfiguredFirmareVersion,
                    fCpu,
                    FeedbackEditorDefinitionFactory.CreateSAEDefinition(fCpu, FailsafeLeaf.PROGRAM_SETTINGS_STORED_SAFETY_SYSTEM_VERSION));

                CompileFeedback.Send(new[] { feedbackEntry });
                // The method does not return here, so the second test still runs and can add its
                // own error.
                feedbackReturnValue = CompileReturnValue.ErrorDuringCompile;
            }

            // This is separate from the membership test above: a version that is in the applicable
            // list still fails here if it differs from the current one.
            if (fCpu.FProgramSettings.SafetySystemVersion != m_KnowHowPlus.GetCurrentSafetySystemVersionFromStandardLibService(fCpu))
            {
                IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                    feedbackOuter,
                    Automation.CommonServices.MessageClass.Error,
                    FeedbackMessage.CompiledSafetySystemVersionNotMatchingConfiguredFirmwareVersion,
                    fCpu,
                    FeedbackEditorDefinitionFactory.CreateSAEDefinition(fCpu, FailsafeLeaf.PROGRAM_SETTINGS_STORED_SAFETY_SYSTEM_VERSION));

                CompileFeedback.Send(new[] { feedbackEntry });
                feedbackReturnValue = CompileReturnValue.ErrorDuringCompile;
            }

            return feedbackReturnValue;
        }
    }
}
