/*
 * Builds a static table of built-in type descriptors, indexed by TypeClass value, and answers
 * lookups against it. The static constructor first registers the basic types with a bit size,
 * flags and a default-value literal, then registers the derived types, each copying size, flags
 * and default from an already registered parent. Every derived entry records two links: its direct
 * parent in DerivedFrom, and the basic type at the root of its chain in BaseOperandType. The
 * static helpers read the finished table to return a descriptor, its root or parent type, its
 * default literal, or a map of types whose widened size differs from their declared size.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    /// <remarks>Immutable class</remarks>
    sealed class PredefinedType : TypeData, ISplSwType
    {
        #region Types

        /// <summary>
        /// Holds the direct parent's TypeClass for derived types; basic types keep byte.MaxValue
        /// here, so DerivedFrom on a basic type returns (TypeClass)255 rather than a real parent.
        /// </summary>
        readonly byte m_DerivedType;
        /// <summary>
        /// Stored as a byte, so every TypeClass registered here must fit in 0..255; for basic types
        /// it equals the type's own TypeClass, for derived types it is the root basic type.
        /// </summary>
        readonly byte m_BaseOperandType;
        /// <summary>
        /// Never null, because both constructors coalesce a missing default to string.Empty.
        /// </summary>
        readonly string m_TypeDefaultValue;
        #endregion

        #region Constructors
        // Basic Type
        public PredefinedType(TypeClass op, ushort bitSize, TypeFlags typeFlags, string typeDefaultValue = null)
          : base(op, bitSize, typeFlags)
        {
            // A null default, as given for S7STRUCT, S7POINTER or the SDT block types, becomes an
            // empty string here, so TypeDefaultValue never returns null for a constructed
            // instance.
            m_TypeDefaultValue = typeDefaultValue ?? string.Empty;
            // Marks the entry as basic; the derived constructor runs this constructor first and
            // then overwrites both link fields.
            m_DerivedType = byte.MaxValue;
            m_BaseOperandType = (byte)op;
        }

        // Derived Type
        public PredefinedType(TypeClass op, PredefinedType baseType, TypeFlags additionalFlags)
          : this(op, (ushort) baseType.ElementBitSize, (TypeFlags)((ushort)baseType.TypeFlags | (ushort)additionalFlags | (ushort)TypeFlags.IsPredefinedResolved), baseType.TypeDefaultValue)
        {
            // Takes the parent's own TypeClass as the direct link, while the next assignment
            // copies the parent's root. For example, AOM_AID_SUBMODULE gets DerivedFrom =
            // AOM_AID_MODULE but BaseOperandType = S7DWORD, reached through AOM_AID_MODULE,
            // AOM_AID_DEVICE and AOM_AID.
            m_DerivedType    = (byte)baseType.OperandType;
            m_BaseOperandType = (byte)baseType.BaseOperandType;
        }

        /// <summary>
        /// Copy constructor used by Clone; it copies the link fields and default literal directly,
        /// so a clone reports the same root, parent and default as its source.
        /// </summary>
        public PredefinedType(PredefinedType pdT)
          : base(pdT)
        {
            m_DerivedType = pdT.m_DerivedType;
            m_BaseOperandType = pdT.m_BaseOperandType;
            m_TypeDefaultValue = pdT.m_TypeDefaultValue;
        }
        #endregion

        #region Properties
        public override string TypeDefaultValue
        {
            get { return m_TypeDefaultValue; }
        }

        public override TypeClass BaseOperandType
        {
            get { return (TypeClass)m_BaseOperandType; }
        }

        /// <summary>
        /// For a basic type this yields (TypeClass)255, which callers such as GetBaseType pass
        /// through unchanged.
        /// </summary>
        public TypeClass DerivedFrom
        {
            get { return (TypeClass)m_DerivedType; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Leaves this instance unchanged: it wraps a copy in a TypeDataElementary, marks that copy
        /// invalid and returns it, so the shared entry in the table is never altered.
        /// </summary>
        public override ITypeDataPrivate SetToInvalid(CompilerMessage error, TypeErrorCategory errorCategory)
        {
            var td = new TypeDataElementary(this);
            td.SetToInvalid(error, errorCategory);
            return td;
        }

        /// <summary>
        /// Only BOOL is affected; any other type returns this instance unchanged.
        /// </summary>
        public override ITypeDataPrivate UpdateByteBool(uint boolBitSize)
        {
            if (OperandType != TypeClass.S7BOOL)
                return this;

            // A BOOL whose storage is anything other than one bit, including zero, is swapped for
            // the factory's byte-sized BOOL type.
            if (boolBitSize != 1)
                return TypeDataFactory.Instance.ByteBoolType;

            // Returns the registered table entry rather than this, so a cloned BOOL resolves back
            // to the shared instance.
            var ret = GetType(TypeClass.S7BOOL);
            return ret;
        }

        /// <summary>
        /// Predefined types have no element type, so this always returns null.
        /// </summary>
        public override ITypeDataPrivate ElementTypePrivate { get { return null; } }

        public override ITypeDataPrivate Clone()
        {
            return new PredefinedType(this);
        }
        #endregion


        #region ISplSwType

        /// <summary>
        /// Explicit interface members map the interface's names onto the existing OperandType,
        /// DisplayName and RId values; RId is cast to uint.
        /// </summary>
        TypeClass ISplSwType.TypeClass { get { return OperandType; } }
        string ISplSwType.Name { get { return DisplayName; } }
        uint ISplSwType.Rid { get  { return (uint)RId; } }
        #endregion

        /// <summary>
        /// Highest TypeClass the table can hold; it sets the array length, and GetType returns null
        /// for any larger value.
        /// </summary>
        const TypeClass s_MaxType = TypeClass.DB_INSTANCE;


        #region TypeService Support
        /// <summary>
        /// One slot per TypeClass value from zero up to and including s_MaxType; slots never passed
        /// to Add stay null.
        /// </summary>
        private static readonly PredefinedType[] s_SystemTypes = new PredefinedType[(int)s_MaxType + 1];

        static PredefinedType()
        {
            // Basic definitions must load first, because each derived definition looks up its
            // parent in this table and would receive null if the parent were not yet registered.
            LoadBaseDefinitions();
            LoadDerivedDefinitions();
        }

        /// <summary>
        /// Skips empty slots and one-bit types, computes a widened size from each type's flags, and
        /// records only the types whose declared BitSize differs from that value.
        /// </summary>
        public static PEDictionary<TypeClass, uint> GetTypeToWidestBitSizeMapping()
        {
            var d = new PEDictionary<TypeClass, uint>(16);

            foreach (var type in s_SystemTypes)
            {
                // One-bit entries such as BOOL are left out of the map entirely.
                if (type == null || type.BitSize == 1)
                    continue;

                var wideBitSize = (uint)Utilities.RoundUp(1, type.TypeFlags);

                // Keys cannot repeat, because every slot holds the type whose OperandType equals
                // its index, so Add on the dictionary never meets a duplicate here.
                if (type.BitSize != wideBitSize)
                {
                    d.Add(type.OperandType, wideBitSize);
                }
            }

            return d;
        }




        /// <summary>
        /// Return a PredefinedType for the OperandType
        /// </summary>
        /// <param name="ot"></param>
        /// <returns></returns>
        public static PredefinedType GetType(TypeClass ot)
        {
            // Values above the table's range return null instead of indexing past the array.
            if (ot > s_MaxType)
                return null;

            return s_SystemTypes[(int)ot];
        }

        /// <summary>
        /// return the predefine type for the given ot excluding SDTs.
        /// </summary>
        /// <param name="ot"></param>
        /// <returns></returns>
        public static ITypeDataPrivate ByOperandTypeExcludingSDTs(TypeClass ot)
        {
            var pdt = GetType(ot);
            // Returns null for both unregistered types and types flagged IsSDT, such as the
            // BLOCK_* entries, S7DTL and S7ERROR_STRUCT.
            return pdt == null || Utilities.Has(pdt.TypeFlags, TypeFlags.IsSDT) ? null : pdt;
        }

        /// <summary>
        /// With bottomType true this returns the root basic type, and with false the direct parent.
        /// For HW_HSC that is UINT or HW_SUBMODULE respectively. An unregistered TypeClass is
        /// returned as given.
        /// </summary>
        public static TypeClass GetBaseType(TypeClass hwType, bool bottomType = true)
        {
            var pt = GetType(hwType);
            return pt != null ? (bottomType ? pt.BaseOperandType : pt.DerivedFrom) : hwType;
        }

        /// <summary>
        /// Returns null only for unregistered types; a registered type with no default yields an
        /// empty string.
        /// </summary>
        internal static string GetTypeDefaultValue(TypeClass ot)
        {
            var pt = GetType(ot);
            return pt != null ? pt.TypeDefaultValue : null;
        }


        #endregion

        #region Definitions
        /// <summary>
        /// Each call goes through the helper below, which adds alignment, IsPredefinedResolved and
        /// AllowCommon flags before storing the entry.
        /// </summary>
        private static void LoadBaseDefinitions()
        {
            Add(TypeClass.S7LREAL, 64, TypeFlags.None, "0.0", reqValidation: true);
            Add(TypeClass.S7REAL, 32, TypeFlags.None, "0.0", reqValidation: true);
            Add(TypeClass.LINT, 64, TypeFlags.None, "0", reqValidation: true);
            Add(TypeClass.S7DINT, 32, TypeFlags.None, "0", reqValidation: false);
            Add(TypeClass.S7INT, 16, TypeFlags.None, "0", reqValidation: false);
            Add(TypeClass.SINT, 8, TypeFlags.None, "0", reqValidation: true);
            Add(TypeClass.ULINT, 64, TypeFlags.None, "0", reqValidation: true);
            Add(TypeClass.UDINT, 32, TypeFlags.None, "0", reqValidation: true);
            Add(TypeClass.UINT, 16, TypeFlags.None, "0", reqValidation: true);
            Add(TypeClass.USINT, 8, TypeFlags.None, "0", reqValidation: true);
            Add(TypeClass.LWORD, 64, TypeFlags.None, "16#0", reqValidation: true);
            Add(TypeClass.S7DWORD, 32, TypeFlags.None, "16#0", reqValidation: false);
            Add(TypeClass.S7WORD, 16, TypeFlags.None, "16#0", reqValidation: false);
            Add(TypeClass.S7BYTE, 8, TypeFlags.None, "16#0", reqValidation: false);
            // BOOL is the only basic entry with a one-bit size, the one size the alignment switch
            // accepts without setting a flag.
            Add(TypeClass.S7BOOL, 1, TypeFlags.None, "false", reqValidation: false);

            Add(TypeClass.LTIME, 64, TypeFlags.None, "LT#0ns", reqValidation: true);
            Add(TypeClass.TIME, 32, TypeFlags.None, "T#0ms", reqValidation: true);
            Add(TypeClass.S5TIME, 16, TypeFlags.None, "S5T#0ms", reqValidation: true);

            Add(TypeClass.LDATE_AND_TIME, 64, TypeFlags.None, "LDT#1970-01-01-00:00:00", reqValidation: true);
            // Sizes outside 1, 8, 16, 32 and 64 are only accepted when the caller supplies an
            // explicit alignment or padding flag; otherwise the helper throws while the static
            // constructor runs.
            Add(TypeClass.WSTRING, 2048 * 2, TypeFlags.IsStringType | TypeFlags.HasNoImplicitConversion | TypeFlags.IsAlignTo2Byte, "WSTRING#''", reqValidation: true);
            Add(TypeClass.STRING, 2048, TypeFlags.IsStringType | TypeFlags.HasNoImplicitConversion | TypeFlags.IsAlignTo1Byte, "''", reqValidation: true);
            Add(TypeClass.WCHAR, 16, TypeFlags.HasNoImplicitConversion | TypeFlags.IsAlignTo2Byte, "WCHAR#' '", reqValidation: true);
            Add(TypeClass.S7CHAR, 8, TypeFlags.HasNoImplicitConversion | TypeFlags.IsAlignTo1Byte, "' '", reqValidation: true);
            Add(TypeClass.S7TIMER, 16, TypeFlags.None, "0", reqValidation: true);
            Add(TypeClass.S7COUNTER, 16, TypeFlags.None, "0", reqValidation: true);

            Add(TypeClass.S7ANY, 8, TypeFlags.None, "0", reqValidation: true); // any.type = value.set is not allowed anyhow, need to be overruled
            Add(TypeClass.S7ARRAY, 16, TypeFlags.None, "0", reqValidation: true);
            Add(TypeClass.S7ANY_32, 32, TypeFlags.None, "0", reqValidation: true);
            Add(TypeClass.S7ANY_64, 64, TypeFlags.None, "0", reqValidation: true);

            // The explicit null default is stored as an empty string by the constructor.
            Add(TypeClass.S7STRUCT, 32, TypeFlags.None, (string)null, reqValidation: true);
            Add(TypeClass.S7BOCK_DB, 16, TypeFlags.HasNoImplicitConversion, "DB 1", reqValidation: true);
            Add(TypeClass.S7BOCK_FC, 16, TypeFlags.None, "FC 0", reqValidation: true);
            Add(TypeClass.S7BOCK_FB, 16, TypeFlags.None, "FB 0", reqValidation: true);
            Add(TypeClass.S7BOCK_SDB, 16, TypeFlags.None, "SDB 0", reqValidation: true);
            Add(TypeClass.S7BOCK_SFB, 16, TypeFlags.None, "SFB 0", reqValidation: true);
            Add(TypeClass.S7BOCK_SFC, 16, TypeFlags.None, "SFC 0", reqValidation: true);
            Add(TypeClass.S7BOCK_OB, 16, TypeFlags.None, "OB 0", reqValidation: true);


            // reqValidation is omitted here, so the default of true applies and
            // IsPredefinedResolved is set.
            Add(TypeClass.S7DATE_AND_TIME, 64, TypeFlags.HasNoImplicitConversion, "DT#1990-01-01-00:00:00");
            Add(TypeClass.S7DATE, 16, TypeFlags.None, "D#1990-01-01", reqValidation: true);

            Add(TypeClass.LTIME_OF_DAY, 64, TypeFlags.None, "LTOD#00:00:00", reqValidation: true);
            Add(TypeClass.S7TIME_OF_DAY, 32, TypeFlags.None, "TOD#00:00:00", reqValidation: true);

            // No default literal is passed, so this entry's TypeDefaultValue is an empty string.
            Add(TypeClass.S7POINTER, 48, TypeFlags.HasNoImplicitConversion | TypeFlags.IsAlignTo2Byte);
            Add(TypeClass.REF_TO, 80, TypeFlags.HasNoImplicitConversion | TypeFlags.IsAlignTo2Byte);

            // Special Types
            Add(new PredefinedType(TypeClass.VOID, 0, TypeFlags.HasNoPadding | TypeFlags.IsPredefinedResolved));
            // Unlike VOID just above, which is built directly and bypasses this helper, this entry
            // gets AllowCommon added and IsPredefinedResolved from the default reqValidation.
            Add(TypeClass.PVOID, 0, TypeFlags.HasNoPadding | TypeFlags.AllowCommon);
            Add(TypeClass.STRUCT, 0, TypeFlags.HasNoPadding | TypeFlags.AllowCommon);
            Add(TypeClass.UNION, 0, TypeFlags.HasNoPadding | TypeFlags.AllowCommon);
            Add(TypeClass.CLASS, 0, TypeFlags.HasNoPadding | TypeFlags.AllowCommon);
            Add(TypeClass.None, 0, TypeFlags.HasNoPadding | TypeFlags.AllowCommon);

            // These entries carry IsSDT, which makes ByOperandTypeExcludingSDTs return null for
            // them.
            Add(TypeClass.BLOCK_ANY, 224, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.BLOCK_OB, 192, TypeFlags.IsSDT | TypeFlags.IsAlignTo8Byte);
            Add(TypeClass.BLOCK_FC, 192, TypeFlags.IsSDT | TypeFlags.IsAlignTo8Byte);
            Add(TypeClass.BLOCK_FB, 96, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.BLOCK_DB, 96, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.BLOCK_SDB, 48, TypeFlags.IsSDT | TypeFlags.IsAlignTo2Byte);
            Add(TypeClass.BLOCK_SFB, 48, TypeFlags.IsSDT | TypeFlags.IsAlignTo2Byte);
            Add(TypeClass.BLOCK_SFC, 24, TypeFlags.IsSDT | TypeFlags.IsAlignTo1Byte);
            Add(TypeClass.BLOCK_UDT, 24, TypeFlags.IsSDT | TypeFlags.IsAlignTo1Byte);

            Add(TypeClass.BLOCK_FB_ANY_NC, 128, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.BLOCK_FC_ANY_NC, 64, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.BLOCK_FB_VAR_NC, 160, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.BLOCK_FC_VAR_NC, 64, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.BLOCK_DB_VAR_NC, 96, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.DB_ANY_NC, 128, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.BLOCK_OB_VAR_NC, 256, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.BLOCK_SFC_VAR_NC, 64, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.BLOCK_SFC_VAR_NC_1200, 320, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.BLOCK_FB_ANY_NC_1200, 64, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.BLOCK_FB_VAR_NC_1200, 416, TypeFlags.IsSDT | TypeFlags.IsAlignTo4Byte);
            Add(TypeClass.BLOCK_FC_VAR_NC_1200, 128, TypeFlags.IsSDT | TypeFlags.IsAlignTo8Byte);
            Add(TypeClass.BLOCK_OB_VAR_NC_1200, 160, TypeFlags.IsSDT | TypeFlags.IsAlignTo8Byte);
            Add(TypeClass.BLOCK_DB_VAR_NC_1200, 192, TypeFlags.IsSDT | TypeFlags.IsAlignTo8Byte);
            Add(TypeClass.DB_ANY_NC_1200, 544, TypeFlags.IsSDT | TypeFlags.IsAlignTo8Byte);
            Add(TypeClass.BLOCK_SDB_VAR_NC_1200, 576, TypeFlags.IsSDT | TypeFlags.IsAlignTo8Byte);
            Add(TypeClass.BLOCK_UDT_VAR_NC_1200, 608, TypeFlags.IsSDT | TypeFlags.IsAlignTo8Byte);


            // S7DTL also carries IsSDT, so it is excluded from ByOperandTypeExcludingSDTs like the
            // block types above.
            Add(TypeClass.S7DTL, 96, TypeFlags.IsSDT | TypeFlags.HasNoImplicitConversion | TypeFlags.IsAlignTo4Byte, "DTL#1970-01-01-00:00:00");
            Add(TypeClass.S7ERROR_STRUCT, 0, TypeFlags.IsSDT | TypeFlags.HasNoPadding | TypeFlags.IsAlignTo8Byte);
        }

        /// <summary>
        /// Helper for basic types: derives an alignment flag from the bit size when none is given,
        /// optionally marks the entry resolved, and always adds AllowCommon.
        /// </summary>
        private static void Add(TypeClass operandType, ushort bitSize, TypeFlags typeFlags = TypeFlags.None,
          string typeDefaultValue = null, bool reqValidation = true)
        {
            // The alignment switch is skipped whenever the caller already supplied any flag from
            // PaddingFlags.
            if (!Utilities.HasAny(typeFlags, TypeFlags.PaddingFlags))
            {
                switch (bitSize)
                {
                    case 1:     break;
                    case 8:     typeFlags |= TypeFlags.IsAlignTo1Byte; break;
                    case 16:    typeFlags |= TypeFlags.IsAlignTo2Byte; break;
                    case 32:        typeFlags |= TypeFlags.IsAlignTo4Byte; break;
                    case 64:        typeFlags |= TypeFlags.IsAlignTo8Byte; break;
                    // Any unlisted size without an explicit padding flag aborts the static
                    // constructor, which makes the whole type unusable.
                    default:       throw new NotSupportedException("No alignment setting for size " + bitSize);
                }
            }

            // Entries registered with reqValidation false, such as DINT, INT, DWORD, WORD, BYTE
            // and BOOL, get no IsPredefinedResolved flag from this helper.
            if (reqValidation)
                typeFlags |= TypeFlags.IsPredefinedResolved;


            Add(new PredefinedType(operandType, bitSize, typeFlags | TypeFlags.AllowCommon, typeDefaultValue));
        }


        /// <summary>
        /// Order matters: each parent must appear before its children, as EVENT_ANY does before
        /// EVENT_ATT, or AddDerived passes null to the derived constructor and dereferences it.
        /// </summary>
        private static void LoadDerivedDefinitions()
        {
            // The extra HasNoImplicitConversion flag is inherited by every type derived from
            // EVENT_ANY, since the derived constructor ORs in the parent's flags.
            AddDerived(TypeClass.EVENT_ANY, TypeClass.S7DWORD, TypeFlags.HasNoImplicitConversion);
            AddDerived(TypeClass.AOM_IDENT, TypeClass.S7DWORD);
            AddDerived(TypeClass.EVENT_ATT, TypeClass.EVENT_ANY);
            AddDerived(TypeClass.EVENT_HWINT, TypeClass.EVENT_ANY);
            AddDerived(TypeClass.EVENT_CYCLIC, TypeClass.EVENT_ANY);
            AddDerived(TypeClass.EVENT_DELAY, TypeClass.EVENT_ANY);
            AddDerived(TypeClass.EVENT_TOD, TypeClass.EVENT_ANY);
            AddDerived(TypeClass.EVENT_PROFILE, TypeClass.EVENT_ANY);
            AddDerived(TypeClass.EVENT_SYNC, TypeClass.EVENT_ANY);

            AddDerived(TypeClass.AOM_AID, TypeClass.S7DWORD);
            AddDerived(TypeClass.AOM_AID_DEVICE, TypeClass.AOM_AID);
            AddDerived(TypeClass.AOM_AID_MODULE, TypeClass.AOM_AID_DEVICE);
            AddDerived(TypeClass.AOM_AID_SUBMODULE, TypeClass.AOM_AID_MODULE);
            AddDerived(TypeClass.AOM_AID_INTERFACE, TypeClass.AOM_AID_MODULE);
            AddDerived(TypeClass.RTM, TypeClass.S7DWORD);
            AddDerived(TypeClass.PIP, TypeClass.S7DWORD);
            AddDerived(TypeClass.AOM_AID_PORT, TypeClass.AOM_AID);
            AddDerived(TypeClass.AOM_AID_STATION, TypeClass.AOM_AID);
            // Derived types always receive IsPredefinedResolved from the derived constructor, even
            // when the basic parent was registered without it. The same holds for CRC under DINT
            // and PRIORITY under BYTE.
            AddDerived(TypeClass.LINT_IDENT, TypeClass.LINT);

            AddDerived(TypeClass.HW_ANY, TypeClass.UINT);
            AddDerived(TypeClass.HW_IOSYSTEM, TypeClass.HW_ANY);
            AddDerived(TypeClass.HW_IO, TypeClass.HW_ANY);
            AddDerived(TypeClass.HW_MODULE, TypeClass.HW_IO);
            AddDerived(TypeClass.HW_SUBMODULE, TypeClass.HW_IO);
            AddDerived(TypeClass.HW_DEVICE, TypeClass.HW_ANY);
            AddDerived(TypeClass.HW_DPSLAVE, TypeClass.HW_DEVICE);
            AddDerived(TypeClass.HW_HSC, TypeClass.HW_SUBMODULE);
            AddDerived(TypeClass.HW_PWM, TypeClass.HW_SUBMODULE);
            AddDerived(TypeClass.HW_PTO, TypeClass.HW_SUBMODULE);
            AddDerived(TypeClass.HW_INTERFACE, TypeClass.HW_SUBMODULE);
            AddDerived(TypeClass.HW_IEPORT, TypeClass.HW_INTERFACE);
            AddDerived(TypeClass.HW_DPMASTER, TypeClass.HW_INTERFACE);

            AddDerived(TypeClass.OB_ANY, TypeClass.S7INT);
            AddDerived(TypeClass.OB_DELAY, TypeClass.OB_ANY);
            AddDerived(TypeClass.OB_TOD, TypeClass.OB_ANY);
            AddDerived(TypeClass.OB_CYCLIC, TypeClass.OB_ANY);
            AddDerived(TypeClass.OB_ATT, TypeClass.OB_ANY);
            AddDerived(TypeClass.OB_PCYCLE, TypeClass.OB_ANY);
            AddDerived(TypeClass.OB_HWINT, TypeClass.OB_ATT);
            AddDerived(TypeClass.OB_DIAG, TypeClass.OB_ATT);
            AddDerived(TypeClass.OB_TIMEERROR, TypeClass.OB_ANY);
            AddDerived(TypeClass.OB_STARTUP, TypeClass.OB_ANY);
            AddDerived(TypeClass.OB_SERVO, TypeClass.OB_ANY);

            AddDerived(TypeClass.CONN_ANY, TypeClass.S7WORD);
            AddDerived(TypeClass.CONN_PRG, TypeClass.CONN_ANY);
            AddDerived(TypeClass.CONN_OUC, TypeClass.CONN_ANY);
            AddDerived(TypeClass.CONN_R_ID, TypeClass.S7DWORD);
            AddDerived(TypeClass.HW_TECHNOLOGY, TypeClass.HW_SUBMODULE);
            AddDerived(TypeClass.PORT, TypeClass.UINT);
            AddDerived(TypeClass.DB_WWW, TypeClass.UINT);
            // REF_TO_ANY inherits REF_TO's size and flags, and its default literal is an empty
            // string because REF_TO has none.
            AddDerived(TypeClass.REF_TO_ANY, TypeClass.REF_TO);

            AddDerived(TypeClass.DB_ANY, TypeClass.UINT);
            AddDerived(TypeClass.DB_DYN, TypeClass.DB_ANY);
            // DB_INSTANCE is s_MaxType, the last slot in the table; any derived TypeClass above it
            // would overflow the array in Add.
            AddDerived(TypeClass.DB_INSTANCE, TypeClass.DB_ANY);

            AddDerived(TypeClass.PRIORITY, TypeClass.S7BYTE);
            AddDerived(TypeClass.ALARM_ID, TypeClass.UDINT);
            AddDerived(TypeClass.EVENT_CLASS, TypeClass.S7BYTE);
            AddDerived(TypeClass.CRC, TypeClass.S7DINT);
            AddDerived(TypeClass.SEQUENCE_ID, TypeClass.UDINT);
            AddDerived(TypeClass.COMM_ID, TypeClass.S7DWORD);
            AddDerived(TypeClass.CHANNEL_ID, TypeClass.S7BYTE);
        }

        /// <summary>
        /// Looks up the parent in the table at call time, so the parent's entry must already exist.
        /// </summary>
        private static void AddDerived(TypeClass operandType, TypeClass baseType, TypeFlags additionalFlags = TypeFlags.None)
        {
            Add(new PredefinedType(operandType, GetType(baseType), additionalFlags));
        }

        /// <summary>
        /// Add type 
        /// </summary>
        /// <param name="td"></param>
        private static void Add(PredefinedType td)
        {
            // Stores by the type's own TypeClass, so registering the same TypeClass twice silently
            // replaces the earlier entry.
            s_SystemTypes[(int)td.OperandType] = td;
        }

        #endregion
    }
}
