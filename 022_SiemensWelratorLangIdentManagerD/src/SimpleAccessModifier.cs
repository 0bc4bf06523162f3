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
    // Members the callers name that this copy lacked.
    BitAccess = 4,
    NONE = None,
    PERIPHERAL = 8,
    Periph = 16,
    Peripheral = 32,
    Peripherie = 64,
    Type_Safe = 128,
    Undefined = 256,
    Unspecified = 512,
    maxReadLength = 1024,
    noComponentAccess = 2048,
  }
}
