/*
 * Describes an indirect access by its type, an optional bit offset and the nested description of
 * the accessed symbol.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
  public interface IIndirectAccessDataEOM : ITypeDataEOM
  {
    Nullable<uint> BitOffset { get; }
    IIdentDataEOM AccessedSymbol { get; }
  }
}
