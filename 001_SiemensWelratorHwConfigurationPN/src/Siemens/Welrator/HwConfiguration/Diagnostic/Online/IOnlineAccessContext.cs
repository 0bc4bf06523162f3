namespace Siemens.Welrator.HwConfiguration.Diagnostic.Online
{
    /// <summary>The online access context of the system diagnosis: serves its accesses (IOnlineAccessContextAttribute ...).</summary>
    public interface IOnlineAccessContext : System.IServiceProvider
    {
    }
}
