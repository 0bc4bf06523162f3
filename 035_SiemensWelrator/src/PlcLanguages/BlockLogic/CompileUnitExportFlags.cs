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
    }
}
