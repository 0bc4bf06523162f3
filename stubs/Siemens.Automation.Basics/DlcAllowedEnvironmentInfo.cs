// Stands in for the host framework's record of the working context environments a DLC may run in, as the PLC
// languages read it from a DLC's meta info.
namespace Siemens.Automation.Basics
{
    public class DlcAllowedEnvironmentInfo
    {
        public DlcAllowedEnvironmentInfo(System.Collections.Generic.IEnumerable<WorkingContextEnvironment> environments)
        {
            Environments = environments;
        }

        /// <summary>The environments the DLC may run in; null where it names none (no restriction).</summary>
        public System.Collections.Generic.IEnumerable<WorkingContextEnvironment> Environments { get; }
    }
}
