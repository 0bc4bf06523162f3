/*
 * Extends the generic object changes collection for compile units with a try-style lookup that
 * reports whether a given compile unit has a recorded change.
 */
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    internal interface ICompileUnitChanges : IObjectChanges<ICompileUnitChange, ICompileUnit, ICompileUnitNotificationDescription>
    {
        bool TryGetChange(ICompileUnit compileUnit, out ICompileUnitChange compileUnitChange);
    }
}
