/*
 * Builds the messages that list, for a PLC download, which blocks, tags and constants are replaced
 * or merged. Each message is hung under a category line that mirrors the offline folder tree.
 * Items whose sync description is Replaced or Merged are dispatched by concrete type to a message
 * builder. Tag areas and constants share the tags folder line, and blocks get the line of their
 * offline parent folder or, when online only, of a root folder. The nested helper creates category
 * lines on demand and keeps them in a dictionary keyed by folder, so later items reuse lines made
 * for earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Security.AuditLog;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Toolbox.CrossReference.FacadeToolbox;
using Siemens.Welrator.Lang.Toolbox.Security.AuditLog;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
  /// <summary>
  /// One instance serves one headline: its helper's dictionary is the state shared by every message
  /// created through it.
  /// </summary>
  class PlusSynchronizeMessage
  {
    #region members

    readonly IPlusLoadContext m_DownloadContext;
    /// <summary>
    /// Owns the folder-to-line map for the headline passed to the constructor; every message line
    /// comes from here.
    /// </summary>
    readonly FolderSubCategoryLineHelper m_folderCategories;

    #region constants

    // Feedback suite for Message
    const string s_FeedbackBlocklogic = "FeedbackBlocklogic";

    // Category names & group
    const string s_SyncDlgProgramBlocksCategoryName = "ProgramBlocksFolder";
    /// <summary>
    /// Group key passed with every top and sub category line the helper creates.
    /// </summary>
    const string s_SyncDlgGroup = "SyncDlgGroup";
    
    /// <summary>
    /// Category names are compared with child core subtypes and parsed into Position, so they must
    /// match both spellings.
    /// </summary>
    const string s_SyncDlgDataTypeCategoryName = "ControllerDataTypeFolder";
    const string s_SyncDlgTagsCategoryName = "ControllerTagsFolder";
    
    /// <summary>
    /// Report keys resolved in the FeedbackBlocklogic suite; the block switch picks one of these
    /// four.
    /// </summary>
    const string s_SyncDlgBlockOfflineOnly = "SyncDlgBlockOfflineOnly";
    const string s_SyncDlgBlockOnlineOnly = "SyncDlgBlockOnlineOnly";
    const string s_SyncDlgBlockDifferent = "SyncDlgBlockDifferent";
    const string s_SyncDlgBlockMerge = "SyncDlgBlockMerge";

    const string s_SyncDlgTagsMerge = "SyncDlgTagsMerge";

    #endregion

    // order of tree aggregation nodes 
    enum Position
    {
      /// <summary>
      /// Enum.TryParse on a folder subtype yields one of these ranks, so known root folders sort
      /// before other lines; an unmatched subtype parses to 0 and is ranked defaultVal, 100000.
      /// </summary>
      ProgramBlocksFolder         = 80000, // default is 100000
      TechnologicalParamFolder    = 82000,
      ControllerTagsFolder        = 84000,
      ControllerDataTypeFolder    = 86000,
      defaultVal                  = 100000,
    }

    #endregion

    public PlusSynchronizeMessage(IPlusLoadContext downloadContext, ILoadMessageHeadline synchronizeMessageHeadline)
    {
      m_DownloadContext = downloadContext;
      m_folderCategories = new FolderSubCategoryLineHelper(synchronizeMessageHeadline, downloadContext);
    }

    public bool SyncMessage()
    {
      // Items with any other sync description produce no message; the query is lazy and runs once
      // in the loop below.
      IEnumerable<IPlusDownloadItem> downloadItems = m_DownloadContext.LoadContextData.DownloadItems.Values.Where(
                        obj => (obj.SyncDescription == PlusDownloadSyncDescription.Replaced ||
                                obj.SyncDescription == PlusDownloadSyncDescription.Merged));

      bool messagesAdded = false;
      foreach (IPlusDownloadItem item in downloadItems)
      {
        ILoadMessage line = CreateSyncMessage(item);
        // One non-null message is enough to make the flag true; a null result means the item was
        // skipped.
        messagesAdded |= (line != null);
      }

      // Returns false when no message was added, even if category lines were created, and also
      // when no line exists.
      return messagesAdded && m_folderCategories.AreCategoryLinesAdded();
    }

    #region private helper

    /// <summary>
    /// Dispatches on the runtime type; null yields no message.
    /// </summary>
    private ILoadMessage CreateSyncMessage(IPlusDownloadItem item)
    {
      if (item == null)
      {
        return null;
      }      
      
      if (item is PlusLoadContextData.PlusDownloadArea)
      {      
        return CreateSyncMessage(item as PlusLoadContextData.PlusDownloadArea);
      }      
      
      if (item is PlusLoadContextData.PlusDownloadBlock)
      {
        return CreateSyncMessage(item as PlusLoadContextData.PlusDownloadBlock);
      }      
      
      if (item is PlusLoadContextData.PlusDownloadConstants)
      {
        return CreateSyncMessage(item as PlusLoadContextData.PlusDownloadConstants);
      }      
      
      // Events are accepted but never shown.
      if (item is PlusLoadContextData.PlusDownloadEvent)
      {
        return null;
      }
      // Any other item type throws and stops the loop in SyncMessage for the remaining items.
      throw new BlockLogicException("Download item type unknown");
    }

    private ILoadMessage CreateSyncMessage(PlusLoadContextData.PlusDownloadArea areaItem)
    {
        var line = m_folderCategories.GetFolderCategoryLine(s_SyncDlgTagsCategoryName);
        // Only the first area or constant adds a message: with two areas and one constant, the
        // first area adds the tags-merge entry and the other two return null.
        if (line.LoadMessageList.Count > 0)
        {
          return null;
        }

      // No column text for tags; the area's compare state is passed as the last argument.
      return line.AddMessage(m_DownloadContext.LoadConnection.OfflineTarget,
                             s_FeedbackBlocklogic, 
                             s_SyncDlgTagsMerge,
                             string.Empty, areaItem.CompareState.ToString());
    }

    private ILoadMessage CreateSyncMessage(PlusLoadContextData.PlusDownloadConstants constantItem)
    {
        // Shares the tags folder line and its one-message rule with tag areas.
        var line = m_folderCategories.GetFolderCategoryLine(s_SyncDlgTagsCategoryName);
        if (line.LoadMessageList.Count > 0)
        {
            return null;
        }

      return line.AddMessage(m_DownloadContext.LoadConnection.OfflineTarget,
                             s_FeedbackBlocklogic, 
                             s_SyncDlgTagsMerge,
                             string.Empty, constantItem.CompareState.ToString());
    }

    private ILoadMessage CreateSyncMessage(PlusLoadContextData.PlusDownloadBlock blockItem)
    {
      // Both lookups use the same id; either may return null, and GetCategoryLine handles a null
      // offline object.
      ICoreObject offlineObject = m_DownloadContext.LoadContextData.OfflineModel.GetOfflineObject(blockItem.Id);
      IBlockDescription onlineBlock = m_DownloadContext.LoadContextData.OnlineModel.GetBlockDescription(blockItem.Id as OnlineRid);
      var line = m_folderCategories.GetCategoryLine(offlineObject, onlineBlock);

      string compareState;
      // dc drives the report choice below, while compareState is the string passed to the message.
      PlusDownloadCompareState dc;
      // Equal is shown as Existing; the report switch below uses this mapped compare state,
      // so Equal is handled like Existing.
      if (blockItem.CompareState != PlusDownloadCompareState.Equal)
      {
        dc = blockItem.CompareState;
        compareState = dc.ToString();
      }
      else // standard; equal
      {
        // Equal is mapped to Existing so the switch needs no Equal case.
        dc = PlusDownloadCompareState.Existing; 
        compareState = dc.ToString();
      }

      string report;
      switch (dc)
      {
        case PlusDownloadCompareState.OnlyOnline:
          report = s_SyncDlgBlockOnlineOnly;
          break;
        case PlusDownloadCompareState.OnlyOffline:
          report = s_SyncDlgBlockOfflineOnly;
          break;
        case PlusDownloadCompareState.Existing:
          // An existing, not merged block whose online and offline names differ is reported as
          // online only. Example: offline "Motor", online "Motor_old", Replaced, gives
          // SyncDlgBlockOnlineOnly with compare state OnlyOnline.
          if (offlineObject != null && onlineBlock != null
            && blockItem.SyncDescription != PlusDownloadSyncDescription.Merged
            && onlineBlock.Name != offlineObject.GetName())
          {
            report = s_SyncDlgBlockOnlineOnly;
            dc = PlusDownloadCompareState.OnlyOnline;
            compareState = dc.ToString();            
          } 
          else
          {
            report = s_SyncDlgBlockDifferent;
          }
          break;
        // Every other compare state falls back to the generic difference report.
        default:
          report = s_SyncDlgBlockDifferent;
          break;
      }

      // Merged overrides the report chosen above but keeps the compare state string.
      if (blockItem.SyncDescription == PlusDownloadSyncDescription.Merged)
      {
        report = s_SyncDlgBlockMerge;
      }

      return line.AddMessage(m_DownloadContext.LoadConnection.OfflineTarget, s_FeedbackBlocklogic, report,
                             GetBlockColumnLine(blockItem), compareState);
    }

    /// <summary>
    /// Builds the name column shown for a block, preferring the online description.
    /// </summary>
    private string GetBlockColumnLine(IPlusDownloadItem item)
    {
      IBlockDescription onlineBlock = m_DownloadContext.LoadContextData.OnlineModel.GetBlockDescription(item.Id as OnlineRid);
      IBlockDescription offlineBlock = m_DownloadContext.LoadContextData.OfflineModel.GetBlockDescription(item.Id);

      if (onlineBlock == null && offlineBlock == null)
      {
        // Neither model knows the id, so only the id, formatted with the X8 specifier, is shown
        // after a marker.
        return $"### [{item.Id:X8}]";
      }

      // fall back to offline
      var blockDescription = onlineBlock ?? offlineBlock;

      // Bracket text is the block type followed by its number; UDTs show only the type.
      var strBlocks = string.Format("[{0}{1}]", blockDescription.Type,
                                blockDescription.Type == Types.DOLExternal.TypeSystem.BlockClass.UDT ? 
                                string.Empty : blockDescription.Number.ToString());

      // For a merged block renamed between models both names are shown as offline name, a bar,
      // then online name and the brackets.
      if (onlineBlock != null && offlineBlock != null
        && item.SyncDescription == PlusDownloadSyncDescription.Merged
        && onlineBlock.Name != offlineBlock.Name)
      {
        return $"{offlineBlock.Name} | {onlineBlock.Name} {strBlocks}";
      }
      return $"{blockDescription.Name} {strBlocks}";
    }
    
    #endregion

    /// <summary>
    /// Helper class for creation of sub line for/in download message
    /// </summary>
    class FolderSubCategoryLineHelper
    {
      readonly IPlusLoadContext m_LoadContext;
      readonly ILoadMessageHeadline m_LoadMessageHeadline;
      /// <summary>
      /// Maps a folder to its line; a sub line can only be made after its parent folder is in this
      /// map.
      /// </summary>
      readonly Dictionary<ICoreObject, ILoadMessageCategoryLine> m_FolderCategoryLines;

      public FolderSubCategoryLineHelper (ILoadMessageHeadline loadMessageHeadline, IPlusLoadContext context)
      {
        m_FolderCategoryLines = new Dictionary<ICoreObject, ILoadMessageCategoryLine>();
        m_LoadMessageHeadline = loadMessageHeadline;
        m_LoadContext = context;
      }

      /// <param name="folderSubtype">PLC Subtype of root folder of required category line </param>
      /// <param name="unitName">Name of unit (for unit load context only)</param>
      /// <returns>Category line of requested folder</returns>
      public ILoadMessageCategoryLine GetFolderCategoryLine(string folderSubtype, string unitName = null)
      {
        //create list of folders containing requested folder subtype
        List<ICoreObject> foldersWithMissingLine = new List<ICoreObject>();

        // Search root is the offline target; in unit mode it becomes the unit object, and the
        // unit's parent and the unit are queued first so the list runs parent before child.
        ICoreObject stationObject = m_LoadContext.LoadConnection.OfflineTarget;
        if (!string.IsNullOrEmpty(unitName))
        {
          ISplSwUnitManager splSwUnitManager = m_LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(stationObject);

          if (splSwUnitManager != null)
          {
            ISplSwUnit softwareUnit = splSwUnitManager.FindUnit(unitName);
            if (softwareUnit != null)
            {
              stationObject = softwareUnit.CoreObject;

              // Default offline node
              foldersWithMissingLine.Add(stationObject.GetParent());
              // Top node for unit mode
              foldersWithMissingLine.Add(stationObject);
            }
          }
        }

        // Search for surrounding folder
        using (var children = stationObject.GetLinkedObjects(CoreObject.Children, GetLinkedObjectsFlags.IsValidForSiematicScope))
        {
          // Takes only the first child with the requested subtype; if none matches and no unit was
          // found, the list is empty and AddCategoryLineOfFolders returns null.
          foreach (ICoreObject coreObject in children)
          {
            string subtype = coreObject.GetCoreSubtype();
            if (subtype == folderSubtype)
            {
              foldersWithMissingLine.Add(coreObject);
              break;
            }
          }
        }
        return AddCategoryLineOfFolders(foldersWithMissingLine);
      }

      /// <summary>
      /// Get category line of offline coreObject
      /// If line cannot be found, create categoryline
      /// </summary>
      /// <param name="coreObject">coreObject or null</param>
      /// <param name="onlineBlock">In case of online coreObject is not available</param>
      public ILoadMessageCategoryLine GetCategoryLine(ICoreObject coreObject, IBlockDescription onlineBlock)
      {
        // Online-only blocks have no offline path, so they go under a root folder of their unit,
        // if any.
        if (coreObject == null) // online only, should be located in one of the two root folders
        {
          var unitName = GetOnlineBlockUnitName(onlineBlock);

          // UDTs go to the data types folder, all other blocks to the program blocks folder.
          if (onlineBlock != null && onlineBlock.Type == Types.DOLExternal.TypeSystem.BlockClass.UDT)
          {
            return GetFolderCategoryLine(s_SyncDlgDataTypeCategoryName, unitName);
          }
          return GetFolderCategoryLine(s_SyncDlgProgramBlocksCategoryName, unitName);
        }

        // online or merged with standard view root node -> program blocks folder canot be located -> fail save
        if (coreObject.GetParent() == null)
        {
          // Objects without a parent fall back to the program blocks folder.
          return GetFolderCategoryLine(s_SyncDlgProgramBlocksCategoryName);
        }

        // Offline only
        List<ICoreObject> foldersWithMissingLine = new List<ICoreObject>();
        // Walks up to the target, which is excluded, inserting at the front so the list is root
        // first. Example: target, ProgramBlocks, Sub, block gives [ProgramBlocks, Sub].
        for (ICoreObject parent = coreObject.GetParent(); parent != null && parent != coreObject.GetTarget(); parent = parent.GetParent())
        {
          // fills until first existing category.
          foldersWithMissingLine.Insert(0, parent);
        }
        return AddCategoryLineOfFolders(foldersWithMissingLine);
      }

      /// <summary>
      /// True once any line has been created through this helper.
      /// </summary>
      public bool AreCategoryLinesAdded()
      {
        return m_FolderCategoryLines.Count > 0;
      }

      /// <summary>
      /// Gets the name attribute of coreObject or an empty string if no name attribute is available.
      /// </summary>
      /// <param name="coreObject">coreObject</param>
      /// <returns>name of coreObject</returns>
      static string GetFolderName(ICoreObject coreObject)
      {
        string name = string.Empty;
        // Non-browsable objects get an empty name.
        if (!(coreObject is Automation.Basics.Browsing.IBrowsable browsableNode))
        {
          return name;
        }

        name = coreObject.GetName();
        // When the browsable node exposes a property container holding its name attribute, that
        // value replaces GetName; otherwise GetName is kept.
        string nameAttributeName = browsableNode.GetBrowsableType().GetNameOfNameAttribute();
        if (!(((IServiceProvider)browsableNode).GetService(typeof(Automation.Basics.DataBinding.IPropertyContainer))
          is Automation.Basics.DataBinding.IPropertyContainer propertyContainer))
        {
          return name;
        }

        Automation.Basics.DataBinding.IPropertyAdapter property = propertyContainer[nameAttributeName];
        if (property == null)
        {
          return name;
        }

        // use name attribute value
        return (string)property.PropertyValue;
      }

      /// <summary>
      /// Add LoadMessageCategoryLines for missing folders, folder structure is darived from offline model.
      /// </summary>
      /// <param name="folders">List of folders to be added</param>
      ILoadMessageCategoryLine AddCategoryLineOfFolders(List<ICoreObject> folders)
      {
        // The result is the line of the last folder, the deepest one, or null for an empty list.
        ILoadMessageCategoryLine categoryLine = null;

        foreach (ICoreObject folder in folders)
        {
          // Already created lines are reused, so each folder gets at most one line.
          if (m_FolderCategoryLines.ContainsKey(folder))
          {
            categoryLine = m_FolderCategoryLines[folder];
          }
          else
          {
            // Only the first folder becomes a top category; later folders must have their parent
            // earlier in the list or already in the map.
            if (ReferenceEquals(folder, folders[0])) // add category
            {
              Position order;
              // On a failed parse order stays 0, which selects defaultVal below.
              Enum.TryParse(folder.GetCoreSubtype(), out order);
              categoryLine =
                m_LoadMessageHeadline.AddCategoryLine(
                  folder.GetCoreSubtype(),
                  (int)(order == 0 ? Position.defaultVal : order),
                  s_FeedbackBlocklogic, 
                  s_SyncDlgGroup,
                  GetFolderName(folder));
            }
            else // add sub category
            {
              // Sub line is added under the parent's line, looked up by GetParent.
              categoryLine = m_FolderCategoryLines[folder.GetParent()].AddSubCategoryLine(
                                  s_FeedbackBlocklogic, 
                                  s_SyncDlgGroup,
                                  GetFolderName(folder));
            }
            m_FolderCategoryLines.Add(folder, categoryLine);
          }
        }
        return categoryLine;
      }

      /// <summary>
      /// Returns the unit name for an online block, or an empty string when units are unsupported
      /// or any lookup fails; GetFolderCategoryLine treats an empty name as no unit.
      /// </summary>
      private string GetOnlineBlockUnitName(IBlockDescription onlineBlock)
      {
        var name = string.Empty;
        if (onlineBlock == null)
        {
          return name;
        }

        IUnitLoadContext context = m_LoadContext.LoadContextData.UnitLoadContext;
        if (context == null || !context.IsSupportUnit)
        {
          return name;
        }

        var contentInfo = context.OnlinePlcContentInfo;
        if (contentInfo == null)
        {
          return name;
        }

        var block = contentInfo.GetEntity(onlineBlock.Id.ToEntityInstanceId());
        if (block == null)
        {
          return name;
        }

        // On a failed read the out value is discarded and an empty string is returned.
        if (context.UnitPlcEntityAccess.ReadBlockEntityProperties(block, out name, out var access, out var acctype))
        {
          return name;
        }
        return string.Empty;
      }
    }
  }
}
