/*
 * Records the comparison result for one UId in a compile unit. The constructor builds an ident
 * dependency tree from the ident and the expected XRef, then an ident list from that tree, the
 * compile unit ref id and the UId. The three factories differ only in the source they attach: a
 * net, a net element or a statement. Because the constructor is private, each instance has at most
 * one of these set. The counting properties walk the elements of the ident list.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.CompareUId
{
  using System;

  using Siemens.Welrator.Lang.CrossReference.DOLExternal;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.List;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.Tree;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.PlcLanguages.BlockLogic;

  using System.Collections.Generic;

  /// <summary>
  /// The debugger evaluates AllXRefsHaveSameContent for this display, which walks the whole ident
  /// list.
  /// </summary>
  [System.Diagnostics.DebuggerDisplay("UId = {UId}, Net Id = {m_CompileUnitRefId}, AllXRefsHaveSameContent = {AllXRefsHaveSameContent}")]
  internal class LocationDetailsCompareUIdResult : ILocationDetailsCompareUIdResult
  {
    private readonly int m_CompileUnitRefId;

    private LocationDetailsCompareUIdResult(IIdent ident, CrossRefLocation? expectedXRef, int compileUnitRefId, int uId, GetBasicOrAndSymbolAccessKindType getBasicOrAndSymbolAccessKind)
    {
      if (ident == null)
      {
        throw new System.ArgumentNullException(nameof(ident));
      }

      this.UId = uId;
      this.m_CompileUnitRefId = compileUnitRefId;
      this.IdentDependencyTree = IdentDependencyNode.Create(ident, expectedXRef, getBasicOrAndSymbolAccessKind);
      // When no tree is built, IdentList stays null, and Ident and IdentListElements then return
      // null.
      this.IdentList = this.IdentDependencyTree == null
                         ? null
                         : List.IdentList.Create(this.IdentDependencyTree, compileUnitRefId, uId);
    }

    public static ILocationDetailsCompareUIdResult Create(IFLDNet source, int compileUnitRefId, IIdent ident, CrossRefLocation? expectedXRef, GetBasicOrAndSymbolAccessKindType getBasicOrAndSymbolAccessKind)
    {
      // A null net gives UId 0; the initializer assigns the source only after the constructor has
      // built the tree and list.
      int uid = source != null ? source.UId : 0;
      var result = new LocationDetailsCompareUIdResult(ident, expectedXRef, compileUnitRefId, uid, getBasicOrAndSymbolAccessKind) { SourceNet = source };
      return result;
    }

    public static ILocationDetailsCompareUIdResult Create(IFLDNetElement source, int compileUnitRefId, IIdent ident, CrossRefLocation? expectedXRef, GetBasicOrAndSymbolAccessKindType getBasicOrAndSymbolAccessKind)
    {
      int uid = source != null ? source.UId : 0;
      var result = new LocationDetailsCompareUIdResult(ident, expectedXRef, compileUnitRefId, uid, getBasicOrAndSymbolAccessKind) { SourceElement = source };
      return result;
    }

    /// <summary>
    /// Statements supply the UId explicitly instead of it being read from the source.
    /// </summary>
    public static ILocationDetailsCompareUIdResult Create(IAwlStatement source, int compileUnitRefId, IIdent ident, CrossRefLocation? expectedXRef, int uId, GetBasicOrAndSymbolAccessKindType getBasicOrAndSymbolAccessKind)
    {
      var result = new LocationDetailsCompareUIdResult(ident, expectedXRef, compileUnitRefId, uId, getBasicOrAndSymbolAccessKind) { SourceStatement = source };
      return result;
    }

    public IFLDNetElement SourceElement { get; private set; }

    public IFLDNet SourceNet { get; private set; }

    public IAwlStatement SourceStatement { get; private set; }

    public int UId { get; }

    public IIdent Ident => this.IdentDependencyTree?.Ident;

    public IIdentDependencyNode IdentDependencyTree { get; }

    public IIdentList IdentList { get; }

    public IEnumerable<IIdentListElement> IdentListElements => this.IdentList?.IdentListElements.Values;

    /// <summary>
    /// Requires IdentList to be set. Sums the expected locations over all elements, counting a null
    /// element or list as zero: elements with 2 expected locations and with none give 2.
    /// </summary>
    public int ExpectedXRefsCount
    {
      get
      {
        int result = 0;
        foreach (var l in this.IdentList.IdentListElements.Values)
        {
          result += l?.ExpectedLocations?.Count ?? 0;
        }

        return result;
      }
    }

    public bool AllXRefsHaveSameContent
    {
      get
      {
        // Adds up the locations to add, delete and update across all elements; a single location
        // to add in one element already gives 1 and so false. Requires IdentList to be set.
        int count = 0;

        foreach (var l in this.IdentList.IdentListElements.Values)
        {
          var changes = l?.XRefChangeList;
          count += changes?.LocationsToAdd?.Count ?? 0;
          count += changes?.LocationsToDelete?.Count ?? 0;
          count += changes?.LocationsToUpdate?.Count ?? 0;
        }

        return count == 0;
      }
    }
  }
}
