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
    // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
    Byte = 4,
    NotSet = 8,
    Peripherie = 16,
    PeripheryAccess = 32,
    QualityInformation = 64,
    Unknown = 128,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    P = 256,
    QI = 512,
    Constant = 1024,
    UByte = 2048,
  }
}
