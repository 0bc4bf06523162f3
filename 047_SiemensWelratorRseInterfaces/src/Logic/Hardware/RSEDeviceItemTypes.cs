/*
 * Flag set of hardware device item kinds in a 64-bit enum; members combine by bitwise OR, so Rack
 * | Module is 3.
 */
using System;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    #region RSEDeviceItemTypes
    [Flags]
    public enum RSEDeviceItemTypes : Int64
    {
        None = 0U,
        Rack = 1U,
        Module = 2U,
        Submodule = 4U,
        CPU = 8U,
        FM = 16U,
        CP = 32U,
        PS = 64U,
        IM = 128U,
        AddressContainer = 256U,
        Master = 512U,

        Headmodule = 2048U,
        VirtualSlave = 4096U,
        InterfaceSubmodule = 8192U,
        Port = 16384U,
        IOController = 65536U,
        IODevice = 131072U,
        Virtual = 262144U,
        SubSubModule = 524288U,
        MastersystemCarrier = 1048576U,
        /// <summary>
        /// All is 0xFFFFFFFF, so it covers bits 0 to 31 only; Unknown at 4294967296 is bit 32 and
        /// is not part of All.
        /// </summary>
        All = 0xFFFFFFFF,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        Unknown = 4294967296,
    }
    #endregion
}
