/*
 * Declares a profiling result that pairs a read-only byte buffer with time information.
 */
using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

[PublicUse()]
public interface IDebugProfilingResultBuffer
{
    ReadOnlyMemory<byte> Buffer { get; }

    ITimeInfo TimeInfo { get; }
};
