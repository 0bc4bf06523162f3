namespace Siemens.Welrator.HwConfiguration.FHwcn.Common
{
    public class FailsafeAccessControlRequiredEventArgs : System.EventArgs
    {
    }
}
