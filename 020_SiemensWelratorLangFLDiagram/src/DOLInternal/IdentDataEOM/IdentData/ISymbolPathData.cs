/*
 * One symbol path element: a name, the idents used as its indices, and its dereference kind.
 * AppendIndex adds one more index ident.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
  public interface ISymbolPathData
  {
    string Name { get; }

    IEnumerable<IIdentDataEOM> IndexData { get; }

    DereferenceKindEOM DereferenceKind { get; }

    void AppendIndex(IIdentDataEOM index);
  }
}
