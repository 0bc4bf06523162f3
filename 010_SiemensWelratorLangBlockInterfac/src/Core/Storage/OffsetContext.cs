using System;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Enumerates the context of the offset storage of an Xml part.
    /// Moved here from DOL layer.
    /// </summary>
    [Flags]
    internal enum OffsetContext : ushort
    {
        /// <summary>
        /// The enum is ushort, so FC = 0x8000 is its highest bit.
        /// </summary>
        Undefined    = 0x0000,
        
        // block types
        FBRoot       = FB | Root,
        /// <summary>
        /// Worked values: FBRoot = 0x4400, FCRoot = 0x8400, DBRoot = 0x2420, ArrayDBRoot = 0x1420,
        /// ClassRoot = 0x0C20. DB, ArrayDB and Class roots add SeparateSection; FB and FC roots do
        /// not.
        /// </summary>
        FCRoot       = FC | Root,
        DBRoot       = DB | Root | SeparateSection,
        ArrayDBRoot  = ArrayDB | Root | SeparateSection,
        ClassRoot    = Class | Root | SeparateSection,
        
        // access regarding class types
        Class        = 0x0800,

        // access regarding db types
        ArrayDB      = 0x1000,
        /// <summary>
        /// Block kinds each occupy their own bit from 0x0800 to 0x8000, so they can be masked
        /// apart.
        /// </summary>
        DB           = 0x2000,
        
        // access regarding fb types
        FB           = 0x4000,
        
        // access regarding fc types
        FC           = 0x8000,
        
        // structure part
        Root         = 0x0400,
        
        // section context
        Struct          = 0x10, // used if the offset info is read from a structure part
        /// <summary>
        /// Section kinds 0x20..0x100 are single bits.
        /// </summary>
        SeparateSection = 0x20,
        CombinedSection = 0x40,
        TempSection     = 0x80,
        FCSection       = 0x100, // used by FC static sections

        // available for any block type
        SymbolicAccessOnly = 0x0001,	// relevant: variables of this type are not allowed to be optimized
        /// <summary>
        /// SymbolicAccessOnly and ClassicPLC lie outside KindMask, so masking with KindMask removes
        /// them.
        /// </summary>
        ClassicPLC         = 0x0002,    // relevant: compilation for ClassicPLC

        //
        // Composite interface contexts for special sections
        //
        SepStaticSectionFB = FB | SeparateSection | SymbolicAccessOnly,

        //
        // Masks
        //
        PartMask    = Root | Struct | SeparateSection | CombinedSection | TempSection | FCSection,
        /// <summary>
        /// BlockMask = 0xF810 and PartMask = 0x05F0. Struct (0x10) is in both masks. KindMask =
        /// 0xFDF0.
        /// </summary>
        BlockMask   = ArrayDB | DB | FB | FC | Class | Struct,
        KindMask    = BlockMask | PartMask,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AllAdjacent,
        CpuVersion1300Alpha1Software,
        DependentAutonomicData,
        EMInstance,
        ExtMemSize,
        FB_DB,
        FB_DB_Common,
        FuturSlotping,
        HasOffsets,
        HasTemp,
        InClassicSubTree,
        InClassicSubTreeCompilation,
        InDeclaredOrder,
        Instance,
        IsInStatic,
        LibraryFromInterface,
        LibraryToReturn,
        // The SAO check after a switch compares it with the declaration's SymbolicAccessOnly.
        MemberAsSymbol = SymbolicAccessOnly,
        MultiFBs = 0xFE03,
        MultiFb,
        MultiInstance,
        NoStandardOffsets,
        NonAdjacentOffsets,
        OldStyle,
        OnlyOptimized,
        OptimizableContext,
        OptimizedBlock,
        OptimizedLineOffsetAccess,
        P2B,
        ParamTCom,
        ParamTypeData,
        PlusCode,
        PreserializationTComConcession,
        Process,
        Realm,
        SchneiderEPLCompatibility,
        Silent,
        SlotAssignment,
        SlotUsageData,
        Standard,
        StandardContext,
        TorStruct,
        V14Layout,
        // The library block calculator lays out a classic-only context as a ClassicPLC one.
        ClassicOnly = ClassicPLC,
    }

}
