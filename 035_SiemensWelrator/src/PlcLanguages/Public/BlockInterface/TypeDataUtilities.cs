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
        public static int RoundUp(int value, int alignment)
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
        public static int RoundUpByte(int bitSize) { return RoundUp(bitSize, 8); }

        public static uint RoundUpByte(uint bitSize) { return RoundUp(bitSize, 8u); }

        public static long RoundUpByte(long bitSize) { return RoundUp(bitSize, 8L); }

        /// <summary>A bit size rounded up to whole words (a multiple of 16).</summary>
        public static int RoundUpWord(int bitSize) { return RoundUp(bitSize, 16); }

        public static uint RoundUpWord(uint bitSize) { return RoundUp(bitSize, 16u); }

        public static long RoundUpWord(long bitSize) { return RoundUp(bitSize, 16L); }

        /// <summary>A bit size rounded up to a multiple of 64.</summary>
        public static int RoundUp64(int bitSize) { return RoundUp(bitSize, 64); }

        public static uint RoundUp64(uint bitSize) { return RoundUp(bitSize, 64u); }

        public static long RoundUp64(long bitSize) { return RoundUp(bitSize, 64L); }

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
        public static uint ElementCount(IEnumerable<IDimension> dimensions, bool dynamicAsOne)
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

        public static bool IsElementary(ITypeData typeData)
        {
            return typeData.Kind == TypeDataKind.Elementary;
        }

        /// <summary>An anonymous STRUCT, not a data type.</summary>
        public static bool IsPlainStruct(ITypeData typeData)
        {
            return typeData.Kind == TypeDataKind.Struct;
        }

        public static bool IsFBT(ITypeData typeData)
        {
            return typeData.Kind == TypeDataKind.FBT;
        }

        /// <summary>Whether members of the type may have children: arrays and every kind but an elementary type.</summary>
        public static bool CanHaveChildren(ITypeData typeData)
        {
            return typeData.IsArray || typeData.Kind != TypeDataKind.Elementary;
        }

        /// <summary>The operand type of an array's elements (of the type itself where it is no array).</summary>
        public static TypeClass GetArrayOperandType(ITypeData typeData)
        {
            return typeData.IsArray && typeData.ElementType != null ? typeData.ElementType.OperandType : typeData.OperandType;
        }
    }
}
