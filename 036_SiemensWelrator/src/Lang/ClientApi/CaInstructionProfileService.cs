using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.ClientApi
{
    /// <summary>
    /// The instruction profiles of a software project, answered by the PLC languages' instruction
    /// profile service of the working context.
    /// </summary>
    public class CaInstructionProfileService
    {
        private const string c_InstructionProfileServiceId = "Siemens.Welrator.PlcLanguages.BlockLogic.InstructionProfileService";

        private readonly IWorkingContext m_WorkingContext;

        public CaInstructionProfileService(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
        }

        /// <summary>
        /// Whether the profile of the name is the active one; false where no profile is active or
        /// the service is not there.
        /// </summary>
        public bool IsInstructionProfileActive(string profileName)
        {
            var activeProfile = (m_WorkingContext?.DlcManager.Load(c_InstructionProfileServiceId, false) as IInstructionProfileService)?.ActiveProfile;
            return activeProfile != null && string.Equals(activeProfile.GetName(), profileName, System.StringComparison.Ordinal);
        }
    }
}
