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
    // Names the block logic's checks give.
    PERIPHERY = Periphery,
    Peripheral = Periphery,
    Normal = None,
    Unmodified = None,
    NA = None,
    Zero = None,
    ProcessImage = 0x100,
    FlatEvtaLinctual = 0x200,
    AlText = 0x400,
    REFModifier = 0x800,
    Relevant = 0x1000,
    DblFixed = 0x2000,
    DotPIntOrQuestion = 0x4000,
    DotPIntOrConstBit = 0x8000,
    eSTD = 0x10000,
    eByVal = 0x20000,
    Address = 0x40000,
    AccessToFailSafeModuleGivenSymbolically = 0x80000
  }
}
