using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{


    /// <summary>
    /// Describes in which memory range the memory usage is not in.
    /// </summary>
    [Flags]
    [PublicUse]
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]

    public enum MemoryNotInRange
    {
        /// <summary>
        /// Error while checking the memory, full memory and memory types is shown.
        /// </summary>
        Error,

        /// <summary>
        /// All elements are in range, no warning is shown
        /// </summary>
        AllInRange = 0x1,

        /// <summary>
        /// Load memory is not in range.
        /// </summary>
        LoadMemory = 0x02,

        /// <summary>
        /// Work memory is not in range.
        /// </summary>
        WorkMemory = 0x04,

        /// <summary>
        /// Code memory within work memory  is not in range.
        /// </summary>
        CodeWorkMemory = 0x08,

        /// <summary>
        /// Data memory within work memory is not in range.
        /// </summary>
        DataWorkMemory = 0x10,

        /// <summary>
        /// Retentive memory is not in range.
        /// </summary>
        RetentiveMemory = 0x20,
        // Members the PLC languages name that this copy lacked. The make and the make task warn for the same areas under
        // both names (BL_LOAD_DIM, BL_WORK_DIM, BL_CODE_DIM, BL_DATA_DIM, BL_REM_DIM), and the resources set the code and
        // data work memory flags: the names are those flags. The marker the resources start from has a free bit.
        CodeMemory = CodeWorkMemory,
        CodeSizeRange = CodeMemory,
        DataMemory = DataWorkMemory,
        DataSegSizeRange = DataMemory,
        InRange = AllInRange,
        LoadMemRange = LoadMemory,
        None = Clear,
        RentMemRange = RetentiveMemory,
        WorkMemRange = WorkMemory,
        Clear = 0,
        OneMemoryOutOfRange = 0x40,
    }
}
