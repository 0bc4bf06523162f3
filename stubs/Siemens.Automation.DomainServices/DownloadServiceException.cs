// Stands in for the host framework's Siemens.Automation.DomainServices class DownloadServiceException: the error of the
// download service (the safety program's software download (073) throws it for a client session that is no longer valid).
using System;

namespace Siemens.Automation.DomainServices
{
    public class DownloadServiceException : Exception
    {
        public DownloadServiceException(string message)
            : base(message)
        {
        }
    }
}
