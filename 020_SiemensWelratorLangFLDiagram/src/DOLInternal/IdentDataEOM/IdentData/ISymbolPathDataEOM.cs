/*
 * Holds a variable's symbol path as a sequence of elements. AppendSymbolPathElement adds one
 * element, built from a name, its index idents and a dereference kind.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
  public interface ISymbolPathDataEOM
  {
    IEnumerable<ISymbolPathData> SymbolPath { get; }
    void AppendSymbolPathElement(string name, IEnumerable<IIdentDataEOM> indexData, DereferenceKindEOM dereferenceKind);
  }
}
