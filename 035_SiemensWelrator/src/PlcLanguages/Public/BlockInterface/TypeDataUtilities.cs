using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    /// Helpers on block interface types: bit sizes rounded up to byte, word and 64-bit limits, array element counts
    /// and sizes, and the kind of a type.
    /// </summary>
    public static class TypeDataUtilities
    {
        public static int RoundUp(this int value, int alignment)
        {
            return (value + alignment - 1) / alignment * alignment;
        }

        public static uint RoundUp(uint value, uint alignment)
        {
            return (value + alignment - 1) / alignment * alignment;
        }

        public static long RoundUp(long value, long alignment)
        {
            return (value + alignment - 1) / alignment * alignment;
        }

        /// <summary>A bit size rounded up to whole bytes (a multiple of 8).</summary>
        public static int RoundUpByte(this int bitSize) { return RoundUp(bitSize, 8); }

        public static uint RoundUpByte(this uint bitSize) { return RoundUp(bitSize, 8u); }

        public static long RoundUpByte(this long bitSize) { return RoundUp(bitSize, 8L); }

        /// <summary>A bit size rounded up to whole words (a multiple of 16).</summary>
        public static int RoundUpWord(this int bitSize) { return RoundUp(bitSize, 16); }

        public static uint RoundUpWord(this uint bitSize) { return RoundUp(bitSize, 16u); }

        public static long RoundUpWord(this long bitSize) { return RoundUp(bitSize, 16L); }

        /// <summary>A bit size rounded up to a multiple of 64.</summary>
        public static int RoundUp64(this int bitSize) { return RoundUp(bitSize, 64); }

        public static uint RoundUp64(this uint bitSize) { return RoundUp(bitSize, 64u); }

        public static long RoundUp64(this long bitSize) { return RoundUp(bitSize, 64L); }

        /// <summary>A block name in the quotes of a global name.</summary>
        public static string QuoteBlockName(this string name)
        {
            return "\"" + name + "\"";
        }

        /// <summary>The number of elements of one array dimension.</summary>
        public static uint ElementCount(IDimension dimension, bool dynamicAsOne)
        {
            // Guess: the flag lets a dynamic dimension (ARRAY[*]), whose bounds aren't known, count as one element.
            if (dimension.IsDynamic)
            {
                return dynamicAsOne ? 1u : 0u;
            }
            return (uint)(dimension.UpperBound - dimension.LowerBound + 1);
        }

        /// <summary>The number of elements of an array: the product of its dimensions' element counts.</summary>
        public static uint ElementCount(this IEnumerable<IDimension> dimensions, bool dynamicAsOne)
        {
            return dimensions.Aggregate(1u, (count, dimension) => count * ElementCount(dimension, dynamicAsOne));
        }

        public static uint ElementCount(IEnumerable<IDimension> dimensions)
        {
            return ElementCount(dimensions, false);
        }

        /// <summary>
        /// The bit size of an array: its elements one after the other; a bool array takes whole bytes per element
        /// where byte-sized bool arrays are allowed, else its bits are packed and the whole is rounded up to bytes.
        /// </summary>
        public static uint CalcArrayBitSize(IEnumerable<IDimension> dimensions, uint elementBitSize, bool byteSizedBoolArraysAllowed)
        {
            uint count = ElementCount(dimensions);
            if (elementBitSize == 1 && byteSizedBoolArraysAllowed)
            {
                return count * 8;
            }
            return RoundUpByte(count * elementBitSize);
        }

        /// <summary>The bit size of an array type with elements of the given size, its bits packed.</summary>
        public static uint CalcArrayBitSize(ITypeData typeData, uint elementBitSize)
        {
            return CalcArrayBitSize(typeData.ArrayDimensions, elementBitSize, false);
        }

        public static bool IsElementary(this ITypeData typeData)
        {
            return typeData.Kind == TypeDataKind.Elementary;
        }

        /// <summary>A member of one of the alarm and notify types of message blocks, by its operand type.</summary>
        public static bool IsAlarm(this ITypeData typeData)
        {
            return OperandTypeUtilites.IsAlarm(typeData.OperandType);
        }

        /// <summary>An anonymous STRUCT, not a data type.</summary>
        public static bool IsPlainStruct(this ITypeData typeData)
        {
            return typeData.Kind == TypeDataKind.Struct;
        }

        public static bool IsFBT(this ITypeData typeData)
        {
            return typeData.Kind == TypeDataKind.FBT;
        }

        /// <summary>Whether members of the type may have children: arrays and every kind but an elementary type.</summary>
        public static bool CanHaveChildren(this ITypeData typeData)
        {
            return typeData.IsArray || typeData.Kind != TypeDataKind.Elementary;
        }

        /// <summary>The operand type of an array's elements (of the type itself where it is no array).</summary>
        public static TypeClass GetArrayOperandType(this ITypeData typeData)
        {
            return typeData.IsArray && typeData.ElementType != null ? typeData.ElementType.OperandType : typeData.OperandType;
        }

        /// <summary>A byte-sized bool (BBOOL).</summary>
        public static bool IsByteBool(this ITypeData typeData)
        {
            return typeData.OperandType == TypeClass.BBOOL;
        }

        /// <summary>A type whose members have children, strings aside (their children are characters).</summary>
        public static bool IsComplexType(this ITypeData typeData)
        {
            return typeData.CanHaveChildren() && !typeData.IsAnyString;
        }

        /// <summary>A type of an external block, the DTL (which stands as an external type too) aside.</summary>
        public static bool IsExternalTypeExceptOfDtl(this ITypeData typeData)
        {
            return typeData.IsExternalType && typeData.OperandType != TypeClass.DTL;
        }

        /// <summary>The software type of the type data: its type class, its runtime id and its name.</summary>
        public static ISplSwType OperandSoftwareType(this ITypeData typeData)
        {
            return Siemens.Welrator.Lang.API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory().CreateType(typeData.OperandType, typeData.RId, typeData.DisplayName);
        }

        /// <summary>A system data type: the type flags of the block interface's type mark it.</summary>
        public static bool IsSystemDataType(this ITypeData typeData)
        {
            var privateTypeData = typeData as Siemens.Welrator.Lang.BlockInterface.Common.ITypeDataPrivate;
            return privateTypeData != null && (privateTypeData.TypeFlags & Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types.TypeFlags.IsSDT) != 0;
        }

        /// <summary>The name of the type of an array's elements, as it is shown.</summary>
        public static string ElementName(this ITypeData typeData)
        {
            return typeData.ElementType?.DisplayName;
        }

        /// <summary>Whether the type is a system block's (its operand type is of the system kind).</summary>
        public static bool IsSystemBlock(this ITypeData typeData)
        {
            return OperandTypeUtilites.IsSystemBlock(typeData.OperandType);
        }

        /// <summary>An array of elementary elements, whose values are kept as a whole.</summary>
        public static bool SupportsBulkValues(this ITypeData typeData)
        {
            return typeData.IsArray && typeData.ElementType != null && typeData.ElementType.IsElementary();
        }

        /// <summary>An array with a dimension of unknown bounds (ARRAY[*]).</summary>
        public static bool ContainsDynamicDimensions(this ITypeData typeData)
        {
            return typeData.IsArray && typeData.ArrayDimensions != null && typeData.ArrayDimensions.Any(dimension => dimension.IsDynamic);
        }

        /// <summary>Whether one of the dimensions is dynamic (no dimensions: none is).</summary>
        public static bool ContainsDynamicDimensions(this IEnumerable<IDimension> dimensions)
        {
            return dimensions != null && dimensions.Any(dimension => dimension.IsDynamic);
        }

        /// <summary>Whether each index stands at the lower bound of its dimension.</summary>
        public static bool IsFirstArrayElement(IDimension[] dimensions, int[] indices)
        {
            if (dimensions == null)
            {
                return indices == null;
            }
            if (indices == null || indices.Length != dimensions.Length)
            {
                throw new System.ArgumentException("Argument indices has not the same dims as the array.", nameof(indices));
            }
            for (int i = 0; i < dimensions.Length; i++)
            {
                if (indices[i] != dimensions[i].LowerBound)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The indices of every element of an array, the last dimension counting fastest.</summary>
        public static IEnumerable<int[]> GenerateIndices(IDimension[] dimensions)
        {
            if (dimensions == null || dimensions.Length == 0 || dimensions.Any(dimension => dimension.UpperBound < dimension.LowerBound))
            {
                yield break;
            }
            int[] index = dimensions.Select(dimension => dimension.LowerBound).ToArray();
            while (true)
            {
                yield return (int[])index.Clone();
                int i = index.Length - 1;
                while (i >= 0 && index[i] == dimensions[i].UpperBound)
                {
                    index[i] = dimensions[i].LowerBound;
                    i--;
                }
                if (i < 0)
                {
                    yield break;
                }
                index[i]++;
            }
        }

        /// <summary>A bit offset as byte.bit.</summary>
        public static string AsOffsetString(this int bitOffset)
        {
            return AsOffsetString((long)bitOffset);
        }

        public static string AsOffsetString(this uint bitOffset)
        {
            return AsOffsetString((long)bitOffset);
        }

        public static string AsOffsetString(this long bitOffset)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}", bitOffset / 8, bitOffset % 8);
        }
    }
}
