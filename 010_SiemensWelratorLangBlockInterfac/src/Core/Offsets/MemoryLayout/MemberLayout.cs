/*
 * Computes the memory layout of one block-interface member: whether it uses the optimized (NENA)
 * or classic scheme, its parameter access, remanence area, slot number, relative and absolute
 * offsets, padded and element sizes, and TCOM offset and size. The constructors settle the
 * first-level member and line, the remanence and the NENA flag once, and every later getter reads
 * these fields. Offset queries go through CalcUtils, OffsetStorage and a fresh
 * AbsoluteOffsetCalculator. Size queries go through GetCompleteSize, GetElementSize and
 * GetClassicPaddedBitsize. Methods taking a MemoryLayoutKind return the stored property when the
 * requested scheme matches the layout's own scheme, and recompute it otherwise.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using IMemberContainer = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberContainer;
using MemoryLayoutKind = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.MemoryLayoutKind;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout
{
    using IMemberLayout = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemberLayout;
    using BlockType = Siemens.Welrator.Lang.Model.Idents.BlockType;
    
    internal class MemberLayout : MemoryLayoutBase, IMemberLayout
    {
        /// <summary>
        /// Starts as the member's own first-level member. The member constructor may replace it
        /// with an enclosing FB-typed instance. It stays null when the layout is built from an XML
        /// line.
        /// </summary>
        private readonly IMemberPrivate m_FirstLevelMember;
        /// <summary>
        /// Line of m_FirstLevelMember, reassigned together with it. For the line constructor it is
        /// the line itself. Slot numbers, slot types and TCOM offsets are read from this line.
        /// </summary>
        private readonly IXmlPartLine m_FlmLine;
        /// <summary>
        /// Remanence area that picks the static section base offset and the slot number (Retain,
        /// Volatile, Static). It is Total for non-static members, and it keeps its default in the
        /// line constructor.
        /// </summary>
        private readonly ParameterArea m_Remanence;
        /// <summary>
        /// Taken from the first-level line. It is refreshed after a redirect to an enclosing
        /// instance, unless the final first-level member is a base member.
        /// </summary>
        private readonly ParameterAccess m_ParameterAccess;
        /// <summary>
        /// True selects the optimized offsets and sizes, and Kind then reports Optimized. False
        /// selects the classic (standard) scheme.
        /// </summary>
        private readonly bool m_UseNena;
        /// <summary>
        /// True only when the member's own line is the first-level line. Relative, AbsoluteOffset
        /// and TComOffset return fixed or base values in that case.
        /// </summary>
        private readonly bool m_IsFirstLevel;

        [DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected bool UseNena
        {
            [DebuggerStepThrough]
            get { return m_UseNena; }
        }

        #region constructors

        /// <summary>
        /// constructor for MemberLayout from Member, which is always associated with a symbol
        /// </summary>
        /// <param name="member">member associated with this layout</param>
        public MemberLayout(Member member) : base(member)
        {
            // Default case: the member is not inside an FB-typed parameter or instance, so its own
            // first-level member and line decide access and remanence.
            m_FirstLevelMember = member.FirstLevelMember;
            m_FlmLine = m_FirstLevelMember.GetLine();
            m_ParameterAccess = m_FlmLine.ParameterAccess;

            // A section node is skipped so that parent refers to the member that owns the section.
            var parent = m_FirstLevelMember.ParentPrivate as Member;
            if (parent != null && parent.IsSection)
            {
                parent = parent.ParentPrivate as Member;
            }
            if (parent != null)
            {
                // The parent itself is an FB-typed member whose layout this member is reached
                // through, such as an InOut or a non-multi-instance static FB.
                var fbtInParam = IsFbtInParamSection(parent);
                if (fbtInParam)
                {
                    // The remanence comes as stored on the line. NENA follows whether the parent's
                    // type is a symbolic-access block, not the line's context.
                    m_Remanence = m_FlmLine.StoredRemanence;
                    m_UseNena = parent.TypeDataPrivate.IsSymbolicAccessBlock;
                }
                else if (TryGetParentFbInParamSection(ref parent))
                {
                    // The parent was found by section id as a parameter instance. A Static
                    // remanence leaves m_UseNena false, so it stays classic.
                    m_Remanence = member.GetFlmRemanence(m_FlmLine);
                    if (m_Remanence != ParameterArea.Static)
                    {
                        m_UseNena = m_FlmLine.Context.InsideSymbolicAccessBlock;
                    }
                    fbtInParam = true; // treat like a FBT instance
                }

                // Redirects the first-level member to the enclosing instance, so slot numbers and
                // offsets are resolved against that instance rather than the inner member.
                if (fbtInParam)
                {
                    m_FirstLevelMember = parent;
                    m_FlmLine = m_FirstLevelMember.GetLine();
                    // Climbs past base members, sections and Temp lines while the parent is still
                    // a Member. It stops at the first ordinary member or at the top of the member
                    // tree.
                    while ((m_FirstLevelMember.IsBase || m_FirstLevelMember.IsSection ||
                            m_FlmLine.ParameterAccess == ParameterAccess.Temp) &&
                           m_FirstLevelMember.ParentPrivate is Member)
                    {
                        m_FirstLevelMember = (Member)m_FirstLevelMember.ParentPrivate;
                        m_FlmLine = m_FirstLevelMember.GetLine();
                    }
                    // For a base member the original parameter access is kept, because the base
                    // line's access would not describe how the member is reached.
                    if (!m_FirstLevelMember.IsBase)
                    {
                        m_ParameterAccess = m_FlmLine.ParameterAccess;
                    }
                    // Returns early, so the remanence switch below never overwrites the remanence
                    // and NENA values chosen above.
                    m_IsFirstLevel = false;
                    return;
                }
            }
            // Reference comparison: only the very same line object counts as first level. An equal
            // but distinct line would not.
            m_IsFirstLevel = ReferenceEquals(m_FlmLine, Line);

            // Only static members carry a remanence area. Every other access is marked Total.
            m_Remanence = m_ParameterAccess == ParameterAccess.Static
                          ? member.GetFlmRemanence(m_FlmLine) : ParameterArea.Total;

            // For example, a Static member with Retain remanence gets NENA true, and one with
            // Static remanence stays classic. A non-static member (Total) follows whether its
            // context is inside a symbolic-access block.
            switch (m_Remanence)
            {
                case ParameterArea.Total:
                    m_UseNena = m_FlmLine.Context.InsideSymbolicAccessBlock;
                    break;

                case ParameterArea.Static:
                    break;

                default:
                    m_UseNena = true;
                    break;
            }
        }

        /// <summary>
        /// constructor for MemberLayout from XML line.
        /// allows to override kind with use-value determined by outer class. this is used for
        /// structs and block parameters.
        /// </summary>
        public MemberLayout(IXmlPartLine line, MemoryLayoutKind kind, IDeclaration decl = null)
            : base(line, decl)
        {
            // The line is its own first-level line. m_FirstLevelMember stays null, which
            // GetSlotNoIfInsideFBT checks before it walks to a parent.
            m_FlmLine = line;
            m_ParameterAccess = line.ParameterAccess;
            m_IsFirstLevel = line.IsFirstLevelMember;

            // Any kind other than Classic, including UseProjectSettings, selects the optimized
            // scheme.
            m_UseNena = kind != MemoryLayoutKind.Classic;
            // A byte-sized bool type is turned into a plain bool type when IsByteBool rejects the
            // line. The sizes then take the single-bit path.
            if (TypeData.IsByteBool() && !IsByteBool(line))
            {
                TypeData = TypeDataFactory.Instance.CreateBoolType(TypeData);
            }
        }

        /// <summary>
        /// Decides whether a line keeps a byte-sized bool. The checks run in order and the first
        /// match wins: the library-type rule, then the type, a fixed static remanence, UDT
        /// membership, non-static remanence, and finally the LogText flag.
        /// </summary>
        private static bool IsByteBool(ILine line)
        {
            var context = line.ContainingPart.MemberContext;
            if (context.InsideLibraryType)
            {
                // Inside a library type only the LogText flag decides. The exception is a Temp
                // line while system-library creation is active, which falls through to the general
                // checks.
                if (!BlockInterfaceContext.IsCreateSysLibActive || line.Section != Section.Temp)
                {
                    return line.Has(MemberFlags.LogText);
                }
            }
            if (!line.TypeData.IsByteBool())
            {
                return false;
            }
            // A context fixed to Static remanence never gets byte bools, even in a UDT.
            if (context.FixedRemanence == ParameterArea.Static)
            {
                return false;
            }
            if (line.Declaration.BlockTypeFamily == BlockTypeFamily.UDT)
            {
                return true;
            }
            // Retain or Volatile lines keep the byte bool. Static lines keep it only with the
            // LogText flag.
            if (line.Remanence != ParameterArea.Static)
            {
                return true;
            }
            return line.Has(MemberFlags.LogText);
        }

        /// <summary>
        /// The first element of the member id names its section, and the member at that id under
        /// the root is the candidate parent. On a false result the ref argument is left unchanged.
        /// </summary>
        private static bool TryGetParentFbInParamSection(ref Member member)
        {
            var sectionOffset = member.MemberID[0];
            // Section id 49 is excluded before any lookup.
            if (sectionOffset == 49)
            {
                return false;
            }

            var parentFb = member.MemberViewPrivate.FindPrivate(
                MemberID.Build(MemberID.Root, sectionOffset));
            // Only a parameter instance counts. For any other member at the root, or none at all,
            // the method returns false.
            if (!Utilities.IsParameterInstance(parentFb))
            {
                return false;
            }
            member = parentFb;
            return true;
        }

        /// <summary>
        /// True when the member sits inside an FB-typed parent that is not in the static section,
        /// or whose type is not multi-instance capable. The member must also be reached as InOut,
        /// or as Static where the parent is not a base or the base's own parent is FB-typed.
        /// </summary>
        private bool IsFbtInParamSection(Member member)
        {
            var parentType = member.TypeDataPrivate;
            if (parentType.IsFBT()
                && (member.Section != Section.Static || !Utilities.IsFBTMultiinstanceCapable(parentType)))
            {
                return m_ParameterAccess == ParameterAccess.InOut ||
                       (m_ParameterAccess == ParameterAccess.Static && (!member.IsBase || member.ParentPrivate.TypeDataPrivate.IsFBT()));
            }
            return false;
        }

        #endregion

        #region IMemberLayout implementation

        public virtual uint PenaltyBytes
        {
            // The computation is delegated to MemoryLayoutHelper for the member, with its flag set
            // to true.
            get { return MemoryLayoutHelper.ComputePenaltyBytes(Member, true); }
        }

        public virtual uint StructCount
        {
            get { return (uint)CalcUtils.ComputeStructCount(Line); }
        }

        /// <summary>
        /// IsReferenceFreeAccess flag of grammar
        /// </summary>
        public bool IsReferenceFreeAccess
        {
            get { return Member.IsReferenceFreeAccess; }
        }

        /// <summary>
        /// A new calculator is created for each call. The remanence is passed only to the optimized
        /// variant, and the classic variant ignores it.
        /// </summary>
        protected virtual AbsoluteOffsetInfo GetAbsoluteOffset(Member member, bool optimized, ParameterArea remanence, bool insideSlotVar = false)
        {
            var calculator = new AbsoluteOffsetCalculator();
            if (!optimized)
            {
                return calculator.GetClassicAbsoluteOffset(member, insideSlotVar, false);
            }
            return calculator.GetOptimizedAbsoluteOffset(member, remanence, false, insideSlotVar);
        }

        /// <summary>
        /// Subclasses can supply another member whose id decides the array-element check in the
        /// absolute-offset getters.
        /// </summary>
        protected virtual Member MemberForAbsoluteOffsetInfo()
        {
            return Member;
        }

        public override string ToString()
        {
            return "Member layout: " + Member + "  rel=" + Relative + "  paddedSize=" + PaddedSize;
        }

        #endregion

        #region IMemberLayout interface

        [DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public MemoryLayoutKind Kind
        {
            get { return UseNena ? MemoryLayoutKind.Optimized : MemoryLayoutKind.Classic; }
        }

        [DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public ParameterAccess ParameterAccess
        {
            get { return m_ParameterAccess; }
        }

        [DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public ParameterArea Remanence
        {
            get { return m_Remanence; }
        }

        int IMemberLayout.AbsoluteOffset
        {
            get
            {
                // For In, Output, InOut and SymbolicAccessDB members, a first-level line that is
                // not an array element has absolute offset 0. Anything deeper is computed as lying
                // inside a slot variable. Other accesses are computed outside a slot variable.
                bool insideSlotVar = false;
                switch (ParameterAccess)
                {
                    case ParameterAccess.Output:
                    case ParameterAccess.In:
                    case ParameterAccess.InOut:
                    case ParameterAccess.SymbolicAccessDB:
                        if (m_IsFirstLevel)
                        {
                            if (!MemberForAbsoluteOffsetInfo().MemberID.IsArrayElement)
                            {
                                return 0;
                            }
                        }
                        insideSlotVar = true;
                        break;
                }

                var absoluteOffsetInfo = GetAbsoluteOffset(Member, UseNena, m_Remanence, insideSlotVar);
                return absoluteOffsetInfo.Offset;
            }
        }

        /// <summary>
        /// Unlike AbsoluteOffset, only InOut and SymbolicAccessDB use the slot-variable rule here.
        /// In and Output members are computed directly, without the zero shortcut.
        /// </summary>
        int IMemberLayout.AbsoluteOffsetIncludingMRef
        {
            get
            {
                bool insideSlotVar = false;
                switch (ParameterAccess)
                {
                    case ParameterAccess.InOut:
                    case ParameterAccess.SymbolicAccessDB:
                        if (m_IsFirstLevel)
                        {
                            if (!MemberForAbsoluteOffsetInfo().MemberID.IsArrayElement)
                            {
                                return 0;
                            }
                        }
                        insideSlotVar = true;
                        break;
                }

                var absoluteOffsetInfo = GetAbsoluteOffset(Member, UseNena, m_Remanence, insideSlotVar);
                return absoluteOffsetInfo.Offset;
            }
        }

        public int BitSize
        {
            // The whole member size (all array elements) in bits, without padding, in the layout's
            // own scheme.
            get { return GetCompleteSize(paddedSize: false, useNena: UseNena); }
        }

        public int ElementSize
        {
            get { return GetElementSize(paddedSize: false, useNena: UseNena); }
        }

        public int ElementPaddedSize
        {
            get { return GetElementSize(paddedSize: true, useNena: UseNena); }
        }

        public Location SlotType
        {
            get
            {
                // When no slot type can be determined, Location.M is reported.
                var slotType = CalcUtils.GetSlotType(m_FlmLine, m_ParameterAccess, Declaration);

                return slotType == Location.Unknown ? Location.M : slotType;
            }
        }

        public int SlotNumberV13
        {
            get
            {
                // Static FB members with slot numbers below 5 report 0. GetStandardFbSlotNo
                // returns only 2, 3 or 4 for such members, so all of those become 0.
                var slotNumber = SlotNumber;
                if (slotNumber < 5 && m_ParameterAccess == ParameterAccess.Static &&
                    Declaration.BlockTypeFamily == BlockTypeFamily.FB)
                {
                    return 0;
                }
                return slotNumber;
            }
        }

        public int SlotNumber
        {
            get
            {
                // The offset of the first-level line packs the slot number into its high bits.
                // NormalizeSlot splits these off further down.
                var offset = CalcUtils.GetOffset(m_FlmLine, UseNena);
                switch (m_ParameterAccess)
                {
                    case ParameterAccess.InOut:
                    case ParameterAccess.Output:
                    case ParameterAccess.SymbolicAccessDB:
                        // An overlay line has slot 0. Otherwise the offset is read again using the
                        // symbolic-access context of the first-level member rather than UseNena.
                        if (offset >= 0 | offset == int.MinValue)
                        {
                            if (Utilities.IsOverlay(m_FlmLine))
                            {
                                return 0;
                            }
                            offset = CalcUtils.GetOffset(m_FlmLine, m_FirstLevelMember.Context.InsideSymbolicAccessBlock);
                        }
                        break;

                    case ParameterAccess.Static:
                        // Static members with a non-negative offset take their slot from the
                        // enclosing FB-typed instance or from the standard FB slots. A negative
                        // offset falls through to the packed-slot decoding.
                        if (offset >= 0)
                        {
                            return GetSlotNoIfInsideFBT();
                        }
                        break;

                    default:
                        return 0;
                }

                // A multi-instance first-level line takes its slot from its block slot pointer,
                // picked by remanence.
                if (m_FlmLine.TypeData.IsMultiInstance)
                {
                    var blockSlotPointer = m_FirstLevelMember.MemoryLayout.BlockSlotPointer;
                    return GetSlotByRemanence(blockSlotPointer);
                }
                
                try
                {
                    int highBits, lowBits;
                    OffsetStorage.NormalizeSlot(offset, out highBits, out lowBits);
                    // SymbolicAccessDB returns the raw high bits. Other accesses add the base slot
                    // count. Any failure while splitting is rethrown with the declaration and
                    // member named.
                    return m_ParameterAccess == ParameterAccess.SymbolicAccessDB ? highBits : AddBaseSlotCount(highBits);
                }
                catch (Exception ex)
                {
                    throw new BlockInterfaceException(Declaration + "/" + Member + ": invalid slot pointer", ex);
                }
            }
        }

        /// <summary>
        /// Shifts a decoded slot number. For example, with LibraryToReturn set, a decoded slot 1
        /// becomes 6. A classic InOut line not in declared order then also gets the slot-pointer
        /// count of the first line of its parent's part.
        /// </summary>
        private int AddBaseSlotCount(int slotNo)
        {
            var offsetStorage = m_FlmLine.ContainingPart.OffsetStorage;
            if (offsetStorage.Has(OffsetContext.LibraryToReturn))
            {
                slotNo += 5;
            }
            if (!UseNena && !offsetStorage.Has(OffsetContext.InDeclaredOrder) && m_FlmLine.Section == Section.InOut)
            {
                var mcLine = ((XmlPartLine)m_FlmLine.Parent).ContainingPart.LineCollection[0];
                var mcStorage = mcLine.ChildrenPart.OffsetStorage;
                slotNo += mcStorage.SlotPointerCount;
            }
            return slotNo;
        }

        private int GetSlotNoIfInsideFBT()
        {
            // Outside an FB-typed context the fixed FB slot numbers apply.
            if (!m_FlmLine.Context.InsideType.IsFBT())
            {
                return GetStandardFbSlotNo();
            }

            // Reached only with a first-level line inside an FB type. The line constructor leaves
            // m_FirstLevelMember null, so it cannot resolve a parent here.
            if (m_FirstLevelMember == null)
            {
                throw new System.NotSupportedException(m_FlmLine.Declaration + " access into a base member: " + m_FlmLine);
            }

            // A section between the member and its owner is skipped, as in the constructor.
            var parent = (IMember)m_FirstLevelMember.ParentPrivate;
            if (parent.IsSection)
            {
                parent = parent.Parent as IMember;
            }

            if (parent == null || parent.IsBase)
            {
                return GetStandardFbSlotNo();
            }

            var slotNos = parent.MemoryLayout.BlockSlotPointer;
            // When the parent has no block slot pointer, the fixed FB slot numbers are used.
            return slotNos == null ? GetStandardFbSlotNo() : GetSlotByRemanence(slotNos);
        }

        /// <summary>
        /// Picks the slot of the instance's remanence area. The pointer must be an IFBTSlotNumbers,
        /// and Total or other areas give 0.
        /// </summary>
        private int GetSlotByRemanence(IBlockSlotPointer slotNos)
        {
            switch (m_Remanence)
            {
                case ParameterArea.Retain:
                    return ((IFBTSlotNumbers)slotNos).RetainSlotNumber;
                case ParameterArea.Volatile:
                    return ((IFBTSlotNumbers)slotNos).VolatileSlotNumber;
                case ParameterArea.Static:
                    return ((IFBTSlotNumbers)slotNos).ClassicSlotNumber;
                default:
                    return 0;
            }
        }

        private int GetStandardFbSlotNo()
        {
            var declaration = Declaration;
            // Classic PLCs and non-FB blocks give 0. FBs map Retain to 4, Volatile to 3 and Static
            // to 2.
            if (declaration.IsClassicPLC || declaration.BlockTypeFamily != BlockTypeFamily.FB)
            {
                return 0;
            }
            switch (m_Remanence)
            {
                case ParameterArea.Retain:
                    return 4;
                case ParameterArea.Volatile:
                    return 3;
                case ParameterArea.Static:
                    return 2;
                default:
                    return 0;
            }
        }

        public virtual int Relative
        {
            get
            {
                // The offset is within the slot or section, chosen by access. Static uses the
                // optimized or standard line offset. InOut gives 0 at first level and otherwise
                // follows a parameter instance like Static. Local uses the scheme-specific offset.
                // In uses the base class standard offset.
                switch (m_ParameterAccess)
                {
                    case ParameterAccess.Static:
                        var optimizedRelative = UseNena ? GetOptimizedOffset() : CalcUtils.GetStandardOffset(Line);
                        return optimizedRelative;

                    case ParameterAccess.InOut:
                        if (m_IsFirstLevel)
                        {
                            return 0;
                        }
                        if (Utilities.IsParameterInstance(m_FirstLevelMember))
                        {
                            return UseNena ? GetOptimizedOffset() : CalcUtils.GetStandardOffset(Line);
                        }
                        return CalcUtils.GetOffset(Line, UseNena);

                    case ParameterAccess.Local:
                        return CalcUtils.GetOffset(Line, UseNena);

                    case ParameterAccess.In:
                        return GetStandardOffset();

                    case ParameterAccess.Output:
                        // Inside a symbolic-access block Output members have no relative offset.
                        // Deeper lines use their own standard offset.
                        if (m_FlmLine.Context.InsideSymbolicAccessBlock)
                        {
                            return 0;
                        }
                        if (!m_IsFirstLevel)
                        {
                            return Line.StandardOffset;
                        }

                        int highBits;
                        int lowBits = 0;
                        // A negative offset, or a line that is not an overlay, is split so only
                        // its low bits remain. A non-negative overlay offset is dropped entirely,
                        // so the result is the parent's standard offset alone.
                        if (m_FlmLine.StandardOffset < 0 || !Utilities.IsOverlay(m_FlmLine))
                        {
                            OffsetStorage.NormalizeSlot(m_FlmLine.StandardOffset, out highBits, out lowBits);
                        }
                        // For example, low bits 4 plus a parent standard offset of 32 give 36.
                        lowBits += m_FlmLine.Parent.StandardOffset;
                        return lowBits;

                    case ParameterAccess.SymbolicAccessDB:
                        // referenced type member
                        if (!m_IsFirstLevel && m_FirstLevelMember.TypeDataPrivate.IsReference)
                        {
                            return CalcUtils.GetOffset(Line, UseNena);
                        }
                        return 0;

                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// The line's optimized offset is moved from the section's frame into the block frame.
        /// </summary>
        private int GetOptimizedOffset()
        {
            var offset = Line.OptimizedOffset;
            if (!m_IsFirstLevel)
            {
                // For a line below first level in a static section part, the base offset of the
                // remanence area's section is added.
                if (Line.ContainingPart is XmlSectionPart && Line.Section == Section.Static)
                {
                    offset += Line.ContainingPart.GetStaticSectionBaseOffset(m_Remanence);
                }
                return offset;
            }

            var declaration = Declaration;
            switch (declaration.BlockTypeFamily)
            {
                case BlockTypeFamily.FB:
                {
                    // A negative first-level FB offset has the slot packed in. Only its low bits
                    // are kept before the section base is added.
                    if (offset < 0)
                    {
                        int highBits;
                        OffsetStorage.NormalizeSlot(offset, out highBits, out offset);
                    }
                    // remanence is required, to have the correct size of a remanent section
                    var sectionBaseOffset = Line.ContainingPart.GetStaticSectionBaseOffset(m_Remanence);
                    offset += sectionBaseOffset;
                    break;
                }

                case BlockTypeFamily.SDT:
                    // In SDTs, Retain members follow the volatile coding, so its size is added to
                    // their offset.
                    if (m_Remanence == ParameterArea.Retain)
                    {
                        offset += CalcUtils.GetVolatileTypeCodingSize(declaration);
                    }
                    break;
            }
            return offset;
        }

        public virtual int PaddedSize
        {
            get
            {
                int bitSize;
                // In NENA, a non-zero type bit size is used directly. A zero size, as for
                // any-typed members, falls back to computed sizes.
                if (UseNena)
                {
                    bitSize = (int)TypeData.BitSize;
                    if (bitSize == 0) // no NENA type (any type)
                    {
                        // Static members in a DB slot of a non-PARAM block keep the classic padded
                        // size even in the optimized scheme.
                        var oldRemOffset = m_Remanence == ParameterArea.Static
                            && SlotType == Location.DB
                            && !Declaration.BlockTypeFamily.Has(BlockTypeFamily.PARAM);
                        bitSize = oldRemOffset
                            ? GetClassicPaddedBitsize()
                            : NenaPaddedBitsize;
                    }
                }
                else
                {
                    // old scheme
                    bitSize = TypeData.IsByteBool() && Line.ContainingPart.MemberContext.InsideLibraryType
                        && Declaration.BlockTypeFamily != BlockTypeFamily.UDT ? (int)TypeData.BitSize
                        : GetClassicPaddedBitsize();
                }
                return bitSize;
            }
        }

        public int GetRelativeOffset(MemoryLayoutKind kind)
        {
            // For the layout's own scheme, Relative is returned.
            var optimized = UseOptimized(kind);
            if (UseNena == optimized)
            {
                return Relative;
            }
            // In the other scheme, a first-level member outside the UDT family that is not an
            // array element has no relative offset, so -1 is returned.
            if (m_IsFirstLevel && !Declaration.BlockTypeFamily.Has(BlockTypeFamily.UDT))
            {
                // no array-element access
                if (!Member.MemberID.IsArrayElement && !(this is ArrayElementLayout))
                {
                    return -1;
                }
            }
            return GetRelativeOffset(optimized);
        }

        protected virtual int GetRelativeOffset(bool optimized)
        {
            // The other scheme uses the raw optimized line offset or the base class standard
            // offset, without the section and slot adjustments Relative makes.
            var relativeOffset = optimized ? Line.OptimizedOffset : GetStandardOffset();
            return relativeOffset;
        }

        public virtual int GetPaddedSize(MemoryLayoutKind kind = MemoryLayoutKind.UseProjectSettings)
        {
            var optimized = UseOptimized(kind);
            if (UseNena == optimized)
            {
                return PaddedSize;
            }
            // Another scheme gives the padded complete size computed for that scheme.
            return GetCompleteSize(true, optimized);
        }

        public virtual int GetElementPaddedSize(MemoryLayoutKind kind = MemoryLayoutKind.UseProjectSettings)
        {
            var optimized = UseOptimized(kind);
            // Always recomputed, even when the kind matches the layout's own scheme.
            return GetElementSize(true, optimized);
        }

        public int GetAbsoluteOffset(MemoryLayoutKind kind)
        {
            var optimized = UseOptimized(kind);
            if (UseNena == optimized)
            {
                return ((IMemberLayout)this).AbsoluteOffset;
            }
            // Another scheme is supported only for UDTs. There the offset is computed with
            // Volatile remanence and outside any slot variable.
            if (Declaration.BlockTypeFamily != BlockTypeFamily.UDT)
            {
                throw new System.NotSupportedException(Declaration + "/" + Member +
                    ": GetAbsoluteOffset is only supported in UDT/SDTs for all MemoryLayoutKinds.  Details see method description.");
            }
            var absoluteOffset = GetAbsoluteOffset(Member, optimized, ParameterArea.Volatile);
            return absoluteOffset.Offset;
        }

        protected bool UseOptimized(MemoryLayoutKind kind)
        {
            // UseProjectSettings, and any other value, falls back to the layout's own scheme.
            switch (kind)
            {
                case MemoryLayoutKind.Optimized:
                    return true;
                case MemoryLayoutKind.Classic:
                    return false;
                default:
                    return UseNena;
            }
        }

        public bool ContainsStrings
        {
            get { throw new System.NotSupportedException(); }
        }

        public virtual int TComOffset
        {
            get
            {
                // Lines below first level report their standard offset. First-level lines go
                // through the full TCOM offset rules.
                if (!m_IsFirstLevel)
                {
                    return Line.StandardOffset;
                }

                var tcomOffset = GetTComOffset(Line, UseNena);
                return tcomOffset;
            }
        }

        public static int GetTComOffset(XmlPartLine line)
        {
            // Lines with Retain, Volatile or Total remanence count as optimized. Only Static ones
            // are treated as classic here.
            return GetTComOffset(line, line.Remanence != ParameterArea.Static);
        }

        private static int GetTComOffset(ILine line, bool useOptimized)
        {
            var offsetStorage = line.ContainingPart.OffsetStorage;
            // During classic subtree compilation the standard offset is used, whatever the flags.
            if (offsetStorage.Has(OffsetContext.InClassicSubTreeCompilation))
            {
                return CalcUtils.GetStandardOffset(line);
            }
            if (!offsetStorage.Has(OffsetContext.V14Layout) && line.StandardOffset >= 0)
            {
                // Without the V14 layout and with a non-negative standard offset, the standard
                // offset wins when any one of these holds: the section lies before Static; the
                // storage has no optimized line access and the line is not in a library type; the
                // storage is marked with CPU version 1300 Alpha1 software; or there are no
                // multi-FBs.
                if (line.Section < Section.Static
                    || (!offsetStorage.Has(OffsetContext.OptimizedLineOffsetAccess)
                    && !line.ContainingPart.MemberContext.InsideLibraryType
                    || offsetStorage.Has(OffsetContext.CpuVersion1300Alpha1Software)
                    || offsetStorage.Part.ExternalTypeInstanceManager.MultiFBCount == 0))
                {
                    return CalcUtils.GetStandardOffset(line);
                }
            }

            var tcomOffset = CalcUtils.GetOffset(line, !useOptimized);
            // Without optimized line offset access, or for a DB with multi-FBs, the offset is
            // returned without adding a TCOM base.
            if (!offsetStorage.Has(OffsetContext.OptimizedLineOffsetAccess)
                || offsetStorage.IsDBWithMultiFBs)
            {
                return tcomOffset;
            }

            // In the V14 layout, the part's word-rounded TCOM size or the parameter TCOM size from
            // the parent part's realms data is added, depending on the flags. Otherwise the
            // standard offset of a parent section line is added.
            if (offsetStorage.Has(OffsetContext.V14Layout)) // FB, FC
            {
                if (offsetStorage.Has(OffsetContext.InClassicSubTree
                    | OffsetContext.Process | OffsetContext.OptimizedLineOffsetAccess)
                    || offsetStorage.Has(OffsetContext.LibraryFromInterface))
                {
                    tcomOffset += line.ContainingPart.OffsetStorage.TComSize.RoundUpWord();
                }
                else
                {
                    var optimizedPart = ((XmlPartLine)line.Parent).ContainingPart;
                    var data = optimizedPart.OffsetStorage.RealmsData;
                    tcomOffset += ((RealmsData)data).ParamTComSize;
                }
            }
            else // SDT, UDT
            {
                var parentPart = line.Parent as XmlPartLine;
                if (parentPart != null && parentPart.IsSection)
                {
                    tcomOffset += parentPart.StandardOffset;
                }
            }
            return tcomOffset;
        }

        public int TComSize
        {
            get
            {
                // Only arrays, variants and structures have a TCOM size. Every other type kind
                // throws.
                switch (TypeData.Kind)
                {
                    case TypeDataKind.Array:
                    case TypeDataKind.Variant:
                    case TypeDataKind.Structure:
                        switch (m_ParameterAccess)
                        {
                            case ParameterAccess.In:
                            case ParameterAccess.InOut:
                            case ParameterAccess.Output:
                                // In, InOut and Output parameters of these kinds use the fixed 48
                                // instead of a computed size.
                                return 48; // special TCOM size case of parameters
                            default:
                                return GetTComSize();
                        }
                    default:
                        throw new NotSupportedException(Member + ": TComSize not supported");
                }
            }
        }

        protected virtual int GetTComSize()
        {
            // The base rule uses the classic padded size. Subclasses may replace it.
            return GetClassicPaddedBitsize();
        }

        public int WidestMemberBitSize
        {
            get { return CalcUtils.GetWidestMemberBitSize(Line); }
        }

        #endregion

        #region SWIG-interface

        [DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int NenaPaddedBitsize
        {
            get
            {
                // Classic PLCs have no optimized size, so 0 is returned.
                if (Declaration.IsClassicPLC)
                {
                    return 0;
                }
                var bitSize = GetCompleteSize(true, true);
                // For a classic layout in an SDT with byte-bool support, a 1-bit size is widened
                // to 8. A byte-bool line type otherwise reports 1. The order matters: the 1-bit
                // check comes first.
                if (!UseNena && bitSize == 1 && Declaration.Features.SupportsByteBool
                    && Declaration.BlockTypeFamily == BlockTypeFamily.SDT)
                {
                    return 8;
                }
                if (!UseNena && Line.TypeData.IsByteBool() && Declaration.Features.SupportsByteBool
                    && Declaration.BlockTypeFamily == BlockTypeFamily.SDT)
                {
                    return 1;
                }
                return bitSize;
            }
        }

        private int GetClassicPaddedBitsize()
        {
            // Non-array members, and arrays already a multiple of 16 bits, keep their padded
            // complete size. Other arrays may be rounded up to a word by context.
            var size = GetCompleteSize(true);
            if (!TypeData.IsArray || size % 16 == 0) return size;

            var context = Line.ContainingPart.MemberContext;
            // Inside a non-library structure, or in a UDT, the array is rounded up to a word
            // unless the context declaration is library block or IDB SDB number 513.
            if (context.InsideTypeKind == TypeDataKind.Structure && !context.InsideLibraryType
                || Declaration.BlockTypeFamily == BlockTypeFamily.UDT)
            {
                var decl = context.Declaration;
                if (!(decl.IsLibraryBlockOrIDB && decl.BlockType == BlockClass.SDB
                    && decl.BlockLogicObject.Number == 513))
                {
                    size = size.RoundUpWord();
                }
            }
            else if (Declaration.IsPlusPLC && Line.Remanence == ParameterArea.Static && !Utilities.IsOverlay(Line))
            {
                if (TypeData.ElementBitSize <= 8)
                {
                    size = size.RoundUpWord();
                }
            }
            else if (!Declaration.SymbolicAccessOnly)
            {
                if (8 < TypeData.ElementBitSize)
                {
                    size = size.RoundUpWord();
                }
            }
            else if (TypeData.IsAnyString)
            {
                size = size.RoundUpWord();
            }
            return size;
        }

        // returns the size 
        protected int GetElementSize(bool paddedSize, bool useNena = false)
        {
            // NENA reads the element size from the line's type, while classic reads TypeData. The
            // two can differ after the line constructor has replaced a byte bool with a bool.
            var arrayType = Line.TypeData;
            var size = (int)(useNena ? arrayType.ElementBitSize : TypeData.ElementBitSize);
            // For a string-typed line whose TypeData is a character (a WString array, as marked),
            // the character's element size is used.
            if (useNena && arrayType.IsAnyString && TypeData.IsAnyChar()) // WString[]
            {
                size = (int)TypeData.ElementBitSize;
            }
            // A zero element size means a struct-like type, so size and step are taken from the
            // struct info. A zero code means an empty struct and gives 0.
            if (size == 0) // no NENA type consideration
            {
                int advanceBy;
                var code = CalcUtils.GetStructInfo(Line, out size, out advanceBy);
                if ((ushort)code == 0)
                {
                    // empty struct with 0 bits size and advance by
                    return 0; 
                }

                if (paddedSize)
                {
                    // Padded sizes use the optimized padding of the step (advanceBy) or a word
                    // rounding. Unpadded sizes use the children part's bit size for 16-bit-step
                    // arrays when GenerateOffsets1200V3 is set. Otherwise NENA takes the step and
                    // classic keeps the struct info size.
                    size = useNena ? CalcUtils.PadOptimizedSize(advanceBy, code, TypeData) : size.RoundUpWord();
                }
                else if (advanceBy == 16 && TypeData.IsArray && Declaration.Features.GenerateOffsets1200V3)
                {
                    var childrenPart = Line.ChildrenPart;
                    size = useNena ? childrenPart.OptimizedBitSize : childrenPart.StandardBitSize;
                }
                else if (useNena)
                {
                    size = advanceBy;
                }
            }
            else if (!useNena) // non structs
            {
                // In the classic scheme, byte bools count as 1 bit and padded odd string arrays
                // are word-rounded.
                if (TypeData.IsByteBool())
                {
                    size = 1;
                }
                else if (paddedSize && TypeData.IsOddStringArray)
                {
                    size = size.RoundUpWord();
                }
            }
            else if (size == 1) // special boolean handling in NENA
            {
                var declaration = Declaration;
                if (Line.MemberFlags.Has(MemberFlags.LogText) && declaration.Features.SupportsByteBool)
                {
                    return 8;
                }
                var context = Line.ContainingPart.MemberContext;
                if (context.InsideLibraryType)
                {
                    if (context.InsideTypeKind == TypeDataKind.Instance || context.InsideTypeKind == TypeDataKind.Type
                        || declaration.BlockTypeFamily == BlockTypeFamily.FB)
                    {
                        return size;
                    }
                }
                // Outside library structures and UDTs, byte-bool support widens bools to 8 bits.
                // The exception is a non-array, non-Temp bool directly under a DB, which stays at
                // 1 bit.
                if ((!context.InsideLibraryType || (context.InsideTypeKind != TypeDataKind.Structure && !declaration.BlockTypeFamily.Has(BlockTypeFamily.UDT)))
                    && declaration.Features.SupportsByteBool)
                {
                    if (declaration.BlockTypeFamily != BlockTypeFamily.DB || TypeData.IsArray
                        || Member.MemberID.Depth != 1 || Member.Section == Section.Temp)
                    {
                        size = 8;
                    }
                }
            }
            else if (size == 8 && !TypeData.IsArray && TypeData.ElementBitSize == 1 && Declaration.BlockTypeFamily == BlockTypeFamily.DB)
            {
                size = 1;
            }
            return size;
        }

        private int GetCompleteSize(bool paddedSize, bool useNena = false)
        {
            // For non-arrays the complete size equals the element size.
            if (!TypeData.IsArray)
            {
                return GetElementSize(paddedSize, useNena);
            }
            var byteSizedBoolArraysAllowed = useNena && TypeData.IsType(TypeClass.Boolean)
                && Declaration.Features.SupportsByteBool;
            // Array size is the padded element size multiplied out over all dimensions. Byte-sized
            // bool arrays are allowed only for NENA bools with byte-bool support.
            var elementSize = GetElementSize(true, useNena);
            var size = (int)TypeDataUtilities.CalcArrayBitSize(TypeData.ArrayDimensions, (uint)elementSize, byteSizedBoolArraysAllowed);
            
            if (paddedSize && !useNena)
            {
                var declaration = Declaration;
                // Classic padding applies only for classic PLCs or SDTs. It rounds up to a word
                // when elements exceed 8 bits or the line is not an overlay, and otherwise rounds
                // up to a byte.
                if (declaration.IsClassicPLC || declaration.BlockTypeFamily == BlockTypeFamily.SDT)
                {
                    if (elementSize > 8 || !Utilities.IsOverlay(Line))
                    {
                        size = size.RoundUpWord();
                    }
                    else
                    {
                        size = size.RoundUpByte();
                    }
                }
            }
            return size;
        }

        #endregion
    }
}
