namespace Siemens.Welrator.HwConfiguration.Diagnostic.Online
{
    public class OnlineAccessResult
    {
    }
}
