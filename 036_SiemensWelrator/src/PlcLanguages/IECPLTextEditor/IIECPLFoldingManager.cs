/*
 * Declares two operations for a compile unit: one writes folding expando data and one reads it
 * back, each with a comparison flag.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.IECPLTextEditor
{
    public interface IIECPLFoldingManager
    {
        void SetFoldingExpando(ICompileUnit compileUnit, bool checkEquality);
        void ReadFoldingExpando(ICompileUnit compileUnit, bool isCompareNeeded);
    }
}
