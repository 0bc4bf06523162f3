/*
 * Holds a 32-bit runtime id as one read-only value, builds it from words, bytes, simple type
 * classes or block classes, and reads its parts back. Every constructor ends in the uint
 * constructor. The typed constructors first compute a raw value and pass it through Modify, which
 * sets the array and reference modifier through RId.ResetModifier only when RId can decode the
 * value. The reading properties decode m_Value through RId again on each access, so they depend on
 * that value alone. Parse and ToString carry the value as eight hex digits, and equality, hashing
 * and the conversions all use the same value.
 */
using System;
using System.Globalization;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.RuntimeId;

namespace Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId
{
    /// <summary>
    /// The rid2, as its users build and read it: the 32-bit runtime id with its high and low words.
    /// The bits follow the encoding that <see cref="RId"/> decodes; simple types are 0x0200 in the
    /// high word and the type class in the low word, blocks hold their class in the top byte, the
    /// struct index in the next and the block number in the low word.
    /// </summary>
    public class RId2 : IEquatable<RId2>
    {
        /// <summary>The id of no type; it does not decode.</summary>
        public static readonly RId2 Undef = new RId2(0u);

        /// <summary>The id of an interface section line (lines written without a RID).</summary>
        public static readonly RId2 Section = new RId2(SectionValue);

        /// <summary>
        /// Builds Section, and IsValid and Kind compare against it before consulting RId, so this
        /// exact value always reports Section and is never valid.
        /// </summary>
        private const uint SectionValue = 0xFFFF0000;

        private readonly uint m_Value;

        /// <summary>
        /// Gives the value of Undef, 0, as a separate instance; == still finds them equal because
        /// Equals compares values.
        /// </summary>
        public RId2()
            : this(0u)
        {
        }

        public RId2(uint value)
        {
            m_Value = value;
        }

        /// <summary>
        /// In the default unchecked context the int keeps its bits, so -1 becomes 0xFFFFFFFF rather
        /// than failing.
        /// </summary>
        public RId2(int value)
            : this((uint)value)
        {
        }

        /// <summary>
        /// Copies the value; a null argument throws NullReferenceException when its field is read.
        /// </summary>
        public RId2(RId2 rid)
            : this(rid.m_Value)
        {
        }

        /// <summary>
        /// High goes to bits 16 to 31 and low to bits 0 to 15: (0x0200, 0x0005) gives 0x02000005.
        /// </summary>
        public RId2(ushort high, ushort low)
            : this(((uint)high << 16) | low)
        {
        }

        /// <summary>
        /// The two bytes form the low word, high byte first: (0x0200, 0x01, 0x02) gives 0x02000102.
        /// </summary>
        public RId2(ushort high, byte lowHigh, byte lowLow)
            : this(high, (ushort)((lowHigh << 8) | lowLow))
        {
        }

        public RId2(byte highHigh, byte highLow, ushort low)
            : this((ushort)((highHigh << 8) | highLow), low)
        {
        }

        /// <summary>
        /// The bytes run from most to least significant: (0x02, 0x09, 0xFF, 0x03) gives 0x0209FF03.
        /// </summary>
        public RId2(byte highHigh, byte highLow, byte lowHigh, byte lowLow)
            : this((ushort)((highHigh << 8) | highLow), lowHigh, lowLow)
        {
        }

        /// <summary>The id of a simple type, or of an array of it.</summary>
        public RId2(TypeClass type, bool isArray = false)
            : this(type, 0, isArray, RefToKind.None)
        {
        }

        /// <summary>
        /// The id of a simple type; STRING and WSTRING carry their length in the low word.
        /// </summary>
        public RId2(TypeClass type, ushort maxStringLength, bool isArray, RefToKind refTo)
            : this(Modify(SimpleTypeValue(type, maxStringLength), isArray, refTo))
        {
        }

        /// <summary>The id of a block of the given class and number.</summary>
        public RId2(BlockClass blockClass, ushort blockNumber, bool isLibBlock = false)
            : this(blockClass, 0, blockNumber, false, isLibBlock, RefToKind.None)
        {
        }

