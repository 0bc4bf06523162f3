/*
 * Presents one element of an array-typed member as a member of its own, or a whole sub-array when
 * leading dimensions are stripped, or one character of a string. The constructors derive the
 * element's MemberID from the parent's ID by replacing or appending the last index set. When the
 * parent is a section whose view hides members, the member above it is used instead. Name,
 * LocalId, child count and disposal state are all worked out from the parent's type and that last
 * index set. The child count is cached together with the member view's version and is recomputed
 * when the version changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.Basics.Util;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.Util;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
  /// <summary>
  /// Represents an array element of a block interface, which is handled like an interface member.
  /// </summary>
  internal sealed class ArrayElement : Member
  {
    /// <summary>
    /// Sentinel for "child count not known". It is the default constructor argument and also marks
    /// m_CalculatedMemberCount as not yet cached.
    /// </summary>
    public const int InvalidMemberCount = -1;

    /// <summary>
    /// Element type given to the constructor; when it is null, TypeDataPrivate falls back to the
    /// base member's type.
    /// </summary>
    readonly ITypeDataPrivate m_TypeData;
    readonly IXmlPartLine m_Line;
    /// <summary>
    /// Number of leading dimensions removed for a partial array; zero for an ordinary element,
    /// which IsPartialArray relies on.
    /// </summary>
    readonly byte m_StrippedDimCount;

    /// <summary>
    /// Cached child count, valid only while m_ViewVersion matches the current version of the member
    /// view.
    /// </summary>
    int m_CalculatedMemberCount;
    ushort m_ViewVersion;

    private bool IsPartialArray { get { return (m_StrippedDimCount != 0); } }

    public ArrayElement(IMemberContainerPrivate parent, IXmlPartLine line, ITypeDataPrivate elementType, MemberID id, int childrenCount = InvalidMemberCount,
      MemberProperty changeableProperties = MemberProperty.AllAllowed)
      : base(parent, line, id, changeableProperties)
    {
      m_TypeData = elementType;
      m_Line = line;
      m_CalculatedMemberCount = InvalidMemberCount;
      // Without an explicit count, the elementary check runs at once so that non-string elementary
      // elements start at zero. With an explicit count, only the current view version is recorded.
      if (childrenCount == InvalidMemberCount)
      {
        ValidateChildrenCount();
      }
      else
      {
        m_ViewVersion = base.MemberViewPrivate.GetViewVersion();
      }
    }

    public ArrayElement(IMemberContainerPrivate parent, IXmlPartLine line, ITypeDataPrivate elementType, int[] indices, int childrenCount = InvalidMemberCount,
      MemberProperty changeableProperties = MemberProperty.AllAllowed)
      : this(parent, line, elementType, GetNewMemberID(parent, indices), childrenCount, changeableProperties)
    {
    }

    static MemberID GetNewMemberID(IMemberContainerPrivate parent, int[] indices)
    {
      // The ID is the filtered parent's ID with its last index set replaced by indices.
      var filteredParent = GetFilteredParent(parent);
      return filteredParent.MemberID.ReplaceLastArrayIndex(indices);
    }

    static IMemberContainerPrivate GetFilteredParent(IMemberContainerPrivate parent)
    {
      // Only one level is skipped: a hidden section is replaced by its own parent.
      if (!parent.MemberViewPrivate.CanShow(ViewElements.Members) && parent.IsSection)
      {
        parent = parent.ParentPrivate;
      }
      return parent;
    }

    public ArrayElement(IMemberContainerPrivate parent, IXmlPartLine line, int[] indices, int strippedDimCount)
      : this(parent, line, RemoveRanks(parent, strippedDimCount), AppendIndices(parent, indices))
    {
      // This check runs only after the chained constructor, so RemoveRanks and AppendIndices have
      // already been called with the given count.
      if (strippedDimCount <= 0)
      {
        throw new ArgumentException("strippedDimCount must be greater than 0", nameof(strippedDimCount));
      }
      m_StrippedDimCount = (byte)strippedDimCount;
    }

    private static ITypeDataPrivate RemoveRanks(IMemberContainerPrivate parent, int strippedDimCount)
    {
      var filteredParent = GetFilteredParent(parent);
      // The partial element's type is the parent's type with strippedDimCount ranks removed.
      return filteredParent.TypeDataPrivate.RemoveRanks(strippedDimCount);
    }

    private static MemberID AppendIndices(IMemberContainerPrivate parent, int[] indices)
    {
      var filteredParent = GetFilteredParent(parent);
      var memberId = filteredParent.MemberID;
      // When the parent ID has no index arrays, a new array with one slot per depth level is
      // created; only its last slot is filled, so the partial indices become the innermost index
      // set.
      var allIndices = memberId.IndicesArray ?? new int[memberId.Depth][];
      allIndices[allIndices.Length - 1] = indices;
      return new MemberID(memberId.IdPathNoClone, allIndices);
    }

    public void ReplaceLastArrayIndex(int[] idx)
    {
      // Moves the element to another position in the same parent by swapping only the last index
      // set of its ID.
      var newMemberId = MemberID.ReplaceLastArrayIndex(idx);
      ChangeMemberID(newMemberId);
    }


    public override string Name
    {
      get
      {
        // A partial array keeps the base name. Otherwise the indices are appended. If any parent
        // dimension is dynamic, every position shows "*" (one per dimension) instead of the real
        // index.
        if (IsPartialArray)
        {
          return base.Name;
        }
        StringBuilder nameBuilder = new StringBuilder(base.Name);
        var dims = ParentPrivate.TypeDataPrivate.ArrayDimensions;
        if (dims.ContainsDynamicDimensions())
        {
          var indices = new string[dims.Length];
          for (int i = 0; i < dims.Length; i++)
          {
            indices[i] = "*";
          }
          nameBuilder.AppendArray(indices);
        }
        else
        {
          nameBuilder.AppendArray(MemberID.LastIndexNoClone);
        }
        return nameBuilder.ToString();
      }
    }

    public override ITypeDataPrivate TypeDataPrivate
    {
      get
      {
        ITypeDataPrivate td = m_TypeData ?? base.TypeDataPrivate;
        // Bool element types are passed through UpdateBoolTypeSize for this line, with
        // bitSlotInFCs set to false.
        return UpdateBoolTypeSize(td, m_Line, bitSlotInFCs: false);
      }
    }

    public override uint LocalId
    {
      get
      {
        return CumulateIndicesToIndex();
      }
    }

    /// <summary>
    /// Flattens the index set in mixed radix, row-major. Example: for Array[1..3, 0..4] and indices
    /// [2,3], step 0 gives 0*3 + (2-1) = 1 and step 1 gives 1*5 + (3-0) = 8, so the result is 8.
    /// With fewer indices than dimensions, the remaining dimensions only multiply, which yields the
    /// position of the sub-array's first element.
    /// </summary>
    private uint CumulateIndicesToIndex()
    {
      // Calculate global index. Indices start with 1.
      IMember parent = (IMember)ParentPrivate;
      var indices = MemberID.LastIndexNoClone;
      var dims = parent.TypeData.ArrayDimensions;
      int index = 0;
      if (dims == null)
      {
        // A parent without dimensions (for example a string) yields the last index plus one, so
        // index 0 becomes 1.
        return (uint)(indices[indices.Length - 1] + 1);
      }
      // Does bool padding have to be taken into account?
      bool boolPaddingNecessary = (dims.Length > 1 && parent.TypeData.OperandType == TypeClass.Bool);
      for (int i = 0; i < dims.Length; i++)
      {
        // LowerBound mostly is 0 in multidimensional arrays and max 1, so indices are mostly equal or bigger.
        // By this "what if 1 less" value, this calculation could be painted into "0..n".
        // 0 = 00	0
        // 1 = 01	1
        // 2 = 10	4
        // 3 = 11	5
        //
        // Which is "Array[0..1, 0..1] of Byte"
        //
        int maxDimBinaryBase = dims[i].UpperBound - dims[i].LowerBound + 1;

        // Rounding the last dimension to 1 byte is necessary.
        if (boolPaddingNecessary && i == (dims.Length - 1))
        {
          maxDimBinaryBase = maxDimBinaryBase.RoundUpByte();
        }

        index *= maxDimBinaryBase;

        if (i < indices.Length)
        {
          index += (indices[i] - dims[i].LowerBound);
        }
      }
      // A negative result, from an index below the lower bound, wraps to a large uint instead of
      // throwing.
      return unchecked((uint)index);
    }

    protected override IEnumerator<IMember> EnumerateArrayElements(ILineContainer container, ITypeDataPrivate td, bool filterMembers)
    {
      // The td argument is ignored; this element's own TypeDataPrivate, including the bool size
      // update, drives the enumeration of sub-elements.
      return base.EnumerateArrayElements(container, TypeDataPrivate, filterMembers);
    }

    public override int CalculatedMemberCount
    {
      get
      {
        if (IsPartialArray)
        {
          return 0;
        }

        IMemberViewPrivate mv = MemberViewPrivate;
        // In a MemberDataView a string element exposes its characters: with a maximum length of 10
        // it reports 11 children, or 0 if string sub-elements are hidden.
        if (mv is MemberDataView && TypeDataPrivate.IsAnyString)
        {
          if (!mv.CanShow(ViewElements.StringSubElement))
          {
            return 0;
          }
          return TypeDataPrivate.MaxStringLength + 1;
        }
        ushort viewVersion = mv.GetViewVersion();
        if ((m_ViewVersion == viewVersion) && (m_CalculatedMemberCount != InvalidMemberCount))
        {
          // Member count has been cached before
          return m_CalculatedMemberCount;
        }

        m_CalculatedMemberCount = CalculateMemberCount(true);
        // The count and version are stored before ValidateChildrenCount runs, so its zeroing for
        // elementary types overrides the computed count.
        m_ViewVersion = viewVersion;
        ValidateChildrenCount();

        return m_CalculatedMemberCount;
      }
    }

    public override bool HasRealChildren()
    {
      // The answers mirror CalculatedMemberCount: partial arrays have no children, and strings in
      // a MemberDataView always have children.
      if (IsPartialArray)
      {
        return false;
      }

      IMemberViewPrivate mv = MemberViewPrivate;
      if (mv is MemberDataView && TypeDataPrivate.IsAnyString)
      {
        return true;
      }

      bool realChildren = HasMemberRealChildren();
      return realChildren;
    }

    void ValidateChildrenCount()
    {
      // Non-elementary types keep whatever count is stored. Elementary types are forced to zero
      // unless they are strings and the view shows string sub-elements.
      if (!m_TypeData.IsElementary())
      {
        return;
      }

      // HMI view - only Arrays of String supported
      if (!m_TypeData.IsAnyString || !MemberViewPrivate.CanShow(ViewElements.StringSubElement))
      {
        m_CalculatedMemberCount = 0;
      }
    }

    public override bool IsUserReadOnly
    {
      get
      {
        if (base.IsUserReadOnly)
        {
          return true;
        }

        // Just for string array elements!
        ITypeDataPrivate td = ParentPrivate.TypeDataPrivate;
        // Besides the base rule, a character of a plain (non-array) string is read-only.
        return td.IsAnyString && !td.IsArray;
      }
    }

    public override bool IsOverlayMember
    {
      get { return false; }
      set { throw new NotSupportedException("An array element can never be an overlay: " + this); }
    }

    public override IMember OverlayOfMember
    {
      get { return null; }
    }

    public override object GetService(Type service)
    {
      // Structure-provider requests get a UnifiedArrayStructureItem that wraps the array-element
      // structure data, or null when the factory cannot wrap this member.
      if (service == typeof(IStructureItem) ||
        service == typeof(IStructureItemIndexed))
      {
        var msd = MemberStructureDataFactory.Instance.Wrap(this, MsdViewElements.ArrayElement);
        if (msd == null)
        {
          return null;
        }
        return new UnifiedArrayStructureItem(msd);
      }
      return base.GetService(service);
    }

    public override bool IsDisposed
    {
      get
      {
        if (base.IsDisposed)
        {
          return true;
        }

        // The element is treated as disposed once the parent no longer fits it: the parent is
        // gone, the array's element type or bounds changed, or the string length no longer covers
        // the index. Any other parent type also counts as disposed.
        IMemberContainerPrivate parent = ParentPrivate;
        if (parent == null || parent.IsDisposed)
        {
          return true;
        }

        ITypeDataPrivate parentTypeData = parent.TypeDataPrivate;
        if (parentTypeData.IsArray)
        {
          return CheckForDisposedArrayElement(parentTypeData);
        }
        switch (parentTypeData.OperandType)
        {
          case TypeClass.String:
            return CheckForDisposedStringElement(parentTypeData.StringLength, TypeClass.Char);
          case TypeClass.WString:
            return CheckForDisposedStringElement(parentTypeData.StringLength, TypeClass.WChar);
          default:
            return true;
        }
      }
    }

    private bool CheckForDisposedArrayElement(ITypeData parentTypeData)
    {
      if (parentTypeData.OperandType != TypeDataPrivate.OperandType)
      {
        return true;
      }

      // Block element --> array
      var inDims = parentTypeData.ArrayDimensions;
      int numInIndices = MemberID.LastIndex.Length;
      // More index positions than dimensions, for example after the parent went from two
      // dimensions to one, makes the element stale.
      if (numInIndices > inDims.Length)
      {
        // Too many indices
        return true;
      }

      // Bounds check
      for (int i = 0; i < numInIndices; i++)
      {
        IDimension inDim = inDims[i];
        // Dynamic dimensions have no fixed bounds, so their indices are not checked.
        if (!inDim.IsDynamic)
        {
          int inIndex = MemberID.LastIndex[i];
          if (inDim.LowerBound > inIndex || inDim.UpperBound < inIndex)
          {
            return true;
          }
        }
      }

      return false;
    }

    private bool CheckForDisposedStringElement(Boundary stringBoundary, TypeClass expectedTypeClass)
    {
      if (!TypeDataPrivate.IsType(expectedTypeClass))
      {
        return true;
      }

      // The string's own boundary is used when present, otherwise the parent's MaxStringLength.
      int maxLength = stringBoundary?.IntValue ?? ParentPrivate.TypeDataPrivate.MaxStringLength;
      if (maxLength == Int32.MaxValue) // INVALID_CHAR_COUNT = INT32_MAX
      {
        return true;
      }

      int[] indices = MemberID.LastIndex;
      int arrayElem = indices[indices.Length - 1];

      // An index equal to the maximum length is still valid: for length 10, indices up to 10
      // survive and 11 is disposed, which matches the MaxStringLength + 1 children.
      if (arrayElem > maxLength)
      {
        // String index greater than max. string length
        return true;
      }

      return false;
    }
  }
}
