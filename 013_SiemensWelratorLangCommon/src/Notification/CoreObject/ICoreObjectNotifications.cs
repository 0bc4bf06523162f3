using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    /// <summary>
    ///     The changes of core objects one notification reports, one entry per object.
    /// </summary>
    [PublicUse]
    public interface ICoreObjectNotifications : IObjectChanges<ICoreObjectNotification, ICoreObject, ICoreObjectDescription>
    {
    }
}
