using System;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Caching
{
    /// <summary>
    /// Flags, so each value is a distinct bit; a new member must take the next free bit, 1 &lt;&lt;
    /// 10.
    /// </summary>
    [Flags]
    internal enum OnlineServiceCacheAttributes
    {
        FccConfig =                              1,
        AllBlocksWithOutCpuCreatedBlocks =       1 << 1,
        OverallSignature =                       1 << 2,
        FailsafeProgramInfo =                    1 << 3,
        ClassicFSystemInfoDb =                   1 << 4,
        ClassicFSystemEngineDb =                 1 << 5,
        AllBlocksWithCpuCreatedBlocks =          1 << 6,
        OnlinePassword=                          1 << 7,
        HasActiveSupportedFPlc =                 1 << 8,
        OnlinePasswordData=                      1 << 9,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        CpuLoadedOnlineProgram = 1024,
        ModuleSignature = 2048,
        ProgramBlocks = 4096,
    }
}
