using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>Provides the specifics of a block member's layout.</summary>
    [PublicUse]
    public interface IMemberLayout
    {
        /// <summary>Determines whether the member layout is fully calculated.</summary>
        MemoryLayoutKind Kind { get; }

        /// <summary>Returns the ParameterAccess of this member. Only valid for static members.</summary>
        ParameterAccess ParameterAccess { get; }

        // -------------------------------------------------------------------------------------
        // You only need these for addressing external members.
        // Otherwise BITS PER MEMBER IS A WASTE OF MEMORY!!! YOU SHOULD HAVE A STRONG IF
        // (this.MemberLayout == null) IN YOUR GETTERS, THEN LEAVE GETTERBODY AUTO GENERATED

        /// <summary>Determines the slot type of the member.</summary>
        Location SlotType { get; }

        /// <summary>Determines the area the member exists in.</summary>
        ParameterArea Remanence { get; }

        /// <summary>
        /// <para>Determines the VM slot number or F stack slot number (not base 0!!)</para>
        /// <para>General rule:</para>
        /// <para>
        /// 1. For default data blocks with a DB number of at most 170
        ///    the absolute address can be determined from the VM cell and the DB number using the RUNTIME 2KB slots.
        /// </para>
        /// <para>
        /// 2. For all other types (default DBs with more than 170 fields, instance DBs and
        ///    multiInstance members) the DB -> F-slot mapping must be used and then using these slots the ABSA
        ///    information must be derived, e.g. via FlagTable_CompileInterface.GetSlotNumber.
        /// </para>
        /// </summary>
        int SlotNumber { get; }

        /// <summary>Determines the absolute slot number starting at 1.</summary>
        int SlotNumberV13 { get; }

        /// <summary>Determines the offset of the member starting at this.Structure, this.MultifbOffset or 0 when main block.</summary>
        int Relative { get; }

        /// <summary>Determines the member's offset inside of its F stack slot.</summary>
        int AbsoluteOffset { get; }

        /// <summary>Determines the byte offset into the backing RETAIN/CLASSIC memory (VM memory for default DBs).</summary>
        int AbsoluteOffsetIncludingMRef { get; }

        /// <summary>Determines the total byte size of the member including padding.</summary>
        int PaddedSize { get; }

        /// <summary>Determines the PaddedSize of the containers element type.</summary>
        int ElementSize { get; }

        /// <summary>Determines the max bit-size of the member's value.</summary>
        int BitSize { get; }

        /// <summary>Determines the member's largest leaf member's size (LN time).</summary>
        int WidestMemberBitSize { get; }

        /// <summary>Determines the member's element padded size when the member is an array.</summary>
        int ElementPaddedSize { get; }

        /// <summary>Determines the offset of the runtime type container inside the slot (at its end).</summary>
        int TComOffset { get; }

        /// <summary>Determines the size of the runtime type container.</summary>
        int TComSize { get; }

        /// <summary>Determines the amount of unused bytes in the member's "substruct".</summary>
        uint PenaltyBytes { get; }

        /// <summary>Queries the current layout's relative offset into the structure, including all substructs/arrays.</summary>
        int GetRelativeOffset(MemoryLayoutKind kind = MemoryLayoutKind.Current);

        /// <summary>Queries the current layout's padded size (total required memory), including all substructs/arrays.</summary>
        int GetPaddedSize(MemoryLayoutKind kind = MemoryLayoutKind.Current);

        /// <summary>Determines the get padded size of the containers element type.</summary>
        int GetElementPaddedSize(MemoryLayoutKind kind = MemoryLayoutKind.Current);

        /// <summary>Determines the absolute offset in the current MemoryLayout instance.</summary>
        int GetAbsoluteOffset(MemoryLayoutKind kind = MemoryLayoutKind.Current);

        /// <summary>Determines the size of the structure's backing storage including all sub-members plus additional internal storage like F stack element pointers.</summary>
        uint StructCount { get; }

        /// <summary>Determinses if this members layout access is reference-free.</summary>
        bool IsReferenceFreeAccess { get; }

        /// <summary>Determines if a structured member contains any strings. Always false for non-structured members.</summary>
        bool ContainsStrings { get; }
    }
}
