/*
 * Describes a local variable by symbol path, access modifier, type, name and optional bit offset.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
  public interface ILocalDataEOM : ISymbolPathDataEOM, IAccessModifierDataEOM, ITypeDataEOM, INameDataEOM
  {
    Nullable<uint> BitOffset { get; }
  }
}
