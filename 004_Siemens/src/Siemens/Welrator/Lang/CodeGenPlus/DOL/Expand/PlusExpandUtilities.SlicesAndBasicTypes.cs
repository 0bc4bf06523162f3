using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public partial class PlusExpandUtilities : Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.IPlusExpandUtilities
    {
        /// <summary>
        /// A nonzero access modifier marks a bit, byte, word or double-word slice. Such an access
        /// needs its own slice sequence instead of a plain access.
        /// </summary>
        internal static bool IsSliceSequenceNeeded(IIdent access)
        {
            ISimaticStorage simaticStorage = access as ISimaticStorage;
            if (simaticStorage != null && simaticStorage.AccessModifier != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Idents that are not Simatic storage, and storage outside the input section, always allow
        /// a memory move. Only an input-section member whose parameter access is InOut or InOutIn
        /// is refused.
        /// </summary>
        internal static bool IsMoveMemAllowed(IIdent ident)
        {
            ISimaticStorage simaticStorage = ident as ISimaticStorage;
            if (simaticStorage != null)
            {
                if (simaticStorage.Section != Section.SEC_INPUT)
                {
                    return true;
                }
                Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member = simaticStorage.GetMember();
                if (member != null && (member.ParameterAccess == Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.InOut || member.ParameterAccess == Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.InOutIn))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only input, output and in/out areas have a pointer number. Any other area throws, so
        /// callers must filter the area first.
        /// </summary>
        internal static int AreaToPointerNumber(ParameterArea area)
        {
            switch (area)
            {
                case ParameterArea.PA_INPUT:
                    return 2;
                case ParameterArea.PA_OUTPUT:
                    return 3;
                case ParameterArea.PA_INOUT:
                    return 4;
                default:
                    throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("Area not valid");
            }
        }

        /// <summary>
        /// Splits the access modifier into a width code (high byte) and a slice index (low byte).
        /// The index is then turned into a starting bit number. Example: width code 3 (word) with
        /// index 2 gives sliceLen 16 and bitNumber 32. An unknown width code throws.
        /// </summary>
        internal static void GetSliceWidthAndNumber(IIdent acccess, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass sliceType, out int sliceLen, out int bitNumber)
        {
            if (!(acccess is ISimaticStorage))
            {
                throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("Access must be simatic storage.");
            }
            ISimaticStorage simaticStorage = acccess as ISimaticStorage;
            AccessModifier accessModifier = simaticStorage.AccessModifier;
            sliceType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UNDEFINED;
            bitNumber = (ushort)accessModifier & 0xFF;
            switch ((ushort)accessModifier >> 8)
            {
                case 1:
                    sliceLen = 1;
                    sliceType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BIT;
                    break;
                case 2:
                    sliceLen = 8;
                    sliceType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE;
                    break;
                case 3:
                    sliceLen = 16;
                    sliceType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WORD;
                    break;
                case 4:
                    sliceLen = 32;
                    sliceType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
                    break;
                default:
                    throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("Invalid width.");
            }
            // The index counts whole slices, so it is scaled to bits only after the width is
            // known.
            bitNumber *= sliceLen;
        }

        /// <summary>
        /// Decodes a slice access into a byte offset counted from the big-endian end of the member,
        /// plus a bit offset inside that byte. The modifier's high byte is the width code (1 bit, 2
        /// byte, 3 word, 4 double word) and its low byte is the slice index. Any other width code
        /// throws.
        /// </summary>
        internal static void GetSliceBeginAddress(AccessModifier modifier, uint bitSizeOfMember, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass sliceType, out int sliceLen, out int byteOffsetBigEndian, out int bitOffset)
        {
            sliceType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UNDEFINED;
            ushort byteNumber;
            ushort memberByteSize;
            ushort sliceIndex = (ushort)((ushort)modifier & 0xFF);
            switch ((ushort)modifier >> 8)
            {
                case 1:
                    {
                        sliceLen = 1;
                        sliceType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BIT;
                        ushort bitNumber = sliceIndex;
                        if (bitNumber >= bitSizeOfMember)
                        {
                            throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("bit number of modifier greater then the bit size of the member");
                        }
                        // Example: a 32-bit member with bit 10 gives byte 1 from the low end, so
                        // byteOffsetBigEndian = 4 - 1 - 1 = 2 and bitOffset = 10 % 8 = 2.
                        byteNumber = (ushort)(bitNumber / 8);
                        memberByteSize = (ushort)(bitSizeOfMember / 8);
                        byteOffsetBigEndian = memberByteSize - byteNumber - 1;
                        bitOffset = bitNumber % 8;
                        break;
                    }
                case 2:
                    {
                        // A byte slice needs a member of at least two bytes. The bit number of the
                        // slice (index * 8) must also stay below the member size.
                        if (bitSizeOfMember < 16)
                        {
                            throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("Invalid member width.");
                        }
                        sliceLen = 8;
                        sliceType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE;
                        ushort sliceBitNumber = (ushort)(sliceIndex * sliceLen);
                        if (sliceBitNumber >= bitSizeOfMember)
                        {
                            throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("bit number of modifier greater then the bit size of the member");
                        }
                        // For a byte slice the index is already the byte number. Example: a 32-bit
                        // member with byte 1 gives 4 - 1 - 1 = 2.
                        byteNumber = sliceIndex;
                        memberByteSize = (ushort)(bitSizeOfMember / 8);
                        byteOffsetBigEndian = memberByteSize - byteNumber - 1;
                        bitOffset = 0;
                        break;
                    }
                case 3:
                    {
                        if (bitSizeOfMember < 32)
                        {
                            throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("Invalid member width.");
                        }
                        sliceLen = 16;
                        sliceType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WORD;
                        ushort sliceBitNumber = (ushort)(sliceIndex * sliceLen);
                        if (sliceBitNumber >= bitSizeOfMember)
                        {
                            throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("bit number of modifier greater then the bit size of the member");
                        }
                        byteNumber = (ushort)(sliceBitNumber / 8);
                        memberByteSize = (ushort)(bitSizeOfMember / 8);
                        // Subtracting 2 points at the first byte of the two-byte word in
                        // big-endian order. Example: a 32-bit member with word 1 gives bit 16,
                        // byte 2, offset 4 - 2 - 2 = 0.
                        byteOffsetBigEndian = memberByteSize - byteNumber - 2;
                        bitOffset = 0;
                        break;
                    }
                case 4:
                    {
                        if (bitSizeOfMember < 64)
                        {
                            throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("Invalid member width.");
                        }
                        sliceLen = 32;
                        sliceType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
                        ushort sliceBitNumber = (ushort)(sliceIndex * sliceLen);
                        if (sliceBitNumber >= bitSizeOfMember)
                        {
                            throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("bit number of modifier greater then the bit size of the member");
                        }
                        byteNumber = (ushort)(sliceBitNumber / 8);
                        memberByteSize = (ushort)(bitSizeOfMember / 8);
                        // Subtracting 4 points at the first byte of the double word. Example: a
                        // 64-bit member with double word 1 gives bit 32, byte 4, offset 8 - 4 - 4
                        // = 0.
                        byteOffsetBigEndian = memberByteSize - byteNumber - 4;
                        bitOffset = 0;
                        break;
                    }
                default:
                    throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("Invalid width.");
            }
        }

        /// <summary>
        /// The type check comes before the null check, so a non-DB access returns false even when
        /// plusStatement is null.
        /// </summary>
        public static bool IsDBBlockConstantNeeded(Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement plusStatement, int operandNumber, IIdent access)
        {
            if (!(access is IDBBlock))
            {
                return false;
            }
            if (plusStatement == null)
            {
                throw new ArgumentNullException("plusStatement");
            }
            // First throws if no block-type parameter info has this operand index. A DB access is
            // therefore expected to sit only on a block parameter.
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusParameterInfo plusParameterInfo = plusStatement.StatementInfo.ParameterInfos.First((Siemens.Welrator.PlcLanguages.BlockLogic.IPlusParameterInfo pi) => pi.Index == operandNumber && pi.Type == Siemens.Welrator.PlcLanguages.PLInterface.PlusParamType.stBlock);
            // For N_PARAM, operands 0 and 1 never need the constant.
            if (plusStatement.Operation == PlusOperator.N_PARAM)
            {
                if (operandNumber == 1 || operandNumber == 0)
                {
                    return false;
                }
            }
            // A RefTypeNumber of -1 means there is no referenced type to inspect.
            if (plusParameterInfo.RefTypeNumber == -1)
            {
                return false;
            }
            if (plusStatement.Types[plusParameterInfo.RefTypeNumber] == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INLINE_VARARGS)
            {
                return false;
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.Mode paramMode = plusParameterInfo.ParamMode;
            // Input pointer parameters and pointer loads take the block without a DB constant.
            if (paramMode == Siemens.Welrator.PlcLanguages.BlockLogic.Mode.ptrParamTypeIn || paramMode == Siemens.Welrator.PlcLanguages.BlockLogic.Mode.loadPointer)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Besides the listed aggregate and string-like classes, every system data type also counts
        /// as structured.
        /// </summary>
        public static bool IsStruct(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type)
        {
            switch (type)
            {
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VSTRUCT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ARRAY:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INLINE_VARARGS:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VARRAY:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VARRAY_OF_STRING:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.STRUCT_WITH_VALUE:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.STRING_WITH_VALUE:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ERROR_DTL:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ARRAY_OF_STRING:
                    return true;
                default:
                    return Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClassExtensions.IsSystemDataType(type);
            }
        }
        /// <summary>
        /// The hardware operand type is mapped to its base type first, so hardware aliases of these
        /// classes also count as simple.
        /// </summary>
        public static bool IsSimpleType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type)
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass typeClass = Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping.HWTypeToBaseType(type);
            switch (typeClass)
            {
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BIT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.CHAR:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WORD:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DINT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BOOL:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.S5TIME:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.CHAR5:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TIMER:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.COUNTER:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_FC:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_FB:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_DB:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_SDB:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.SINT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.USINT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UINT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDINT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ULINT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LREAL:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LWORD:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Starts the lifetime of each listed ident. A local native ident that is already in use is
        /// an error, because two lifetimes would overlap. Native idents are marked Reserved, native
        /// indirects are left alone, and all other idents are marked Used. A null list does
        /// nothing.
        /// </summary>
        internal static void HandleStartLifetimes(global::System.Collections.Generic.IList<IIdent> startLifetimes)
        {
            if (startLifetimes == null)
            {
                return;
            }
            foreach (IIdent item in startLifetimes)
            {
                if (item is INativeIdent && ((INativeIdent)item).Scope == OperandScope.LOCAL && item.Used)
                {
                    throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("Ident is already used.");
                }
                if (item is INativeIdent)
                {
                    ((INativeIdent)item).Reserved = true;
                }
                else if (!(item is INativeIndirect))
                {
                    item.Used = true;
                }
            }
        }

        /// <summary>
        /// Undoes HandleStartLifetimes. Reserved is cleared on native idents and Used is cleared on
        /// non-indirect idents, while indirects stay unchanged. A null list does nothing.
        /// </summary>
        internal static void HandleEndLifetimes(global::System.Collections.Generic.IList<IIdent> endLifeTimes)
        {
            if (endLifeTimes == null)
            {
                return;
            }
            foreach (IIdent item in endLifeTimes)
            {
                if (item is INativeIdent && !(item is INativeIndirect))
                {
                    ((INativeIdent)item).Reserved = false;
                }
                else if (!(item is INativeIndirect))
                {
                    item.Used = false;
                }
            }
        }

        /// <summary>
        /// Maps the type to its base type before the lookup. The result is the storage class used
        /// for moves, for example INT to WORD, REAL to DWORD and SFB to FB. Types without an entry
        /// throw.
        /// </summary>
        public static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass GetBasicType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType)
        {
            operandType = Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping.HWTypeToBaseType(operandType);
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass value;
            if (s_BasicTypes.TryGetValue(operandType, out value))
            {
                return value;
            }
            throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("No Basic Type there for: " + operandType.ToString());
        }
        // Repeats s_BasicTypes declared in PlusExpandUtilities.BasicTypesAndNativeRanges.cs, which is built: its static constructor
        // fills the table (this copy names fewer pairs; that constructor would replace it anyway).
#if BASICTYPES_OF_PLUSEXPANDUTILITIES_7
        /// <summary>
        /// Keys are base types, after the hardware mapping has been applied. A type that is missing
        /// here makes GetBasicType throw.
        /// </summary>
        private static readonly Dictionary<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> s_BasicTypes = new Dictionary<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass>
    {
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_DB,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_DB
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_FB,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_FB
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_FC,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_FC
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_SDB,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_SDB
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_SFB,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_FB
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_SFC,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_FC
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BOOL,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BIT
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.CHAR,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.COUNTER,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WORD
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DINT,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WORD
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.S5TIME,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WORD
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TIMER,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WORD
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WORD,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WORD
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.REAL,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WSTRING,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.CHAR
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.USINT,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.SINT,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UINT,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WORD
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDINT,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LINT,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LWORD
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ULINT,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LWORD
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LREAL,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LWORD
        },
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LWORD,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LWORD
        }
    };
#endif

        internal static int SimpleTypeToRid(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass simpleType, bool isArray = false)
        {
            return Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.GetRId(simpleType, isArray);
        }

        internal static bool IsDBAny(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type)
        {
            switch (type)
            {
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DB_ANY:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DB_ANY_DRIVE:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DB_ANY_IN_FC:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only for address moves whose first operand is typed ANY or VARIANT. A null
        /// statement gives false.
        /// </summary>
        internal static bool IsAnyMove(Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement plusStatement)
        {
            if (plusStatement == null)
            {
                return false;
            }
            if (plusStatement.Operation == PlusOperator.N_MOVE_ADDR || plusStatement.Operation == PlusOperator.N_MOVE_NADDR)
            {
                IIdent operand = ((Siemens.Welrator.PlcLanguages.BlockLogic.IBaseStatement)plusStatement).Operands[0].Operand;
                if (operand is IOperand && (
                    ((IOperand)operand).Type.TypeClass == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ANYTYPE || 
                    ((IOperand)operand).Type.TypeClass == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VARIANT))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether a DB_ANY operand must be expanded. A cast extension checks operand 1,
        /// the listed address and pointer operators check operand 0, and all other operators check
        /// every operand in output pointer mode.
        /// </summary>
        internal static bool IsDBAnyExpand(Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement plusStatement)
        {
            PlusOperator operation = plusStatement.Operation;
            IOperand operand;
            switch (operation)
            {
                case PlusOperator.N_CAST_ANY_EXTENSION:
                    operand = ((Siemens.Welrator.PlcLanguages.BlockLogic.IBaseStatement)plusStatement).Operands[1].Operand as IOperand;
                    if (IsDBAny(operand.Type.TypeClass))
                    {
                        // A DB_ANY source for the cast extension must live in the temp section,
                        // otherwise expansion throws.
                        if (((ISimaticStorage)(IInterfaceAccess)operand).Section != Section.SEC_TEMP)
                        {
                            throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("Only temp DB_ANY can be used in MOVE_NADDR. ");
                        }
                        return true;
                    }
                    break;
                case PlusOperator.N_MOVE_ADDR:
                case PlusOperator.N_MOVE_ANY_ELEM_TO_POINTER:
                case PlusOperator.N_POINTER_DEREF_2D:
                    operand = ((Siemens.Welrator.PlcLanguages.BlockLogic.IBaseStatement)plusStatement).Operands[0].Operand as IOperand;
                    if (IsDBAnyLocalPointer(operand as IInterfaceAccess))
                    {
                        return true;
                    }
                    break;
                default:
                    if (((Siemens.Welrator.PlcLanguages.BlockLogic.IBaseStatement)plusStatement).Operands != null)
                    {
                        for (int i = 0; i < ((Siemens.Welrator.PlcLanguages.BlockLogic.IBaseStatement)plusStatement).Operands.Length; i++)
                        {
                            Siemens.Welrator.PlcLanguages.BlockLogic.IReference reference = ((Siemens.Welrator.PlcLanguages.BlockLogic.IBaseStatement)plusStatement).Operands[i];
                            if (reference.Operand is IInterfaceAccess && IsDBAnyLocalPointer(reference.Operand as IInterfaceAccess) && plusStatement.StatementInfo.GetOperandInfo(i).ParamMode == Siemens.Welrator.PlcLanguages.BlockLogic.Mode.ptrParamTypeOut)
                            {
                                return true;
                            }
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Swaps each two-byte character when the target is little-endian, so the length is
        /// expected to be even. Without a swap the input array itself is returned, not a copy.
        /// </summary>
        internal static byte[] ConvertWStringBytes(byte[] S7InputString, bool targetIsLittle)
        {
            byte[] swappedBytes = new byte[S7InputString.Length];
            if (targetIsLittle)
            {
                byte b = 0;
                for (int i = 0; i < S7InputString.Length; i += 2)
                {
                    b = S7InputString[i];
                    swappedBytes[i] = S7InputString[i + 1];
                    swappedBytes[i + 1] = b;
                }
                return swappedBytes;
            }
            return S7InputString;
        }

        /// <summary>
        /// True when the operand is passed as an input or output block pointer.
        /// </summary>
        internal static bool isPtrDirectAccessUsed(Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement plusStatement, int operandIndex)
        {
            if (plusStatement.StatementInfo.GetOperandInfo(operandIndex).ParamMode == Siemens.Welrator.PlcLanguages.BlockLogic.Mode.ptrParamTypeInBlock || plusStatement.StatementInfo.GetOperandInfo(operandIndex).ParamMode == Siemens.Welrator.PlcLanguages.BlockLogic.Mode.ptrParamTypeOutBlock)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only IEC timer parameters qualify. For a standard FUP call, or for a type other than
        /// TIMER or COUNTER, the parameter must be a BIT that is read either by an edge detection
        /// or by an operation that needs the Q output. A TIMER or COUNTER typed parameter outside a
        /// standard FUP call always qualifies.
        /// </summary>
        internal static bool isIEC_TimerReadHandlingNecessary(Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement plusStatement, Siemens.Welrator.PlcLanguages.BlockLogic.ActualAccessInfo actualParameter, out bool isEdgeDetection, out bool isIECTimerQ_ReadNeeded)
        {
            PlusOperator opType;
            isEdgeDetection = false;
            isIECTimerQ_ReadNeeded = false;
            if (actualParameter.IsIECTIMER)
            {
                if ((plusStatement.Operation == PlusOperator.N_CALL_STANDARD_FUP) || (actualParameter.Type != TypeClass.COUNTER && actualParameter.Type != TypeClass.TIMER))
                {
                    if (actualParameter.Type != TypeClass.BIT)
                    {
                        return false;
                    }
                    isEdgeDetection = IsEdgeDetection(plusStatement.Operation, out opType);
                    if (!isEdgeDetection)
                    {
                        isIECTimerQ_ReadNeeded = IsIECTimerQ_ReadNeeded(plusStatement.Operation);
                        if (!isIECTimerQ_ReadNeeded)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same decision as the overload above, with the edge detection and Q-read flags dropped.
        /// </summary>
        internal static bool isIEC_TimerReadHandlingNecessary(Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement plusStatement, Siemens.Welrator.PlcLanguages.BlockLogic.ActualAccessInfo actualParameter)
        {
            bool isEdgeDetection;
            bool isIECTimerQ_ReadNeeded;
            if (isIEC_TimerReadHandlingNecessary(plusStatement, actualParameter, out isEdgeDetection, out isIECTimerQ_ReadNeeded))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Input arrays of BYTE, CHAR, USINT, SINT or BIT count as classic arrays.
        /// </summary>
        internal static bool isClassicCharOrByteArray(Siemens.Welrator.PlcLanguages.BlockLogic.ActualAccessInfo actualParameter)
        {
            if (actualParameter.ParameterArea == ParameterArea.PA_INPUT && actualParameter.Type == TypeClass.ARRAY)
            {
                if (actualParameter.ArrayMemberType == TypeClass.BYTE)
                {
                    return true;
                }
                if (actualParameter.ArrayMemberType == TypeClass.CHAR)
                {
                    return true;
                }
                if (actualParameter.ArrayMemberType == TypeClass.USINT)
                {
                    return true;
                }
                if (actualParameter.ArrayMemberType == TypeClass.SINT)
                {
                    return true;
                }
                if (actualParameter.ArrayMemberType == TypeClass.BIT)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only global arrays of BYTE or CHAR skip the local copy. The element type is taken from
        /// the absolute access when there is one, and from the member type data otherwise.
        /// </summary>
        internal static bool NoLocalCopyRequiredForParameterType(Siemens.Welrator.PlcLanguages.BlockLogic.ActualAccessInfo actualParameter)
        {
            IGlobalAccess globalAccess = actualParameter.Operand as IGlobalAccess;
            if (globalAccess == null)
            {
                return false;
            }
            if (globalAccess.Type.TypeClass == TypeClass.ARRAY)
            {
                TypeClass baseTypeClass;
                Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IAbsoluteGlobalAccessInternal absoluteGlobalAccessInternal = actualParameter.Operand as Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IAbsoluteGlobalAccessInternal;
                if (absoluteGlobalAccessInternal != null)
                {
                    baseTypeClass = absoluteGlobalAccessInternal.SubType.TypeClass;
                }
                else
                {
                    baseTypeClass = globalAccess.GetMember().TypeData.BaseOperandType;
                }
                if (baseTypeClass == TypeClass.BYTE || baseTypeClass == TypeClass.CHAR)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the size in bit of array of CHAR or BYTE
        /// </summary>
        public static int GetClassicCharOrByteArraySizeInBits(ISimaticStorage operand)
        {
            // A null operand gives -1, not a size.
            if (operand == null)
            {
                return -1;
            }
            // An absolute global access carries its own size. Any other access takes the size from
            // the member's memory layout.
            if (operand is IAbsoluteGlobalAccess)
            {
                return (int)operand.BitSize;
            }
            else
            {
                Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemoryLayout memoryLayout = operand.GetMember().MemoryLayout;
                return memoryLayout.Member.BitSize;
            }
        }
    }
}
