using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;

/// <summary>
/// The second overload adds the type the operand is expected to have.
/// </summary>
internal interface INetParser
{
    /// <param name="errColumns">array with start and end index of the selected text with error</param>
    bool Operand(string name, out IIdent ident, out int[] errColumns, CrossRefLocation? xrefLoc);

    /// <param name="errColumns">array with start and end index of the selected text with error</param>
    bool Operand(string name, out IIdent ident, out int[] errColumns, CrossRefLocation? xrefLoc, TypeClass expectedType);
}
