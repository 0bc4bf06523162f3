using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy
{
    /// <summary>
    /// Each member is a separate bit, so a gate can carry several of these at once and they are
    /// tested with bitwise AND or HasFlag.
    /// </summary>
    [Flags]
    public enum FLDInternalGateFlag
    {
        /// <summary>
        /// Zero means no behaviour is set; HasFlag(None) is true for every value, so test for it
        /// with equality instead.
        /// </summary>
        None                             = 0,
        /// <summary>
        /// The bits up to 0x8000 are all used; a new flag needs the next free power of two so it
        /// cannot overlap an existing one.
        /// </summary>
        InternalGateOnly                 = 0x00000001,
        UseInstructionCompiler           = 0x00000002,
        SupportsFloatingComment          = 0x00000004,
        ValidForClassicTargets           = 0x00000008,
        ValidForPlusTargets              = 0x00000010,
        NonInteruptable                  = 0x00000020,
        HasVariablePinCount              = 0x00000040,
        IsSetBox                         = 0x00000080,
        IsLeafType                       = 0x00000100,
        IsBoxType                        = 0x00000200,
        IsCoilType                       = 0x00000400,
        CanUseAsContact                  = 0x00000800,
        IsMath                           = 0x00001000,
        AlwaysGenerateEnoForCanFailImplicitConverts = 0x00002000, // if a can fail implicit convert is used generate ENO even if the gate does not support ENO generation
        // Members the PLC languages name that this copy lacked (free bits of their own: the FLD instruction code tests them as bits).
        IsComact = 0x00004000,
        IsHiddenGate = 0x00008000,
        NONE = None,
    }

    /// <summary>
    /// Not a flags enum; a gate lists one IFLDTargetInfo entry for each target it supports.
    /// </summary>
    public enum FLDTarget
    {
        /// <summary>
        /// The default value of the enum, so an FLDTarget that was never assigned reads as Undef.
        /// </summary>
        Undef                            = 0,
        s7Classic                        = 1,
        s71200                           = 2,
        s71500                           = 3,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ET_200PRO = 4,
        ET_200SP = 5,
        EZ_ET_ES = 6,
        None = 7,
        Unknown = 8,
    }

    /// <summary>
    /// Combined with bitwise OR for each target entry in IFLDInternalGate.PLCArray.
    /// </summary>
    [Flags]
    public enum FLDTargetFlag
    {
        // The const values may not be changed, due to their usage in the library.
        None                             = 0x00000000,
        /// <summary>
        /// Only these two bits are defined so far; new bits must keep the existing values
        /// unchanged.
        /// </summary>
        SupportsDeactivatedEnoGeneration = 0x00000001,
        SupportsAutoMode                 = 0x00000002,
        // Members the PLC languages name that this copy lacked: the ENO deactivation the gate tests is the deactivated ENO generation.
        SupportsEnoDeactivation = SupportsDeactivatedEnoGeneration,
    }
}
