namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    public class PeripheryAttributeChangedEventArgs : System.EventArgs
    {
    }
}
