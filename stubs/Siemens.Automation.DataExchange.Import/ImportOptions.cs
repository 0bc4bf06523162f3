// Stands in for the host framework's Siemens.Automation.DataExchange.Import enum ImportOptions, as the PLC languages name it.
// Callers use it as a flags enum (None, HasFlag, or-ed options); the members are the names they use.
using System;

namespace Siemens.Automation.DataExchange.Import
{
    [Flags]
    public enum ImportOptions
    {
        None = 0,
        Override = 1 << 0,
        Overwrite = Override,
        Update = 1 << 1,
        AllowDivergentDatatype = 1 << 2,
        AppendStructuralChangesInTref = 1 << 3,
        CreateMissingCalls = 1 << 4,
        IgnoreMissingReferencedObjects = 1 << 5,
        ImportToNotExistingStructures = 1 << 6,
        ImportWithDLCBlockUpgradeSupport = 1 << 7,
        ReadBlockInterfaceSource = 1 << 8,
        SkipUnnamedMember = 1 << 9,
        WithoutInterface = 1 << 10,
        ActivateInactiveCultures = 1 << 11,
        ActivateInactivCultures = ActivateInactiveCultures
    }
}
