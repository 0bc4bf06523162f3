/*
 * Extends ISymbolDataProvider with block-interface notifications. These come as added and removed
 * pairs for named value type usages, structural constants and values at an id path, plus calls to
 * refresh or reset the symbol cache. InterfaceUsageKind is declared alongside as a flags enum of
 * usage kinds.
 */
using System;
using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using StructuralConstants = Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using PlLangPublic = Siemens.Welrator.PlcLanguages.Public;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider
{
  internal interface ISymbolDataProviderPrivate : ISymbolDataProvider
  {
    void OnNamedValueTypeUsageAdded(IDeclaration blockInterface,
      Storage.INamedValueTypeInstance namedValueTypeInstance);
    /// <summary>
    /// isNvtRename is false when a caller omits it.
    /// </summary>
    void OnNamedValueTypeUsageRemoved(IDeclaration blockInterface,
      Storage.INamedValueTypeInstance namedValueTypeInstance, bool isNvtRename = false);

    void OnStructuralConstantAdded(IDeclaration blockInterface, StructuralConstants.IStructuralConstant structuralConstant);
    void OnStructuralConstantRemoved(IDeclaration blockInterface, StructuralConstants.IStructuralConstant structuralConstant);

    void OnValueAdded(IDeclaration blockInterface, string idPath, PlLangPublic.BlockInterface.Value value);
    void OnValueRemoved(IDeclaration blockInterface, string idPath, PlLangPublic.BlockInterface.Value value);
    
    void RefreshSymbolCache(IDeclaration blockInterface);
    void ResetSymbolCacheForBlockInterface(IDeclaration blockInterface);
  }

  /// <summary>
  /// Kinds combine by bitwise OR, so TypeInstance | SetValue is 0x1 | 0x4 = 0x5. Because None is 0,
  /// HasFlag(None) is true for every value, so test for None with == instead.
  /// </summary>
  [Flags]
  internal enum InterfaceUsageKind
  {
    None = 0x0,
    TypeInstance = 0x1,
    Boundary = 0x2,
    SetValue = 0x4,
    DefaultValue = 0x8,
  }

}
