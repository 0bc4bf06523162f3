namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using IBlockService = Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService;
    using LegacyLookup = Siemens.Welrator.PlcLanguages.BlockLogic.IBlockLookupLegacy;
    using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
    using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
    using PlcLanguages.PLInterface;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

    /// <summary>
    /// Maps an encoded type reference (RID) to either an index in the block's signature or callee
    /// list, or a validity verdict without an index. The top byte selects the block kind, and the
    /// low 16 bits carry the block or type number.
    /// </summary>
    internal class RIDResover : IRIDResolver
    {
        private enum RIDBlockType
        {
            /// <summary>
            /// Memory
            /// </summary>
            RID_Type_Memory = 0x90,
            /// <summary>
            /// UDT (SimpleDataType or Universal UDT)
            /// </summary>
            RID_Type_UDT = 0x91,
            /// <summary>
            /// DataBlock
            /// </summary>
            RID_Type_DB = 0x92,
            /// <summary>
            /// Function block
            /// </summary>
            RID_Type_FB = 0x93,
            /// <summary>
            /// Function
            /// </summary>
            RID_Type_FC = 0x94,
            /// <summary>
            /// OrganizationBlock
            /// </summary>
            RID_Type_OB = 0x95,
            /// <summary>
            /// blocktype SFB
            /// </summary>
            RID_Type_FBT = 0x96,
            /// <summary>
            /// blocktype SFC
            /// </summary>
            RID_Type_FCT = 0x97
        }

        private readonly IAddInfoManagerInternal m_AddInfoManagerInternal;
        private readonly IPlusCodeBlock m_CodeBlock;
        /// <summary>
        /// Clears bit 3 of the top byte, so a top byte of 0x9B is treated as 0x93 and 0x0A as 0x02.
        /// </summary>
        private const UInt32 RIDBlockType_Mask = 0xF7;

        /// <summary>
        /// Indexed by the low three bits of the masked block type, so 0x91 maps to slot 1 (UDT) and
        /// 0x94 to slot 4 (FC). Slot 0 (0x90) is rejected before the lookup, and 0x96/0x97 fall
        /// back to S5ANY.
        /// </summary>
        private static readonly TypeClass[] TargetBlockTypeTable = new[]
        {
            TypeClass.S5ANY/*invalid*/,
            TypeClass.UDT,
            TypeClass.DB,
            TypeClass.FB,
            TypeClass.FC,
            TypeClass.OB,
            TypeClass.S5ANY,
            TypeClass.S5ANY
        };

        /// <summary>
        /// Holds the SDT numbers that are accepted as variable tab types in CheckValidity.
        /// </summary>
        private readonly HashSet<int> m_RID_SDT;

        /// <summary>
        /// Every TypeClass value as a number; a variable tab low word found here counts as an
        /// elementary type.
        /// </summary>
        private static readonly HashSet<uint> s_RID_Elementary = new HashSet<uint>(Enum.GetValues(typeof(TypeClass)).Cast<TypeClass>().Select(ot => (uint)ot));

        /// <summary>
        /// Both results are shared singletons, and their index is 0 and must not be read.
        /// </summary>
        private static readonly RIDResolvingResult s_InvalidResult = new RIDResolvingResult(false, false, 0);
        private static readonly RIDResolvingResult s_ValidWithoutIndex = new RIDResolvingResult(true, false, 0);

        /// <summary>
        /// Creates a new <see cref="RIDResover"/> instance.
        /// </summary>
        /// <param name="addInfoManagerInternal">
        /// The <see cref="IAddInfoManagerInternal"/> instance. Must not be <see langword="null"/>.
        /// </param>
        /// <param name="codeBlock">
        /// The plussed <see cref="IPlusCodeBlock"/> instance for <paramref name="addInfoManagerInternal"/>. Must not be <see langword="null"/>.
        /// </param>
        /// <param name="sdtNumberList">
        /// The <see cref="IEnumerable{T}"/> sdt number list. Must not be <see langword="null"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="addInfoManagerInternal"/> is <see langword="null"/>.<br/>
        /// <b>or</b><br/>
        /// <paramref name="codeBlock"/> is <see langword="null"/>.<br/>
        /// <b>or</b><br/>
        /// <paramref name="sdtNumberList"/> is <see langword="null"/>.
        /// </exception>
        public RIDResover(IAddInfoManagerInternal addInfoManagerInternal, IPlusCodeBlock codeBlock, IEnumerable<int> sdtNumberList)
        {
            if (addInfoManagerInternal is null)
            {
                throw new ArgumentNullException(nameof(addInfoManagerInternal));
            }

            if (codeBlock is null)
            {
                throw new ArgumentNullException(nameof(codeBlock));
            }
            if (sdtNumberList is null)
            {
                throw new ArgumentNullException(nameof(sdtNumberList));
            }
            m_AddInfoManagerInternal = addInfoManagerInternal;
            m_CodeBlock = codeBlock;
            // The SDT numbers are copied into a set, so later changes to the caller's sequence
            // have no effect here.
            m_RID_SDT = new HashSet<int>(sdtNumberList);
        }

        /// <inheritdoc/>
        public RIDResolvingResult Resolve(uint rid)
        {
            RIDResolvingResult result = GetTargetTypeIndex(rid);
            return result;
        }

        /// <summary>
        /// Gets the type index of the referred block in the RID.
        /// </summary>
        /// <param name="rid">
        /// The RID.
        /// </param>
        /// <returns>
        /// The <see cref="RIDResolvingResult"/> holding the index of the referred block, if any, and whether the RID is valid.
        /// </returns>
        private RIDResolvingResult GetTargetTypeIndex(uint rid)
        {
            // Only the top byte is inspected, e.g. 0x93000012 gives 0x93, an FB reference with
            // number 0x12.
            UInt16 ridBlockType = (UInt16)(RIDBlockType_Mask & (rid >> 24));
            // Covers 0x91..0x97, the block kinds that get a signature or callee index.
            if ((145 <= ridBlockType) && (151 >= ridBlockType))
            {
                TypeClass blockType = TargetBlockTypeTable[7 & ridBlockType];
                // The cast keeps only the low 16 bits as the block number; bits 16..23 are ignored
                // on this path.
                UInt16 blockNumber = (UInt16)rid;
                return GetTargetTypeIndex(blockType, blockNumber, -1);
            }
            else if (0x90 == ridBlockType)
            {
                // Memory references are not expected here and are reported as an internal failure,
                // not as a user error.
                throw new BlockLogic.BlockLogicException("IndexInstructionExpander received RID type code 0x90.");
            }
            else
            {
                // Any other top byte gets no index and is only checked for validity.
                return CheckValidity(rid);
            }
        }

        private RIDResolvingResult CheckValidity(uint rid)
        {
            UInt16 ridBlockType = (UInt16)(RIDBlockType_Mask & (rid >> 24));
            // After masking, only top byte 0x02 is accepted; everything else is invalid.
            if (2 != ridBlockType)
            {
                // Internally only the variable tab type has to be supported.
                return s_InvalidResult;
            }

            // => Let us check whether the operands would be valid variable tab types..
            byte variableTabType = (byte)((rid >> 16) & 0xff);
            // The full third byte and its low nibble are tested separately below: 9 is compared
            // against the whole byte, while 8, 10 and 11 are compared against the nibble.
            byte encodedVariableType = (byte)((rid >> 16) & 0x0f);
            // Kinds 0 and 1 name a type by number in the low word, which must be a known SDT or an
            // elementary TypeClass value.
            if ((variableTabType == 0 || variableTabType == 1))
            {
                UInt16 typeNumber = (UInt16)(rid & 0xffff);
                if (!m_RID_SDT.Contains(typeNumber) && !s_RID_Elementary.Contains(typeNumber))
                {
                    return s_InvalidResult;
                }

                return s_ValidWithoutIndex;
            }
            // Low nibble 2..7 refers to a block; the high nibble of the same byte must be 0..2.
            if ((1 < encodedVariableType) && (8 > encodedVariableType))
            {
                byte referenceKind = (byte)((rid >> 20) & 0x0f);
                if (3 <= referenceKind)
                {
                    return s_InvalidResult;
                }

                var blockService = (IBlockService)m_CodeBlock.GetLanguageService(typeof(IBlockService));
                ICoreObject[] blocks = ((LegacyLookup)blockService).FindBlockByRID(m_CodeBlock.CoreObject, rid);
                // The reference is valid only if the lookup finds exactly one block; zero or
                // several matches are both invalid.
                if (1 != blocks.Length)
                {
                    return s_InvalidResult;
                }

                return s_ValidWithoutIndex;
            }
            if ((8 == encodedVariableType) || (9 == variableTabType) || (10 == encodedVariableType) || (11 == encodedVariableType))
            {
                return s_ValidWithoutIndex;
            }
            return s_InvalidResult;
        }

        /// <summary>
        /// Gets the type index of the block has referred
        /// </summary>
        /// <param name="blockType">
        /// The referred block type.
        /// </param>
        /// <param name="blockNumber">
        /// The referred block number.
        /// </param>
        /// <param name="classNumber">
        /// The referred class number.
        /// </param>
        /// <returns>
        /// The <see cref="RIDResolvingResult"/> holding the index of the referred block; or an invalid result if no index could be obtained.
        /// </returns>
        private RIDResolvingResult GetTargetTypeIndex(TypeClass blockType, ushort blockNumber, int classNumber)
        {
            // An existing signature entry takes precedence, and the callee list is only extended
            // when no signature index exists.
            int typeIndex = m_AddInfoManagerInternal.GetSignatureIndex(blockType, blockNumber, classNumber);
            if (0 <= typeIndex)
            {
                return new RIDResolvingResult(true, true, (uint)typeIndex);
            }
            bool isCallBlockKind = (TypeClass.FC == blockType) || (TypeClass.FB == blockType) || (TypeClass.OB == blockType);
            int calleeIndex;
            // A call kind that matches this block's own type and number is a self reference, so it
            // gets the own callee entry instead of a regular one.
            if (isCallBlockKind && (blockType == TypeSystemUtilities.BlockType2OperandType(m_CodeBlock.Blocktype, false)) && (blockNumber == (ushort)m_CodeBlock.Number))
            {
                calleeIndex = m_AddInfoManagerInternal.AddOwnCalleeListEntry();
            }
            else
            {
                calleeIndex = m_AddInfoManagerInternal.AddCalleeListEntry(blockType, blockNumber, classNumber);
            }
            // A negative index from either add call means no entry could be made, and the
            // reference is reported invalid.
            if (0 <= calleeIndex)
            {
                return new RIDResolvingResult(true, true, (uint)calleeIndex);
            }
            return s_InvalidResult;
        }
    }
}
