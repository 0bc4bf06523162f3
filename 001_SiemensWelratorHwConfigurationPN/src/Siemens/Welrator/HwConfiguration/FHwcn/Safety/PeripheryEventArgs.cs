namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    public class PeripheryEventArgs : System.EventArgs
    {
    }
}
