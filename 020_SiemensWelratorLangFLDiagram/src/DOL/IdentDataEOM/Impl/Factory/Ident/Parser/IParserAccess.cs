/*
 * Resolves an operand name, with an optional cross-reference location, to an IIdent, and reports
 * success as a bool.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Parser;

internal interface IParserAccess
{
    bool Operand(string name, CrossRefLocation? xrefLoc, out IIdent ident);
}
