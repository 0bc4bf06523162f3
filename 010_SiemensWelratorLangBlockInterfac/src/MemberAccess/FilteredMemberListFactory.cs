/*
 * Chooses the list implementation for a container: FilteredMemberListForFcOrSFc when the container
 * is the declaration root of a Function-family block whose block class is not SFC and section
 * members are hidden, and the general FilteredMemberList otherwise.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal;

  internal static class FilteredMemberListFactory
  {
    public static FilteredMemberList Create( IMemberContainerPrivate parent )
    {
      if( IsFcOrSFcAndShowNoSections( parent ) )
      {
        return new FilteredMemberListForFcOrSFc( parent );
      }

      return new FilteredMemberList( parent );
    }

    private static bool IsFcOrSFcAndShowNoSections( IMemberContainerPrivate parent )
    {
      var declaration = parent.Declaration;
      var viewSettings = new ViewSettings( parent.MemberViewPrivate );
      return declaration.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.Function
          && declaration.BlockType != Types.DOLExternal.TypeSystem.BlockClass.SFC
          && !viewSettings.CanShowSectionMembers
          && declaration.MemberID == parent.MemberID;
    }
  }
}
