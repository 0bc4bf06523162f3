/*
 * Tracks how many bits each of three storage realms (retain, volatile, classic) needs while
 * block-interface sections are laid out, plus where a multi-entry part starts in each realm.
 * OffsetRealmSizes folds child sizes into running totals through CalcUtils.AppendRealm, with the
 * alignment chosen per realm. AddStaticSection applies the static section's own alignment rule.
 * GetStaticSectionBaseOffset works out from the current totals, without changing them, where that
 * section would begin in one realm. Extend sets the retain and volatile totals to a multi-entry's
 * start plus its size, scaled for arrays when dimensions are given.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    // ===========================================================================================
    // Struct to calculate overall offsets and sizes of a region of offset IQ <<static-realm>>
    // ===========================================================================================
    /// <summary>
    /// To keep track of the sizes needed at the realms.
    /// </summary>
    internal struct OffsetRealmSizes
    {
        // classic realm size in bits
        public int m_ClassicRealmBitSize;

        // remanence volatile realm size in bits
        public int m_VolatileRealmBitSize;

        // remanence retain realm size in bits
        public int m_RetainRealmBitSize;

        // overall alignment flags
        public TypeFlags m_VolatileTypeFlags;

        // overall alignment flags
        public TypeFlags m_RetainTypeFlags;

        /// <summary>
        /// Appends the child's retain and volatile bit sizes, each with its own alignment, and ORs
        /// those alignments into the overall flags; the classic total is left unchanged here.
        /// </summary>
        private void Add(OffsetRealmSizes size, TypeFlags retainAlign, TypeFlags volatileAlign)
        {
            CalcUtils.AppendRealm(ref m_RetainRealmBitSize, size.m_RetainRealmBitSize, retainAlign);
            CalcUtils.AppendRealm(ref m_VolatileRealmBitSize, size.m_VolatileRealmBitSize, volatileAlign);
            m_RetainTypeFlags |= retainAlign;
            m_VolatileTypeFlags |= volatileAlign;
        }

        public void Add(OffsetRealmSizes size)
        {
            // TypeFlags.MASK is the alignment for both realms, so MASK also ends up in both
            // accumulated flag sets.
            Add(size, TypeFlags.MASK, TypeFlags.MASK);
        }

        /// <summary>
        /// Adds data for the static section. Size calculation is special.
        /// </summary>
        public ILine AddStaticSection(IXmlStructuralPartBase rootPart, bool trace = false)
        {
            // The index comes from the declaration, and the check confirms the line found is the
            // static section's header before its child storage is read.
            XmlPartLine staticSection = rootPart.LineCollection[CalcUtils.GetStaticSectionIndex(rootPart.StorageManager.Declaration)];
            Verify.ArgumentOperation(staticSection.Section == Section.Static && staticSection.IsSection);

            OffsetStorage osStatic = staticSection.ChildrenPart.OffsetStorage;
            // RealmsData is read only after Load; when it is still null, nothing is added and the
            // totals stay as they were.
            osStatic.Load();
            if (osStatic.RealmsData == null)
            {
                // empty?
                return staticSection;
            }
            OffsetRealmSizes size = osStatic.RealmsData.Size;

            // When the static storage has ELEMENTS, the section's own retain and volatile flags
            // serve as the alignment for each realm.
            if (osStatic.Has(TypeFlags.ELEMENTS))
            {
                Add(size, size.m_RetainTypeFlags, size.m_VolatileTypeFlags);
            }
            else
            {
                TypeFlags alignOfVolatile = TypeFlags.MASK;
                // Otherwise retain uses MASK, and volatile uses MASK unless the running volatile
                // size is at most 32 bits or equals the root's volatile start offset. For example,
                // a running size of 16 bits takes the section's volatile flags plus ALIGN_8_BYTE
                // instead.
                if ((m_VolatileRealmBitSize <= 32) ||
                    (m_VolatileRealmBitSize == rootPart.OffsetStorage.RealmsData.GetOffsetStart(ParameterArea.VOLATILE)))
                {
                    alignOfVolatile = size.m_VolatileTypeFlags | TypeFlags.ALIGN_8_BYTE; // deforce 16-align optimization!
                }
                Add(size, TypeFlags.MASK, alignOfVolatile);
            }

            // The classic realm is appended with 4-byte alignment in both branches.
            CalcUtils.AppendRealm(ref m_ClassicRealmBitSize, size.m_ClassicRealmBitSize, TypeFlags.ALIGN_4_BYTE);

            return staticSection;
        }

        /// <summary>
        /// Same special calculation as <see cref="AddStaticSection"/>, but for one special remanence.
        /// </summary>
        public int GetStaticSectionBaseOffset(ParameterArea remanence, OffsetStorage osStatic)
        {
            // Mirrors the branching of AddStaticSection. In the ELEMENTS case, each running total
            // is rounded up to the section's own alignment, with GetPadding choosing that
            // alignment.
            if (osStatic.Has(TypeFlags.ELEMENTS))
            {
                // comp-offsets head
                OffsetRealmSizes size = osStatic.RealmsData.Size;
                switch (remanence)
                {
                    case ParameterArea.VOLATILE:
                        return Utilities.RoundUp(m_VolatileRealmBitSize, GetPadding(size.m_VolatileTypeFlags, size.m_VolatileRealmBitSize));
                    case ParameterArea.RETAIN:
                        return Utilities.RoundUp(m_RetainRealmBitSize, GetPadding(size.m_RetainTypeFlags, size.m_RetainRealmBitSize));
                    case ParameterArea.CLASSIC:
                        return Utilities.RoundUp(m_ClassicRealmBitSize, TypeFlags.ALIGN_4_BYTE);
                    default:
                        // Any other area throws, including VOLATILE_P, which GetSize accepts.
                        throw new NotSupportedException("unsupported remanence: " + remanence);
                }
            }
            // effective offsets head
            TypeFlags alignment = osStatic.VolatileFlags;
            switch (remanence)
            {
                case ParameterArea.VOLATILE:
                    // Volatile stays unrounded only when no volatile flags have been gathered yet
                    // and the static section's volatile flags hold none of the MASK bits; in every
                    // other case it is rounded to 64 bits, as retain always is in this branch.
                    if ((m_VolatileTypeFlags == TypeFlags.None) && (!Utilities.HasAny(alignment, TypeFlags.MASK)))
                    {
                        return m_VolatileRealmBitSize;
                    }
                    return TypeDataUtilities.RoundUp64(m_VolatileRealmBitSize);
                case ParameterArea.RETAIN:
                    return TypeDataUtilities.RoundUp64(m_RetainRealmBitSize);
                case ParameterArea.CLASSIC:
                    return Utilities.RoundUp(m_ClassicRealmBitSize, TypeFlags.ALIGN_4_BYTE);
                default:
                    throw new NotSupportedException("unsupported remanence: " + remanence);
            }
        }

        /// <summary>
        /// Returns MASK when the alignment has no MASK bits and the size is still zero; otherwise
        /// it returns the alignment unchanged. For example, None with size 0 gives MASK, while None
        /// with size 8 stays None.
        /// </summary>
        private static TypeFlags GetPadding(TypeFlags alignment, int currentSize)
        {
            return (!Utilities.HasAny(alignment, TypeFlags.MASK) && (currentSize == 0)) ? TypeFlags.MASK : alignment;
        }

        public int GetSize(ParameterArea remanence)
        {
            switch (remanence)
            {
                case ParameterArea.VOLATILE:
                // VOLATILE_P reports the same total as VOLATILE.
                case ParameterArea.VOLATILE_P:
                    return m_VolatileRealmBitSize;
                case ParameterArea.RETAIN:
                    return m_RetainRealmBitSize;
                case ParameterArea.CLASSIC:
                    return m_ClassicRealmBitSize;
                default:
                    throw new NotSupportedException("unsupported remanence: " + remanence);
            }
        }

        public void Extend(MultiFBOffsets o, IDimension[] dims = null)
        {
            // With dimensions, the per-element size is first rounded up to 64 bits before
            // CalcArrayBitSize is applied; without them, the raw size is passed.
            uint retainSize = (uint)((dims == null) ? o.m_Size.m_RetainRealmBitSize :
                                TypeDataUtilities.RoundUp64(o.m_Size.m_RetainRealmBitSize));

            // The total is overwritten, not added to: it becomes the entry's start offset plus its
            // computed size, while the flags are ORed in. The classic total is not touched.
            m_RetainRealmBitSize = o.m_RetainRealm + (int)TypeDataUtilities.CalcArrayBitSize(dims, retainSize, false);
            m_RetainTypeFlags |= o.m_Size.m_RetainTypeFlags;
            
            uint volatileSize = (uint)((dims == null) ? o.m_Size.m_VolatileRealmBitSize : 
                                TypeDataUtilities.RoundUp64(o.m_Size.m_VolatileRealmBitSize));
                        
            m_VolatileRealmBitSize = o.m_VolatileRealm + (int)TypeDataUtilities.CalcArrayBitSize(dims, volatileSize, false);
            m_VolatileTypeFlags |= o.m_Size.m_VolatileTypeFlags;
        }

        public RealmSizes CreateRealmSize()
        {
            // Argument order is retain, volatile, classic.
            return new RealmSizes(m_RetainRealmBitSize, m_VolatileRealmBitSize, m_ClassicRealmBitSize);
        }        

        public override string ToString()
        {
            // Prints each size as bytes.bits; for example, 19 bits shows as "2.3".
            return "r/v/c= " + (m_RetainRealmBitSize / 8) + "." + (m_RetainRealmBitSize % 8) + 
                    " / "    + (m_VolatileRealmBitSize / 8) + "." + (m_VolatileRealmBitSize % 8) +
                    " / "    + (m_ClassicRealmBitSize / 8) + "." + (m_ClassicRealmBitSize % 8) + 
                    "  (~" + Utilities.AsAlignmentString(m_RetainTypeFlags) + "/" + Utilities.AsAlignmentString(m_VolatileTypeFlags) + ")";
        }
    }

    // ===========================================================================================
    // Struct to calculate offsets and sizes of a multi-entry <<multi-fb>>
    // ===========================================================================================
    /// <summary>
    /// To keep track of the fb-part (e.g. in a detail view).
    /// </summary>
    internal struct MultiFBOffsets
    {
        /// <summary>
        /// Start offsets in bits of the entry in each realm, plus the entry's own sizes; Extend
        /// reads the retain and volatile starts and sizes but not m_ClassicRealm.
        /// </summary>
        public uint LineId;
        public int m_RetainRealm;
        public int m_VolatileRealm;
        public int m_ClassicRealm;
        public OffsetRealmSizes m_Size;
      
        public override string ToString()
        {
            return "start r/v/c= " + TypeDataUtilities.AsOffsetString(m_RetainRealm) + " / "
                + TypeDataUtilities.AsOffsetString(m_VolatileRealm) + " / "
                + TypeDataUtilities.AsOffsetString(m_ClassicRealm) + "  size=" + m_Size;
        }
    }
} // end_of_namespace: Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
