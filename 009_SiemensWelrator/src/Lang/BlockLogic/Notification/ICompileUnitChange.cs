using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    /// <summary>
    /// One change of a compile unit as the compile unit notification reports it: the compile unit and the description of what changed.
    /// </summary>
    public interface ICompileUnitChange : IObjectChange<ICompileUnit, ICompileUnitNotificationDescription>
    {
    }
}