        /// <summary>
        /// Canonical folds the block class onto the name RId encodes first, so FB and FunctionBlock
        /// build the same id; Modify then sets the array and reference modifier.
        /// </summary>
        public RId2(BlockClass blockClass, byte structIndex, ushort blockNumber, bool isArray, bool isLibBlock, RefToKind refTo)
            : this(Modify(new RId(Canonical(blockClass), structIndex, blockNumber, isLibBlock), isArray, refTo))
        {
        }

        /// <summary>The id of a block of the model's block type.</summary>
        public RId2(global::Siemens.Welrator.Lang.Model.Idents.BlockType blockType, byte structIndex, ushort blockNumber, bool isArray, bool isLibBlock, RefToKind refTo)
            : this(ToBlockClass(blockType), structIndex, blockNumber, isArray, isLibBlock, refTo)
        {
        }

        /// <summary>The same id with its array and reference parts set anew.</summary>
        public RId2(RId2 rid, bool isArray, RefToKind refTo)
            : this(rid.m_Value, isArray, refTo)
        {
        }

        /// <summary>
        /// Unlike the uint constructor, this passes the value through Modify, so an existing
        /// modifier is replaced rather than combined; a value RId can't decode is kept unchanged.
        /// </summary>
        public RId2(uint rid, bool isArray, RefToKind refTo)
            : this(Modify(new RId(rid), isArray, refTo))
        {
        }

        public static RId2 Create(uint value)
        {
            return new RId2(value);
        }

        /// <summary>Reads the text <see cref="ToString"/> writes (hex, with or without 0x or 16#).</summary>
        public static RId2 Parse(string text)
        {
            // A null text becomes empty here, fails TryParse and ends in RidException with an
            // empty text in its message.
            string hex = (text ?? string.Empty).Trim();
            // 0x is matched in any case, 16# only as written; any other prefix or a sign reaches
            // TryParse and fails there.
            if (hex.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                hex = hex.Substring(2);
            }
            else if (hex.StartsWith("16#", StringComparison.Ordinal))
            {
                hex = hex.Substring(3);
            }
            uint value;
            // HexNumber takes no prefix, which is why it was stripped above; more than eight
            // significant digits overflow uint and fail too. '16#0200000A' gives 0x0200000A.
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                throw new RidException(string.Format(CultureInfo.InvariantCulture, "'{0}' is no RID.", text));
            }
            return new RId2(value);
        }

        /// <summary>
        /// 0x020A0010 has High 0x020A and Low 0x0010.
        /// </summary>
        public RIdWord High => new RIdWord((ushort)(m_Value >> 16));

        public RIdWord Low => new RIdWord((ushort)m_Value);

        /// <summary>
        /// RId decodes the value again on every access; properties that need several of its parts
        /// read it once into a local.
        /// </summary>
        private RId Decoded => new RId(m_Value);

        public bool IsValid => m_Value != SectionValue && Decoded.IsValid;

        public bool IsArray
        {
            get
            {
                var modifier = Decoded.Modifier;
                // ArrayOfReference counts as an array here but not as a reference in IsReference;
                // ReferenceToArray counts as both.
                return modifier == RidModifier.Array || modifier == RidModifier.ArrayOfReference || modifier == RidModifier.ReferenceToArray;
            }
        }

        public bool IsReference
        {
            get
            {
                var modifier = Decoded.Modifier;
                return modifier == RidModifier.Reference || modifier == RidModifier.ReferenceToArray;
            }
        }

        /// <summary>
        /// An id built with PointerTo or Regular also reads back as ReferenceTo, since Modify
        /// stores all three as the same reference modifier.
        /// </summary>
        public RefToKind RefTo => IsReference ? RefToKind.ReferenceTo : RefToKind.None;

        /// <summary>A library UDT, plain or as array, reference or both (high word 0x0208 to 0x0238).</summary>
        public bool IsLibStruct => ((ushort)High & 0xFFCF) == 0x0208;

