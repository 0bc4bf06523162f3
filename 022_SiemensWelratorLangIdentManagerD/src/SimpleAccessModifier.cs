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
    Peripherie = Periphery,
    PeripheryAccess = 32,
    QualityInformation = 64,
    Unknown = 128,
    BitAccess = 1 << 8,
    NONE = None,
    PERIPHERAL = 1 << 9,
    Periph = 1 << 10,
    Peripheral = 1 << 11,
    Type_Safe = 1 << 12,
    Undefined = 1 << 13,
    Unspecified = 1 << 14,
    maxReadLength = 1 << 15,
    noComponentAccess = 1 << 16,
    Imprefect = 1 << 17,
    P = Periphery,
    Bit = 1 << 18,
    PERIPHERY = Periphery,
    Normal = None,
    Unmodified = None,
    NA = None,
    Zero = None,
    ProcessImage = 1 << 19,
    FlatActual = 1 << 20,
    AlText = 1 << 21,
    REFModifier = 1 << 22,
    Relevant = 1 << 23,
    DblFixed = 1 << 24,
    DotPIntOrQuestion = 1 << 25,
    DotPIntOrConstBit = 1 << 26,
    eSTD = 1 << 27,
    eByVal = 1 << 28,
    Address = 1 << 29,
    AccessToFailSafeModuleGivenSymbolically = 1 << 30,
    // The quality information the display string shows as ":QI" is the quality modifier.
    QI = Quality,
    Constant = 1073741826,
    UByte = 1073741827,
    // 020's global ident factory and net check: plain absolute access (no modifier), hex display, no access.
    Absolute = None,
    Hex = 1073741828,
    NoAccess = 1073741829,
    // The modifier the safety editors' periphery rule (055) refuses on process image accesses (a value after the highest).
    D = 1073741830,
    // The F-compiler's (050) classic check: a direct (periphery) access.
    DIRECT = Periphery,
  }
}
