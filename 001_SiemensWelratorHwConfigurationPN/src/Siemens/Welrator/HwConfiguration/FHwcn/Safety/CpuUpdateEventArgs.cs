namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    public class CpuUpdateEventArgs : System.EventArgs
    {
    }
}
