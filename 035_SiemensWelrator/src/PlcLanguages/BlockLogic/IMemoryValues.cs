/*
 * Each method takes an object and a 64-bit value and returns a 64-bit result, with one method each
 * for load, work and retentive memory.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface to calculate memory consumption
    /// </summary>
    [PublicUse]
    public interface IMemoryValues
    {
        Int64 GetLoadMemory(IIECPLObject iecplObject, Int64 iecplValue);

        Int64 GetWorkMemory(IIECPLObject iecplObject, Int64 iecplValue);

        Int64 GetRetentiveMemory(IIECPLObject iecplObject, Int64 iecplValue);
    }
}
