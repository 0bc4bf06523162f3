/*
 * Works out where one array element, a partial array slice, or a single character of a
 * String/WString sits relative to its parent, and how many bits it takes. The constructor sorts
 * the access into one of these three cases once. It stores the bit offset and padded size for
 * later use, along with two flags that the overrides check. Character access returns the stored
 * size directly. Partial access rebuilds its sizes from the sub-array dimensions. Whole-element
 * access mostly defers to the base layout. When the element type can have children, the base
 * layout is built on the parent member instead of the element.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout
{
    internal sealed class ArrayElementLayout : MemberLayout
    {
        private readonly MemberAccess.Member m_ArrayElement;
        private readonly int m_Relative;
        private readonly int m_PaddedSize;
        private readonly bool m_IsCharAccess;
        private readonly bool m_IsPartialArray;

        public ArrayElementLayout(MemberAccess.Member arrayElement)
            : base(TypeDataUtilities.CanHaveChildren(arrayElement.TypeDataPrivate)
                  ? (MemberAccess.Member)(object)arrayElement.ParentPrivate // arrays of UDT, arrays of arrays of UDT etc
                  : arrayElement)
        {
            m_ArrayElement = arrayElement;
            var memberID = arrayElement.MemberID.LastIndexNoClone;
            var parentvar = arrayElement.ParentPrivate.TypeDataPrivate;
            // Character access applies only when the parent is a string rather than an array. The
            // offset begins one element past the index: with an 8-bit element and index 3, the
            // offset is (3+1)*8 = 32 bits.
            if (!parentvar.IsArray && parentvar.IsAnyString)
            {
                // String/WString char access
                m_IsCharAccess = true;
                m_PaddedSize = (int)arrayElement.TypeDataPrivate.ElementBitSize;
                var index = (int)memberID[memberID.Length - 1];
                m_Relative = (index + 1) * m_PaddedSize; // char access: string[n]
            }
            else
            {
                // The element size computed here only survives for full-index access; partial
                // access replaces it below.
                m_PaddedSize = GetElementSize(true, UseNena);
                var isArrayOfUDTLike = parentvar.IsType(TypeClass.UDT);
                var parentDimensions = parentvar.GetArrayDimensions();
                // A slice is detected when the member ID carries fewer indices than the parent has
                // dimensions, e.g. one index into a two-dimensional array.
                m_IsPartialArray = parentDimensions.Length != memberID.Length;
                if (m_IsPartialArray)
                {
                    // partial access (array[1..2,..])
                    parentDimensions = new IDimension[memberID.Length];
                    // Only the leading dimensions matching the supplied indices are kept, so the
                    // position is computed over those alone.
                    Array.Copy(parentvar.GetArrayDimensions(), parentDimensions, parentDimensions.Length);
                    m_PaddedSize = (int)arrayElement.TypeDataPrivate.BitSize;
                    // When the slice reports no bit size, or it is a UDT slice inside a data
                    // block, the size is rebuilt as element size multiplied through the slice's
                    // own dimensions.
                    if (m_PaddedSize == 0 || isArrayOfUDTLike && Declaration.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.DataBlock)
                    {
                        m_PaddedSize = GetElementSize(true, UseNena);
                        m_PaddedSize = (int)TypeDataUtilities.CalcArrayBitSize(arrayElement.TypeDataPrivate.ArrayDimensions, (uint)m_PaddedSize, false);
                    }

                    isArrayOfUDTLike = false; // calculation of position wrong
                }

                // The linear position is scaled by the padded size, so index 2 with a 16-bit size
                // gives 32 bits.
                var index = Utilities.CalcElementPosition(parentDimensions, memberID, isArrayOfUDTLike);
                m_Relative = m_PaddedSize * index;
            }
        }

        public override int Relative => m_Relative;

        public override int PaddedSize => m_PaddedSize;

        protected override AbsoluteOffsetInfo GetAbsoluteOffset(MemberAccess.Member member, bool optimized, DOLExternal.ParameterArea remanence, bool insideSlotVar = false)
        {
            // A slice takes its base offset from the parent array and then adds the relative
            // offset. All other accesses pass the element itself and use the base result
            // unchanged.
            var refer = m_IsPartialArray ? (MemberAccess.Member)(object)m_ArrayElement.ParentPrivate : m_ArrayElement;
            var info = base.GetAbsoluteOffset(refer, optimized, remanence, insideSlotVar);
            if (info.HasOffset && m_IsPartialArray)
            {
                info = new AbsoluteOffsetInfo(info.Remanence, info.Offset + m_Relative);
            }

            return info;
        }

        protected override MemberAccess.Member MemberForAbsoluteOffsetInfo() => m_ArrayElement;

        public override uint PenaltyBytes => MemoryLayoutHelper.ComputePenaltyBytes(m_ArrayElement, true);

        public override uint StructCount => (uint)(CalcUtils.ComputeStructCount(m_ArrayElement.GetLine()));

        /// <summary>
        /// Calculates the array element offset (to be added to the array's offset).
        /// 
        /// Hint: padded returns the size (including optimized flat array but with padding and padded size for multiple elements), 
        /// the calculation the offset is based on the unpadded element size multiplied by the index).
        /// </summary>
        protected override int GetRelativeOffset(bool optimized)
        {
            // values computed?
            if (TypeData.ElementBitSize != 0 && (!TypeData.IsOddStringArray || optimized == UseNena))
                return m_Relative;
            // compute
            var elementsize = GetElementSize(true, optimized);
            // This path runs when the element bit size is zero, or for an odd string array whose
            // layout mode differs from UseNena. The element size is widened by the element's own
            // dimensions and multiplied by its position in the parent.
            elementsize = (int)TypeDataUtilities.CalcArrayBitSize(m_ArrayElement.TypeDataPrivate.ArrayDimensions, (uint)elementsize, false);
            var memberID = m_ArrayElement.MemberID.LastIndexNoClone;
            var parentvar = m_ArrayElement.ParentPrivate.TypeDataPrivate;
            var position = parentvar.CalcElementPosition(memberID);
            var val = elementsize * position;
            return val;
        }

        public override int GetPaddedSize(MemoryLayoutKind kind = MemoryLayoutKind.Default)
        {
            if (m_IsCharAccess)
            {
                return m_PaddedSize;
            }

            if (m_IsPartialArray)
            {
                return GetPartialPaddedSize(kind);
            }
            else if (TypeData.PadArrayOfUdtToWord && UseOptimized(kind) && !Utilities.Has(CalcUtils.GetChildPartTypeFlags(Line), DOLInternal.Types.TypeFlags.HasBitField | DOLInternal.Types.TypeFlags.HasSpaceBits))
            {
                var temp = TypeData;
                // TypeData is shared with the base layout, so it is swapped to the element type
                // only for this call and restored right after.
                TypeData = m_ArrayElement.TypeDataPrivate;
                var elementPaddedSize = GetElementPaddedSize(kind);
                TypeData = temp;
                return elementPaddedSize;
            }

            // The remaining cases report the element's padded size from the base, not the whole
            // array's.
            return base.GetElementPaddedSize(kind);
        }

        private int GetPartialPaddedSize(MemoryLayoutKind kind)
        {
            var isArrayOfUdt = TypeData.IsType(TypeClass.UDT);
            var paddedSize = PaddedSize;
            // UDT slices and slices without an element bit size are recomputed for the requested
            // layout kind. Other slices reuse the size stored by the constructor.
            if (isArrayOfUdt || TypeData.ElementBitSize == 0)
            {
                paddedSize = GetElementSize(true, UseOptimized(kind));
                paddedSize = (int)TypeDataUtilities.CalcArrayBitSize(m_ArrayElement.TypeDataPrivate.ArrayDimensions, (uint)paddedSize, isArrayOfUdt);
            }

            return paddedSize;
        }

        public override int GetElementPaddedSize(MemoryLayoutKind kind = MemoryLayoutKind.Default)
        {
            if (m_IsCharAccess)
            {
                return m_PaddedSize;
            }

            if (m_IsPartialArray)
            {
                return GetPartialPaddedSize(kind);
            }

            return base.GetElementPaddedSize(kind);
        }

        /// <summary>
        /// The TCom size always uses the non-optimized element size.
        /// </summary>
        protected override int GetTComSize() => GetElementSize(true, false);
    }
}
