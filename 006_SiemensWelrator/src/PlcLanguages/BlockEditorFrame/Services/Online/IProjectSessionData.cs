/*
 * Holds ignore-cycle-time-violation settings per software target for the project session, read and
 * written by ISwTargetId key, so each target keeps its own value.
 */
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    internal interface IProjectSessionData
    {
        IgnoreCycleTimeViolation GetIgnoreCycleTimeViolations(ISwTargetId id);
        void SetIgnoreCycleTimeViolations(ISwTargetId id, IgnoreCycleTimeViolation violations);
    }
}
