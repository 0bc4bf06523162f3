/*
 * Declares the two settable members shared by code fragments: a FragmentType and an
 * IBaseStatementListCompiler.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDCodeFragment
    {
        FragmentType Type { get; set; }
        IBaseStatementListCompiler Compiler { get; set; }
    }
}
