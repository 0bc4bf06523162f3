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
        // The make resets its items to None before it ORs the actions in: no action.
        None = NotChecked,
        MakeSingle = 7,
        Consistent = 8,
        // The make ORs these in and compares the result (Objects, TechnologicalHierarchies alone), so each has a free
        // bit of its own; their sequence values overlapped (Code | Objects was Objects).
        Build = 0x20,
        Download = 0x40,
        RecompileAll = 11,
        FullDownload = 12,
        NONE = 0,
        TechnologicalHierarchies = 0x80,
        Code = 0x100,
        Objects = 0x200,
        GenerateSimulationSupportBinary = 16,
    }
}
