// Stand-in for the host framework: Siemens.Automation.DomainServices class DownloadEventArgs, the arguments of the load
// commands' download events: the load type downloaded (e.g. S7BLOCK, SDB) and how the download ended.
namespace Siemens.Automation.DomainServices
{
    public class DownloadEventArgs : System.EventArgs
    {
        public DownloadEventArgs(string loadType, DownloadStatus downloadStatus)
        {
            LoadType = loadType;
            DownloadStatus = downloadStatus;
        }

        public string LoadType { get; }

        public DownloadStatus DownloadStatus { get; }
    }
}
