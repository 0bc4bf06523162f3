using Siemens.Automation.Basics;
using Defs = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Online.Compare
{
  /// <summary>
  /// Online compare wrapper for InterfaceItem for ARRAYs
  /// </summary>
  internal class ArrayInterfaceItemComparison : InterfaceItemComparison
  {
    //__________________________________________________________________________
    #region Constructor
    //__________________________________________________________________________

    /// <summary>
    /// creates a new comparison
    /// </summary>
    public ArrayInterfaceItemComparison(IMember item, NameObjectCollection options, System.Globalization.CultureInfo compareCulture) : base(item, options, compareCulture) { }

    #endregion
    //__________________________________________________________________________
    #region Methods

    //__________________________________________________________________________
    /// <summary>
    /// internal method to check the equal Types
    /// with an additional check for array bounds.
    /// </summary>
    /// <param name="memberNavigator">the left comparison.</param>
    /// <param name="otherMemberNavigator">the right comparison.</param>
    /// <param name="classicOnline">Compare in classic online mode?</param>
    /// <returns>true if the types are equal.</returns>
    internal override bool CheckTypes(InterfaceItemComparison memberNavigator,
      InterfaceItemComparison otherMemberNavigator, bool classicOnline
    )
    {
      // Both casts assume the wrapped interface items are IMember.
      IMember lItem = memberNavigator.InterfaceItem;
      IMember rItem = otherMemberNavigator.InterfaceItem;
      // When the element types differ, false is returned with no conflict set, so the caller can
      // record its own type conflict.
      if (!this.CheckTypes(lItem.TypeData, rItem.TypeData, classicOnline)) return false;

      IDimension[] ld = lItem.TypeData.ArrayDimensions;
      IDimension[] rd = rItem.TypeData.ArrayDimensions;
      // A missing dimension array, or a different number of dimensions, counts as a type
      // difference rather than a bounds conflict.
      if (ld == null || rd == null || ld.Length != rd.Length) return false;

      for (int dim = 0; dim < ld.Length; dim++)
      {
        Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl.Dimension ldim =
          ld[dim] as Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl.Dimension;
        Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl.Dimension rdim =
          rd[dim] as Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl.Dimension;
        // Only the concrete Dimension exposes the Lower and Upper display texts, so any other
        // IDimension is rejected.
        if (ldim == null || rdim == null) throw new System.InvalidOperationException("IDimension is not kind of Dimension");
        // The display texts are compared as well as the numeric bounds. Bounds with the same value
        // but written differently, for example a constant against a literal, still give a
        // conflict.
        if (ldim.LowerBound != rdim.LowerBound ||
          ldim.UpperBound != rdim.UpperBound ||
          ldim.Lower.Display != rdim.Lower.Display ||
          ldim.Upper.Display != rdim.Upper.Display
        )
        {
          this.SetConflict(otherMemberNavigator.SetConflict(Reporter.ConflictType.ArrayBounds));
          // On the first bound that differs, an ArrayBounds conflict is set on both sides and true
          // is returned, so the types still count as equal.
          return true;
        }
      }
      return true; // no reason to set type conflict again.
    }

    /// <summary>
    /// internal method for checking the equal Types (Conflict types: Types, UDTs, TimeStamp, SimpleArrays)
    /// </summary>
    /// <param name="lType">the left comparison.</param>
    /// <param name="rType">the right comparison.</param>
    /// <param name="classicOnline">Compare in classic online mode?</param>
    /// <returns>true if they are equal else false.</returns>
    internal override bool CheckTypes(ITypeData lType, ITypeData rType,
      bool classicOnline
    )
    {
      if (lType.IsArray != rType.IsArray) return false;
      // RefTo is compared by reference equality.
      if (lType.RefTo != rType.RefTo) return false;
      // Non-elementary types are compared by display name only outside classic online mode.
      if (!classicOnline &&
        !TypeDataUtilities.IsElementary(lType) &&
        !TypeDataUtilities.IsElementary(rType) &&
        !lType.DisplayName.Equals(rType.DisplayName)) return false;
      if (!InterfaceItemComparison.CheckTypes(lType.OperandType, rType.OperandType))
      {
        return false;
      }
      return true;
    }
    #endregion
  }
}
