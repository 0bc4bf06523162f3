/*
 * Adds a settable register mask, an optional status bit and disposal to a debug data address.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    internal interface IDebugDataAddressForSTL : IDebugDataAddress, IDisposable
    {
        RegisterMask Register { get; set; }

        int? StatusBit { get; }
    }
}
