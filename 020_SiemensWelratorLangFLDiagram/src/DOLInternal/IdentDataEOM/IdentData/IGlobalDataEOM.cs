/*
 * Describes a global variable: symbol path, access modifier, type, name and block number, plus
 * optional kind, range, bit offset, simple access modifier and width.
 * IBrivobexGlobalDataEOMModifier offers the settable simple access modifier.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
  public interface IGlobalDataEOM : ISymbolPathDataEOM, IAccessModifierDataEOM, ITypeDataEOM, INameDataEOM, IBlockNumberDataEOM
  {
    Nullable<GlobalDataKindEOM> Kind { get; }
    Nullable<OperandRange> Range { get; }
    Nullable<uint> BitOffset { get; }
    Nullable<SimpleAccessModifier> SimpleAccessModifier { get; }
    Nullable<OperandWidth> Width { get; }
  }
}
