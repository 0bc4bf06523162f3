/*
 * Payload of GlobalConstantsChanged: the change reason plus each changed constant mapped to its
 * combined change flags.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Notification
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;

    public interface IGlobalConstantChanges
    {
        ChangeReason Reason { get; }

        IDictionary<IGlobalConstant, GlobalConstantChangeTypes> Changes { get; }
    }
}
