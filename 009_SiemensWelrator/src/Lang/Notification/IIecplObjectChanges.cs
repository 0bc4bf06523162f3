using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// The changes of IECPL objects of one notification, at most one per object.
    /// </summary>
    public interface IIecplObjectChanges : IObjectChanges<IIecplObjectChange, IIECPLObject, IIecplNotification>
    {
    }
}
