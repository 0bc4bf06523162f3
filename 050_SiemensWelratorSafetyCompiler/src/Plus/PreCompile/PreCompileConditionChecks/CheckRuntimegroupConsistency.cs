/*
 * Checks each runtime group's configuration before compiling. With no runtime groups it sends a
 * single error. Otherwise each group is tested for a valid FOB and for a synchronous-cycle FOB
 * that the runtime group logic does not allow on the CPU. It is also tested for a valid main
 * safety configuration, and for a main safety function block whose instance data block is invalid
 * or belongs to another block. Each failure sends its own error with an editor link to the group,
 * and any failure makes the result ErrorDuringCompile.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks
{
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Feedback;
    using Siemens.Welrator.Safety.Interface.FOM;
    using System.Linq;

    internal class CheckRuntimegroupConsistency : PreCompileConditionCheckBase
    {
        /// <summary>
        /// Decides whether the CPU allows a FOB with a synchronous cycle.
        /// </summary>
        private readonly IRuntimegroupLogic m_RuntimegroupLogic;
        
        public CheckRuntimegroupConsistency(ICompileFeedback compileFeedback, IRuntimegroupLogic runtimegroupLogic)
            : base(compileFeedback)
        {
            m_RuntimegroupLogic = runtimegroupLogic;
        }

        public override CompileReturnValue Check(IFCpu fCpu)
        {
            CompileReturnValue feedbackReturnValue = CompileReturnValue.OK;
            IFeedbackEntry feedbackOuter = FeedbackEntryFactory.CreateCpuSection(FeedbackType.FeedbackCheck, fCpu);
            IFProgram failsafeProgram = fCpu.FailsafeProgram;
            var runtimegroups = failsafeProgram.Runtimegroups;

            // With an empty list the per-group loop is skipped, so this is the only error sent in
            // that case.
            if (!runtimegroups.Any())
            {
                IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                    feedbackOuter,
                    Automation.CommonServices.MessageClass.Error,
                    FeedbackMessage.NoValidRuntimegroupConfigured,
                    failsafeProgram.FCpu);

                CompileFeedback.Send(new[] { feedbackEntry });
                feedbackReturnValue = CompileReturnValue.ErrorDuringCompile;
            }
            else
            {
                foreach (IFRuntimegroup fRuntimegroup in runtimegroups)
                {
                    if (!fRuntimegroup.HasValidFob)
                    {
                        IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                            feedbackOuter,
                            Automation.CommonServices.MessageClass.Error,
                            FeedbackMessage.InvalidFobInRuntimegroup,
                            fRuntimegroup,
                            FeedbackEditorDefinitionFactory.CreateSAEDefinition(fRuntimegroup),
                            fRuntimegroup.RuntimegroupName);

                        CompileFeedback.Send(new[] { feedbackEntry });
                        feedbackReturnValue = CompileReturnValue.ErrorDuringCompile;
                    }
                    else if (fRuntimegroup.HasSynchronousCycleFob && !m_RuntimegroupLogic.IsSynchronousCycleAllowed(fRuntimegroup.FCpu))
                    {
                        IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                            feedbackOuter,
                            Automation.CommonServices.MessageClass.Error,
                            FeedbackMessage.FobWithSynchronousCycleNotAllowed,
                            fRuntimegroup,
                            FeedbackEditorDefinitionFactory.CreateSAEDefinition(fRuntimegroup),
                            fRuntimegroup.RuntimegroupName);

                        CompileFeedback.Send(new[] { feedbackEntry });
                        feedbackReturnValue = CompileReturnValue.ErrorDuringCompile;
                    }

                    // This runs regardless of the FOB results, so one group can raise several
                    // errors.
                    if (!fRuntimegroup.HasValidMainSafety)
                    {
                        IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                            feedbackOuter,
                            Automation.CommonServices.MessageClass.Error,
                            FeedbackMessage.InvalidMainSafetyConfigurationInRuntimegroup,
                            fRuntimegroup,
                            FeedbackEditorDefinitionFactory.CreateSAEDefinition(fRuntimegroup),
                            fRuntimegroup.RuntimegroupName);

                        CompileFeedback.Send(new[] { feedbackEntry });
                        feedbackReturnValue = CompileReturnValue.ErrorDuringCompile;
                    }

					// The instance data block is tested only when HasValidMainSafetyFb holds, so a
					// group whose main safety block is missing, invalid or not a function block
					// never gets this error.
					if (HasValidMainSafetyFb(fRuntimegroup) && !CheckMainSafetyFbAndIdbAreValid(fRuntimegroup))
					{
                        IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                            feedbackOuter,
                            Automation.CommonServices.MessageClass.Error,
                            FeedbackMessage.MainSafetyIdbIsInvalid,
                            fRuntimegroup,
                            FeedbackEditorDefinitionFactory.CreateSAEDefinition(fRuntimegroup),
                            fRuntimegroup.RuntimegroupName);

                        CompileFeedback.Send(new[] { feedbackEntry });
                        feedbackReturnValue = CompileReturnValue.ErrorDuringCompile;
                    }
                }
            }

            return feedbackReturnValue;
        }

        /// <summary>
        /// Valid only if the group has a valid main safety instance data block, that block has a
        /// function block, and that function block equals the group's main safety block; an
        /// instance data block of a different function block fails the last test.
        /// </summary>
        private bool CheckMainSafetyFbAndIdbAreValid(IFRuntimegroup fRuntimegroup)
        {
            return fRuntimegroup.HasValidMainSafetyIdb &&
                   fRuntimegroup.MainBlocks.MainSafetyIDB.HasFunctionBlock &&
                   fRuntimegroup.MainBlocks.MainSafetyIDB.FunctionBlock.Equals(fRuntimegroup.MainBlocks.MainSafetyBlock);
        }

        /// <summary>
        /// The null-conditional with == true makes a null group return false; the pattern match
        /// checks that the main safety block is an IFBlock and binds it for the validity and
        /// block-type tests.
        /// </summary>
        private bool HasValidMainSafetyFb(IFRuntimegroup fRuntimegroup)
        {
            if (fRuntimegroup?.IsValid == true && fRuntimegroup.HasValidMainSafety && fRuntimegroup.MainBlocks.MainSafetyBlock is IFBlock block &&
                block.IsValid && block.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.FUNCTION_BLOCK)
            {
                return true;
            }

            return false;
        }
    }
}
