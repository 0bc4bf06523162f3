/*
 * A notification publisher that adds a state notice for a target core object, with a flag telling
 * whether the upload started.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.Online
{
    public interface IUploadNotificationPublisher : INotificationPublisher
    {
      void NotifyState(ICoreObject target, bool started);
    }
}
