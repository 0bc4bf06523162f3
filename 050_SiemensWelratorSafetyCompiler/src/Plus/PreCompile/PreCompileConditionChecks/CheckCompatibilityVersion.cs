/*
 * Rejects compilation on a CPU whose TypeInformation.IsPlus is true when the project compatibility
 * version has a major number below 13, sending one Settings error. Other CPUs and newer projects
 * pass. Example: major 12 on such a CPU gives Error, and major 13 gives OK.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks
{
    internal class CheckCompatibilityVersion : PreCompileConditionCheckBase
    {
        /// <summary>
        /// Lowest accepted major version; the comparison below is strict, so 13 itself passes.
        /// </summary>
        private const int ProjectCompatibilityMajorVersion = 13;
        private readonly IReleaseManagementService m_ReleaseManagementService;

        public CheckCompatibilityVersion(
            ICompileFeedback compileFeedback,
            IReleaseManagementService releaseManagementService)
            : base(compileFeedback)
        {
            m_ReleaseManagementService = releaseManagementService;
        }

        /// <inheritdoc />
        public override CompileReturnValue Check(IFCpu fCpu)
        {
            CompileReturnValue checkResult = CompileReturnValue.OK;

            if (IsProjectCompatibilityVersionBeforeV13() && fCpu.TypeInformation.IsPlus)
            {
                IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                    FeedbackEntryFactory.CreateCpuSection(FeedbackType.Settings, fCpu),
                    MessageClass.Error,
                    FeedbackMessage.InvalidProjectCompatibility,
                    fCpu);

                CompileFeedback.Send(feedbackEntry);

                checkResult = CompileReturnValue.Error;
            }

            return checkResult;
        }

        private bool IsProjectCompatibilityVersionBeforeV13()
        {
            // Only the major part is compared, so every minor version of 13 or above is accepted.
            return m_ReleaseManagementService.ProjectCompatibilityVersion.Major <
                   ProjectCompatibilityMajorVersion;
        }
    }
}