        /// <summary>
        /// The mask ignores bit 5 of the high word, so 0x0218 and 0x0238 match; IsLibStruct's mask
        /// also ignores bit 4, which adds 0x0208 and 0x0228.
        /// </summary>
        public bool IsArrayOfLibUdt => ((ushort)High & 0xFFDF) == 0x0218;

        public bool IsFBT
        {
            get
            {
                BlockClass blockClass;
                // An id without a block class gives false instead of throwing.
                return Decoded.TryGetBlockClass(out blockClass) && blockClass == BlockClass.FunctionType;
            }
        }

        /// <summary>
        /// Section and ids RId can't decode have no block number; for the others RId's BlockNumber
        /// must not be negative.
        /// </summary>
        public bool HasBlockNumber => IsValid && Decoded.BlockNumber >= 0;

        /// <summary>
        /// Once HasBlockNumber holds, the number is taken straight from the low word.
        /// </summary>
        public ushort BlockNumber => HasBlockNumber ? (ushort)Low : (ushort)0;

        /// <summary>
        /// The index of a struct within its block (bits 16 to 23 of a block id), or of a library
        /// struct (the low byte of 0x0209FFxx); byte.MaxValue where the id has none.
        /// </summary>
        public byte StructIndex
        {
            get
            {
                // A library struct keeps its index in the low byte, so it is checked before RId's
                // StructIndex; a negative index from RId becomes 255.
                if (Kind == RIdKind.LibraryStruct)
                {
                    return Low.Low;
                }
                int index = Decoded.StructIndex;
                return index >= 0 ? (byte)index : byte.MaxValue;
            }
        }

        public RIdKind Kind
        {
            get
            {
                // The checks run from the most specific pattern down, and the first match decides
                // the kind.
                if (m_Value == SectionValue)
                {
                    return RIdKind.Section;
                }
                var rid = Decoded;
                if (!rid.IsValid)
                {
                    return RIdKind.Other;
                }
                // The mask drops the low byte and bit 20, so 0x0209FF05 and 0x0219FF05 both report
                // LibraryStruct.
                if ((m_Value & 0xFFEFFF00) == 0x0209FF00)
                {
                    return RIdKind.LibraryStruct;
                }
                // && binds tighter than ||: either a library struct by its high word, or a
                // UDT-class id of user-defined kind.
                if (IsLibStruct || rid.TypeClass == TypeClass.UDT && rid.Kind == DOLInternal.RuntimeId.Kind.UserDefined)
                {
                    return RIdKind.StructureDescriptor;
                }
                switch (rid.Kind)
                {
                    case DOLInternal.RuntimeId.Kind.Simple:
                        return RIdKind.Type;
                    case DOLInternal.RuntimeId.Kind.SystemDefined:
                        // A system-defined id is a Struct only for the SDT type class; every other
                        // class counts as a type.
                        return rid.TypeClass == TypeClass.SDT ? RIdKind.Struct : RIdKind.Type;
                    case DOLInternal.RuntimeId.Kind.LibraryDefined:
                        return RIdKind.LibraryType;
                    case DOLInternal.RuntimeId.Kind.UserDefined:
                        // A struct index above zero marks a struct inside the block; zero or a
                        // negative index names the block itself.
                        return rid.StructIndex > 0 ? RIdKind.Struct : RIdKind.Block;
                    default:
                        return RIdKind.Other;
                }
            }
        }

        public bool IsStructOrSection
        {
            get
            {
                var kind = Kind;
                return kind == RIdKind.Struct || kind == RIdKind.Section || kind == RIdKind.StructOrSection;
            }
        }

        /// <summary>The type class of the id without its array and reference parts.</summary>
        public TypeClass OperandType
        {
            get
            {
                // Nullable because the unwrapping calls return RId?. A reference is unwrapped
                // first and an array after that; if a step yields no value the result is UNKNOWN.
                RId? rid = Decoded;
                if (IsReference)
                {
                    rid = rid.Value.GetRIdOfReferencedType();
                }
                if (rid.HasValue && (rid.Value.Modifier == RidModifier.Array || rid.Value.Modifier == RidModifier.ArrayOfReference))
                {
                    rid = rid.Value.GetRIdOfArrayElementType();
                }
                return rid.HasValue ? rid.Value.TypeClass : TypeClass.UNKNOWN;
            }
        }

