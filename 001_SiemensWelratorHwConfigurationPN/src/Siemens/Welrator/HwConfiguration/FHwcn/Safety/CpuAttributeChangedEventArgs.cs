namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    public class CpuAttributeChangedEventArgs : System.EventArgs
    {
    }
}
