using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare.DetailedView
{
    /// <summary>
    /// Enum using FLAG for distinguishing API DocValue
    /// </summary>
    [Flags]
    internal enum Features
    {
        BumplessDownload = 1 << 0,
        LowLatency = 1 << 1,
        Simulation = 1 << 2,
        ProDiagAssignedFb = 1 << 3,
        DbAccessibleFromOpcua = 1 << 4,
        TagTableRuntime = 1 << 5,
        UnitSupport = 1 << 6, 
        DbAccessibleFromWebserver = 1 << 7,  
        Namespace = 1 << 8,
        MultiCore = 1 << 9,

        /// <summary>
        /// Five of the ten flags; ProDiagAssignedFb, TagTableRuntime, UnitSupport, Namespace and
        /// MultiCore are left out.
        /// </summary>
        CheckedWithInternalFeatureSet = BumplessDownload | LowLatency | Simulation | DbAccessibleFromOpcua | DbAccessibleFromWebserver, 
        /// <summary>
        /// -1 sets every bit, so All includes flags added later.
        /// </summary>
        All = -1,
        // Members the PLC languages name that this copy lacked: None is no feature (the helper compares masked features with it).
        None = 0,
    }
}
