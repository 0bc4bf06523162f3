using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

using System.Globalization;

using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Online.Compare
{
  /// <summary>
  /// Online compare wrapper for InterfaceItem
  /// </summary>
  internal sealed class ArrayDataBlockComparison : BaseComparison
  {
    internal IMember ArrayDataBlockMember
    {
      get
      {
        // Reads the member cached by the constructor, so every call returns the same "THIS" child
        // of the root.
        return this.m_ThisMember;
      }
    }

    /// <summary>
    /// creates a new comparison
    /// </summary>
    public ArrayDataBlockComparison(IMemberView root, NameObjectCollection options)
    : base(options)
    {
      // Only the "THIS" child of the root is compared, and the indexer is expected to find it
      // there. The cast means the view passed in must be an IMemberRoot.
      this.m_ThisMember = root.Children["THIS"];
      // The editing culture is looked up once here and handed to every child comparison, so the
      // lookup is not repeated for each member.
      this.m_CompareCulture = CommentUtilities.GetEditingCulture(root.Block.Context);
    }

    /// <summary>
    /// Returns Child members
    /// </summary>
    public override List<IBaseComparison> Children
    {
      get
      {
        // A new list of new comparisons is built on each read. Any options or conflicts set on
        // these children are lost once the getter is read again.
        List<IBaseComparison> listToCompare = new List<IBaseComparison>();
        foreach (IMember member in this.m_ThisMember.Children)
        {
          // Each child gets its own options collection, so when CheckType edits one child's
          // options, no other child sees the change.
          NameObjectCollection atrribs = new NameObjectCollection() { { "CheckDataTypes", new object() } };
          // Array members need the bounds check in ArrayInterfaceItemComparison; every other
          // member uses the plain item comparison.
          if (!member.TypeData.IsArray) listToCompare.Add(new InterfaceItemComparison(member, atrribs, this.m_CompareCulture));
          else listToCompare.Add(new ArrayInterfaceItemComparison(member, atrribs, this.m_CompareCulture));
        }
        return listToCompare;
      }
    }

    /// <summary>
    /// Returns true if both interfaces are equal.
    /// </summary>
    /// <param name="evaluateTo">Interface to compare to.</param>
    /// <param name="classicOnline">Indicates if we are in Classic Online mode or not</param>
    /// <returns>True or False.</returns>
    public override bool Equivalent(IBaseComparison evaluateTo, bool classicOnline)
    {
      ArrayDataBlockComparison right = evaluateTo as ArrayDataBlockComparison;
      // Both sides are reset before checking, so conflicts left over from an earlier call do not
      // carry into this result.
      this.SetConflict(Reporter.ConflictType.None);
      // A right side of any other comparison type is never checked. The result then stays equal,
      // because the conflict was just cleared.
      if (right != null)
      {
        right.SetConflict(Reporter.ConflictType.None);

        CheckType(right);

        CheckUpperBound(right);

      }
      return this.Conflict == Reporter.ConflictType.None;
    }

    /// <summary>
    ///  A unique identifier.
    /// </summary>
    public override object UniqueIdentifier
    {
      get
      {
        if (this.m_UId == null)
        {
          // Built once and then cached. It holds the member view, so two comparisons of the same
          // view give equal identifiers.
          this.m_UId = new PEList<object> { this.ArrayDataBlockMember.MemberView };
        }
        return this.m_UId;
      }
    }

    /// <summary>
    /// the string representation of the ArrayDataBlock.
    /// </summary>
    /// <returns>
    /// The string representation of the ArrayDataBlock.
    /// </returns>
    public override string ToString()
    {
      return ArrayDataBlockMember.MemberID + ":" + ArrayDataBlockMember.Name;
    }

    /// <summary>
    /// Checks the type of the array.
    /// </summary>
    /// <param name="rhs">The ArrayDataBlockComparison to check against.</param>
    private void CheckType(ArrayDataBlockComparison rhs)
    {
      if (!ArrayDataBlockMember.TypeData.ElementType.DisplayName.Equals(rhs.ArrayDataBlockMember.TypeData.ElementType.DisplayName))
      {
        // The conflict is set on both sides, because SetConflict returns the value it was given.
        SetConflict(rhs.SetConflict(Reporter.ConflictType.ArrayDataBlockType));
      }
      if (ArrayDataBlockMember.TypeData.OperandType == TypeClass.TUDT)
      {
        // A UDT array is checked through its first child only. This assumes both sides have at
        // least one child.
        IBaseComparison udt = Children[0];
        foreach (IBaseComparison child in udt.Children)
        {
          // Type checking is switched on and start values are left out, so only the structure of
          // the UDT is compared.
          child.Options.Add("CheckDataTypes", new object());
          child.Options.Remove("CheckInitialValues");
        }
        if (!udt.Equivalent(rhs.Children[0], false))
        {
          SetConflict(rhs.SetConflict(Reporter.ConflictType.ArrayDataBlockType));
        }
        foreach (IBaseComparison child in udt.Children)
        {
          // Start-value checking is added back to every child after the compare, whatever its
          // options were before.
          child.Options.Add("CheckInitialValues", new object());
        }
      }
    }

    /// <summary>
    /// Checks the upper bound of the array.
    /// </summary>
    /// <param name="rhs">The ArrayDataBlockComparison to check against.</param>
    private void CheckUpperBound(ArrayDataBlockComparison rhs)
    {
      // Only the upper bound of the first dimension is compared. The lower bound and any further
      // dimensions are not checked here.
      if (!(this.ArrayDataBlockMember.TypeData.ArrayDimensions[0].UpperBound).Equals(rhs.ArrayDataBlockMember.TypeData.ArrayDimensions[0].UpperBound))
      {
        SetConflict(rhs.SetConflict(Reporter.ConflictType.ArrayDataBlockUpperBound));
      }
    }

    private readonly IMember m_ThisMember;

    /// <summary>
    /// unique id of this comparison
    /// </summary>
    IList<object> m_UId;

    /// <summary>
    /// Cached instance of compare culture to improve performance
    /// </summary>
    private readonly CultureInfo m_CompareCulture;
  }
}
