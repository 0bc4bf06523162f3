// Stands in for the host framework's Siemens.Automation.DomainServices class ExpandDownload: one more object that a
// load participant adds to the download.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices
{
    public class ExpandDownload
    {
        public ExpandDownload(ICoreObject objectToDownload)
        {
            ObjectToDownload = objectToDownload;
        }

        public ICoreObject ObjectToDownload { get; }
    }
}
