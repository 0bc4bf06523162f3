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
    // Names the block logic's checks give.
    PERIPHERY = Periphery,
    Peripheral = Periphery,
    Normal = None,
    Unmodified = None,
    NA = None,
    Zero = None,
    ProcessImage = 0x4,
    FlatEvtaLinctual = 0x8,
    AlText = 0x10,
    REFModifier = 0x20,
    Relevant = 0x40,
    DblFixed = 0x80,
    DotPIntOrQuestion = 0x100,
    DotPIntOrConstBit = 0x200,
    eSTD = 0x400,
    eByVal = 0x800,
    Address = 0x1000,
    AccessToFailSafeModuleGivenSymbolically = 0x2000
  }
}
