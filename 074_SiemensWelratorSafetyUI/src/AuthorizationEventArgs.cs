namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// The access right of a CPU's safety program changed (a login, logout or password change):
    /// the new right and the CPU it holds for.
    /// </summary>
    public class AuthorizationEventArgs : System.EventArgs
    {
        public AuthorizationEventArgs(Siemens.Automation.CommonServices.AccessControl.AccessRight accessRight, Siemens.Automation.ObjectFrame.ObjectId cpuId)
        {
            AccessRight = accessRight;
            CpuId = cpuId;
        }

        public Siemens.Automation.CommonServices.AccessControl.AccessRight AccessRight { get; }

        public Siemens.Automation.ObjectFrame.ObjectId CpuId { get; }
    }
}
