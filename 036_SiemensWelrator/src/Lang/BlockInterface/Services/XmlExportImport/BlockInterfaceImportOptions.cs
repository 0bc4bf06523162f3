using System;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// Bit flags; options combine with bitwise OR, and None means no leniency.
    /// </summary>
    [Flags]
    public enum BlockInterfaceImportOptions : byte
    {
        None = 0,
        IgnoreStructuralChanges = 1,
        IgnoreMissingReferencedObjects = 2,
        IgnoreUnitAttributes = 4,
        // Members the PLC languages name that this copy lacked (values follow the last one; the three the importer tests
        // with HasFlag have free bits of their own, as has the one the interface adapter ors into the options).
        AllowDivergentDatatype = 16,
        AppendStructuralChangesInTref = 128,
        ImportWithDLCBlockUpgradeSupport = 32,
        ReadBlockInterfaceSource = 8,
        SkipUnnamedMember = 64,
    }
}
