using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Describes what reason and what action to do that any code block needs a make and whether its interface or body. 
    /// These are bit masks, so they can be combined.
    /// </summary>
    [Flags]
    [PublicUse]
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
    public enum MakeAction
    {
        /// <summary>
        /// Zero means no bits are set, so testing HasFlag(NotChecked) is always true.
        /// </summary>
        NotChecked = 0x00,  // No Operation
        DoCheck = 0x01,     // Only check syntax, and if interface changed, generate source
        /// <summary>
        /// 0x03 contains the DoCheck bit 0x01, so a DoCompile value also passes a DoCheck flag
        /// test.
        /// </summary>
        DoCompile = 0x03,   // Fully compile
        LogMessage = 0x04,   // Only report found run-time errors
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Keep = 5,
        None = 6,
        MakeSingle = 7,
        Consistent = 8,
        Build = 9,
        Download = 10,
        RecompileAll = 11,
        FullDownload = 12,
        NONE = 0,
        TechnologicalHierarchies = 13,
        Code = 14,
        Objects = 15,
        GenerateSimulationSupportBinary = 16,
    }
}
