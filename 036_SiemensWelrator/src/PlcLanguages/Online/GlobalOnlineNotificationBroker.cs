using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// The global online notification broker of a working context (036's DlcIds...BlockLogic.OnlineNotification): an upload run
    /// publishes through it that the upload of a target started and that it finished (027's PlusUploadRun); whoever
    /// keeps objects up to date across uploads subscribes to its upload notifications (038's TO proxy creator), which
    /// are of the type of a notification going on.
    /// </summary>
    [DlcServiceId(StringDefs.BusinessLogicServiceId.GlobalOnlineNotificationBroker)]
    internal sealed class GlobalOnlineNotificationBroker : DlcBase, INotification, IUploadNotificationPublisher
    {
        public event EventHandler<NotificationEventArgs> Notify;

        public event EventHandler<NotificationEventArgs> NotifyUpload;

        public void NotifyState(ICoreObject target, bool started)
        {
            NotifyUpload?.Invoke(this, new NotificationEventArgs(NotificationType.Ongoing, target, started));
        }
    }
}
