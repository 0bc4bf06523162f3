/*
 * Declares three enums: InsertPos with four positions from Begin to End, MemoryArea with fifteen
 * values from 0 to 14, and OperationFlag, whose members are bits meant to be combined.
 */
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public enum InsertPos
    {
        Begin = 0,
        CopyIn = 1,
        CopyOut = 2,
        End = 3
    };

    internal enum MemoryArea
    {
        Undef = 0,
        Default = 1,
        Nena_Retain = 2,
        Nena_Volatile = 3,
        Classic = 4,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Block = 5,
        Counter = 6,
        FunctionWordType = 7,
        InputTypeSafe = 8,
        Local = 9,
        LocalTypeSafe = 10,
        MarkerNonTypeSafe = 11,
        OutputTypeSafe = 12,
        Timer = 13,
        Undefined = 14,
    };

    /// <summary>
    /// Value 2 is unassigned, so Eno | Cond gives 5 and each flag should be tested as a single bit.
    /// </summary>
    [System.Flags]
    public enum OperationFlag
    {
        Undef = 0,
        Eno = 1,
        Cond = 4,
        Write = 8,
        Negated = 16,
        NoInt = 32,
        STW = 64
    };
}
