using System;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    /// <summary>
    /// Flags enum: Failsafe | Standard = 3 marks a mixed access; Invalid = 0 means no access kind.
    /// </summary>
    [Flags]
    public enum AccessType
    {
        Invalid = 0,
        Failsafe = 1,
        Standard = 2,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        CALL = 4,
        CoverAccess = 8,
        Custom = 16,
        FModuleMemoryAccess = 32,
        ModuleAccess = 64,
        NoAccess = 128,
        ProfisafeCommunication = 256,
        StandardMemoryAccess = 512,
        WRITE = 1024,
        Write = 2048,
        Writing = 4096,
    }
}
