using System;
using System.IO;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Runtime
{
    /// <summary>
    /// Creates the debugging services of a block from its stored debug information; loaded from the DLC
    /// manager by the full name of this interface (see PlusDebugBlockInformation).
    /// </summary>
    public interface IDebuggingServiceFactory
    {
        IDebuggingServices CreateDebuggingServices(Stream debugInfo, VELVOTROInfo plc, Version version);
    }
}
