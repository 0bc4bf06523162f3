using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of the outputs of a switch: one per case, compared with the case's
    /// relation, and one more for the else output.
    /// </summary>
    public interface ISwitch
    {
        IDebugValue[] CalculateOuts(TypeClass type, IDebugValue value, IList<Condition> caseRelations, IDebugValue[] caseValues);
    }
}
