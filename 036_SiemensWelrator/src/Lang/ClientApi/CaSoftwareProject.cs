using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.ClientApi
{
    /// <summary>
    /// The software project of a working context, as the client API offers it.
    /// </summary>
    public class CaSoftwareProject
    {
        public CaSoftwareProject(IWorkingContext workingContext)
        {
            InstructionProfileService = new CaInstructionProfileService(workingContext);
        }

        public CaInstructionProfileService InstructionProfileService { get; }
    }
}
