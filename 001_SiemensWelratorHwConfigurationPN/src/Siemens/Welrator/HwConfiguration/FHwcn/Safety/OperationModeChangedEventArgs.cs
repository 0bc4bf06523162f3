namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    public class OperationModeChangedEventArgs : System.EventArgs
    {
    }
}
