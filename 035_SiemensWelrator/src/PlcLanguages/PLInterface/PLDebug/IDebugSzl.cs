/*
 * Declares the SzlName enum, which starts at 0, and a disposable reader with an async result
 * event, Poll, raw byte Read, and MLFB and firmware getters.
 */
using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

[PublicUse()]
public enum SzlName
{
    Index = 0,
    Mlfb,
    Firmware,
    Capabilities,
    Limit,
    Lastname
}

[PublicUse()]
public interface IDebugSzl : IDisposable
{
    event JobResultHandler SzlResultAsync;

    void Poll();

    byte[] Read();

    string GetMlfb(out string hardwareVersion, out int jobType);

    string GetFirmware();
};
