using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks;
using Siemens.Automation.DomainServices;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    class CheckForUnsupportedObjects : PreCompileConditionCheckBase
    {
        public CheckForUnsupportedObjects(ICompileFeedback compileFeedback)
            : base(compileFeedback)
        {

        }

        /// <summary>
        /// Fails the pre-compile check when OPC UA is in use without the safety-over-OPC UA
        /// feature. All other cases pass.
        /// </summary>
        public override CompileReturnValue Check(IFCpu fCpu)
        {
            CompileReturnValue returnValue = CompileReturnValue.Success;

            if (fCpu.IsOpcUaInUse() && !FOpcUaFeature.IsEnabled)
            {
                IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateCpuSection(FeedbackType.PreCompile, fCpu), MessageClass.Error, FeedbackMessage.MissingPackageS7OPC, fCpu);
                // The error entry is sent before Error is returned, so the reason is reported even
                // though compiling stops.
                CompileFeedback.Send(new IFeedbackEntry[] { entry });
                returnValue = CompileReturnValue.Error;
            }

            return returnValue;
        }
    }
}
