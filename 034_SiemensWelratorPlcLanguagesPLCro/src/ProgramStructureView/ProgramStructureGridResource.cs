/*
 * Holds twenty internal string constants, fourteen with the ICO_IECPL_ prefix and six with
 * ICO_PE_, each set to a string identical to its own name, so code can refer to these resource
 * names through compile-time constants instead of literals. The class keeps no state and has no
 * methods. Because the constants are internal, only code in the same assembly can use them, and
 * because they are const, their values are copied into the code that uses them at compile time.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.ProgramStructureView
{
    /// <summary>This class is needed for the domain grid to determine the binary offset location of the given resource.</summary>
    class ProgramStructureGridResource
    {
        // The icon ids the icon manager caches and the grid shows; each id is its resource name.
        internal const string ICO_IECPL_CallConditional = "ICO_IECPL_CallConditional";
        internal const string ICO_IECPL_CallUnconditional = "ICO_IECPL_CallUnconditional";
        internal const string ICO_IECPL_CallUsageInInterface = "ICO_IECPL_CallUsageInInterface";
        internal const string ICO_IECPL_DataTypesCrashed = "ICO_IECPL_DataTypesCrashed";
        internal const string ICO_IECPL_DuplicateBlock = "ICO_IECPL_DuplicateBlock";
        internal const string ICO_IECPL_OverlayInterfaceConflict = "ICO_IECPL_OverlayInterfaceConflict";
        internal const string ICO_IECPL_OverlayNotExisting = "ICO_IECPL_OverlayNotExisting";
        internal const string ICO_IECPL_OverlayProgramBlockCrashed = "ICO_IECPL_OverlayProgramBlockCrashed";
        internal const string ICO_IECPL_OverlayProgramBlockDBCrashed = "ICO_IECPL_OverlayProgramBlockDBCrashed";
        internal const string ICO_IECPL_OverlayTimestampConflict = "ICO_IECPL_OverlayTimestampConflict";
        internal const string ICO_IECPL_RecursiveCC = "ICO_IECPL_RecursiveCC";
        internal const string ICO_IECPL_RecursiveCall = "ICO_IECPL_RecursiveCall";
        internal const string ICO_IECPL_RecursiveInterface = "ICO_IECPL_RecursiveInterface";
        internal const string ICO_IECPL_RecursiveUC = "ICO_IECPL_RecursiveUC";
        internal const string ICO_PE_OverlayObjectNotUsed = "ICO_PE_OverlayObjectNotUsed";
        internal const string ICO_PE_OverlayTOInconsistent = "ICO_PE_OverlayTOInconsistent";
        internal const string ICO_PE_ProgramBlockFB = "ICO_PE_ProgramBlockFB";
        internal const string ICO_PE_ProgramBlockFC = "ICO_PE_ProgramBlockFC";
        internal const string ICO_PE_ProgramBlockSFB_FB_DBInstance = "ICO_PE_ProgramBlockSFB_FB_DBInstance";
        internal const string ICO_PE_ProgramBlockSFB_FB_DBMultiInstance = "ICO_PE_ProgramBlockSFB_FB_DBMultiInstance";

        /// <summary>
        /// Public parameterless constructor with an empty body, which lets the class be
        /// instantiated even though everything it declares is a constant that needs no instance.
        /// </summary>
        public ProgramStructureGridResource()
        {
        }
    }
}
