/*
 * Integrates debug information for compile units from their MC7 offsets and lengths and those of
 * the last statement, returning a bool.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IUnitCompilerClassic
    {
        bool IntegrateDebugInformation(ICompileUnit[] compileUnits, int[] mc7OffsetOfCompileUnit,
                                       int[] mc7LengthOfCompileUnit, int mc7OffsetOfLastStatement, int mc7LengthOfLastStatement);
    }
}
