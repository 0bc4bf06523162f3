using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    /// <summary>
    ///     The change of one core object: the object and what changed of it.
    /// </summary>
    [PublicUse]
    public interface ICoreObjectNotification : IObjectChange<ICoreObject, ICoreObjectDescription>
    {
    }
}
