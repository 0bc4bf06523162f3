// Stand-in for the host framework: Siemens.Automation.DomainServices interface ILoadCommandExtension, the load commands
// of the framework as the parts that download with them see them: the event when a download has finished.
using System;

namespace Siemens.Automation.DomainServices
{
    public interface ILoadCommandExtension
    {
        event EventHandler<DownloadEventArgs> DownloadFinished;
    }
}
