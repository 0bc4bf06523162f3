using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Automation.OMSPlus.Managed;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using IDataType = Siemens.Welrator.Lang.BlockInterface.Compile.IDataType;

    /// <summary>
    /// Extension methods for copy block from member.
    /// </summary>
    internal static class CopyBlockSegmentUtility
    {
        private static readonly Dictionary<SoftDataType, uint> s_DataTypeLengthsInByte = new Dictionary<SoftDataType, uint>
        {
            // Byte
            { SoftDataType.DT_BYTE, 1 },
            { SoftDataType.DT_CHAR, 1 },
            { SoftDataType.DT_BBOOL, 1 },
            { SoftDataType.DT_USINT, 1 },
            { SoftDataType.DT_SINT, 1 },

            // Word
            { SoftDataType.DT_WORD, 2 },
            { SoftDataType.DT_INT, 2 },
            { SoftDataType.DT_DATE, 2 },
            { SoftDataType.DT_S5TIME, 2 },
            { SoftDataType.DT_UINT, 2 },
            { SoftDataType.DT_WCHAR, 2 },

            // Dword
            { SoftDataType.DT_DWORD, 4 },
            { SoftDataType.DT_DINT, 4 },
            { SoftDataType.DT_REAL, 4 },
            { SoftDataType.DT_TOD, 4 },
            { SoftDataType.DT_TIME, 4 },
            { SoftDataType.DT_UDINT, 4 },

            // 8 Byte
            { SoftDataType.DT_DATE_AND_TIME, 8 },
            { SoftDataType.DT_LREAL, 8 },
            { SoftDataType.DT_ULINT, 8 },
            { SoftDataType.DT_LINT, 8 },
            { SoftDataType.DT_LWORD, 8 },
            { SoftDataType.DT_LTIME, 8 },
            { SoftDataType.DT_LTOD, 8 },
            { SoftDataType.DT_LDT, 8 },

            // 12 Byte
            { SoftDataType.DT_DTL, 12 },

            // 10 Byte
            { SoftDataType.DT_REMOTE, 10 },

            // 2 Byte
            { SoftDataType.DT_OB_ANY, 2 },
            { SoftDataType.DT_OB_CYCLIC, 2 },
            { SoftDataType.DT_OB_TOD, 2 },
            { SoftDataType.DT_OB_ATT, 2 },
            { SoftDataType.DT_CONN_ANY, 2 },
            { SoftDataType.DT_OB_DELAY, 2 },
            { SoftDataType.DT_CONN_OUC, 2 },
            { SoftDataType.DT_CONN_PRG, 2 },
            { SoftDataType.DT_PIP, 2 },
            { SoftDataType.DT_OB_PCYCLE, 2 },
            { SoftDataType.DT_CONN_R_ID, 2 },
            { SoftDataType.DT_PORT, 2 },
            { SoftDataType.DT_RTM, 2 },

            // 4 Byte
            { SoftDataType.DT_HW_IOSYSTEM, 4 },
            { SoftDataType.DT_HW_DPMASTER, 4 },
            { SoftDataType.DT_HW_MODULE, 4 },

            // 2 Byte
            { SoftDataType.DT_OB_HWINT, 2 },
            { SoftDataType.DT_OB_DIAG, 2 },
            { SoftDataType.DT_OB_TIMEERROR, 2 },
            { SoftDataType.DT_OB_STARTUP, 2 },
            { SoftDataType.DT_OB_SERVO, 2 },
            { SoftDataType.DT_DB_ANY, 2 },
            { SoftDataType.DT_DB_WWW, 2 },
            { SoftDataType.DT_DB_DYN, 2 },
            { SoftDataType.DT_DB_AS, 2 },
            { SoftDataType.DT_DB_ANY_INST, 2 },
            { SoftDataType.DT_HW_SUBMODULE, 2 },
            { SoftDataType.DT_HW_DEVICE, 2 },
            { SoftDataType.DT_HW_IO, 2 },
            { SoftDataType.DT_HW_HSC, 2 },
            { SoftDataType.DT_HW_PWM, 2 },
            { SoftDataType.DT_HW_PTO, 2 },

            // 4 Byte
            { SoftDataType.DT_HW_INTERFACE, 4 },

            // 2 Byte
            { SoftDataType.DT_EVENT_ANY, 2 },
            { SoftDataType.DT_EVENT_ATT, 2 },
            { SoftDataType.DT_EVENT_HWINT, 2 },

            // IEC timer and counter
            { SoftDataType.DT_IEC_TIMER, 16 },
            { SoftDataType.DT_IEC_LTIMER, 32 },
            { SoftDataType.DT_IEC_SCOUNTER, 3 },
            { SoftDataType.DT_IEC_USCOUNTER, 3 },
            { SoftDataType.DT_IEC_COUNTER, 6 },
            { SoftDataType.DT_IEC_UCOUNTER, 6 },
            { SoftDataType.DT_IEC_DCOUNTER, 12 },
            { SoftDataType.DT_IEC_UDCOUNTER, 12 },
            { SoftDataType.DT_IEC_LCOUNTER, 24 },
            { SoftDataType.DT_IEC_ULCOUNTER, 24 },

            // References and structs
            { SoftDataType.DT_ERROR_STRUCT, 28 },
            { SoftDataType.DT_CREF, 8 },
            { SoftDataType.DT_NREF, 8 },
        };

        /// <summary>
        /// Gets the block interface parameter area for the <paramref name="member"/>.
        /// </summary>
        /// <param name="member">The member to check.</param>
        /// <returns>Returns the parameter area of the given member.</returns>
        public static ParameterArea GetParameterArea(this IPlainMember member)
        {
            // The classic check comes first, so a classic member lands in the classic area even
            // when it is also marked retain. Only non-classic members are split into volatile and
            // retain.
            if (member.IsClassic)
            {
                return ParameterArea.ClassicMemoryArea;
            }

            if (!member.IsRetain)
            {
                return ParameterArea.VolatileMemoryArea;
            }

            return ParameterArea.RetainMemoryArea;
        }

        /// <summary>
        /// Gets the datatype of the de given member.
        /// </summary>
        /// <param name="member">The member that should fullfil the IDataType.</param>
        /// <returns>Returns a data type if it exists otherwise a runtime exception will be thrown.</returns>
        /// <exception cref="ArgumentException">Thrown when the type does not match <see cref="IDataType"/>.</exception>
        public static IDataType GetMemberDataType(this IMember member)
        {
            // The member is returned as the same object, viewed as IDataType. A member that does
            // not implement IDataType throws.
            if (member is not IDataType datatype)
            {
                throw new ArgumentException($"Member must be of type {nameof(IDataType)}", nameof(member));
            }

            return datatype;
        }

        /// <summary>
        /// Determines if the given <paramref name="member"/> is a VAR_ARRAY.
        /// </summary>
        /// <param name="member">The member that should be checked.</param>
        /// <returns>Returns true if it is a VAR_ARRAY otherwise false.</returns>
        public static bool IsPlainMemberArray(this IPlainMember member)
        {
            // Both the plain array form and the initialized array form count as arrays.
            return member.SmallType is VariableTypeSmallType.VAR_ARRAY or VariableTypeSmallType.VAR_ARRAY_INIT;
        }

        /// <summary>
        /// Determines if the given <paramref name="member"/> is a VAR_ARRAY_FB.
        /// </summary>
        /// <param name="member">The member that should be checked.</param>
        /// <returns>Returns true if it is a VAR_ARRAY_FB otherwise false.</returns>
        public static bool IsMultiInstanceMemberArray(this IMultiInstanceMember member)
        {
            // Only VAR_ARRAY_FB marks an instance array. Other small types return false.
            return member.SmallType is VariableTypeSmallType.VAR_ARRAY_FB;
        }

        /// <summary>
        /// Gets the length of the datatype member in bit.
        /// </summary>
        /// <param name="datatype">The datatype member.</param>
        /// <returns>Returns the length in bit.</returns>
        /// <exception cref="NotSupportedException">Thrown if the given datatype is not supported.</exception>
        public static uint GetMemberLength(this IDataType datatype)
        {
            // DT_BOOL is handled before the table because it takes a single bit, while every table
            // entry is a whole number of bytes. It is not in the table, so without this check it
            // would fall through to the NotSupportedException.
            if (datatype.Sdt == SoftDataType.DT_BOOL)
            {
                return 1;
            }

            if (datatype.Sdt is SoftDataType.DT_STRING)
            {
                // A STRING takes two header units plus one unit per character, with 8 bits per
                // unit. For example, a StringLength of 10 gives (2 + 10) * 8 = 96 bits.
                return CalculateBitLengthForString((IStringBase)datatype, 8);
            }

            if (datatype.Sdt == SoftDataType.DT_WSTRING)
            {
                // A WSTRING uses the same layout with 16-bit units. For example, a StringLength of
                // 10 gives (2 + 10) * 16 = 192 bits.
                return CalculateBitLengthForString((IStringBase)datatype, 16);
            }

            // The table holds lengths in bytes, so the result is multiplied by 8 to return bits
            // like the other branches. A type missing from the table throws instead of being given
            // a length.
            if (s_DataTypeLengthsInByte.TryGetValue(datatype.Sdt, out var lengthInByte))
            {
                return lengthInByte * 8;
            }

            // Unknown types fail loudly rather than returning a length that would misplace every
            // later segment.
            throw new NotSupportedException($"Unsupported data type: {datatype.Sdt}");
        }

        /// <summary>
        /// Gets the struct length of the <see cref="ITypeInfo"/>.
        /// </summary>
        /// <param name="structTypeInfo">The <see cref="ITypeInfo"/> of the struct.</param>
        /// <returns>Returns the length of a struct in bit. Where ITEM1 is classic, and ITEM2 is nena.</returns>
        /// <exception cref="InvalidOperationException">Thrown if the type info length could not be determined or the retain and volatile length of the struct is not the same.</exception>
        public static (uint LengthClassic, uint LengthNena) GetStructLength(this ITypeInfo structTypeInfo)
        {
            uint classicSize = 0;
            uint retainSize = 0;
            uint volatileSize = 0;
            // GetTypeInfoLength fills in the three sizes in bytes. Each result is multiplied by 8
            // so that callers receive bits.
            if (structTypeInfo.GetTypeInfoLength(ref classicSize, ref retainSize, ref volatileSize).Failed)
            {
                throw new InvalidOperationException($"Failed to get type info length for struct {structTypeInfo.RID.RID}");
            }

            // A struct is expected to have the same non-classic size whether it is retain or
            // volatile. This rule is what lets one value stand for both.
            if (retainSize != volatileSize)
            {
                throw new InvalidOperationException("Retain and Volatile sizes should be equal for a struct type info.");
            }

            // Item2 uses retainSize. This is only valid because the check above has proven it
            // equals volatileSize.
            return (classicSize * 8, retainSize * 8);
        }

        private static uint CalculateBitLengthForString(IStringBase datatype, uint size)
        {
            var stringLength = datatype.StringLength;
            // The result is (2 + StringLength) units of the given bit size.
            return (2 + stringLength) * size;
        }

        /// <summary>
        /// Gets the length of the some array of structs in bits.
        /// </summary>
        /// <param name="structMember">The array of structs member.</param>
        /// <param name="area">The memory area of the array.</param>
        /// <returns>Returns the length of all structs in the array in bit.</returns>
        /// <exception cref="NotSupportedException">Thrown when the given member is not an array.</exception>
        /// <exception cref="InvalidOperationException">Thrown when the count of arrays elements is zero or the given padding is not simple.</exception>
        public static uint GetStructArrayLength(this IMember structMember, ParameterArea area)
        {
            // A member that is not an IArray throws NotSupportedException here, while the other
            // array helpers throw ArgumentException.
            var array = (structMember as IArray) ?? throw new NotSupportedException("Struct member should be and array.");

            var count = CalculateTotalArrayElements(array.Dimensions);

            // A zero count arises when any dimension has Count 0. An empty Dimensions array yields
            // 1 because of the Aggregate seed, so it does not trigger this exception.
            if (count == 0)
            {
                throw new InvalidOperationException("Array count cannot be zero.");
            }

            // Only a simple padding carries a fixed per-element size for both the classic and the
            // non-classic layout.
            var padding = (array.Padding as ISimplePadding) ?? throw new InvalidOperationException("Padding must be simple padding.");

            if (area == ParameterArea.ClassicMemoryArea)
            {
                // The per-element byte size is multiplied by the element count and then by 8. For
                // example, a SizeClassic of 4 with 6 elements gives 4 * 6 * 8 = 192 bits.
                return padding.SizeClassic * count * 8;
            }

            // Every area other than classic uses the non-classic size.
            return padding.SizeNena * count * 8;
        }

        /// <summary>
        /// This multiplies the Count of all dimensions, starting from 1. For example, dimensions of
        /// 3 and 4 give 12, and no dimensions give 1.
        /// </summary>
        private static uint CalculateTotalArrayElements(ArrayDimension[] arrayDimensions) => arrayDimensions.Aggregate((uint)1, (current, arrayDimension) => current * arrayDimension.Count);

        /// <summary>
        /// Calculates the bit length for any array member.
        /// </summary>
        /// <param name="member">Any member of type array.</param>
        /// <returns>Returns the bit length.</returns>
        /// <exception cref="ArgumentException">Thrown when the given member is not an array or the dimension is not between 1 and 6.</exception>
        public static uint GetMemberLengthForArray(this IMember member)
        {
            if (member is not IArray array)
            {
                throw new ArgumentException($"Member must be of type {nameof(IArray)}", nameof(member));
            }

            var dimensions = array.Dimensions;
            var dimensionsLength = dimensions.Length;
            // Only 1 to 6 dimensions are accepted. Outside that range the method throws before any
            // length is computed.
            if (dimensionsLength < 1 || dimensionsLength > 6)
            {
                throw new ArgumentException("Array dimension count must be between 1 and 6.", nameof(member));
            }

            var datatype = member.GetMemberDataType();
            // Arrays of DT_BBOOL get their first dimension rounded up to a multiple of 8 elements.
            // The table's one-byte length is therefore not used for them.
            if (datatype.Sdt == SoftDataType.DT_BBOOL)
            {
                if (dimensionsLength == 1)
                {
                    var count = dimensions[0].Count;
                    // The element count is rounded up to a multiple of 8, then multiplied by 8
                    // bits per byte. For example, a count of 10 gives (10 + 7) / 8 * 8 = 16, and
                    // 16 * 8 = 128 bits.
                    var additional = (count + 7) / 8 * 8 * 8;
                    return additional;
                }

                // Only the first dimension is rounded. The other dimensions are multiplied in
                // unchanged.
                var firstCount = dimensions[0].Count;
                uint remainingDimensionsCount = 1;
                for (var i = 1; i < dimensionsLength; i++)
                {
                    remainingDimensionsCount *= dimensions[i].Count;
                }

                var updatedFirstDimension = (firstCount + 7) / 8 * 8;
                // For example, a first count of 10 and remaining dimensions of 3 and 2 give 16 * 6
                // * 8 = 768 bits.
                return updatedFirstDimension * remainingDimensionsCount * 8;
            }

            // For every other element type, the array length is the element bit length times the
            // total element count. A STRING element therefore contributes its full
            // header-plus-characters length per element.
            var lengthDs = datatype.GetMemberLength();
            return lengthDs * CalculateTotalArrayElements(array.Dimensions);
        }

        /// <summary>
        /// Shifts the offset of all segments.
        /// </summary>
        /// <param name="copyBlockMemorySegments">The segments that should be shifted.</param>
        /// <param name="sourceOffset">The offset of the source area.</param>
        /// <param name="destinationOffset">The offset of the destination area.</param>
        /// <returns>Returns the collection of (updated) segments.</returns>
        public static IEnumerable<ICopyBlockMemorySegment> ShiftOffset(
            this IEnumerable<ICopyBlockMemorySegment> copyBlockMemorySegments,
            uint sourceOffset,
            uint destinationOffset)
        {
            // The list is built eagerly. Later changes to the source sequence therefore do not
            // affect the returned segments.
            var copyBlockMemorySegmentsList = new List<ICopyBlockMemorySegment>();
            foreach (var copyblockMemory in copyBlockMemorySegments)
            {
                // Each segment is copied into a new object with both offsets moved by the given
                // amounts. The areas and the length are carried over unchanged, and the input
                // segments themselves are not modified.
                copyBlockMemorySegmentsList.Add(new CopyBlockMemorySegment(
                    copyblockMemory.SourceArea,
                    copyblockMemory.DestinationArea,
                    copyblockMemory.SourceOffset + sourceOffset,
                    copyblockMemory.DestinationOffset + destinationOffset,
                    copyblockMemory.Length));
            }

            return copyBlockMemorySegmentsList;
        }

        /// <summary>
        /// Gets the <see cref="IStructureRefBase"/> for the given <paramref name="member"/>.
        /// </summary>
        /// <param name="member">The member that should be converted to a <see cref="IStructureRefBase"/>.</param>
        /// <returns>Returns the <see cref="IStructureRefBase"/> for the given <paramref name="member"/>.</returns>
        /// <exception cref="ArgumentException">Thrown when the given member is not a IStructureRefBase.</exception>
        public static IStructureRefBase GetStructureRefBase(this IMember member)
        {
            // This only casts the member. A member of any other type throws instead of returning
            // null.
            if (member is not IStructureRefBase structureRefBase)
            {
                throw new ArgumentException($"Member must be of type {nameof(IStructureRefBase)}", nameof(member));
            }

            return structureRefBase;
        }

        /// <summary>
        /// Gets the <see cref="IFunctionBlockPadding"/> of the given <paramref name="multiInstanceMember"/>.
        /// </summary>
        /// <param name="multiInstanceMember">The multi instance member.</param>
        /// <returns>Returns the <see cref="IFunctionBlockPadding"/> for the <paramref name="multiInstanceMember"/>.</returns>
        /// <exception cref="NotSupportedException">Thrown when the given member is not an array.</exception>
        /// <exception cref="InvalidOperationException">Thrown when the padding is not a <see cref="IFunctionBlockPadding"/>.</exception>
        public static IFunctionBlockPadding GetFunctionBlockPadding(this IMultiInstanceMember multiInstanceMember)
        {
            // A multi-instance member must also be an IArray. If it is not, the method throws
            // NotSupportedException before the padding is examined.
            var array = (multiInstanceMember as IArray) ?? throw new NotSupportedException("Member should be and array.");

            // Only a function block padding is accepted here. A simple padding, which struct
            // arrays use, throws.
            return (array.Padding as IFunctionBlockPadding) ?? throw new InvalidOperationException("Padding must be function block padding.");
        }

        /// <summary>
        /// Gets the count for the array member.
        /// </summary>
        /// <param name="member">The member of array typeinfo.</param>
        /// <returns>Returns the count of the array member.</returns>
        /// <exception cref="ArgumentException">Thrown when the given member is not an array.</exception>
        public static uint GetArrayMemberCount(this IMember member)
        {
            if (member is not IArray array)
            {
                throw new ArgumentException($"Member must be of type {nameof(IArray)}", nameof(member));
            }

            // This is the product of all dimension counts. It is 0 if any dimension is empty and 1
            // when there are no dimensions.
            return CalculateTotalArrayElements(array.Dimensions);
        }
    }
}
