namespace Siemens.Welrator.HwConfiguration.Diagnostic.Online
{
    public class IOnlineAccessContextAttribute : System.Attribute
    {
    }
}
