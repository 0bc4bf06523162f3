namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// A CPU was exchanged for another: the old and the new CPU.
    /// </summary>
    public class CpuExchangedEventArgs : System.EventArgs
    {
        public CpuExchangedEventArgs(Siemens.Automation.ObjectFrame.ICoreObject cpuOld, Siemens.Automation.ObjectFrame.ICoreObject cpuNew)
        {
            CpuOld = cpuOld;
            CpuNew = cpuNew;
        }

        public Siemens.Automation.ObjectFrame.ICoreObject CpuOld { get; }

        public Siemens.Automation.ObjectFrame.ICoreObject CpuNew { get; }
    }
}
