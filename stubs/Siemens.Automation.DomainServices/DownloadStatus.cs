// Stand-in for the host framework: Siemens.Automation.DomainServices enum DownloadStatus, how far a download got.
namespace Siemens.Automation.DomainServices
{
    public enum DownloadStatus
    {
        NotStarted,
        Successful
    }
}
