/*
 * Works out where a MultiFB member's data starts and how large it is in the classic, retain and
 * volatile areas, in bits. Both constructors run Init, which picks one of three paths: a plain
 * instance, a whole array of instances, or a single array element. The first two take their
 * offsets from the usage recorded by the containing part's external type instance manager. When
 * the containing part's offset storage has ParamTypeData, only the classic offset and size are
 * set. Retain and volatile starts are then shifted by the root storage's MultiFB start and exposed
 * through the layout, offset and TCom members.
 */
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using System.Diagnostics;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout
{
    [DebuggerDisplay("MultiFB layout: {Member}  {m_Offsets}")]
    internal class MultiFBMemberLayout : MemoryLayoutBase, IMultiFBLayout, IMultiinstanceOffsets, IBlockMemorySizes
    {
        /// <summary>
        /// Init reads Line, so it can only run after the base constructor has bound the member.
        /// </summary>
        public MultiFBMemberLayout(Member member)
            : base(member)
        {
            Init();
        }

        /// <summary>
        /// No declaration is passed here, so Member may be null; IsArrayElement then yields false.
        /// </summary>
        public MultiFBMemberLayout(ILine line)
            : base(line, (IDeclaration)null)
        {
            Init();
        }

        private void Init()
        {
            var containingPart = Line.ContainingPart;
            var offsetStorage = containingPart.OffsetStorage;
            // On this path retain and volatile offsets are left untouched and no usage is
            // consulted.
            if (offsetStorage.Has(OffsetContext.ParamTypeData))
            {
                m_Offsets.m_ClassicRealm = GetStandardOffset();

                var childrenPart = Line.ChildrenPart;
                // Without a children part the classic size keeps its earlier value.
                if (childrenPart == null)
                    return;
                m_Offsets.m_Size.m_ClassicRealmBitSize =
                    TypeDataUtilities.RoundUpWord(childrenPart.StandardBitSize);

                return;
            }
            var etm = containingPart.ExternalTypeInstanceManager;
            var usage = etm.GetUsage(Line);

            if (IsArrayMember)
            {
                InitArray(usage, containingPart);
            }
            else if (IsArrayElement)
            {
                InitArrayElement(usage, containingPart);
            }
            else
            {
                // The usage supplies all offsets and sizes; the classic start is then replaced by
                // the standard offset before the root shift.
                m_Offsets = usage.GetMultiFBOffsets();
                m_Offsets.m_ClassicRealm = GetStandardOffset();
                GetStartOfMultiFB(containingPart);
            }
        }

        /// <summary>
        /// Sizes the whole array: each element's classic size is word-rounded and its retain and
        /// volatile sizes 64-rounded before the array dimensions scale them.
        /// </summary>
        private void InitArray(Usage usage, IXmlStructuralPartBase containingPart)
        {
            m_Offsets.m_ClassicRealm = GetStandardOffset();
            m_Offsets.m_RetainRealm = usage.RetainedOffset;
            m_Offsets.m_VolatileRealm = usage.VolatileOffset;

            var multiFbSize = usage.ExternalType.MultiFBSize;
            var dims = this.Line.TypeData.ArrayDimensions;
            // Kept unrounded; this is the only assignment, so on other paths the field stays 0.
            m_ClassicElementSize = multiFbSize.m_ClassicRealmBitSize;
            m_Offsets.m_Size.m_ClassicRealmBitSize =
                (int)TypeDataUtilities.CalcArrayBitSize(dims, (uint)TypeDataUtilities.RoundUpWord(multiFbSize.m_ClassicRealmBitSize), false);
            m_Offsets.m_Size.m_RetainRealmBitSize =
                (int)TypeDataUtilities.CalcArrayBitSize(dims, (uint)TypeDataUtilities.RoundUp64(multiFbSize.m_RetainRealmBitSize), false);
            m_Offsets.m_Size.m_VolatileRealmBitSize =
                (int)TypeDataUtilities.CalcArrayBitSize(dims, (uint)TypeDataUtilities.RoundUp64(multiFbSize.m_VolatileRealmBitSize), false);
            GetStartOfArrayOfMultiFB(containingPart);
        }

        /// <summary>
        /// Sizes one element and moves each start by its linear position, e.g. position 2 with a
        /// rounded classic size W gives a classic start of standard offset + 2·W.
        /// </summary>
        private void InitArrayElement(Usage usage, IXmlStructuralPartBase containingPart)
        {
            var multiFbSize = usage.ExternalType.MultiFBSize;
            m_Offsets.m_Size.m_ClassicRealmBitSize = TypeDataUtilities.RoundUpWord(multiFbSize.m_ClassicRealmBitSize);
            m_Offsets.m_Size.m_RetainRealmBitSize = TypeDataUtilities.RoundUp64(multiFbSize.m_RetainRealmBitSize);
            m_Offsets.m_Size.m_VolatileRealmBitSize = TypeDataUtilities.RoundUp64(multiFbSize.m_VolatileRealmBitSize);

            // LastIndexNoClone is the element's index within the member ID; CalcElementPosition
            // turns it into a linear position over all dimensions.
            var idx = this.Member.MemberID.LastIndexNoClone;
            var el = Utilities.CalcElementPosition(Line.TypeData.ArrayDimensions, idx, false);
            m_Offsets.m_ClassicRealm = GetStandardOffset() + el * TypeDataUtilities.RoundUpWord(m_Offsets.m_Size.m_ClassicRealmBitSize);
            m_Offsets.m_RetainRealm = usage.RetainedOffset + el * TypeDataUtilities.RoundUp64(m_Offsets.m_Size.m_RetainRealmBitSize);
            m_Offsets.m_VolatileRealm = usage.VolatileOffset + el * TypeDataUtilities.RoundUp64(m_Offsets.m_Size.m_VolatileRealmBitSize);

            GetStartOfArrayOfMultiFB(containingPart);
        }

        /// <summary>
        /// Arrays and their elements get the root shift first, then realignment of the retain and
        /// volatile starts. An area of size 0 keeps its unaligned start.
        /// </summary>
        private void GetStartOfArrayOfMultiFB(IXmlStructuralPartBase containingPart)
        {
            GetStartOfMultiFB(containingPart);
            if (m_Offsets.m_Size.m_RetainRealmBitSize != 0)
                m_Offsets.m_RetainRealm = Utilities.RoundUp(m_Offsets.m_RetainRealm, TypeFlags.RetainFlags);
            if (m_Offsets.m_Size.m_VolatileRealmBitSize != 0)
                m_Offsets.m_VolatileRealm = Utilities.RoundUp(m_Offsets.m_VolatileRealm, TypeFlags.VolatileFlags);
        }

        /// <summary>
        /// Adds the root storage's MultiFB start to the retain and volatile offsets; the classic
        /// offset is never shifted here.
        /// </summary>
        private void GetStartOfMultiFB(IXmlStructuralPartBase containingPart)
        {
            // Members inside a library type and the LockProperties line keep their offsets without
            // the root shift.
            if (Line.ContainingPart.MemberContext.InsideLibraryType
                || Line.Id == RootStructKeyWords.LockProperties)
                return;

            var rootData = OffsetStorageUtil.GetRootStorage(containingPart);
            m_Offsets.m_RetainRealm += rootData.GetStartOfMultiFB(ParameterArea.eRetain);
            m_Offsets.m_VolatileRealm += rootData.GetStartOfMultiFB(ParameterArea.eVolatile);
        }

        private bool IsArrayMember
        {
            // True only for the array as a whole, not for an indexed element of it.
            get { return Line.TypeData.IsArray && !IsArrayElement; }
        }

        private bool IsArrayElement
        {
            get
            {
                // An element is recognised by its member ID carrying a last index.
                return Member?.MemberID.LastIndex != null;
            }
        }

        #region IMultiFBLayout

        public int ClassicAreaSize
        {
            get { return RoundUp(m_Offsets.m_Size.m_ClassicRealmBitSize); }
        }

        public int RetainAreaSize
        {
            get { return RoundUp(m_Offsets.m_Size.m_RetainRealmBitSize); }
        }

        public int VolatileAreaSize
        {
            get { return RoundUp(m_Offsets.m_Size.m_VolatileRealmBitSize); }
        }
        /// <summary>
        /// Fixed memory layouts report raw bit sizes; all others are word-rounded.
        /// </summary>
        private int RoundUp(int size)
        {
            return this.Declaration.IsFixedMemoryLayout ? size : TypeDataUtilities.RoundUpWord(size);
        }

        public int GetAreaSize(ParameterArea area)
        {
            switch (area)
            {
                // Temp shares the volatile size; unlisted areas fall through to the exception.
                case ParameterArea.eTemp:
                case ParameterArea.eVolatile:
                    return VolatileAreaSize;

                case ParameterArea.eRetain:
                    return RetainAreaSize;

                case ParameterArea.eClassic:
                    return ClassicAreaSize;
            }

            throw new System.NotSupportedException(area.ToString() + " is not supported");
        }

        #endregion IMultiFBLayout

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int IBlockMemorySizes.VolatileRealmStartOfDataBitoffset
        {
            // The volatile realm's data is always reported as beginning at bit offset 0.
            get { return 0; }
        }

        int IMultiinstanceOffsets.StartOfClassicArea
        {
            get { return m_Offsets.m_ClassicRealm; }
        }

        int IMultiinstanceOffsets.StartOfRetainArea
        {
            get { return m_Offsets.m_RetainRealm; }
        }

        int IMultiinstanceOffsets.StartOfVolatileArea
        {
            get { return m_Offsets.m_VolatileRealm; }
        }

        /// <summary>
        /// Unlike GetAreaSize, eTemp has no case here and raises ArgumentException.
        /// </summary>
        public int StartOfArea(ParameterArea area)
        {
            switch (area)
            {
                case ParameterArea.eClassic:
                    return m_Offsets.m_ClassicRealm;

                case ParameterArea.eRetain:
                    return m_Offsets.m_RetainRealm;

                case ParameterArea.eVolatile:
                    return m_Offsets.m_VolatileRealm;

                default:
                    throw new System.ArgumentException(string.Format("Unsupported area: {0}", area), "area");
            }
        }

        #region MultiFB Static

        /// <summary>
        /// Recomputed on each read. Inside a section parent, either the parent's standard offset is
        /// added, or, in a symbolic access block, the parent part's ParamTComSize when that storage
        /// has ParamTCom.
        /// </summary>
        public int TComOffset
        {
            get
            {
                int offset = CalcUtils.GetOffset(Line, Declaration.IsPlusPLC);

                var parent = Line.Parent as XmlPartLine;
                if (parent != null && parent.IsSection)
                {
                    if (!Line.ContainingPart.MemberContext.InsideSymbolicAccessBlock)
                        offset += parent.StandardOffset;
                    else
                    {
                        var os = parent.ContainingPart.OffsetStorage;
                        if (os.Has(OffsetContext.ParamTCom))
                            offset += os.RealmsData.ParamTComSize;
                    }
                }

                // Element offsets step by the single-instance TComSize, e.g. position 3 adds
                // 3·TComSize.
                if (IsArrayElement)
                {
                    var el = Utilities.CalcElementPosition(Line.TypeData.ArrayDimensions, Member.MemberID.LastIndexNoClone, false);
                    offset += el * TComSize;
                }

                return offset;
            }
        }

        public int TComSize
        {
            get
            {
                // Classic PLCs use the rounded classic area size as the TCom size.
                if (Declaration.IsClassicPLC)
                    return ClassicAreaSize;

                var etm = Line.ContainingPart.ExternalTypeInstanceManager;
                var externalType = etm.GetUsage(Line).ExternalType;
                // Only a whole array scales the external type's TCom size by its dimensions; an
                // element gets the single-instance size, which TComOffset relies on.
                if (IsArrayMember)
                    return (int)TypeDataUtilities.CalcArrayBitSize(Line.TypeData.ArrayDimensions, (uint)externalType.TComSize, false);
                return externalType.TComSize;
            }
        }

        #endregion MultiFB Static

        #region Data

        /// <summary>
        /// Holds the start offset of each realm plus m_Size, the matching bit sizes, filled by
        /// Init.
        /// </summary>
        private MultiFBOffsets m_Offsets;

        private int m_ClassicElementSize; // multifb element size (no alignment)

        /// <summary>
        /// Word-rounded view of the unrounded element size stored by InitArray.
        /// </summary>
        internal int ClassicElementBitSize
        {
            get { return TypeDataUtilities.RoundUpWord(m_ClassicElementSize); }
        }

        #endregion Data
    }
}
