using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    /// <summary>
    /// Pre compile check for opc-ua usage on a CPU in a safety unit environment.
    /// </summary>
    internal class IsSafetyUnitUsedCheck : PreCompileConditionCheckBase
    {
        public IsSafetyUnitUsedCheck(ICompileFeedback compileFeedback) : base(compileFeedback)
        {
        }

        /// <inheritdoc cref="IPreCompileConditionCheck.Check(IFCpu)"/>
        public override CompileReturnValue Check(IFCpu fCpu)
        {
            CompileReturnValue result = CompileReturnValue.OK;

            // Show error if Opc ua is in use on a CPU in a safety unit environment.
            if (fCpu.IsOpcUaInUse() && fCpu.CpuInformation.IsFailsafeInUnitsEnvironment)
            {
                IFeedbackEntry feedbackEntry =
                    FeedbackEntryFactory.CreateFeedbackEntry(
                        FeedbackEntryFactory.CreateCpuSection(FeedbackType.PreCompile, fCpu), // Use Cpu section in order to prevent an abort of the compile.
                        MessageClass.kMsgClassError,
                        FeedbackMessage.CpuOpcUaNotAllowed,
                        fCpu);

                // The feedback is sent here, while the Aborted return value tells the caller to
                // stop compiling this CPU.
                CompileFeedback.Send(feedbackEntry);

                result = CompileReturnValue.Aborted;
            }

            return result;
        }
    }
}
