using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.BRIVOBEX
{
  /// <summary>
  /// Settable counterpart to the read-only SimpleAccessModifier of the global data, for use by BRIVOBEX
  /// code.
  /// </summary>
  public interface IBrivobexGlobalDataEOMModifier
  {
    Nullable<SimpleAccessModifier> SimpleAccessModifier { get; set; }
  }
}
