/*
 * Works out, once at construction, the context flags that type completion needs for a member
 * container: whether an array type is being entered, which section applies, and whether the row
 * counts as nested.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
  using Siemens.Welrator.Lang.PLInternal.BlockInterface;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  internal class BlockInterfaceIntellisenseContextInfo : IIntellisenseContextInfo
  {
    public bool IsArrayType { get; }
    public Section Section { get; }
    public bool IsNested { get; }

    public bool IsTypeNamePrefixRequired => true;

    public BlockInterfaceIntellisenseContextInfo(IMemberContainerPrivate container, bool isArrayType, bool forEmptyRow)
    {
      IsArrayType = isArrayType;
      var member = container as IMemberPrivate;
      // UDT declarations and containers that are not members get Section.None; every other member
      // reports its own section.
      Section = container.Declaration.BlockTypeFamily == BlockTypeFamily.Udt || member == null
        ? Section.None
        : member.Section;
      if (member == null)
      {
        IsNested = false;
        return;
      }

      // Section rows are never nested; other members are nested when below first level, or when
      // they are structs and the row is the empty row being added.
      IsNested = !member.IsSection
                 && (!member.GetLine().IsFirstLevelMember || member.TypeData.OperandType == TypeClass.TypeStruct && forEmptyRow);
    }
  }
}
