/*
 * Declares how cycle time violations are ignored while online.
 * UpdateAndGetIgnoreCycleTimeViolations refreshes the current IgnoreCycleTimeViolation value and
 * returns it. ResetAllIgnoreCycleTimeViolations clears it, either for the whole project session or
 * more narrowly. Two boolean queries answer separately for dynamic and for maximum cycle time
 * violations.
 */
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ProgramFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Online.DOLExternal.Protection;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.TopCommand;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    internal interface ICycleTimeViolationIgnorer
    {
        IgnoreCycleTimeViolation UpdateAndGetIgnoreCycleTimeViolations();
        void ResetAllIgnoreCycleTimeViolations(bool forWholeProjectSession);
        bool ShouldDynamicCycleTimeViolationBeIgnored();
        bool ShouldMaxCycleTimeViolationBeIgnored();
    }
}
