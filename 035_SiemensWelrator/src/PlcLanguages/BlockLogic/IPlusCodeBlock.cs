/*
 * Adds settable properties to an online plus code block: the debug switch, a load memory
 * correction, symbolic access flags, and symbol information requests. It also holds local data
 * lengths split into typesafe and classic parts. Further calls refresh the load memory length and
 * query or enable simulation support.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    /// <summary>
    /// This interface represents at least a OpenBlock, but normally a OB, FC or FB.
    /// </summary>
    public interface IPlusCodeBlock : IOnlinePlusCodeBlock
    {
        DebugSwitch DebugSwitch { get; set; }

        void RefreshLoadMemoryLength();

        bool IsSimulationBinaryDesired();

        void EnableSimulationSupport();

        /// <summary>
        /// The type is signed Int64, so the correction can be negative as well as positive.
        /// </summary>
        Int64 LoadMemoryCorrectionValue { get; set; }

        bool OnlySymbolicAccess { get; set; }

        Int32 SymbolInformationRequested { get; set; }

        Int32 SymbolInformationPathRequested { get; set; }

        uint LocalTypesafeDataLength { get; set; }

        uint LocalClassicDataLength { get; set; }
    }
}
