using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Flag set of the force marks of an address, as the watch and force tables colour it: forced
/// directly or implicitly (restricted or not), by an input, a PLC output or an online output, and
/// marks left over from a start-up that no longer hold.
/// </summary>
[Flags]
public enum AddressColorMark
{
    None = 0x00000000,
    Forced = 0x00000001,
    ForcedImplicit = 0x00000002,
    ForcedImplicitRestricted = 0x00000004,
    OnlineInput = 0x00000008,
    PlcOutput = 0x00000010,
    OnlineOutput = 0x00000020,
    ObsoleteStartUp = 0x00000040,
}
