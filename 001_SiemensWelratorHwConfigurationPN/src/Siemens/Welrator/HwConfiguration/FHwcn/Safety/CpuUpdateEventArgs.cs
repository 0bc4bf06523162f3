namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// The hardware configuration of a CPU was updated: the CPU (null where the caller has none at hand) and the mode of
    /// the update (e.g. "upload", or the service that asks for it, as "FEngine.Compile").
    /// </summary>
    public class CpuUpdateEventArgs : System.EventArgs
    {
        public CpuUpdateEventArgs(Siemens.Automation.ObjectFrame.ICoreObject cpu, string mode)
        {
            Cpu = cpu;
            Mode = mode;
        }

        public Siemens.Automation.ObjectFrame.ICoreObject Cpu { get; }

        public string Mode { get; }
    }
}
