using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// One change of an IECPL object as the IECPL object notification service reports it: the object and the description of what changed.
    /// </summary>
    public interface IIecplObjectChange : IObjectChange<IIECPLObject, IIecplNotification>
    {
    }
}
