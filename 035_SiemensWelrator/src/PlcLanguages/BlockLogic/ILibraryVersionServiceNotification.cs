/*
 * Declares one callback that receives a controller target, a library Guid, and the new and
 * previous display version strings.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public interface ILibraryVersionServiceNotification
    {
        void NotifyLibraryVersionChange(ICoreObject controllerTarget, Guid libGuid, string displayVersion, string prevDisplayVersion);
    }
}
