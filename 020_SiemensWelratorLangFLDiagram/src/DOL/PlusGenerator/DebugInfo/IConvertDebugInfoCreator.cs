/*
 * Builds one ConvertDebugInfo from the convert info, the source and destination idents, the
 * convert statement and the source's debug operand.
 */
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    internal interface IConvertDebugInfoCreator
    {
        ConvertDebugInfo CreateConvertDebugInfo(IConvertInfo convert, IIdent convertSource, IIdent convertDestination, IPlusStatement convertStatement, IDebugOperand convertSourceValue);
    }
}
