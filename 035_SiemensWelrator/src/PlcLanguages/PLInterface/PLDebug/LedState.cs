using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Last is an end marker and not a real LED.
/// </summary>
[PublicUse()]
public enum Led
{
    Any = 0,
    Sf,
    Intf,
    Extf,
    Run,
    Stop,
    Force,
    Crst,
    Baf,
    Usr1,
    Usr2,
    Bus1f,
    Bus2f,
    Redf,
    Mstr,
    Rack0,
    Rack1,
    Rack2,
    Ifm1f,
    Ifm2f,
    Last
}

[PublicUse()]
public enum KeyState
{
    Undef = 0,
    Run,
    RunP,
    Stop,
    Mres,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    Off = 5,
}

/// <summary>
/// Values are odd bit patterns, for example On is 7 and Off is 1; compare them for equality, not as
/// flags.
/// </summary>
[PublicUse()]
public enum LedState
{
    Undef = 0x00,
    Off = 0x01,
    Fast = 0x03,
    Slow = 0x05,
    On = 0x07
}
