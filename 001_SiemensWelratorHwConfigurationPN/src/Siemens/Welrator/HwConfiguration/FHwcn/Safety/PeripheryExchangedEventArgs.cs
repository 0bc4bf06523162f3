namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    public class PeripheryExchangedEventArgs : System.EventArgs
    {
    }
}
