namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// A periphery module was added to, moved on or removed from a CPU: the module.
    /// </summary>
    public class PeripheryEventArgs : System.EventArgs
    {
        public PeripheryEventArgs(Siemens.Automation.ObjectFrame.ICoreObject periphery)
        {
            Periphery = periphery;
        }

        public Siemens.Automation.ObjectFrame.ICoreObject Periphery { get; }
    }
}
