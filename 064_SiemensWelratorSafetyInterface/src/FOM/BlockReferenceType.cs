using System;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Specifies which kind and which layer of link is followed
    /// </summary>
    [Flags]
    public enum BlockReferenceType
    {
        /// <summary>
        /// Functions, Function blocks, Data blocks (CPU programs only)
        /// </summary>
        Block = 0x0001,

        /// <summary>
        /// User data types (CPU programs only)
        /// </summary>
        Udt = 0x0002,

        /// <summary>
        /// Callable idents like library instructions, esp data/event block ident 
        /// </summary>
        CallableIdents = 0x0004,

        /// <summary>
        /// Global accesses
        /// </summary>
        GlobalAccesses = 0x0008,

        // Reference kinds the plain tree builder names; flags, so each takes the next free bit.
        Nodes = 0x0010,

        UsedOriginalWithSafetyFix = 0x0020,
        // Kinds the F plug-in's call tree and method invocations (060) follow: the next free bits.
        Uses = 0x0040,
        FlatCodeReferencedInstanceDBs = 0x0100,

        // The names the safety printing gives three of the kinds (069): instructions are the callable idents (their
        // references are IFInstructionReference), data block accesses the global accesses (073's GlobalAccessReference
        // is the IFDataBlockAccessReference), types the user data types.
        Instruction = CallableIdents,
        DataBlockAccess = GlobalAccesses,
        Type = Udt,

        // The names 050's F-compiler asks references by (aliases of the same bits: calls and the instances they use are
        // callable idents, F-data accesses global accesses, the block's own references for the old-name table blocks).
        Call = CallableIdents,
        FunctionCall = CallableIdents,
        CalledFCs = CallableIdents,
        BlockCall4 = CallableIdents,
        PLAIN_CALL = CallableIdents,
        Instance = CallableIdents,
        FEPI = GlobalAccesses,
        NODE = Nodes,
        Direct = Block,
        Offline = Block,
        Old = Block,

        // The names 054's safety core asks references by (aliases of the same bits: code blocks are the blocks, udts
        // the user data types, calls the callable idents); a know-how protected block's old-name table is taken over
        // every reference the block has, each kind above.
        CodeBlocks = Block,
        Udts = Udt,
        CALL = CallableIdents,
        DependentAndViceVersa = Block | Udt | CallableIdents | GlobalAccesses,
        // The names the safety program's block references (073) give: the blocks (its dispatcher's FOB flag takes the
        // block reference types), the user data types, the callable code blocks and the global accesses are the kinds
        // above; the references of the F-program's settings, and of the settings and the runtime, which its block name
        // lookup stores, take free bits of their own.
        FOB = Block,
        Blocks = Block,
        UDT = Udt,
        CALLABLE_CODEBLOCK = CallableIdents,
        GLOBAL_ACCESS = GlobalAccesses,
        ReferencingSetting = 0x1000,
        ReferencingSettingsAndRuntime = 0x2000,
        // 050's plain tree takes the user data types from a block's original references (as stored, no safety fix):
        // every kind above, as the dispatcher resolves them.
        UsedOriginal = Block | Udt | CallableIdents | GlobalAccesses,
    }
}
