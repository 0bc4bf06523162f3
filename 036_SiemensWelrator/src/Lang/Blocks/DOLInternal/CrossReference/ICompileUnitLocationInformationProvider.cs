/*
 * Resolves an integer uid inside an ICompileUnit to an ILocationInformation for cross-reference
 * code.
 */
using Siemens.Welrator.Lang.Blocks.DOLExternal.CrossReference;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal.CrossReference
{
    public interface ICompileUnitLocationInformationProvider
    {
        ILocationInformation GetLocationInformation(ICompileUnit compileUnit, int uid);
    }
}
