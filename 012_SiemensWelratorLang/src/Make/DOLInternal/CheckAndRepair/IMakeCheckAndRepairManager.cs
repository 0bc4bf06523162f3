/*
 * Runs a check on one core object, passes along whether to repair, and returns a bool.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.Make.DOLInternal.CheckAndRepair
{
    public interface IMakeCheckAndRepairManager {

        bool RunCheckAndRepair(ICoreObject coreObject,bool repair);
 
    }
}
