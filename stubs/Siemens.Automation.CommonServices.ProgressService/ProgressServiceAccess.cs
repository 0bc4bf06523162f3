// Stands in for the host framework's Siemens.Automation.CommonServices.ProgressService class ProgressServiceAccess, as the PLC
// languages name it: the progress service of a working context.
namespace Siemens.Automation.CommonServices.ProgressService
{
    public static class ProgressServiceAccess
    {
        /// <summary>The context's progress service; null without a context or where it has none.</summary>
        public static IProgressService GetFromWorkingContext(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            return workingContext?.DlcResolver?.Get<IProgressService>();
        }
    }
}
