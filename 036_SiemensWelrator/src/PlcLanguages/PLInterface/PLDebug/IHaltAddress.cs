#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Interface to the HaltAddress data structure defined in networkc (halt.h).
    /// </summary>
    public interface IHaltAddress
    {
        /* HaltAddress-Entry */
        BlockClass BlockType
        {
            // Block type and number identify the block in which execution halted.
            get;
        }

        int BlockNumber
        {
            get;
        }

        /* Indicates the linear address, therefor possible values are
        * in range of 0-64KB. Since the debugging result buffer can only
        * be transmitted via the consistent area interface of SIDAT (max.
        * 1KB) a long address (32-bit) does not really help.
        * This parameter is set to -1 if no address is specified */
        long Instruction
        {
            get;
        }
    }
}
