/*
 * Resolves accesses to a PLC block interface into members in one of two ways: absolutely, by
 * target area, offset and bit size, or symbolically, by an access path of names and indices. An
 * absolute lookup first picks the candidate lines for the target area. FindByOffset then selects
 * the line that covers the running offset and reduces that offset to a remainder. CheckMember
 * either accepts that line or descends into arrays, strings or structured children, recursing
 * until it reaches an exact hit or an alignment hole. A symbolic lookup walks the path from the
 * root one part at a time and builds the MemberID as it goes. Both kinds mutate a single Lookup
 * instance, whose state, line and MemberID form the result; public callers receive that result
 * converted to an AccessResult against a member data view.
 */
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using AccessPath = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;
using AccessResult = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessResult;
using AccessLookupResult = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessLookupResult;
using IMemberRoot = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberRoot;
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using IAccessLookupResult = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IAccessLookupResult;
using ITypeData = Siemens.Welrator.PlcLanguages.Public.BlockInterface.ITypeData;
using AbsoluteAccess = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AbsoluteAccess;
using MemberID = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberID;
using MemoryLayout = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.BlockInterface.Services
{
  /// <summary>
  /// Acts as both the search engine and its result. While searching, one instance carries the
  /// running offset and MemberID; afterwards it reports Result, MemberID and Member from the same
  /// fields.
  /// </summary>
  internal sealed class Lookup : IAccessLookupResult
  {
    /// <summary>
    /// Base constructor for results that need no offset search: the shared NotFound, SizeMismatch
    /// results for whole-block accesses, and symbolic lookups, which also pass the XML root to
    /// start from.
    /// </summary>
    private Lookup(
      AccessLookupResult state,
      IDeclaration decl = null,
      IXmlPartRoot root = null)
    {
      this.m_State = state;
      this.m_Declaration = decl;
      this.m_Root = root;
    }

    /// <summary>
    /// Shared NoMatch result with no declaration, line or member ID, returned for every failed
    /// lookup.
    /// </summary>
    internal static readonly Lookup NotFound = new Lookup(AccessLookupResult.NoMatch);
    private readonly IDeclaration m_Declaration;
    /// <summary>
    /// Area, base offset, relative offset, bit size, target type and struct count of the absolute
    /// access being resolved; it is left unset for symbolic lookups.
    /// </summary>
    private readonly AbsoluteAccess m_AccessInfo;
    /// <summary>
    /// True only when the declaration has a separate static section and belongs to the FB_DB
    /// family; it makes the optimized branch of FindByOffset rebase offsets at the first STATIC
    /// line.
    /// </summary>
    private readonly bool m_HasSepStaticSection;
    /// <summary>
    /// Chooses between classic and PLC-optimized offsets in FindByOffset and in MemberLayout. It is
    /// reassigned during the lookup: by target area in AbsoluteLookup and forced to Classic in
    /// FindSlot.
    /// </summary>
    private MemoryLayout.MemoryLayoutKind m_MemoryLayoutKind;
    /// <summary>
    /// Running offset of the search. It starts at the base offset, is reduced to a remainder
    /// relative to each line found, and is reduced further inside multi-instances, string headers
    /// and array elements.
    /// </summary>
    private int m_Offset;
    private AccessLookupResult m_State;
    private readonly IXmlPartRoot m_Root;
    /// <summary>
    /// Line the lookup ended on. For an array element or a child found inside a structure, this is
    /// still the enclosing line, while m_MemberID points deeper.
    /// </summary>
    private ILine m_FoundLine;
    /// <summary>
    /// Path of IDs from the root to the result. Each descent appends one ID, and array hits replace
    /// the last ID with the same ID plus indices.
    /// </summary>
    private MemberID m_MemberID;

    /// <summary>Determines if a certain offset and bitsize are refering to an actual line in a block interface.</summary>
    /// <param name="decl">The block whose interface defines offsets, which are used for absolute access.</param>
    /// <param name="aai">Contains the area and offset for the absolute access.</param>
    /// <returns>
    ///     The <see cref="T:Siemens.Simatic.PlcLanguages.Public.BlockInterface.AccessResult"> access result </see> for the lookup.
    /// </returns>
    public static AccessResult PerformAbsoluteLookup(IDeclaration decl, AbsoluteAccess aai)
    {
      // Runs the internal absolute lookup, then maps its MemberID onto a freshly created data view
      // so that the caller gets a view member instead of an internal line.
      IAccessLookupResult result = Lookup.PerformAbsoluteLookup2(decl, aai);
      // The view includes HasInOutParams, so members reached through in/out parameters can also be
      // found by Convert.
      AccessResult accessResult = Lookup.Convert(Utilities.CreateDataView(decl, ViewElements.DeclarationTree | ViewElements.ValueBasedOffsets | ViewElements.ArraySupport | ViewElements.PlcOptimizedOffsets | ViewElements.MultiInstScalarBoundaries | ViewElements.PlcOptimizedOffsets | ViewElements.TypeInformation | ViewElements.Values | ViewElements.HasInOutParams), result);
      return accessResult;
    }

    /// <summary>
    ///     Converts a lookup result into the public <see cref="T:Siemens.Simatic.PlcLanguages.Public.BlockInterface.AccessResult">AccessResult.</see> This ensures that
    ///     any instance returned to the public is not bitwise equivalent to an internal Lookup-singleton - the others are bitwise equivalent.
    ///     So any non-matching lookup result results in an AccessResult, so that the AccessResult.State-property returns the internal state.
    /// </summary>
    /// <param name="view">The member data view</param>
    /// <param name="result">The internal lookup result</param>
    /// <returns>The public access result</returns>
    private static AccessResult Convert(IMemberDataView view, IAccessLookupResult result)
    {
      AccessLookupResult state = result.Result;
      IMember member = (IMember) null;
      // Depends on the order of AccessLookupResult: only states ordered at or after NormalMatch
      // get a member, and if the view cannot find that ID the result is downgraded to NoMatch
      // instead of returning a state without a member.
      if (state >= AccessLookupResult.NormalMatch)
      {
        member = ((IMemberRoot) view).Find(result.MemberID);
        if (member == null)
          state = AccessLookupResult.NoMatch;
      }
      return new AccessResult(member, state);
    }

    private static IAccessLookupResult PerformAbsoluteLookup2(
      IDeclaration decl,
      AbsoluteAccess aai)
    {
      // Without computed offsets and offset storage there is nothing to compare the access
      // against, so such declarations never match.
      if (!decl.HasOffsets || !decl.HasOffsetStorage)
        return (IAccessLookupResult) Lookup.NotFound;
      return new Lookup(decl, aai).AbsoluteLookup();
    }

    /// <summary>
    /// Starts the search at the access base offset from the root ID. The layout kind defaults to
    /// PLC-optimized for declarations with symbolic access only and to classic otherwise.
    /// </summary>
    private Lookup(IDeclaration decl, AbsoluteAccess aai)
      : this(AccessLookupResult.NoMatch, decl)
    {
      this.m_AccessInfo = aai;
      this.m_Offset = aai.BaseOffset;
      this.m_MemberID = MemberID.Root;
      this.m_MemoryLayoutKind = decl.SymbolicAccessOnly ? MemoryLayout.MemoryLayoutKind.PlcOptimized : MemoryLayout.MemoryLayoutKind.Classic;
      // Both conditions are required: the feature flag alone does not enable static-section
      // rebasing for DataBlock or Function families.
      this.m_HasSepStaticSection = decl.Features.SeparateStaticSection && decl.BlockTypeFamily == BlockTypeFamily.FB_DB;
    }

    private IAccessLookupResult AbsoluteLookup()
    {
      // Dictionary lookups keep the layout kind chosen in the constructor and skip the whole-block
      // check.
      if (m_AccessInfo.Target == AbsoluteAccessTarget.DeclarationDictionary)
        return this.AbsoluteLookup(Lookup.GetMembersForLookupInto(this.m_Declaration, this.m_AccessInfo.Target), (ILine) null, this.m_AccessInfo.RelativeOffset);
      // Function blocks are resolved by slot on classic PLCs only; FindSlot throws for any other
      // PLC.
      if (m_Declaration.BlockTypeFamily == BlockTypeFamily.Function)
        return this.AbsoluteLookupFunction();
      // Only InputOutput accesses use classic offsets here; Markers, Counters, Timers and every
      // other area use PLC-optimized offsets.
      if (m_AccessInfo.Target == AbsoluteAccessTarget.InputOutput)
        this.m_MemoryLayoutKind = MemoryLayout.MemoryLayoutKind.Classic;
      else
        this.m_MemoryLayoutKind = MemoryLayout.MemoryLayoutKind.PlcOptimized;
      // An access that covers the whole block does not refer to any single line, so it yields
      // SizeMismatch with no member.
      if (this.IsAccessToWholeBlock())
        return (IAccessLookupResult)new Lookup(AccessLookupResult.SizeMismatch, this.m_Declaration);
      return this.AbsoluteLookup(Lookup.GetMembersForLookupInto(this.m_Declaration, this.m_AccessInfo.Target), (ILine) null, this.m_AccessInfo.RelativeOffset);
    }

    /// <summary>
    /// Decides whether the access spans the entire block rather than one of its members. The size
    /// comparison uses the layout kind that AbsoluteLookup has just set.
    /// </summary>
    private bool IsAccessToWholeBlock()
    {
      TypeClass targetType = this.m_AccessInfo.TargetType;
      // A DB block target counts as the whole block regardless of the bit size.
      if (targetType == TypeClass.Block_DB)
        return true;
      // Beyond that, only data blocks qualify, and only when the target type is a UDT/SDT or
      // equals the block's own operand type.
      if (this.m_Declaration.BlockTypeFamily != BlockTypeFamily.DataBlock || !Lookup.IsUdtSdt(this.m_AccessInfo.TargetType) && this.m_Declaration.TypeData.OperandType != this.m_AccessInfo.TargetType)
        return false;
      // A DB whose single line is a non-array UDT/SDT is not treated as a whole-block access, so
      // the normal search can resolve the access to that line instead.
      if (this.m_Declaration.Lines.Count == 1)
      {
        ILine line = this.m_Declaration.Lines[0];
        ITypeDataPrivate typeData = line.TypeData;
        if (!typeData.IsArray && Lookup.IsUdtSdt(typeData.OperandType))
          return false;
      }
      UDTMemoryLayout udtMemoryLayout = new UDTMemoryLayout(this.m_Declaration);
      int size;
      // Example: for a retained DB in optimized layout, the access matches only when BitSize
      // equals RetainAreaSize. For a volatile DB, the type-coding size is subtracted from
      // VolatileAreaSize first.
      if (this.m_MemoryLayoutKind == MemoryLayout.MemoryLayoutKind.Classic)
        size = udtMemoryLayout.ClassicBitsize;
      else if (Utilities.IsDbRetained(this.m_Declaration))
        size = udtMemoryLayout.RetainAreaSize;
      else
        size = udtMemoryLayout.VolatileAreaSize - CalcUtils.GetVolatileTypeCodingSize(this.m_Declaration);
      return (long) size == (long) this.m_AccessInfo.BitSize;
    }

    /// <summary>
    /// True for the four UDT and SDT type classes, of both block and data-block kinds.
    /// </summary>
    private static bool IsUdtSdt(TypeClass tc)
    {
      switch (tc)
      {
        case TypeClass.Block_UDT:
        case TypeClass.Block_SDT:
        case TypeClass.DataBlock_UDT:
        case TypeClass.DataBlock_SDT:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Picks the lines whose offsets the access may address in the given area. The remanence filter
    /// at the end applies to symbolic-only InputOutput and Markers/Counters access, and to any
    /// target not listed.
    /// </summary>
    private static IEnumerable<ILine> GetMembersForLookupInto(
      IDeclaration decl,
      AbsoluteAccessTarget target)
    {
      ParameterArea remanence = ParameterArea.Classic;
      switch (target)
      {
        case AbsoluteAccessTarget.DeclarationDictionary:
          // Dictionary lookups search only VARS-section lines that have no specific parameter
          // access.
          return Utilities.GetSection(decl, Section.VARS).Lines.Where<ILine>((Func<ILine, bool>) (l => ((XmlPartLine) l).ParameterAccess == ParameterAccess.Unknown));
        case AbsoluteAccessTarget.InputOutput:
          if (!decl.SymbolicAccessOnly)
          {
            IEnumerable<ILine> paramSectionLines = Utilities.EnumerateParamSectionLines(decl, true);
            // In instance DBs, in/out lines of complex type are left out, while every other
            // parameter line is kept.
            if (decl.IsInstanceDB)
              paramSectionLines = paramSectionLines.Where<ILine>(new Func<ILine, bool>(Lookup.MembersResideInMemory));
            return paramSectionLines;
          }
          // Blocks with symbolic access only fall through with Classic remanence, so only classic
          // lines and multi-instances remain.
          break;
        case AbsoluteAccessTarget.Markers:
          // Markers and Counters address nothing in blocks with classic access; with symbolic
          // access only, they select retain or volatile lines respectively.
          if (!decl.SymbolicAccessOnly)
            return Enumerable.Empty<ILine>();
          remanence = ParameterArea.Retain;
          break;
        case AbsoluteAccessTarget.Counters:
          if (!decl.SymbolicAccessOnly)
            return Enumerable.Empty<ILine>();
          remanence = ParameterArea.Volatile;
          break;
        // Timer accesses never match any line.
        case AbsoluteAccessTarget.Timers:
          return Enumerable.Empty<ILine>();
      }
      // Multi-instances are kept in every area because their retain, volatile and classic parts
      // are matched later by IsOffsetInsideMultiInstance.
      return Utilities.EnumerateParamSectionLines(decl, true).Where<ILine>((Func<ILine, bool>) (line => line.Remanence == remanence || line.TypeData.IsMultiInstance));
    }

    /// <summary>
    /// Resolves a Function access by slot; the access relative offset is added to the remainder
    /// that FindSlot leaves behind.
    /// </summary>
    private IAccessLookupResult AbsoluteLookupFunction()
    {
      XmlPartLine member = this.FindSlot();
      return this.CheckMember(member, (ILine) null, this.m_AccessInfo.RelativeOffset);
    }

    /// <summary>
    /// One level of the absolute search: selects the line covering m_Offset among the given lines
    /// and hands it to CheckMember. insideMember is the enclosing line when the search recurses
    /// into children.
    /// </summary>
    private IAccessLookupResult AbsoluteLookup(
      IEnumerable<ILine> lines,
      ILine insideMember = null,
      int relativeOffset = 0)
    {
      if (lines == null)
        return (IAccessLookupResult) Lookup.NotFound;
      // Overlay lines in FB instance DBs share memory with other lines, so they are excluded from
      // offset matching.
      if (m_Declaration.BlockTypeFamily == BlockTypeFamily.FB_DB && m_Declaration.IsInstanceDB)
        lines = lines.Where<ILine>((Func<ILine, bool>) (m => !Utilities.IsOverlay(m)));
      // On success, FindByOffset leaves m_Offset as the offset relative to the returned line.
      XmlPartLine member = this.FindByOffset(lines);
      return this.CheckMember(member, insideMember, relativeOffset);
    }

    /// <summary>
    /// Decides what the selected line means for the access: an exact hit, a descent into its
    /// elements or children, an alignment hole, or no match. Every return path either ends the
    /// search or recurses with m_Offset relative to the next container.
    /// </summary>
    private IAccessLookupResult CheckMember(
      XmlPartLine member,
      ILine insideMember,
      int relativeOffset)
    {
      if (member == null)
        return (IAccessLookupResult) Lookup.NotFound;
      // The ID is appended before any checks, so the recursive calls and the array code see the
      // path down to this member.
      this.m_MemberID = new MemberID(this.m_MemberID, member.Id);
      ITypeDataPrivate typeData = member.TypeData;
      // Example: FindByOffset leaves a remainder of 4 and RelativeOffset is 8, so the search
      // continues at offset 12 within this member.
      this.m_Offset += relativeOffset;
      int elementSize = -1;
      int size;
      // Multi-instances on plus PLCs have separate retain, volatile and classic areas, so their
      // size depends on which area the target addresses.
      if (typeData.IsMultiInstance && this.m_Declaration.IsPlusPLC)
      {
        MultiFBMemberLayout fbMemberLayout = new MultiFBMemberLayout(member);
        switch (this.m_AccessInfo.Target)
        {
          case AbsoluteAccessTarget.Markers:
            size = fbMemberLayout.RetainAreaSize;
            if (typeData.IsArray)
            {
              // Element size is the area size split evenly over all array elements; for example, a
              // retain area of 96 over 6 elements gives 16 per element.
              elementSize = size / (int) TypeDataUtilities.ElementCount((IEnumerable<IDimension>) typeData.ArrayDimensions, true);
              break;
            }
            break;
          case AbsoluteAccessTarget.Counters:
            size = fbMemberLayout.VolatileAreaSize;
            if (typeData.IsArray)
            {
              elementSize = size / (int) TypeDataUtilities.ElementCount((IEnumerable<IDimension>) typeData.ArrayDimensions, true);
              break;
            }
            break;
          default:
            size = fbMemberLayout.ClassicAreaSize;
            if (typeData.IsArray)
            {
              elementSize = fbMemberLayout.ClassicElementBitSize;
              break;
            }
            break;
        }
      }
      else
      {
        // Every other member uses its padded size, so bits of trailing padding still count as
        // inside the member.
        MemberLayout memberLayout = new MemberLayout(member, this.m_MemoryLayoutKind, this.m_Declaration);
        size = memberLayout.PaddedSize;
        if (typeData.IsArray)
          elementSize = memberLayout.ElementPaddedSize;
      }
      // A match requires the access to start exactly at the member and IsExactHit to accept its
      // size, type and struct count.
      if (this.m_Offset == 0 && this.IsExactHit(member, size))
        return this.SetResult(member);
      // At top level, an offset beyond the member means no match. Inside a structure, the check is
      // deferred so that the final fallback can report a hole in the parent.
      if (insideMember == null && !Lookup.IsMatch(this.m_Offset, 0, size - 1))
        return (IAccessLookupResult) Lookup.NotFound;
      if (typeData.IsArray)
        return this.LookInsideArray(member, elementSize, typeData.OperandType, typeData.ArrayDimensions);
      if (typeData.IsAnyString)
        return this.LookInsideString(member);
      // Structured members recurse into their own parameter-section lines, passing this member as
      // the container and relative offset 0.
      if (TypeDataUtilities.CanHaveChildren((ITypeData) typeData))
        return this.AbsoluteLookup(Utilities.EnumerateParamSectionLines(member, true), member);
      // The offset lies inside a member that cannot be subdivided further, so the access points
      // into its padding or middle.
      if (Lookup.IsMatch(this.m_Offset, 0, size - 1))
        return this.SetResult(member, AccessLookupResult.AlignmentHole);
      // Outside every child of a container, the result is a hole in that container. The new
      // instance takes the parent ID because this member's ID was already appended.
      return insideMember != null ? (IAccessLookupResult) new Lookup(insideMember, this.m_MemberID.GetParent(), AccessLookupResult.AlignmentHole) : (IAccessLookupResult) Lookup.NotFound;
    }

    /// <summary>
    /// Treats a STRING or WSTRING as a header of two characters followed by a one-dimensional
    /// character array indexed from 1. Example: for a STRING, offset 24 minus the 16-bit header is
    /// 8, which is character index 2 of size 8.
    /// </summary>
    private IAccessLookupResult LookInsideString(ILine member)
    {
      ITypeDataPrivate typeData = member.TypeData;
      bool isString = ((ITypeData) typeData).IsType(TypeClass.String);
      int charSize = isString ? 8 : 16;
      int elementSize = 2 * charSize;
      // Offsets that fall inside the header do not address a character, so they are reported as a
      // hole in the string.
      if (this.m_Offset < elementSize)
        return this.SetResult(member, AccessLookupResult.AlignmentHole);
      this.m_Offset -= elementSize;
      Common._TypeDataImpl.Dimension[] dimensions = new Common._TypeDataImpl.Dimension[1]
      {
        new Common._TypeDataImpl.Dimension(1, typeData.MaxStringLength)
      };
      TypeClass subType = isString ? TypeClass.Char : TypeClass.WChar;
      return this.LookInsideArray(member, charSize, subType, (IDimension[]) dimensions);
    }

    /// <summary>
    /// Finds the element that holds m_Offset, reports the element itself on an exact hit, or
    /// recurses into a structured element when the access fits inside one element.
    /// </summary>
    private IAccessLookupResult LookInsideArray(
      ILine member,
      int elementSize,
      TypeClass subType,
      IDimension[] dimensions)
    {
      // Example: for an Int array [0..9] with 16-bit elements, offset 48 gives linear index 3,
      // which becomes index [3]; the remainder is 0.
      int index = this.m_Offset / elementSize;
      ITypeDataPrivate typeData = member.TypeData;
      int[] indicesFromIndex = Lookup.GetIndicesFromIndex(index, typeData);
      // GetIndicesFromIndex returns an empty array when the index exceeds the array, which makes
      // the lengths differ; that case is reported as a hole.
      if (indicesFromIndex.Length != dimensions.Length)
        return this.SetResult(member, AccessLookupResult.AlignmentHole);
      int remainder = this.m_Offset % elementSize;
      if (remainder == 0)
      {
        int structCount = 1;
        // For UDT-like element types, the struct count of the whole member minus one is compared
        // instead of the default 1.
        if (typeData.Kind >= TypeDataKind.Udt)
          structCount = CalcUtils.ComputeStructCount(member) - 1;
        if (this.IsExactHit(member, elementSize, subType, structCount))
        {
          // GetParent strips the ID that CheckMember appended, and the same ID is re-appended
          // together with the element indices.
          MemberID memberID = new MemberID(this.m_MemberID.GetParent(), member.Id, indicesFromIndex);
          MemberDataView memberDataView = Utilities.CreateDataView(this.m_Declaration, ViewElements.DeclarationTree | ViewElements.ValueBasedOffsets | ViewElements.ArraySupport | ViewElements.PlcOptimizedOffsets | ViewElements.MultiInstScalarBoundaries | ViewElements.PlcOptimizedOffsets | ViewElements.TypeInformation | ViewElements.Values | ViewElements.HasInOutParams);
          Member arrayElement = memberDataView.FindPrivate(memberID);
          if (arrayElement != null)
          {
            // Multi-instance elements are assumed to be packed at index times element size; other
            // elements use the relative offset that the data view computes.
            int elementOffset = arrayElement.TypeDataPrivate.IsMultiInstance ? index * elementSize : arrayElement.MemoryLayout.Member.Relative;
            // A plain string's element offsets include its header, but m_Offset had the header
            // removed in LookInsideString, so the header is subtracted here as well.
            if (typeData.IsAnyString && !typeData.IsArray)
              elementOffset -= elementSize * 2;
            // The element passed the type and size test but starts elsewhere, so the access falls
            // between elements and becomes a hole.
            if (this.m_Offset == elementOffset)
            {
              this.m_MemberID = memberID;
              return this.SetResult(member);
            }
          }
          return this.SetResult(member, AccessLookupResult.AlignmentHole);
        }
      }
      // Recursion into an element only happens when the access is no wider than one element.
      if ((long) this.m_AccessInfo.BitSize <= (long) elementSize)
      {
        this.m_MemberID = new MemberID(this.m_MemberID.GetParent(), member.Id, indicesFromIndex);
        // Only UDT-like elements have lines to search. The offset becomes the position inside the
        // element, and multi-instance elements are searched through their parameter sections.
        if (typeData.Kind >= TypeDataKind.Udt)
        {
          this.m_Offset = remainder;
          IEnumerable<ILine> enumerable = !typeData.IsMultiInstance ? (IEnumerable<ILine>) member.Lines : Utilities.EnumerateParamSectionLines(member, true);
          IAccessLookupResult lookupResult = this.AbsoluteLookup(enumerable, member, 0);
          // A NoMatch from inside the element falls back to a hole in the array, so that the array
          // is still reported.
          if (lookupResult.Result != AccessLookupResult.NoMatch)
            return lookupResult;
        }
      }
      return this.SetResult(member, AccessLookupResult.AlignmentHole);
    }

    /// <summary>
    /// Classic-PLC slot search for Function blocks: the base address is normalized into a slot
    /// offset, and all parameter-section lines are then searched with classic offsets.
    /// </summary>
    public XmlPartLine FindSlot()
    {
      if (!this.m_Declaration.IsClassicPLC)
        throw new ArgumentException("Only supported for Classic PLCs");
      this.m_MemoryLayoutKind = MemoryLayout.MemoryLayoutKind.Classic;
      int absoluteByteAddress = this.m_AccessInfo.BaseOffset;
      this.m_Offset = OffsetStorage.NormalizeSlot(absoluteByteAddress);
      IEnumerable<ILine> paramSectionLines = Utilities.EnumerateParamSectionLines(this.m_Declaration, false, null);
      return this.FindByOffset(paramSectionLines);
    }

    /// <summary>
    /// Returns the line whose offset equals m_Offset (leaving 0 in m_Offset), or otherwise the
    /// nearest preceding line with the distance from it left in m_Offset. It returns null when no
    /// line starts at or before the offset.
    /// </summary>
    public XmlPartLine FindByOffset(IEnumerable<ILine> lines)
    {
      XmlPartLine foundLine = (XmlPartLine) null;
      int remainder = 0;
      if (this.m_MemoryLayoutKind == MemoryLayout.MemoryLayoutKind.Classic)
      {
        // Classic lines are expected in ascending offset order. Example: lines at 0, 16 and 32
        // with offset 20 yield the line at 16 with remainder 4, and the loop stops at 32.
        foreach (XmlPartLine line in lines)
        {
          if (line.TypeData.IsMultiInstance)
          {
            // A hit returns immediately; IsOffsetInsideMultiInstance has already made m_Offset
            // relative to the multi-instance's classic area.
            if (!this.IsOffsetInsideMultiInstance((IMultiFBLayout) new MultiFBMemberLayout((ILine) line), ParameterArea.Classic))
              continue;
            return line;
          }
          else
          {
            // Inside blocks with symbolic access, only lines with classic remanence have classic
            // offsets.
            if (line.Context.InsideSymbolicAccessBlock && line.Remanence != ParameterArea.Classic)
              continue;
            int standardOffset = CalcUtils.GetStandardOffset((ILine) line);
            if (this.m_Offset == standardOffset)
            {
              this.m_Offset = 0;
              return line;
            }
            // Since the lines ascend, a line that starts after the offset ends the scan, and the
            // previously recorded line is the candidate.
            if (this.m_Offset >= 0 && this.m_Offset < standardOffset)
              break;
            foundLine = line;
            remainder = this.m_Offset - standardOffset;
          }
        }
      }
      else
      {
        // Rebasing applies only when the lines are direct section children, which holds for the
        // top level of the block but not for nested structures.
        bool hasSepStaticSection = this.m_HasSepStaticSection;
        if (hasSepStaticSection)
        {
          ILineContainer firstParent = lines.FirstOrDefault<ILine>()?.Parent;
          hasSepStaticSection = firstParent != null && firstParent.IsSection;
        }
        int baseOffset = 0;
        int bestOffset = -1;
        ParameterArea area = this.m_AccessInfo.Target != AbsoluteAccessTarget.Counters ? ParameterArea.Retain : ParameterArea.Volatile;
        // At the root of a data block, volatile offsets begin after the volatile type-coding area.
        if (area == ParameterArea.Volatile && this.MemberID == MemberID.Root && this.m_Declaration.BlockTypeFamily == BlockTypeFamily.DataBlock)
          baseOffset += CalcUtils.GetVolatileTypeCodingSize(this.m_Declaration);
        foreach (XmlPartLine line in lines)
        {
          // At the first STATIC line, offsets switch to that section's base for the selected area;
          // this replaces the type-coding adjustment.
          if (hasSepStaticSection && line.Section == Section.STATIC)
          {
            hasSepStaticSection = false;
            if (line.Context.InsideSymbolicAccessBlock)
              baseOffset = line.ContainingPart.GetStaticSectionBaseOffset(area);
          }
          if (line.TypeData.IsMultiInstance)
          {
            if (!this.IsOffsetInsideMultiInstance(line.GetMultiInstanceLayout(), area))
              continue;
            return line;
          }
          else
          {
            int lineOffset = baseOffset + line.OptimizedOffset;
            // An exact hit also requires the line's remanence to match the area and, when a bit
            // size is given, the bit size to match. A bit size of 0 accepts any width.
            if (this.m_Offset == lineOffset && line.Remanence == area && (this.m_AccessInfo.BitSize == 0U || (int) this.m_AccessInfo.BitSize == line.TypeData.BitSize))
            {
              this.m_Offset = 0;
              return line;
            }
            // Line order is not assumed here: the highest line offset at or below m_Offset wins,
            // whatever the line's remanence.
            if (this.m_Offset >= 0 && lineOffset <= this.m_Offset && bestOffset < lineOffset)
            {
              foundLine = line;
              bestOffset = lineOffset;
              remainder = this.m_Offset - lineOffset;
            }
          }
        }
      }
      this.m_Offset = remainder;
      return foundLine;
    }

    /// <summary>
    /// Tests whether m_Offset lies in the half-open range of the multi-instance's area and, if it
    /// does, makes m_Offset relative to that area's start. Example: start 64, size 32 and offset 80
    /// give true with offset 16.
    /// </summary>
    private bool IsOffsetInsideMultiInstance(
      IMultiFBLayout layout,
      ParameterArea area)
    {
      if (layout == null)
        return false;
      int lowerBound;
      int upperBound;
      switch (area)
      {
        case ParameterArea.Classic:
          lowerBound = layout.StartOfClassicArea;
          upperBound = lowerBound + layout.ClassicAreaSize;
          break;
        case ParameterArea.Retain:
          lowerBound = layout.StartOfRetainArea;
          upperBound = lowerBound + layout.RetainAreaSize;
          break;
        case ParameterArea.Volatile:
          lowerBound = layout.StartOfVolatileArea;
          upperBound = lowerBound + layout.VolatileAreaSize;
          break;
        default:
          return false;
      }
      if (lowerBound <= this.m_Offset && this.m_Offset < upperBound)
      {
        this.m_Offset -= lowerBound;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Keeps every line except INOUT lines of complex type.
    /// </summary>
    private static bool MembersResideInMemory(ILine line)
    {
      return line.Section != Section.INOUT || !TypeDataUtilities.IsComplexType((ITypeData) line.TypeData);
    }

    /// <summary>
    /// Splits a linear element index into per-dimension indices, with the last dimension varying
    /// fastest. Example: for dimensions [1..2, 0..2], index 4 gives [2, 1]; index 6 leaves a carry
    /// of 1, so an empty array is returned.
    /// </summary>
    private static int[] GetIndicesFromIndex(int index, ITypeData typeData)
    {
      if (index < 0)
        throw new ArgumentOutOfRangeException(nameof (index), "Index must have an absolute value.");
      if (!typeData.IsArray && !typeData.IsAnyString)
        throw new ArgumentException("Expected type: Array or String", nameof (typeData));
      IDimension[] dimensionArray = typeData.IsArray ? typeData.ArrayDimensions : (IDimension[]) new Common._TypeDataImpl.Dimension[1]
      {
        new Common._TypeDataImpl.Dimension(1, typeData.MaxStringLength)
      };
      int length = dimensionArray.Length;
      int[] indices = new int[length];
      for (int dim = length - 1; dim >= 0; --dim)
      {
        int lowerBound = dimensionArray[dim].LowerBound;
        int upperBound = dimensionArray[dim].UpperBound;
        int count = upperBound - lowerBound + 1;
        // For Bool arrays, the count of the last dimension is rounded with RoundUpByte, so the
        // index steps follow the padded storage of that dimension.
        if (typeData.OperandType == TypeClass.Bool && dim == length - 1)
          count = TypeDataUtilities.RoundUpByte(count);
        indices[dim] = index % count + lowerBound;
        index /= count;
      }
      if (index > 0)
        return new int[0];
      return indices;
    }

    /// <summary>
    /// Tests whether an access whose offset already matches also matches the line's type, size and
    /// struct count. Omitted arguments are taken from the line: its struct count, and Array or its
    /// operand type.
    /// </summary>
    private bool IsExactHit(
      ILine line,
      int size,
      TypeClass operandType = TypeClass.Void,
      int structCount = -1)
    {
      if (structCount < 0)
        structCount = CalcUtils.ComputeStructCount(line);
      if (operandType == TypeClass.Void)
      {
        ITypeDataPrivate typeData = line.TypeData;
        operandType = typeData.IsArray ? TypeClass.Array : typeData.OperandType;
      }
      TypeClass targetType = this.m_AccessInfo.TargetType;
      int bitSize = (int) this.m_AccessInfo.BitSize;
      int targetStructCount = this.m_AccessInfo.StructCount;
      switch (targetType)
      {
        case TypeClass.STRING:
        case TypeClass.WSTRING:
          // String targets ignore the bit size. In the Markers and Counters areas they match only
          // lines of a symbolic-access-block type.
          return operandType == this.m_AccessInfo.TargetType && (this.m_AccessInfo.Target != AbsoluteAccessTarget.Markers && this.m_AccessInfo.Target != AbsoluteAccessTarget.Counters || line.TypeData.IsSymbolicAccessBlock);
        case TypeClass.DateAndTime:
          // DateAndTime checks only the struct count and size, and not the operand type; a value
          // of 0 for either acts as a wildcard.
          return (targetStructCount == 0 || targetStructCount == structCount) && (bitSize == 0 || bitSize == size);
        case TypeClass.Array:
          return line.TypeData.IsArray && bitSize == size && (targetStructCount == 0 || targetStructCount == structCount);
        case TypeClass.Block_FB:
        case TypeClass.Block_FC:
        case TypeClass.Block_UDT:
        case TypeClass.Block_SDT:
        case TypeClass.DataBlock_UDT:
        case TypeClass.DataBlock_SDT:
          // Block and UDT targets need the exact size, and the struct count as well unless the
          // target's count is 0.
          return bitSize == size && (targetStructCount == 0 || targetStructCount == structCount);
        default:
          if (bitSize != size)
            return false;
          // Scalar targets with the right size still never match aggregate lines, which only the
          // target types above can select.
          switch (operandType)
          {
            case TypeClass.Array:
            case TypeClass.Block_FB:
            case TypeClass.STRING:
            case TypeClass.WSTRING:
            case TypeClass.Block_UDT:
            case TypeClass.Block_SDT:
              return false;
            default:
              return true;
          }
      }
    }

    /// <summary>
    /// Records the state and line on this instance and returns it, so every successful search ends
    /// in the instance that performed it.
    /// </summary>
    private IAccessLookupResult SetResult(ILine member, AccessLookupResult state = AccessLookupResult.NormalMatch)
    {
      this.m_State = state;
      this.SetLine(member);
      return (IAccessLookupResult) this;
    }

    /// <summary>
    /// Inclusive range test; callers pass size - 1 as the upper bound.
    /// </summary>
    private static bool IsMatch(int offset, int lowerBound, int upperBound)
    {
      if (offset >= lowerBound)
        return offset <= upperBound;
      return false;
    }

    /// <summary>
    /// Hole result for a container. No declaration is stored, so Member falls back to the line's
    /// own declaration.
    /// </summary>
    private Lookup(ILine member, MemberID memberID, AccessLookupResult state = AccessLookupResult.NormalMatch)
    {
      this.m_MemberID = memberID;
      this.m_State = state;
      this.SetLine(member);
    }

    private void SetLine(ILine line)
    {
      this.m_FoundLine = line;
    }

    /// <summary>Gets the member ID of the resulting member (if found).</summary>
    public MemberID MemberID
    {
      get
      {
        return this.m_MemberID;
      }
    }

    /// <summary>Gets the data view member (if found).</summary>
    public IMember Member
    {
      // Resolves MemberID against a new data view. If that fails, the lookup is retried with
      // in/out parameters enabled, so that the simpler view is preferred.
      get
      {
        if (this.m_FoundLine == null)
          return (IMember) null;
        IDeclaration declaration = this.m_Declaration ?? this.m_FoundLine.Declaration;
        IMemberView preventReferenceCopy = Utilities.CreateDataView(declaration, ViewElements.DeclarationTree | ViewElements.ValueBasedOffsets | ViewElements.ArraySupport | ViewElements.PlcOptimizedOffsets | ViewElements.MultiInstScalarBoundaries | ViewElements.PlcOptimizedOffsets | ViewElements.TypeInformation | ViewElements.Values);
        IMember member = ((IMemberRoot) preventReferenceCopy).Find(this.MemberID);
        if (member == null)
        {
          preventReferenceCopy.SwitchViewElements(ViewElements.HasInOutParams, true);
          member = ((IMemberRoot) preventReferenceCopy).Find(this.MemberID);
        }
        return member;
      }
    }

    /// <summary>Gets the result of the lookup. </summary>
    public AccessLookupResult Result
    {
      get
      {
        return this.m_State;
      }
    }

    /// <summary>
    /// Appends the member text only when a member ID is set; the member text may be empty if the
    /// view cannot find it.
    /// </summary>
    public override string ToString()
    {
      string text = "Lookup " + this.m_State.ToString();
      if (!this.m_MemberID.IsEmpty())
      {
        string prefix = text;
        IMember member = this.Member;
        string memberText = member != null ? member.ToString() : (string) null;
        text = prefix + ": " + memberText;
      }
      return text;
    }

    /// <summary>
    /// Resolves a symbolic path against the view's declaration and root part, then converts the
    /// result against the same view.
    /// </summary>
    internal static AccessResult LookupAccess(MemberDataView view, AccessPath accessPath)
    {
      Lookup lookup = Lookup.LookupAccess(view.BlockDeclaration, accessPath, view.RootPart);
      return Lookup.Convert(view, lookup);
    }

    /// <summary>
    /// Returns the lookup instance only when the path resolves. Every other outcome yields the
    /// shared NotFound.
    /// </summary>
    internal static Lookup LookupAccess(
      IDeclaration decl,
      AccessPath accessPath,
      IXmlPartRoot rootPart = null)
    {
      if (accessPath.Depth == 0)
        return Lookup.NotFound;
      // CPU DBs are never resolved symbolically.
      if (IEPCLExtensions.IsCpuDb(decl.BlockLogicObject))
        return Lookup.NotFound;
      IStorageManager storageManager = decl.StorageManager;
      // An explicit root part takes precedence over the storage manager's root.
      IXmlPartRoot xmlPartRoot = rootPart ?? ((IStorageManagerBase) storageManager).GetRoot(false);
      if (xmlPartRoot == null)
        return Lookup.NotFound;
      Lookup lookup = new Lookup(AccessLookupResult.NormalMatch, decl, xmlPartRoot);
      AccessLookupResult accessLookupResult = lookup.PerformLookup(accessPath);
      // A Function's return value can be addressed by the function's own name, compared
      // case-insensitively.
      if (accessLookupResult == AccessLookupResult.NoMatch && accessPath[0].Name.Equals(((INamespaceInfo) decl).EntityName, StringComparison.OrdinalIgnoreCase) && decl.BlockType == BlockClass.Function)
      {
        // The bare function name maps straight to the return-value line. The state stays
        // NormalMatch from the constructor.
        if (accessPath.Depth == 1 && accessPath[0].ArrayIndices == null)
        {
          ILine retValLine = Utilities.GetRetValLine(decl);
          lookup.m_MemberID = retValLine.MemberID;
          lookup.SetLine(retValLine);
          return lookup;
        }
        // When indices or deeper parts follow, the name is replaced with Ret_Val, keeping its
        // indices, and the lookup is rerun on a fresh instance.
        accessPath = accessPath.ReplaceElement(0, new AccessPathPart("Ret_Val", accessPath[0].ArrayIndices));
        lookup = new Lookup(AccessLookupResult.NormalMatch, decl, xmlPartRoot);
        accessLookupResult = lookup.PerformLookup(accessPath);
      }
      // Keeps the storage manager reachable until the walk over the root taken from it has
      // finished.
      GC.KeepAlive((object) storageManager);
      // Out-of-bounds indices do not fail the walk; they are recorded only in the instance's
      // Result.
      if (accessLookupResult != AccessLookupResult.NormalMatch)
        return Lookup.NotFound;
      return lookup;
    }

    /// <summary>
    /// Walks the path from the root and appends each found line's ID, with its indices, to
    /// m_MemberID. It returns NoMatch as soon as a part cannot be resolved; index range errors are
    /// only recorded in m_State.
    /// </summary>
    private AccessLookupResult PerformLookup(AccessPath navPath)
    {
      this.m_MemberID = MemberID.Root;
      ILine iline = (ILine) null;
      ILineContainer parent = (ILineContainer) this.m_Root ?? (ILineContainer) this.m_Declaration;
      for (int index = 0; index < navPath.Depth; ++index)
      {
        AccessPathPart accessPathPart = navPath[index];
        ITypeDataPrivate typeData = parent.TypeData;
        // Stepping into an array's children requires the previous part to have supplied exactly
        // one index per dimension.
        if (((ITypeData) typeData).IsArray && ((ITypeData) typeData).ArrayDimensions.Length != this.m_MemberID.LastIndex.Length)
          return AccessLookupResult.NoMatch;
        iline = parent.ChildrenPart?.FindMemberByName(accessPathPart.Name);
        if (iline == null)
          return AccessLookupResult.NoMatch;
        // Overlay and hidden lines are reported as not found, not as inaccessible.
        if (!Lookup.IsMemberAccessible(iline))
          return AccessLookupResult.NoMatch;
        ITypeDataPrivate newTypeData = iline.TypeData;
        // Indices are allowed only on arrays and strings. An array without indices may appear only
        // as the last part of the path.
        if (accessPathPart.ArrayIndices != null && accessPathPart.ArrayIndices.Length != 0)
        {
          if (!((ITypeData) newTypeData).IsArray && !((ITypeData) newTypeData).IsAnyString)
            return AccessLookupResult.NoMatch;
          IDimension[] idimensionArray = ((ITypeData) newTypeData).ArrayDimensions ?? new IDimension[0];
          // A string may take one extra character index that is checked against
          // 1..MaxStringLength. Other surplus indices fail the walk, while fewer indices than
          // dimensions are accepted.
          if (idimensionArray.Length != accessPathPart.ArrayIndices.Length)
          {
            if (((ITypeData) newTypeData).IsAnyString && idimensionArray.Length + 1 == accessPathPart.ArrayIndices.Length)
            {
              int arrayIndex = accessPathPart.ArrayIndices[idimensionArray.Length];
              if (arrayIndex != int.MinValue && (arrayIndex < 1 || ((ITypeData) newTypeData).MaxStringLength < arrayIndex))
                this.m_State = AccessLookupResult.ArrayIndexOutOfBoundsMatch;
            }
            else if (accessPathPart.ArrayIndices.Length > idimensionArray.Length)
              return AccessLookupResult.NoMatch;
          }
          // Dynamic dimensions have no fixed bounds to check. An index of int.MinValue is never
          // range-checked, and the first out-of-range index ends the checks.
          if (!TypeDataUtilities.ContainsDynamicDimensions((IEnumerable<IDimension>) idimensionArray))
          {
            for (int index1 = 0; index1 < Math.Min(idimensionArray.Length, accessPathPart.ArrayIndices.Length); ++index1)
            {
              int index2 = accessPathPart.ArrayIndices[index1];
              if (index2 != int.MinValue && (index2 < idimensionArray[index1].LowerBound || idimensionArray[index1].UpperBound < index2))
              {
                this.m_State = AccessLookupResult.ArrayIndexOutOfBoundsMatch;
                break;
              }
            }
          }
        }
        else if (((ITypeData) newTypeData).IsArray && index + 1 < navPath.Depth)
          return AccessLookupResult.NoMatch;
        // Lines inherited from a base class need the base block IDs inserted before their own ID.
        if (iline.Has(MemberFlags.BaseClass))
          this.GetMemberIdForBase(parent, iline);
        this.m_MemberID = new MemberID(this.m_MemberID, iline.Id, accessPathPart.ArrayIndices);
        parent = (ILineContainer) iline;
      }
      if (iline == null)
        return AccessLookupResult.NoMatch;
      this.SetLine(iline);
      return AccessLookupResult.NormalMatch;
    }

    private void GetMemberIdForBase(ILineContainer parent, ILine foundLine)
    {
      // Climbs the BaseBlock chain from the parent until it reaches the part that contains the
      // line, appending each base block's ID on the way.
      for (IXmlStructuralPartBase part = ((XmlPartLine) foundLine.Parent).ContainingPart; parent.ChildrenPart.PartCoreObject != part.PartCoreObject; parent = parent.BaseBlock)
        this.m_MemberID = new MemberID(this.m_MemberID, parent.BaseBlock.Id);
    }

    /// <summary>
    /// Decides whether symbolic lookups may reach a line; null counts as inaccessible.
    /// </summary>
    private static bool IsMemberAccessible(ILine line)
    {
      if (line == null)
        return false;
      // Overlays are hidden inside multi-instances and visible only in the listed FB, FC and OB
      // block classes.
      if (Utilities.IsOverlay(line))
      {
        MemberContext memberContext = line.ContainingPart.MemberContext;
        if (memberContext.InsideTypeKind == TypeDataKind.MultiInstance)
          return false;
        switch (line.Declaration.BlockType)
        {
          case BlockClass.FunctionBlock:
          case BlockClass.Function:
          case BlockClass.FunctionBlockNonPlusPlc:
          case BlockClass.FunctionCNonPlusPlc:
          case BlockClass.OrganisationBlockNonPlusPlc:
            return true;
          default:
            return false;
        }
      }
      else
      {
        // The Header line of DbAttribute blocks is never reachable.
        if (line.Name == "Header" && line.Declaration.BlockTypeFamily == BlockTypeFamily.DbAttribute)
          return false;
        // Sections that are hidden in instance DBs are hidden only when reached through a
        // multi-instance.
        if (Utilities.HideSectionInIDB(line.Section))
        {
          MemberContext memberContext = line.ContainingPart.MemberContext;
          if (memberContext.InsideTypeKind == TypeDataKind.MultiInstance)
            return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Exposes absolute lookup for one fixed declaration and returns the internal result without
    /// converting it to an AccessResult.
    /// </summary>
    internal sealed class AbsoluteLookupService : IAbsoluteAccessLookup
    {
      public AbsoluteLookupService(IDeclaration decl)
      {
        if (decl == null)
          throw new ArgumentNullException(nameof (decl));
        this.Decl = decl;
      }

      private IDeclaration Decl { get; }

      public IAccessLookupResult PerformAbsoluteLookup(AbsoluteAccess aai)
      {
        return Lookup.PerformAbsoluteLookup2(this.Decl, aai);
      }
    }
  }
}
