/*
 * Symbol logic class with only a parameterless constructor, adding nothing to
 * SymboltTInstanceLogicV15.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Block.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    class SymbolLogicV15 : SymboltTInstanceLogicV15
    {
        public SymbolLogicV15()
        {
        }
    }
}
