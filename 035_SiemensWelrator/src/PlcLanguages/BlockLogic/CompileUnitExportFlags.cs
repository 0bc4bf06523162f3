using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Bit flags selecting export formats; there is no zero member, so a value of zero names no
    /// valid format.
    /// </summary>
    [PublicUse]
    [Flags]
    public enum CompileUnitExportFlags
    {
        InternalFormat = 1,
        OpennessFormat = 2,
        InternalFormatWithStatementNode = 4,
        OpennessFormatWithDefaults = 8,
        OpennessFormatWithReadOnly = 16,
        // Members the PLC languages name that this copy lacked (values follow the last one; those the statements test as
        // bits have free bits of their own).
        ContentOnly = 0x400,
        // The EOM XML source export sets these; none asks for read-only data: bits of their own.
        Expand = 0x4000,
        ExportCommentsOfNetworkElements = 0x8000,
        ExportIntermediateFile = 0x10000,
        ExportToBaseline = 0x800,
        ExportToDiff = 0x1000,
        NodeOnly = 0x2000,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Attributes = 32,
        SpecificInfo = 64,
        StoreInfo = 128,
        SuppressDefaultAssignments = 256,
        TreatOutputSpecAsInputOutput = 512,
    }
}
