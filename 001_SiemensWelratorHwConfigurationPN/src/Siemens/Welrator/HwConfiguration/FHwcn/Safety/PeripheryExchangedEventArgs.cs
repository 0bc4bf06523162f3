namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// A periphery module was exchanged for another: the old and the new module.
    /// </summary>
    public class PeripheryExchangedEventArgs : System.EventArgs
    {
        public PeripheryExchangedEventArgs(Siemens.Automation.ObjectFrame.ICoreObject peripheryOld, Siemens.Automation.ObjectFrame.ICoreObject peripheryNew)
        {
            PeripheryOld = peripheryOld;
            PeripheryNew = peripheryNew;
        }

        public Siemens.Automation.ObjectFrame.ICoreObject PeripheryOld { get; }

        public Siemens.Automation.ObjectFrame.ICoreObject PeripheryNew { get; }
    }
}
