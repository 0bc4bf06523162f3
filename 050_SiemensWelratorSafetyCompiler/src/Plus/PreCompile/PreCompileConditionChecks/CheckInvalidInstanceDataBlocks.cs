/*
 * Reports mixing of failsafe and standard blocks through instance data before compiling. It makes
 * two passes over the program's failsafe blocks. The first reports every standard instance data
 * block listed by a failsafe function block. The second reports every failsafe instance data block
 * whose HasStandardFunctionBlock is set. Each hit sends its own error under a new CPU section and
 * sets the result to ErrorDuringCompile, and both passes run to the end, so all offenders are
 * listed together.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks
{
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Feedback;
    using Siemens.Welrator.Safety.Interface.FOM;
    using System.Linq;

    internal class CheckInvalidInstanceDataBlocks : PreCompileConditionCheckBase
    {
        public CheckInvalidInstanceDataBlocks(ICompileFeedback compileFeedback)
            : base(compileFeedback)
        { }

        public override CompileReturnValue Check(IFCpu fCpu)
        {
            CompileReturnValue returnValue = CompileReturnValue.OK;
            
            // A function block with no standard instance data blocks adds nothing; one with two
            // adds two errors, each naming the instance data block and the function block.
            foreach (IFFunctionBlock fBlock in fCpu.FailsafeProgram.GetAllFBlocks().OfType<IFFunctionBlock>())
            {
                foreach (IStandardBlock idb in fBlock.StandardInstanceDataBlocks)
                {
                    IFeedbackEntry feedbackOuter =
                        FeedbackEntryFactory.CreateFeedbackEntry(
                            FeedbackEntryFactory.CreateCpuSection(FeedbackType.FeedbackCheck, fCpu),
                            Automation.CommonServices.MessageClass.Error,
                            FeedbackMessage.InvalidInstanceDataBlock,
                            idb,
                            idb.Name, fBlock.Name);
                    
                    CompileFeedback.Send(new[] { feedbackOuter });
                    returnValue = CompileReturnValue.ErrorDuringCompile;
                }
            }

            foreach (var idb in fCpu.FailsafeProgram.GetAllFBlocks().OfType<IFInstanceDataBlock>())
            {
                if (idb.HasStandardFunctionBlock)
                {
                    IFeedbackEntry feedbackOuter =
                        FeedbackEntryFactory.CreateFeedbackEntry(
                            FeedbackEntryFactory.CreateCpuSection(FeedbackType.FeedbackCheck, fCpu),
                            Automation.CommonServices.MessageClass.Error,
                            FeedbackMessage.InvalidStandardFunctionBlock,
                            idb,
                            idb.Name);

                    CompileFeedback.Send(new[] { feedbackOuter });
                    returnValue = CompileReturnValue.ErrorDuringCompile;
                }
            }

            return returnValue;
        }
    }
}
