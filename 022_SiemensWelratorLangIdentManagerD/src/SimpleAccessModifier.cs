using System;

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
  /// <summary>
  /// Access modifier bitfield.
  /// </summary>
  [PublicUse]
  [Flags]
  public enum SimpleAccessModifier
  {
    /// <summary>modifier none</summary>
    None = 0,
    /// <summary>modifier periphery</summary>
    Periphery = 1,
    /// <summary>modifier quality</summary>
    Quality = 2,
    /// <summary>No modifier, as its users name it.</summary>
    Default = None,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    P = 4,
    QI = 8,
    Constant = 16,
    UByte = 32,
  }
}
