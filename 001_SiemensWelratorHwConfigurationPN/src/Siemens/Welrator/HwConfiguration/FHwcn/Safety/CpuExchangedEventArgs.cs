namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    public class CpuExchangedEventArgs : System.EventArgs
    {
    }
}
