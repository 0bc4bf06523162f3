namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
  using System.Linq;
  using Automation.ObjectFrame;
  using Download.Model;
  using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
  using Siemens.Welrator.PlcLanguages.SplTagService;
  using Siemens.Welrator.Lang.SplTagService.DOLInternal;
  using DOLExternal = Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
  // The tags' areas: the framework's address range under its older name.
  using SimaticAddressRange = Siemens.Automation.DomainServices.WelratorAddressRange;

  // Quite some unnecessary complexity. We don't expect ambiguous areas for open items. (Open items tags are not backuped and not considered in PlcContent.)
  // Similar database tags are possible and not ambiguous, though but we don't expect SPL blocks accessing DB tags.
  // For simplicity we use VelvoTroEntityAllTagTables. We could also use a filtered VelvoTroTagTable for this task, which would include the build order tag tables and all
  // other symbols of the entity in the result.
  internal sealed class TagLidAmbiguityResolver : TagLidAmbiguityResolverOffline
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public TagLidAmbiguityResolver(ICoreObject offlineTarget, ISplTagService tagService)
      : base(offlineTarget, tagService)
    {
    }

    /// <summary>
    /// Resolves possible tag lid ambiguities outside the open item areas.
    /// </summary>
    public void ResolvePossibleAmbiguities(IOnlineModel onlineModel)
    {
      // The factory is loaded by name at run time, so the cast throws if the loaded type lacks the
      // interface.
      var plcContentFactory = (Plus.PlcContentInfo.VelvoTroContentFactory)WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.Online.Plus.PlcContentInfo.PlcContentFactory");
      VelvoTroContentInfo plcContentInfo = plcContentFactory.CreatePlcContent(onlineModel);
      var plcEntityInfo = plcContentInfo?.GetEntity(DOLExternal.EntityInstanceRid.TargetId);
      // A missing content model or target entity means there is nothing to compare against, so the
      // method returns without touching any offline tag.
      if (plcEntityInfo == null)
      {
        return;
      }

      var allTagTablesProvider = Plus.PlcContentInfo.PlcContentFactory.GetEntityProvider<Plus.PlcContentInfo.VelvoTroEntityAllTagTables>(plcEntityInfo);
      if (allTagTablesProvider == null)
      {
        return;
      }

      // Enumerate multi tag tables and...
      foreach (var multiTagTables in allTagTablesProvider.UnitTagTablesEntities)
      {
        // ...the tag tables within the multi tag tables.
        foreach (var tagTable in multiTagTables.TagTables.Values)
        {
          // A tag table with no tag dictionary contributes nothing and is skipped rather than
          // dereferenced.
          if (tagTable.Tags == null)
          {
            continue;
          }

          // The single tag tables contain another dictionary, which we have to drill into.
          var tags = tagTable.Tags.Values.SelectMany(x => x.Values).ToList();
          foreach (var tag in tags)
          {
            // Only the OI2 area is skipped; tags in every other area, including database tags, go
            // through the adjustment.
            if (tag.Area == SimaticAddressRange.OI2)
            {
              continue;
            }

            // The base class decides from the online name, area and lid whether the offline tag
            // changes.
            AdjustOfflineTagIfNecessary(tag.Name, tag.Area, tag.Lid);
          }
        }
      }
    }
  }
}
