/*
 * Packs the identity of a type or block into one 32-bit value and decodes it into readable
 * properties. A raw value or the block constructor goes through InitializeProperties, which sets
 * Kind, TypeClass, Modifier, BlockNumber, StructIndex, StringLength and IsValid from the bits; the
 * value itself is readonly afterwards. Array and reference variants are made by toggling flag bits
 * or swapping the class nibble, each step yielding a new RId that is decoded again. Because arrays
 * decode as DINT and references as REF, the base type is recovered through
 * GetRIdOfArrayElementType, GetRIdOfReferencedType or ResetModifier. Equality and hashing use the
 * raw value.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOLInternal.RuntimeId
{
    /// <summary>
    /// Set by InitializeProperties: Simple for plain type codes, STRING and WSTRING; SystemDefined
    /// for SDT, SFC and SFB; LibraryDefined for the library selector codes and ANY; UserDefined for
    /// valid user block and OOP ids. Unknown is the zeroed default that most invalid ids keep.
    /// </summary>
    public enum Kind
    {
        Unknown,
        Simple,
        SystemDefined,
        UserDefined,
        LibraryDefined
    }

    /// <summary>
    /// Each modifier has its own bit pattern: in the system type space Array is the 0x00010000 or
    /// 0x00100000 flag (0x80 in the low word for ANY), Reference the 0x00200000 flag and
    /// ArrayOfReference the 0x03 top byte; for blocks and OOP types Array is 0x08000000 and the
    /// reference forms swap the class nibble. ReferenceToArray combines the array and reference
    /// encodings.
    /// </summary>
    public enum RidModifier
    {
        None = 0,

        /// <summary>
        /// array of: SomeType[...]; disambiguated in case of simple types as lib types are not contained in LogicalBlockType
        /// </summary>
        Array,
        ///<summary>
        /// ref to: pointer; as arrays have own type information we can use this flag exclusivly
        /// </summary>
        Reference,
        /// <summary>
        /// ref to array as we use ref() as cast we must be able to state "refTo array"
        /// </summary>
        ReferenceToArray,
        /// <summary>
        /// V5: - no BlockObject of Kind BK_ARRAY 
        /// - no SplArrayType
        /// - but only usage (&-cast, param decl)
        /// - DOL 1.0 "non arrayOfRef" data type 61
        /// </summary>
        ArrayOfReference
    }

    /// <summary>
    /// We shall never instantiate a RId which does not points to basic type (INT, DINT) (RemoveAndApplyRIdModifier?) 
    /// except in the case unknown RId =="Unknown"!
    /// </summary>

    public struct RId : IEquatable<RId>
    {
        // Class mask specific definitions.
        #region --- Class mask specific definitions ---

        private const UInt32 ClassMask = 0xF0000000;
        /// <summary>
        /// The whole top byte; inside class 0 only the byte values 0x02 (plain system type) and
        /// 0x03 (array of references to one) decode as valid.
        /// </summary>
        private const UInt32 ClassSubMask = 0xFF000000;


        // Definitions of the bits of SystemType class.
        private const UInt32 Class_SystemType = 0x00000000;
        /// <summary>
        /// Top byte of plain system, simple, string and library type ids; the 0x000F0000 nibble
        /// then selects the kind, e.g. 0x02050007 decodes as library FB with block number 7.
        /// </summary>
        private const UInt32 SubClass_SystemType = 0x02000000;
        /// <summary>
        /// Replacing the 0x02 top byte with this one turns a system type into an array of
        /// references to it, e.g. 0x02000005 becomes 0x03000005.
        /// </summary>
        private const UInt32 SubClass_ArrayOfRefToSystemType = 0x03000000;

        /// <summary>
        /// Marks a reference in the system type space; InitializeProperties clears it before
        /// reading the rest, so 0x02200005 decodes like 0x02000005 plus Modifier Reference.
        /// </summary>
        private const UInt32 SubClass_SystemType_ReferenceFlag = 0x00200000;
        /// <summary>
        /// Array flag for plain simple types and SDTs; it lands in the selector nibble, so
        /// 0x02010005 is read by the simple-type case 1 and then recognised as an array by its
        /// upper word 0x0201.
        /// </summary>
        private const UInt32 SubClass_SimpleType_ArrayFlag = 0x00010000;
        /// <summary>
        /// Array flag for strings, library types, SFC and SFB; it sits above the selector nibble,
        /// so 0x02150007 still decodes as library FB 7 and then as an array of it.
        /// </summary>
        private const UInt32 SubClass_Lib_ArrayFlag = 0x00100000; // CHARACTER_ARRAY...
        /// <summary>
        /// Non-zero bits here turn a simple-type id into an SDT numbered by the low word; an SDT
        /// number below 0x100 leaves these bits clear and the id decodes as a simple type code
        /// instead.
        /// </summary>
        private const UInt32 SubClass_Lib_SDTMask = 0x0000FF00;

        /// <summary>
        /// Definitions of the bits of BLOCK class.
        /// </summary>
        private const UInt32 Class_Block = 0x90000000;
        /// <summary>
        /// The reference and array-of-reference forms replace the 0x9 class nibble, so converting
        /// between forms is an XOR with the old nibble followed by an OR with the new one.
        /// </summary>
        private const UInt32 Class_RefToBlock = 0x50000000;
        private const UInt32 Class_ArrayOfRefToBlock = 0x40000000;

        /// <summary>
        /// Namespaces and classes built by the constructor use this class nibble, with the same
        /// three variants as blocks.
        /// </summary>
        private const UInt32 Class_OOP = 0xB0000000;
        private const UInt32 Class_RefToOOP = 0x70000000;
        private const UInt32 Class_ArrayOfRefToOOP = 0x60000000;

        /// <summary>
        /// Array flag for blocks and OOP types; it sits in the sub-type nibble above the highest
        /// sub-type 0x06, so the FB id 0x93000005 becomes the array 0x9B000005.
        /// </summary>
        private const UInt32 Class_Block_OOP_ArrayFlag = 0x08000000;

        #endregion

        /// <summary>
        /// The raw id; every property is derived from it in the constructor, and equality, hashing
        /// and the uint conversion read only this value.
        /// </summary>
        private readonly UInt32 m_RId;

        /// <summary>
        /// Accepts any 32-bit value; patterns the decoder does not recognise are reported through
        /// IsValid false and TypeClass UNKNOWN.
        /// </summary>
        public RId(UInt32 value)
            : this()
        {
            this.InitializeProperties(value);
            this.m_RId = value;
        }

        /// <summary>
        /// Create an RId.
        /// </summary>
        /// <param name="blockClass"></param>
        /// <param name="structIndex">E.g. datablocks are grouped within the same blockClass and blockNumber. Thus, the structIndex parameter must be used. 
        /// Other block types like functions (e.g. with class FB and a unique n°) and system types (e.g. IN_BOOL) have structIndex equal 0.</param>
        /// <param name="blockNumber"></param>
        /// <param name="isLibBlock"></param>
        public RId(BlockClass blockClass, byte structIndex, UInt16 blockNumber, bool isLibBlock = false)
            : this()
        {
            UInt32 value;
            bool blockSupported = true;
            // Cleared for system functions, system function blocks and SDTs, whose bits 16-23 hold
            // the type selector rather than a struct index.
            bool hasStructIndex = true;
            // Picks the base pattern: user blocks get a Block (0x9) or OOP (0xB) class nibble with
            // the sub-type next to it, library blocks a 0x02 top byte with the kind in the
            // 0x000F0000 nibble, and system functions and SDTs the system type space. Organization
            // blocks and shared data have no library form, and unlisted classes have no encoding;
            // both end as 0.
            switch (blockClass)
            {
                case BlockClass.DataType:
                    value = isLibBlock ? 0x02080000u : 0x91000000u;
                    break;
                case BlockClass.OrganizationBlock:
                    value = 0x95000000;
                    blockSupported = !isLibBlock;
                    break;
                case BlockClass.SharedData:
                    value = 0x92000000;
                    blockSupported = !isLibBlock;
                    break;
                case BlockClass.Function:
                    value = isLibBlock ? 0x02060000u : 0x94000000u;
                    break;
                case BlockClass.SystemFunction:
                    value = 0x02020000;
                    hasStructIndex = false;
                    break;
                case BlockClass.FunctionBlock:
                    value = isLibBlock ? 0x02050000u : 0x93000000u;
                    break;
                case BlockClass.SystemFunctionBlock:
                    value = 0x02030000;
                    hasStructIndex = false;
                    break;
                case BlockClass.NamespaceInstructionPackage:
                    // A non-library namespace is Class_OOP with sub-type 0, which
                    // TryGetTypeInfoFromOOPOrBlockRid accepts only under the OOP class nibble.
                    value = isLibBlock ? 0x020C0000u : Class_OOP;
                    break;
                case BlockClass.Class:
                    value = isLibBlock ? 0x020D0000u : 0xB1000000u;
                    break;
                case BlockClass.FunctionType:
                    value = isLibBlock ? 0x02040000u : 0x96000000u;
                    break;
                case BlockClass.SystemDefinedStructure:
                    value = SubClass_SystemType;
                    hasStructIndex = false;
                    break;
                default:
                    value = 0;
                    blockSupported = false;
                    break;
            }

            // Set block id
            if (blockSupported)
            {
                // The block number fills the low 16 bits; e.g. a non-library FB 5 gives
                // 0x93000005.
                value |= blockNumber;

                // Library ids keep their selector and flags in bits 16-21, so a struct index would
                // overwrite them and is dropped; e.g. a user DataType 10 with struct index 2 gives
                // 0x9102000A, which then decodes as TypeClass ANY with StructIndex 2.
                if (hasStructIndex && !isLibBlock)
                {
                    value |= ((UInt32)structIndex) << 16;
                }
            }
            else
            {
                // An unsupported class yields 0, which decodes as invalid because class 0 needs a
                // 0x02 or 0x03 top byte.
                value = 0;
            }

            this.InitializeProperties(value);
            this.m_RId = value;
        }

        public Kind Kind { get; private set; }

        /// <summary>
        /// Character count for STRING and WSTRING ids, including arrays, references and arrays of
        /// references to them; -1 for other ids.
        /// </summary>
        public Int32 StringLength { get; private set; }

        /// <summary>
        /// Low word for SDTs, library and system blocks and user blocks; -1 for simple types,
        /// strings, ANY and invalid ids.
        /// </summary>
        public Int32 BlockNumber { get; private set; }

        /// <summary>
        /// Bits 16-23 of a user block or OOP id when they turned TypeClass into ANY; -1 otherwise.
        /// </summary>
        public Int32 StructIndex { get; private set; }

        public RidModifier Modifier { get; private set; }

        /// <summary>
        /// For arrays and arrays of references this is DINT and for references REF, not the base
        /// type; the base class reappears only after the modifier is removed.
        /// </summary>
        public TypeClass TypeClass { get; private set; }

        /// <summary>
        /// False for patterns InitializeProperties cannot decode, including string lengths that
        /// SplStringTypeUtilities rejects.
        /// </summary>
        public bool IsValid { get; private set; }

        public RId? GetRIdOfArrayElementType()
        {
            // Only Array and ArrayOfReference have an element here; a ReferenceToArray must first
            // go through GetRIdOfReferencedType, as RemoveAllRIdModifier does.
            if (this.Modifier != RidModifier.Array && this.Modifier != RidModifier.ArrayOfReference)
            {
                return null;
            }

            // The 0xFFF00000 mask requires top byte 0x03 with the array and reference flags clear.
            // The element of an array of references is the reference itself, e.g. 0x03000005 gives
            // 0x02200005; XOR binds tighter than OR, so the old top byte is cleared before the new
            // bits are added.
            if ((this.m_RId & 0xFFF00000) == SubClass_ArrayOfRefToSystemType)
            {
                return new RId(
                    this.m_RId ^
                    SubClass_ArrayOfRefToSystemType |
                    SubClass_SystemType |
                    SubClass_SystemType_ReferenceFlag);
            }
            else if ((this.m_RId & ClassMask) == Class_ArrayOfRefToBlock)
            {
                // Same idea for blocks: the array of references 0x43000005 yields the reference
                // 0x53000005.
                return new RId(this.m_RId ^ Class_ArrayOfRefToBlock | Class_RefToBlock);
            }
            else if ((this.m_RId & ClassMask) == Class_ArrayOfRefToOOP)
            {
                return new RId(this.m_RId ^ Class_ArrayOfRefToOOP | Class_RefToOOP);
            }
            else if (this.Kind == Kind.LibraryDefined ||
                     (this.Kind == Kind.SystemDefined &&
                      !this.IsSDT() ||
                      this.StringLength >= 0))
            {
                // Reached for library types, SFC, SFB and strings, which carry the 0x00100000
                // array flag; an ANY array instead carries 0x80 in the low word, so 0x02090080
                // goes back to 0x02090000.
                if (!HasFlag(this.m_RId, SubClass_Lib_ArrayFlag) &&
                    (this.m_RId & 0x000F0000) == 0x00090000)
                {
                    // ANY
                    return new RId(this.m_RId ^ 0x00000080);
                }

                return new RId(this.m_RId ^ SubClass_Lib_ArrayFlag);
            }
            else if (this.Kind == Kind.Simple ||
                     this.IsSDT())
            {
                // Simple types and SDTs use the 0x00010000 flag, e.g. 0x02010005 returns
                // 0x02000005.
                return new RId(this.m_RId ^ SubClass_SimpleType_ArrayFlag);
            }
            else if (this.Kind == Kind.UserDefined)
            {
                // User blocks and OOP types clear Class_Block_OOP_ArrayFlag, e.g. 0x9B000005
                // returns 0x93000005.
                return new RId(this.m_RId ^ Class_Block_OOP_ArrayFlag);
            }

            return null;

        }

        public RId? GetRIdOfReferencedType()
        {
            if (this.Modifier != RidModifier.Reference && this.Modifier != RidModifier.ReferenceToArray)
            {
                return null;
            }

            // Outside the block and OOP classes a reference is just the 0x00200000 flag, so
            // clearing it keeps any array flag: the reference to array 0x02210005 returns the
            // array 0x02010005.
            if (this.Kind != Kind.UserDefined)
            {
                return new RId(this.m_RId ^ SubClass_SystemType_ReferenceFlag);
            }

            // Blocks and OOP types swap the class nibble back while keeping
            // Class_Block_OOP_ArrayFlag, so 0x5B000005 returns the array 0x9B000005.
            switch (this.m_RId & ClassMask)
            {
                case Class_RefToBlock:
                    return new RId(this.m_RId ^ Class_RefToBlock | Class_Block);

                case Class_RefToOOP:
                    return new RId(this.m_RId ^ Class_RefToOOP | Class_OOP);

                default:
                    return null;
            }
        }

        public BlockClass GetBlockClass()
        {
            BlockClass returnValue;

            if (TryGetBlockType(this, out returnValue))
            {
                return returnValue;
            }

            // Arrays and references decode as DINT or REF and fail here, so the modifier must be
            // reset first; e.g. 0x9B000005 throws while 0x93000005 gives FunctionBlock.
            throw new InvalidOperationException("Invalid BlockClass!");
        }

        /// <summary>
        /// Variant without exception; blockClass is Unknown when the result is false.
        /// </summary>
        public bool TryGetBlockClass(out BlockClass blockClass)
        {
            return TryGetBlockType(this, out blockClass);
        }

        #region Implicit conversion operator

        /// <summary>
        /// Implicit conversion to uint.
        /// </summary>
        /// <param name="rid"></param>
        /// <returns></returns>
        public static implicit operator uint(RId rid)
        {
            // Lets the modifier helpers work on the raw bits through (UInt32)rid.
            return rid.m_RId;
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Removes all modifiers of a rid and applys an new one, iff the modifier is supported.
        /// </summary>
        /// <param name="modifier"></param>
        /// <param name="rid"></param>
        /// <returns></returns>
        public static RId ResetModifier(RId rid, RidModifier modifier = RidModifier.None)
        {
            // E.g. resetting the FB array 0x9B000005 to Reference first strips it to 0x93000005
            // and then gives 0x53000005; an id whose modifier cannot be stripped raises
            // TypeSystemException.
            return RemoveAndApplyRIdModifier(rid, modifier);
        }

        private static RId RemoveAllRIdModifier(RId rid)
        {
            RId? revertedRid;

            switch (rid.Modifier)
            {
                case RidModifier.None:
                    revertedRid = rid;
                    break;
                case RidModifier.Array:
                    revertedRid = rid.GetRIdOfArrayElementType();
                    break;
                case RidModifier.Reference:
                    revertedRid = rid.GetRIdOfReferencedType();
                    break;
                case RidModifier.ReferenceToArray:
                    revertedRid = rid.GetRIdOfReferencedType();
                    // A reference to an array is undone in the reverse order of how
                    // RemoveAndApplyRIdModifier builds it: reference first, then the array.
                    revertedRid = revertedRid == null ? (RId?)null : revertedRid.Value.GetRIdOfArrayElementType();
                    break;
                case RidModifier.ArrayOfReference:
                    revertedRid = rid.GetRIdOfArrayElementType();
                    // An array of references yields a reference element, which is then
                    // dereferenced.
                    revertedRid = revertedRid == null ? (RId?)null : revertedRid.Value.GetRIdOfReferencedType();
                    break;
                default:
                    throw new TypeSystemException(string.Format("Unknown RIdModifier {0} for RId {1}", rid.Modifier, rid));
            }

            // The result must be unmodified; a null from a getter or a leftover modifier means the
            // bits matched no known form.
            if (revertedRid == null || revertedRid.Value.Modifier != RidModifier.None)
            {
                throw new TypeSystemException(string.Format("Could not remove all modifications of {0}", rid));
            }

            return revertedRid.Value;
        }

        private static RId RemoveAndApplyRIdModifier(RId rid, RidModifier modifier)
        {
            // Stripping first gives the helpers below an unmodified id, which
            // ApplyArrayOfReferenceModifier requires and ApplyArrayModifier accepts.
            rid = (rid.Modifier != RidModifier.None) ? RemoveAllRIdModifier(rid) : rid;

            switch (modifier)
            {
                case RidModifier.None:
                    return rid;
                case RidModifier.Array:
                    return ApplyArrayModifier(rid);
                case RidModifier.Reference:
                    return ApplyReferenceModifier(rid);
                case RidModifier.ReferenceToArray:
                    // The array must come first: ApplyReferenceModifier accepts an Array input and
                    // turns it into ReferenceToArray, while ApplyArrayModifier rejects a
                    // Reference.
                    RId returnRid = ApplyArrayModifier(rid);
                    return ApplyReferenceModifier(returnRid);
                case RidModifier.ArrayOfReference:
                    return ApplyArrayOfReferenceModifier(rid);
                default:
                    throw new TypeSystemException(string.Format("Unknown RIdModifier {0} for RId {1}", rid.Modifier, rid));

            }
        }

        private static RId ApplyArrayOfReferenceModifier(RId rid)
        {
            if (rid.Modifier != RidModifier.None)
            {
                throw new ArgumentException(string.Format("Could not apply array of reference modifier. {0} is already modified.", rid));
            }

            if (rid.Kind == Kind.UserDefined)
            {
                // User ids move from Block or OOP to the matching array-of-reference nibble, e.g.
                // 0x93000005 becomes 0x43000005.
                UInt32 withoutClassMask = (UInt32)rid & ClassMask;
                if (withoutClassMask == Class_Block)
                {
                    return new RId(((UInt32)rid ^ Class_Block) | Class_ArrayOfRefToBlock);
                }
                else if (withoutClassMask == Class_OOP)
                {
                    return new RId(((UInt32)rid ^ Class_OOP) | Class_ArrayOfRefToOOP);
                }
            }
            else
            {
                // Other ids swap the 0x02 top byte for 0x03 by XOR then OR, e.g. library FB
                // 0x02050007 becomes 0x03050007.
                return new RId(((UInt32)rid ^ SubClass_SystemType) | SubClass_ArrayOfRefToSystemType);
            }

            throw new TypeSystemException(string.Format("Could not apply modifier for {0}. Unknown RId!", rid));
        }

        private static RId ApplyArrayModifier(RId rid)
        {
            // Returns an existing array unchanged; any other modifier raises ArgumentException.
            if (rid.Modifier == RidModifier.Array)
            {
                return rid;
            }

            if (rid.Modifier != RidModifier.None)
            {
                throw new ArgumentException(string.Format("Could not apply reference modifier. {0} is already modified.", rid));
            }
            if (rid.Kind == Kind.UserDefined)
            {
                // User ids set Class_Block_OOP_ArrayFlag, e.g. 0x93000005 becomes 0x9B000005.
                return new RId((UInt32)rid | Class_Block_OOP_ArrayFlag);
            }
            else if (rid.Kind == Kind.LibraryDefined ||
                     (rid.Kind == Kind.Simple && rid.StringLength > -1) ||
                     (rid.Kind == Kind.SystemDefined && rid.TypeClass != TypeClass.SDT))
            {
                // Strings, library types, SFC and SFB take the 0x00100000 flag; library ANY
                // instead sets 0x80 in the low word, which InitializeProperties reads back as an
                // ANY array.
                if (rid.Kind == Kind.LibraryDefined && rid.TypeClass == TypeClass.ANY)
                {
                    return new RId((UInt32)rid | 0x80);
                }
                else
                {
                    return new RId((UInt32)rid | SubClass_Lib_ArrayFlag);
                }
            }
            else
            {
                // Every other id, such as a plain simple type or an SDT, takes the 0x00010000
                // flag, e.g. 0x02000005 becomes 0x02010005.
                return new RId((UInt32)rid | SubClass_SimpleType_ArrayFlag);
            }

        }

        private static RId ApplyReferenceModifier(RId rid)
        {
            if (rid.Modifier == RidModifier.Reference)
            {
                return rid;
            }

            // Accepts unmodified ids and arrays; ReferenceToArray and ArrayOfReference raise
            // ArgumentException.
            if (rid.Modifier != RidModifier.None && rid.Modifier != RidModifier.Array)
            {
                throw new ArgumentException(string.Format("Could not apply reference modifier. {0} is already modified as reference.", rid));
            }

            if (rid.Kind != Kind.UserDefined)
            {
                // Ids outside the user classes just gain the 0x00200000 flag, so the array
                // 0x02010005 becomes the reference-to-array 0x02210005.
                return new RId((UInt32)rid | SubClass_SystemType_ReferenceFlag);
            }

            UInt32 withoutClassMask = (UInt32)rid & ClassMask;

            // User ids move to the reference class nibble and keep any array flag, e.g. 0x93000005
            // becomes 0x53000005 and 0x9B000005 becomes 0x5B000005.
            if (withoutClassMask == Class_Block)
            {
                return new RId(((UInt32)rid ^ Class_Block) | Class_RefToBlock);
            }
            else if (withoutClassMask == Class_OOP)
            {
                return new RId(((UInt32)rid ^ Class_OOP) | Class_RefToOOP);
            }

            throw new TypeSystemException(string.Format("Could not apply modifier for {0}. Unknown RId!", rid));
        }

        /// <summary>
        /// True only if every bit of flag is set, so a multi-bit mask needs all its bits.
        /// </summary>
        private static bool HasFlag(UInt32 value, UInt32 flag)
        {
            return ((value & flag) == flag);
        }

        private void InitializeProperties(UInt32 value)
        {
            // Starts valid and with -1 for the optional numbers, and invalid paths clear IsValid.
            // Kind and Modifier are not set here, so they keep the zeroed Unknown and None from
            // the constructors' this() call unless a branch assigns them.
            this.IsValid = true;
            this.StringLength = -1;
            this.BlockNumber = -1;
            this.StructIndex = -1;
            // The top nibble splits the space: 0 for system, simple and library types, the Block
            // and OOP nibbles and their reference forms for user types, and anything else is
            // invalid.
            switch (value & ClassMask)
            {
                case 0:
                    {
                        UInt32 subClass = value & ClassSubMask;

                        if (subClass != RId.SubClass_SystemType &&
                            subClass != RId.SubClass_ArrayOfRefToSystemType)
                        {
                            this.TypeClass = TypeClass.UNKNOWN;
                            this.IsValid = false;
                            break;
                        }

                        // The reference flag is removed before the selector switch so the
                        // remaining bits decode as the referenced type; the modifier may still be
                        // refined further down.
                        if (HasFlag(value, RId.SubClass_SystemType_ReferenceFlag))
                        {
                            this.Modifier = RidModifier.Reference;

                            //unset bit for next switch
                            value ^= RId.SubClass_SystemType_ReferenceFlag;
                        }

                        // An array of references takes precedence over a reference flag found
                        // above.
                        if (subClass == RId.SubClass_ArrayOfRefToSystemType)
                        {
                            this.Modifier = RidModifier.ArrayOfReference;
                        }

                        bool hasBlockNo = true;
                        // Bits 16-19 select the kind of type; the simple-type case covers both 0
                        // and 1 because 1 is the simple-type array flag.
                        switch (value & 0x000F0000)
                        {
                            case 0x00000000:
                            case 0x00010000: // Simple types
                                // Any bit in 0xFF00 means an SDT numbered by the low word;
                                // otherwise the low word is the type code itself, e.g. 0x02000005
                                // gives TypeClass cast from 5 and no block number.
                                if ((value & RId.SubClass_Lib_SDTMask) != 0)
                                {
                                    this.TypeClass = TypeClass.SDT;
                                    this.BlockNumber = this.GetValueOfLowWord(value);
                                    this.Kind = Kind.SystemDefined;
                                }
                                else
                                {
                                    this.TypeClass = (TypeClass)(value & 0xFFFF);
                                    this.Kind = Kind.Simple;

                                    hasBlockNo = false;
                                }
                                break;
                            case 0x00020000:
                                this.TypeClass = TypeClass.SFC;
                                this.Kind = Kind.SystemDefined;
                                break;
                            case 0x00030000:
                                this.TypeClass = TypeClass.SFB;
                                this.Kind = Kind.SystemDefined;
                                break;
                            case 0x00040000:
                                this.TypeClass = TypeClass.FCT;
                                this.Kind = Kind.LibraryDefined;
                                break;
                            case 0x00050000:
                                this.TypeClass = TypeClass.FB;
                                this.Kind = Kind.LibraryDefined;
                                break;
                            case 0x00060000:
                                this.TypeClass = TypeClass.FC;
                                this.Kind = Kind.LibraryDefined;
                                break;
                            case 0x00080000:
                                this.TypeClass = TypeClass.UDT;
                                this.Kind = Kind.LibraryDefined;
                                break;
                            case 0x00090000:
                                this.TypeClass = TypeClass.ANY;
                                this.Kind = Kind.LibraryDefined;
                                hasBlockNo = false;

                                // ANY carries no block number; 0x80 in the low word marks an ANY
                                // array, while without it the library array flag or an earlier
                                // modifier makes the id invalid, leaving Kind as LibraryDefined.
                                if (HasFlag(value, 0x00000080))
                                {
                                    this.TypeClass = TypeClass.DINT;
                                    this.Modifier = RidModifier.Array;
                                }
                                else if (HasFlag(value, RId.SubClass_Lib_ArrayFlag) || Modifier != RidModifier.None)
                                {
                                    this.IsValid = false;
                                    this.TypeClass = TypeClass.UNKNOWN;

                                    return;
                                }

                                break;
                            case 0x000C0000:
                                this.TypeClass = TypeClass.NAMESPACE;
                                this.Kind = Kind.LibraryDefined;
                                break;
                            case 0x000D0000:
                                this.TypeClass = TypeClass.CLASS;
                                this.Kind = Kind.LibraryDefined;
                                break;
                            case 0x000A0000:
                                {
                                    // STRING
                                    ushort stringLen = GetValueOfLowWord(value);
                                    // The low word is the string length; a length
                                    // SplStringTypeUtilities rejects makes the id invalid.
                                    if (!SplStringTypeUtilities.Instance.IsValidStringLength(stringLen))
                                    {
                                        this.IsValid = false;
                                        this.TypeClass = TypeClass.UNKNOWN;
                                        StringLength = -1;
                                        return;
                                    }
                                    this.TypeClass = TypeClass.STRING;
                                    this.Kind = Kind.Simple;
                                    hasBlockNo = false;
                                    StringLength = stringLen;
                                }
                                break;
                            case 0x000B0000:
                                {
                                    // WSTRING
                                    ushort wstringLen = GetValueOfLowWord(value);
                                    // Same as STRING, but checked against the WSTRING length
                                    // range.
                                    if (!SplStringTypeUtilities.Instance.IsValidWStringLength(wstringLen))
                                    {
                                        this.IsValid = false;
                                        this.TypeClass = TypeClass.UNKNOWN;
                                        StringLength = -1;
                                        return;
                                    }
                                    this.TypeClass = TypeClass.WSTRING;
                                    this.Kind = Kind.Simple;
                                    hasBlockNo = false;
                                    StringLength = wstringLen;
                                }
                                break;
                            // Selector values 0x7, 0xE and 0xF have no meaning here.
                            default:
                                this.IsValid = false;
                                this.TypeClass = TypeClass.UNKNOWN;

                                return;
                        }

                        // Library and system blocks take the low word as block number; for SDTs
                        // this repeats the value already set.
                        if (hasBlockNo)
                        {
                            this.BlockNumber = this.GetValueOfLowWord(value);
                        }

                        // Arrays are detected after the switch from the library flag or the upper
                        // word 0x02010000, read with the reference flag already cleared; a
                        // reference found earlier then becomes ReferenceToArray, and the TypeClass
                        // becomes DINT before the checks below may change it to REF.
                        if (RId.HasFlag(value, RId.SubClass_Lib_ArrayFlag) ||
                            (value & 0xFFFF0000) == 0x02010000)
                        {
                            this.TypeClass = TypeClass.DINT;
                            var modifier = this.Modifier == RidModifier.Reference ? RidModifier.ReferenceToArray : RidModifier.Array;
                            this.Modifier = modifier;

                        }
                        // References report REF and arrays of references DINT, hiding the base
                        // type decoded above.
                        if (this.Modifier == RidModifier.Reference ||
                            this.Modifier == RidModifier.ReferenceToArray)
                        {
                            this.TypeClass = TypeClass.REF;
                        }

                        if (this.Modifier == RidModifier.ArrayOfReference)
                        {
                            this.TypeClass = TypeClass.DINT;
                        }


                    } break;
                case Class_ArrayOfRefToBlock:
                case Class_RefToBlock:
                case Class_ArrayOfRefToOOP:
                case Class_RefToOOP:
                case Class_Block:
                case Class_OOP:
                    {
                        TypeClass typeClass;
                        RidModifier modifier;
                        int structIndex;
                        Kind kind;

                        // User block and OOP ids in every variant are decoded by
                        // TryGetTypeInfoFromOOPOrBlockRid; a false result marks the id invalid.
                        if (TryGetTypeInfoFromOOPOrBlockRid(value, out typeClass, out modifier, out structIndex, out kind))
                        {
                            // The decoded class is kept only for unmodified ids; arrays and arrays
                            // of references show DINT, references REF.
                            switch (modifier)
                            {
                                case RidModifier.None:
                                    this.TypeClass = typeClass;
                                    break;
                                case RidModifier.Array:
                                    this.TypeClass = TypeClass.DINT;
                                    break;
                                case RidModifier.Reference:
                                    this.TypeClass = TypeClass.REF;
                                    break;
                                case RidModifier.ReferenceToArray:
                                    this.TypeClass = TypeClass.REF;
                                    break;
                                case RidModifier.ArrayOfReference:
                                    this.TypeClass = TypeClass.DINT;
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException("value");
                            }

                            // The block number is the low word, e.g. 5 for 0x9B000005.
                            this.BlockNumber = this.GetValueOfLowWord(value);
                            this.Modifier = modifier;
                            this.StructIndex = structIndex == 0 ? -1 : structIndex; // DataBlocks have index 0. In case of single datablocks no structIndex is used.
                            this.Kind = kind;
                        }
                        else
                        {
                            this.TypeClass = TypeClass.UNKNOWN;
                            this.IsValid = false;
                        }


                    } break;
                default:
                    this.TypeClass = TypeClass.UNKNOWN;
                    this.IsValid = false;
                    break;
            }
        }

        private static bool TryGetTypeInfoFromOOPOrBlockRid(UInt32 value, out TypeClass typeClass, out RidModifier ridModifier, out int structIndex, out Kind kind)
        {
            typeClass = TypeClass.UNKNOWN;
            ridModifier = RidModifier.None;
            structIndex = -1;
            kind = Kind.Unknown;

            const UInt32 SubType_Namespace = 0x00000000;
            const UInt32 SubType_DataType = 0x01000000;
            const UInt32 SubType_SharedData = 0x02000000;
            const UInt32 SubType_FunctionBlock = 0x03000000;
            const UInt32 SubType_Function = 0x04000000;
            const UInt32 SubType_OrganizationBlock = 0x05000000;
            const UInt32 SubType_FunctionType = 0x06000000;

            // The 0x08000000 bit read into isLibBlock is Class_Block_OOP_ArrayFlag; it is cleared
            // before the sub-type switch so the FB array 0x9B000005 still reads sub-type 3.
            bool isLibBlock = HasFlag(value, Class_Block_OOP_ArrayFlag);
            if (isLibBlock)
            {
                value ^= Class_Block_OOP_ArrayFlag;
            }

            bool isOopType = IsOOPType(value);

            uint oop_or_block_modifier = value & ClassMask;
            // The class nibble gives the modifier, and the flag turns Block or OOP into Array and
            // a reference into ReferenceToArray; an array of references ignores it.
            switch (oop_or_block_modifier)
            {
                case Class_RefToBlock:
                case Class_RefToOOP:
                    ridModifier = isLibBlock ? RidModifier.ReferenceToArray : RidModifier.Reference;
                    break;
                case Class_ArrayOfRefToBlock:
                case Class_ArrayOfRefToOOP:
                    ridModifier = RidModifier.ArrayOfReference;
                    break;
                case Class_Block:
                case Class_OOP:
                    ridModifier = isLibBlock ? RidModifier.Array : RidModifier.None;
                    break;
                default:
                    {
                        return false;
                    }
            }

            // Sub-type 0 is valid only under OOP, as a namespace, and sub-type 1 reads as CLASS
            // under OOP and UDT under Block; sub-type 7 is rejected.
            switch (value & 0x0F000000)
            {
                case SubType_Namespace:
                    if (isOopType)
                    {
                        typeClass = TypeClass.NAMESPACE;
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case SubType_DataType:
                    typeClass = isOopType ? TypeClass.CLASS : TypeClass.UDT;
                    break;
                case SubType_SharedData:
                    typeClass = TypeClass.DB;
                    break;
                case SubType_FunctionBlock:
                    typeClass = TypeClass.FB;
                    break;
                case SubType_Function:
                    typeClass = TypeClass.FC;
                    break;
                case SubType_OrganizationBlock:
                    typeClass = TypeClass.OB;
                    break;
                case SubType_FunctionType:
                    typeClass = TypeClass.FCT;
                    break;
                default:
                    return false;
            }

            // A non-zero struct index in bits 16-23 turns the class into ANY and is reported, e.g.
            // 0x9102000A gives ANY with struct index 2; UDT ids with 0xFD, 0xFE or 0xFF keep UDT
            // and report no index.
            int tmpStructIndex = (int)((value & 0x00FF0000) >> 16);
            if (tmpStructIndex > 0 &&
                (typeClass != TypeClass.UDT ||
                 (tmpStructIndex != 0xFD && tmpStructIndex != 0xFE && 
                  tmpStructIndex != 0xFF))) /* Does not apply for 253, 254 und 255 as they are  no instancedbs as such, but data area like class data and oop instance member blocks*/
            {
                typeClass = TypeClass.ANY;
                structIndex = tmpStructIndex;
            }

            kind = Kind.UserDefined;
            return true;
        }

        /// <summary>
        /// True for the three OOP class nibbles 0xB, 0x7 and 0x6.
        /// </summary>
        private static bool IsOOPType(UInt32 value)
        {
            switch (value & ClassMask)
            {
                case RId.Class_RefToOOP:
                case RId.Class_ArrayOfRefToOOP:
                case RId.Class_OOP:
                    return true;
            }
            return false;
        }

        private UInt16 GetValueOfLowWord(UInt32 value)
        {
            return (ushort)value;
        }

        /// <summary>
        /// Reads the raw bits instead of TypeClass, which is DINT for an SDT array; both the plain
        /// 0x0200 and the array 0x0201 upper words count when bits 0xFF00 are set, while a
        /// reference 0x0220 does not.
        /// </summary>
        private bool IsSDT()
        {
            var upperWord = this.m_RId & 0xFFFF0000;

            return ((upperWord == RId.SubClass_SystemType || upperWord == 0x02010000) && 
                    (this.m_RId & RId.SubClass_Lib_SDTMask) != 0) ? true : false;
        }

        private bool TryGetBlockType(RId rid, out BlockClass type)
        {

            // An ANY from a struct-indexed block is decoded again with bits 16-23 cleared, so
            // 0x9102000A maps to DataType like 0x9100000A; the check uses the rid parameter, not
            // this.
            if (rid.TypeClass == TypeClass.ANY)
            {
                rid = new RId((UInt32)rid ^ ((UInt32)rid & 0xFF0000));
            }

            // Only block-like classes map; simple types, strings, DINT from arrays and REF from
            // references give Unknown and false.
            switch (rid.TypeClass)
            {
                case TypeClass.FCT:
                    type = BlockClass.FunctionType;
                    return true;
                case TypeClass.FB:
                    type = BlockClass.FunctionBlock;
                    return true;
                case TypeClass.SFB:
                    type = BlockClass.SystemFunctionBlock;
                    return true;
                case TypeClass.NAMESPACE:
                    type = BlockClass.NamespaceInstructionPackage;
                    return true;
                case TypeClass.CLASS:
                    type = BlockClass.Class;
                    return true;
                case TypeClass.SDB:
                    type = BlockClass.SystemData;
                    return true;
                case TypeClass.DB:
                    type = BlockClass.SharedData;
                    return true;
                case TypeClass.OB:
                    type = BlockClass.OrganizationBlock;
                    return true;
                case TypeClass.UDT:
                    type = BlockClass.DataType;
                    return true;
                case TypeClass.SDT:
                    type = BlockClass.SystemDefinedStructure;
                    return true;
                case TypeClass.FC:
                    type = BlockClass.Function;
                    return true;
                case TypeClass.SFC:
                    type = BlockClass.SystemFunction;
                    return true;
                default:
                    type = BlockClass.Unknown;
                    return false;
            }
        }
        /// <summary>
        /// Compares two Rids
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(RId other)
        {
            // Compares raw bits only; since every property derives from them, equal ids decode
            // identically.
            return this == other;
        }

        public override bool Equals(Object obj)
        {
            // A boxed RId is unboxed and compared; null or any other type gives false.
            if (!(obj is RId))
            {
                return false;
            }
            return this.m_RId == ((RId)obj).m_RId;
        }

        public override int GetHashCode()
        {
            // Hashes the raw value, so it agrees with == and both Equals overloads.
            return this.m_RId.GetHashCode();
        }

        /// <summary>
        /// A provided operator overload is used to perform an equality comparison. This overload is used instead
        /// as it avoids additonal reference comparisons and type castings which are necessary. However, in terms
        /// of intention it means exactly the same. The method can be used wherever an equality comparison is performed.
        /// </summary>
        /// <param name="x">Rid of the first type or block that should be compared to y</param>
        /// <param name="y">Rid of the second type or block that should be compared to x</param>
        /// <returns>True, if both Rids are equal and otherwise false</returns>
        public static bool operator ==(RId x, RId y)
        {
            return x.m_RId == y.m_RId;
        }

        /// <summary>
        /// A provided operator overload is used to perform an equality comparison. This overload is used instead
        /// as it avoids additonal reference comparisons and type castings which are necessary. However, in terms
        /// of intention it means exactly the same. The method can be used wherever an equality comparison is performed.
        /// </summary>
        /// <param name="x">Rid of the first type or block that should be compared to y</param>
        /// <param name="y">Rid of the second type or block that should be compared to x</param>
        /// <returns>True, if both Rids are different and otherwise false</returns>
        public static bool operator !=(RId x, RId y)
        {
            return !(x == y);
        }
        #endregion
    }
}