        /// <summary>The type class with arrays and references told apart from their elements.</summary>
        public TypeClass GetExtendedOperandType()
        {
            // Reference is tested before array, so a ReferenceToArray id gives REF while an
            // ArrayOfReference id gives ARRAY.
            if (IsReference)
            {
                return TypeClass.REF;
            }
            return IsArray ? TypeClass.ARRAY : OperandType;
        }

        public RId2 WithBlockNumber(ushort blockNumber)
        {
            // Keeps the whole high word, modifier included, and replaces the low word: 0x02010005
            // with 7 gives 0x02010007. The id is not checked to be a block.
            return new RId2((m_Value & 0xFFFF0000) | blockNumber);
        }

        public string ToDebugString()
        {
            // Shows the hex form followed by Kind and OperandType.
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}, {2})", this, Kind, OperandType);
        }

        public override string ToString()
        {
            // Always 0x and eight upper-case digits, a form Parse reads back.
            return "0x" + m_Value.ToString("X8", CultureInfo.InvariantCulture);
        }

        public bool Equals(RId2 other)
        {
            // A null other is unequal; two ids match when their 32-bit values do.
            return !ReferenceEquals(other, null) && other.m_Value == m_Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RId2);
        }

        public override int GetHashCode()
        {
            // Uses the value's bits as the hash, so ids that Equals finds equal hash alike.
            return (int)m_Value;
        }

        public static bool operator ==(RId2 x, RId2 y)
        {
            // Two nulls are equal; null and Undef are not, because Undef is an instance.
            return ReferenceEquals(x, null) ? ReferenceEquals(y, null) : x.Equals(y);
        }

        public static bool operator !=(RId2 x, RId2 y)
        {
            return !(x == y);
        }

        /// <summary>
        /// A null RId2 throws NullReferenceException here, even in an implicit conversion.
        /// </summary>
        public static implicit operator uint(RId2 rid)
        {
            return rid.m_Value;
        }

        public static explicit operator int(RId2 rid)
        {
            return (int)rid.m_Value;
        }

        public static explicit operator string(RId2 rid)
        {
            return rid.ToString();
        }

        public static explicit operator RId2(uint value)
        {
            return new RId2(value);
        }

        public static explicit operator RId2(int value)
        {
            return new RId2(value);
        }

        private static uint SimpleTypeValue(TypeClass type, ushort maxStringLength)
        {
            switch (type)
            {
                case TypeClass.STRING:
                    // STRING and WSTRING carry their own high words with the length in the low
                    // word, so a STRING of length 254 gives 0x020A00FE. Every other class puts its
                    // enum value in the low word under 0x0200, with the length ignored.
                    return 0x020A0000u | maxStringLength;
                case TypeClass.WSTRING:
                    return 0x020B0000u | maxStringLength;
                default:
                    return 0x02000000u | (ushort)type;
            }
        }

        private static uint Modify(uint value, bool isArray, RefToKind refTo)
        {
            return Modify(new RId(value), isArray, refTo);
        }

        /// <summary>Sets the array and reference parts of a decodable id; others stay as they are.</summary>
        private static uint Modify(RId rid, bool isArray, RefToKind refTo)
        {
            // An id RId can't decode, such as Undef, is returned as it is, because ResetModifier
            // needs a decodable id.
            if (!rid.IsValid)
            {
                return rid;
            }
            // ReferenceTo, PointerTo and Regular all mean a reference, and any other RefToKind,
            // None included, does not. An array that is also a reference gets ReferenceToArray;
            // ArrayOfReference is never produced here.
            bool isReference = refTo == RefToKind.ReferenceTo || refTo == RefToKind.PointerTo || refTo == RefToKind.Regular;
            var modifier = isArray
                ? (isReference ? RidModifier.ReferenceToArray : RidModifier.Array)
                : (isReference ? RidModifier.Reference : RidModifier.None);
            return RId.ResetModifier(rid, modifier);
        }

        private static BlockClass ToBlockClass(global::Siemens.Welrator.Lang.Model.Idents.BlockType blockType)
        {
            // Maps model block types onto the names Canonical produces; SDB, CB, MTH, Enum and any
            // other unlisted type become Undef, unlike BlockClassConversion.ToBlockClass.
            switch (blockType)
            {
                case global::Siemens.Welrator.Lang.Model.Idents.BlockType.UDT:
                    return BlockClass.DataType;
                case global::Siemens.Welrator.Lang.Model.Idents.BlockType.OB:
                case global::Siemens.Welrator.Lang.Model.Idents.BlockType.Organization:
                    return BlockClass.OrganizationBlock;
                case global::Siemens.Welrator.Lang.Model.Idents.BlockType.DB:
                case global::Siemens.Welrator.Lang.Model.Idents.BlockType.DataBlock:
                case global::Siemens.Welrator.Lang.Model.Idents.BlockType.GlobalDB:
                    return BlockClass.SharedData;
                case global::Siemens.Welrator.Lang.Model.Idents.BlockType.FC:
                    return BlockClass.Function;
                case global::Siemens.Welrator.Lang.Model.Idents.BlockType.SFC:
                    return BlockClass.SystemFunction;
                case global::Siemens.Welrator.Lang.Model.Idents.BlockType.FB:
                    return BlockClass.FunctionBlock;
                case global::Siemens.Welrator.Lang.Model.Idents.BlockType.SFB:
                    return BlockClass.SystemFunctionBlock;
                case global::Siemens.Welrator.Lang.Model.Idents.BlockType.FBT:
                    return BlockClass.FunctionType;
                case global::Siemens.Welrator.Lang.Model.Idents.BlockType.SDT:
                    return BlockClass.SystemDefinedStructure;
                case global::Siemens.Welrator.Lang.Model.Idents.BlockType.Class:
                    return BlockClass.Class;
                default:
                    return BlockClass.Undef;
            }
        }

        /// <summary>The block class under the name <see cref="RId"/> encodes.</summary>
        private static BlockClass Canonical(BlockClass blockClass)
        {
            // Folds each alias onto the one name RId encodes; an unlisted class passes through
            // unchanged.
            switch (blockClass)
            {
                case BlockClass.FB:
                case BlockClass.Fb:
                case BlockClass.FUNCTION_BLOCK:
                case BlockClass.BlockFB:
                    return BlockClass.FunctionBlock;
                case BlockClass.FC:
                case BlockClass.Fc:
                case BlockClass.FUNCTION:
                case BlockClass.Func:
                    return BlockClass.Function;
                case BlockClass.DB:
                case BlockClass.Db:
                case BlockClass.DataBlock:
                case BlockClass.Datablock:
                case BlockClass.GlobalDB:
                case BlockClass.GlobalDb:
                case BlockClass.BLOCK_DB:
                // Instance DBs fold onto SharedData too, so an instance DB and a global DB of the
                // same number build the same id.
                case BlockClass.InstanceDataBlock:
                case BlockClass.InstanceDb:
                case BlockClass.IDB:
                    return BlockClass.SharedData;
                case BlockClass.OB:
                case BlockClass.Ob:
                case BlockClass.Organization:
                case BlockClass.OrgBlock:
                    return BlockClass.OrganizationBlock;
                case BlockClass.UDT:
                case BlockClass.Udt:
                case BlockClass.Datatype:
                case BlockClass.UserDataType:
                case BlockClass.UserType:
                    return BlockClass.DataType;
                case BlockClass.SFB:
                    return BlockClass.SystemFunctionBlock;
                case BlockClass.SFC:
                    return BlockClass.SystemFunction;
                case BlockClass.FBT:
                case BlockClass.FunctionBlockTemplate:
                    return BlockClass.FunctionType;
                case BlockClass.SDT:
                case BlockClass.SystemDataType:
                    return BlockClass.SystemDefinedStructure;
                default:
                    return blockClass;
            }
        }
    }
}
