/*
 * Internal check-and-repair helper: writability, compile unit numbers, line comment checks, and
 * element comment checks driven by a Mode and a check context.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    internal interface IModelHelper
    {
        bool IsWritable(IIECPLObject iecplObject);
        int GetCompileUnitNumber(ICoreObject compileUnit);
        bool CheckLineComments(ICoreObject block);
        CheckResult CheckElementComments(ICompileUnit compileUnit, Mode mode, string checkContext);
    }
}
