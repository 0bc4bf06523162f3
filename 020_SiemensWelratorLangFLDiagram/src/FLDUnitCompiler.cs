/*
 * Creates unit compilers: each call builds a new FLDUnitCompilerImpl on the inherited
 * WorkingContext and, when a compile unit is given, attaches that unit before returning the
 * compiler.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.FLDiagram.UnitCompiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate;

namespace Siemens.Welrator.Lang.FLDiagram
{
    internal sealed class FLDUnitCompiler : DlcBase, IUnitCompilerFactory
    {
        IUnitCompiler IUnitCompilerFactory.CreateUnitCompiler(ICompileUnit compileUnit)
        {
            IUnitCompiler returnValue = new FLDUnitCompilerImpl(WorkingContext);
            // A null compile unit is allowed and yields an unattached compiler, while a refused
            // attach throws instead of handing back a half-set-up instance.
            if (compileUnit != null)
            {
                if (!returnValue.Attach(compileUnit))
                {
                    throw new BlockLogicException(string.Format("Can't attach {0} and {1} to unit compiler instance",
                        compileUnit.ProgrammingLanguage, compileUnit.ProgrammingContext));
                }
            }
            return returnValue;
        }
    }
}
