/*
 * Builds the download preview for a PLC program and reacts to what the user enters in it.
 * DownloadMessage is the entry point. It removes fail-safe items from the load context's download
 * items and sorts the rest into download, overwrite and delete groups with the FilterTo methods.
 * It then adds lines to a category line under LoadMessageHeadline, nested by sub-category and,
 * when units are supported, by unit name. The category, message and password handlers are passed
 * to those lines as callbacks and later set each line's ReadyForLoad from the user's input. The
 * copy protection service, the message filters and the re-init status are shared state that is
 * filled on first use or on each DownloadMessage call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Load.DOLInternal;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.Download;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.Safety.Interfaces;
using FeedbackService = Siemens.Automation.CommonServices.FeedbackService;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
  /// <summary>
  /// One instance serves one load context and datablock checker. Its shared caches (filters and
  /// copy protection service) are filled on first use and kept for the life of the instance.
  /// </summary>
  internal class PlusDownloadMessage
  {
    /// <summary>
    /// Fallback category id, used by DownloadCategoryString when the load context has no unit
    /// context.
    /// </summary>
    internal const string s_DownloadBlocksConsistently = "DownloadBlocksConsistently";
    internal const string s_FeedbackBlocklogic = "FeedbackBlocklogic";
    internal const string s_SubCategoryDownloadItems = "SubCategoryDownloadItems";
    internal const string s_SubCategoryOverwriteItems = "SubCategoryOverwriteItems";
    internal const string s_SubCategoryDeleteItems = "SubCategoryDeleteItems";
    internal const string s_SubCategoryUnits = "SubCategoryUnits";

    internal const string s_PreviewTargetColumnTextDownload = "PreviewTargetColumnText_Download";
    internal const string s_PreviewTargetColumnTextOverwrite = "PreviewTargetColumnText_Overwrite";
    internal const string s_PreviewTargetColumnTextOverwriteReInit = "PreviewTargetColumnText_Overwrite_ReInit";
    internal const string s_PreviewTargetColumnTextKeepValues = "PreviewTargetColumnText_KeepValues";
    internal const string s_PreviewTargetColumnTextOverwriteConsistentLowLatency = "PreviewTargetColumnText_Overwrite_ConsistentLowLatency";
    internal const string s_PreviewTargetColumnTextOverwriteLibraryVersionChange = "PreviewTargetColumnText_Overwrite_LibraryVersionChange";
    internal const string s_PreviewTargetColumnTextDelete = "PreviewTargetColumnText_Delete";

    /// <summary>
    /// Ids for the password category line, its message and the resource key of the tooltip shown
    /// when a password is wrong.
    /// </summary>
    internal const string s_PreviewPassordCategoryLine = "CategoryBindingPassword";
    internal const string s_PreviewPasswordMessageId = "PasswordCheckMessage";
    internal const string s_PreviewPasswordTooltipId = "DynamicBindingTooltip";

    // The category line of the checks before download that need no input (the id the rules use
    // literally), and the message of an internal error shown there.
    internal const string CATEGORY_LINE_LOAD_CONDITION_B4_DOWNLOAD_NO_INPUT = "CheckBeforeDownloadWithoutInput";
    internal const string MSG_INTERNAL_ERROR = "InternalError";

    /// <summary>
    /// Assembly and resource names used by OnPasswordAction to build the localized error text for a
    /// wrong password.
    /// </summary>
    private const string s_AssemblyName = "Siemens.Welrator.Lang.BlockLogic";
    private const string s_ResourceName = "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic";

    /// <summary>
    /// Every model, service and message list in this class is reached through this context.
    /// </summary>
    private readonly IPlusLoadContext m_DownloadContext;
    private readonly IDatablockChecker m_DatablockCheck;
    /// <summary>
    /// Lazily filled by DownloadMessageFilters. Null means not built yet, not that there are no
    /// filters.
    /// </summary>
    private IReadOnlyList<ISplDownloadMessageFilter> m_DownloadMessageFilters;

    /// <summary>
    /// Backing field for CopyProtectionService. It stays null when loading the service fails or
    /// yields another type, so callers check for null.
    /// </summary>
    private ICopyProtectionService m_CopyProtectionService;
    /// <summary>
    /// Stored at the start of DownloadMessage and read later by
    /// GetOverwriteMessageIdForDownloadItem to choose the keep-values column text.
    /// </summary>
    private PlusCheckBeforeDownloadProvider.ReInitStatus m_ReInitStatus;

    /// <summary>
    /// Loads the service through the DLC manager on first read and caches it. The setter lets a
    /// caller supply the service instead, which skips the load.
    /// </summary>
    protected ICopyProtectionService CopyProtectionService
    {
      get
      {
        if (this.m_CopyProtectionService == null)
        {
          this.m_CopyProtectionService = this.m_DownloadContext.WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.CopyProtectionService") as ICopyProtectionService;
        }

        return this.m_CopyProtectionService;
      }

      set { this.m_CopyProtectionService = value; }
    }

    /// <summary>
    /// Offline target
    /// </summary>
    private ICoreObject OfflineTarget
    {
      get { return this.m_DownloadContext.LoadConnection.OfflineTarget; }
    }

    /// <summary>
    /// Built once from every registered filter factory, each given the offline target. Without a
    /// resolver the list is empty, so every Any() check on it is false and nothing is hidden.
    /// </summary>
    private IReadOnlyList<ISplDownloadMessageFilter> DownloadMessageFilters => this.m_DownloadMessageFilters
        ?? (this.m_DownloadMessageFilters = this.m_DownloadContext.WorkingContext.DlcResolver?.GetAll<ISplDownloadMessageFilterFactory>().Select(factory => factory.CreateMessageFilter(this.OfflineTarget)).ToArray()
                                            ?? Array.Empty<ISplDownloadMessageFilter>());

    private IUnitLoadContext UnitLoadContext
    {
      get { return this.m_DownloadContext.LoadContextData.UnitLoadContext; }
    }

    /// <summary>
    /// Both arguments are required. A null throws at once, so later calls never need to check these
    /// fields.
    /// </summary>
    public PlusDownloadMessage(IPlusLoadContext downloadContext, IDatablockChecker datablockCheck)
    {
      this.m_DownloadContext = downloadContext ?? throw new ArgumentNullException("downloadContext");
      this.m_DatablockCheck = datablockCheck ?? throw new ArgumentNullException("datablockCheck");
    }

    /// <summary>
    /// Always returns true. Callers see the result only through the lines added to the message
    /// headline, or through the up-to-date condition set on the early-return path.
    /// </summary>
    public bool DownloadMessage(PlusCheckBeforeDownloadProvider.ReInitStatus reInitStatus)
    {
      // Must be stored before the overwrite messages are built, because
      // GetOverwriteMessageIdForDownloadItem reads it.
      this.m_ReInitStatus = reInitStatus;

      // Items the fail-safe classifier claims are kept out of the three preview groups. Throws
      // when the classifier cannot be loaded.
      var FailSafeRidList = this.GetFailsafeRidList();
      var downloadItems = this.m_DownloadContext.LoadContextData.DownloadItems.Values.Where(item => !FailSafeRidList.Contains(item.Id)).ToList();
      // The result is ignored here. The call only marks the mixed-download line as not ready when
      // the offline model has a CPU DB.
      this.ShowCpuDbMessage();

      // The filters return deferred queries, so each Show method re-runs their predicates whenever
      // it enumerates the items.
      var itemsToDownload = this.FilterToDownloadItems(downloadItems);
      this.ShowDownloadMessages(itemsToDownload);
      this.ShowConstantsAndTagsMessage();

      // An OverwriteCompatible item goes here only when ShowBlockToReplaceAsOverwrite is true.
      // Otherwise it shows up in both the download and the delete groups.
      var itemsToOverwrite = this.FilterToOverwriteItems(downloadItems);
      this.ShowOverwriteMessages(itemsToOverwrite);

      // Delete messages look up names in the online model (isOnline true), because the items may
      // no longer exist offline.
      var itemsToDelete = this.FilterToDeleteItems(downloadItems);
      this.ShowDeleteMessages(itemsToDelete);

      //*************************************************************************************
      // Should the download proceed or should we stop here because SW is up to date
      //*************************************************************************************
      if (this.m_DownloadContext.LoadContextData.IsSwUp2Date)
      {
        // Software is up to date but the PLC content item still differs, so the item is forced to
        // an overwrite and the remaining steps still run.
        if (this.m_DownloadContext.LoadContextData.UnitLoadContext.PlcContentNeedsDownload)
        {
          // Changes the item after the groups above were built, so it appears only through the
          // message added next and not in the overwrite list.
          this.DownloadPlcContent();
          this.ShowPlcContentMessage();
        }
        else
        {
          // The only early exit. Here the special messages are skipped and check boxes stay
          // editable. This throws when the condition cannot be set.
          this.ShowSWUpToDateHeadLine();
          return true;
        }
      }

      //*************************************************************************************
      // Handle special messages
      //*************************************************************************************
      this.ShowAdvancedSimulationMessage();
      // Unlike the groups above, these lists come from all download items, without the fail-safe
      // ones removed.
      this.ShowBindingPasswordMessages(this.FilterToDownloadItems(this.m_DownloadContext.LoadContextData.DownloadItems.Values), this.FilterToOverwriteItems(this.m_DownloadContext.LoadContextData.DownloadItems.Values));

      // Runs last so that every check box added above, at any depth, becomes read-only.
      this.DisableCheckBoxes();

      return true;
    }

    /// <summary>
    /// Creates the unit lines first so they appear in sorted order, then adds units, blocks, tag
    /// tables and documents. Returns true if any of these steps reported a message.
    /// </summary>
    private bool ShowDownloadMessages(IEnumerable<IPlusDownloadItem> downloadItems)
    {
      bool hasMessages = false;

      this.ShowUnitStructure(PlusDownloadMessage.s_SubCategoryDownloadItems, downloadItems, false);
      hasMessages |= this.ShowUnitMessage(downloadItems, PlusDownloadMessage.s_SubCategoryDownloadItems, false);
      hasMessages |= this.ShowBlockMessages(downloadItems, PlusDownloadMessage.s_SubCategoryDownloadItems, PlusDownloadMessage.s_PreviewTargetColumnTextDownload, false);
      hasMessages |= this.ShowTagTableMessage(downloadItems, PlusDownloadMessage.s_SubCategoryDownloadItems, PlusDownloadMessage.s_PreviewTargetColumnTextDownload, false);
      hasMessages |= this.ShowDocumentMessage(downloadItems, PlusDownloadMessage.s_SubCategoryDownloadItems, PlusDownloadMessage.s_PreviewTargetColumnTextDownload, false);

      return hasMessages;
    }

    /// <summary>
    /// Returns false without touching the headline when nothing is overwritten. Otherwise it always
    /// returns true, even if every item was filtered out.
    /// </summary>
    private bool ShowOverwriteMessages(IEnumerable<IPlusDownloadItem> overwriteItems)
    {
      // Count() runs the deferred filter once here, and again for each loop below.
      int count = overwriteItems.Count();
      if (count <= 0)
      {
        return false;
      }

      this.ShowUnitStructure(PlusDownloadMessage.s_SubCategoryOverwriteItems, overwriteItems, false);

      this.ShowUnitMessage(overwriteItems, PlusDownloadMessage.s_SubCategoryOverwriteItems, false);
      foreach (IPlusDownloadItem item in overwriteItems.Where(i => (i is PlusLoadContextData.PlusDownloadBlock)))
      {
        var feedbackLine = this.ShowBlockMessage(item, PlusDownloadMessage.s_SubCategoryOverwriteItems, GetOverwriteMessageIdForDownloadItem(item), false);
        // Only with exactly one overwrite item does the block line also get a feedback cell that
        // asks the user to confirm. OnMessageAction later reads its confirmation result.
        if (feedbackLine != null && count == 1)
        {
          var blockDesc = this.m_DownloadContext.LoadContextData.OfflineModel.GetBlockDescription(item.Id);
          string[] columns = new string[]
                {
                    blockDesc.Name,
                    blockDesc.Type.ToString() + blockDesc.Number
                };

          // Block type and number are joined as in GetBlockColumnLine. For example, a DB numbered
          // 5 gives "DB5" in the second column.
          feedbackLine.FeedbackMessageCell = this.m_DownloadContext.MessagePathFactory.FeedbackContext.Log(
              s_FeedbackBlocklogic,
              "BL_BLOCKOVERWRITE_SINGLE",
              DisplayStrategy.ON_NEXT,
              new MessageCellParameters(null, "XXXXXXX", false, columns));
        }
      }

      this.ShowTagTableMessage(overwriteItems, PlusDownloadMessage.s_SubCategoryOverwriteItems, PlusDownloadMessage.s_PreviewTargetColumnTextOverwrite, false);
      this.ShowDocumentMessage(overwriteItems, PlusDownloadMessage.s_SubCategoryOverwriteItems, PlusDownloadMessage.s_PreviewTargetColumnTextOverwrite, false);

      return true;
    }

    /// <summary>
    /// Marks the ES source info item for overwrite with a Consistent description.
    /// GetOverwriteMessageIdForDownloadItem would map that description to the consistent
    /// low-latency text.
    /// </summary>
    private void DownloadPlcContent()
    {
      var rid = this.m_DownloadContext.RidService.GetEsInfoRid(EsSourceInfoShape.Array);
      this.m_DownloadContext.LoadContextData.ChangeItem(
          rid, PlusDownloadAction.Overwrite, PlusDownloadCompareState.Different, PlusDownloadCompareDescription.Consistent, PlusDownloadSyncDescription.None);
    }

    /// <summary>
    /// Puts the library-version-change text straight under the overwrite sub-category, with no unit
    /// level.
    /// </summary>
    private void ShowPlcContentMessage()
    {
      var subCategoryLine = this.GetOrCreateSubCategoryLine(PlusDownloadMessage.s_SubCategoryOverwriteItems);
      subCategoryLine.AddMessage(this.m_DownloadContext.LoadConnection.OfflineTarget, s_FeedbackBlocklogic, PlusDownloadMessage.s_PreviewTargetColumnTextOverwriteLibraryVersionChange, new[] { String.Empty }, null);
    }

    /// <summary>
    /// Uses isOnline true throughout, so units, names and block descriptions come from the online
    /// model.
    /// </summary>
    private bool ShowDeleteMessages(IEnumerable<IPlusDownloadItem> deleteItems)
    {
      bool hasMessages = false;

      this.ShowUnitStructure(PlusDownloadMessage.s_SubCategoryDeleteItems, deleteItems, true);

      hasMessages |= this.ShowUnitMessage(deleteItems, PlusDownloadMessage.s_SubCategoryDeleteItems, true);
      hasMessages |= this.ShowBlockMessages(deleteItems, PlusDownloadMessage.s_SubCategoryDeleteItems, PlusDownloadMessage.s_PreviewTargetColumnTextDelete, true);
      hasMessages |= this.ShowTagTableMessage(deleteItems, PlusDownloadMessage.s_SubCategoryDeleteItems, PlusDownloadMessage.s_PreviewTargetColumnTextDelete, true);
      hasMessages |= this.ShowDocumentMessage(deleteItems, PlusDownloadMessage.s_SubCategoryDeleteItems, PlusDownloadMessage.s_PreviewTargetColumnTextDelete, true);

      return hasMessages;
    }

    /// <summary>
    /// Adds one unit line per distinct unit name, in sorted order, before any item lines. Items
    /// added later then fall under unit lines that are already ordered. Example: units "B", "A" and
    /// no unit give lines A, then B, and the item without a unit sits directly under the
    /// sub-category.
    /// </summary>
    private void ShowUnitStructure(string msgIdSubCategory, IEnumerable<IPlusDownloadItem> downloadItems, bool isOnline)
    {
      var unitNames = new HashSet<string>();
      foreach (var item in downloadItems)
      {
        var unitName = this.GetDownloadItemUnitName(item, isOnline);
        // An empty name means no unit, so such items get no unit line. The HashSet keeps each name
        // once.
        if (!unitName.Equals(string.Empty) && !unitNames.Contains(unitName))
        {
          unitNames.Add(unitName);
        }
      }
      if (unitNames.Count == 0)
      {
        return;
      }

      // List.Sort on strings uses the default, culture-aware comparer.
      var sortedUnitNames = unitNames.ToList();
      sortedUnitNames.Sort();
      var categorySubCategoryLine = this.GetOCreateCategoryLine();

      // Finds the sub-category by message id among the direct children of the category line, or
      // creates it. This matches GetOrCreateSubCategoryLine without the unit step.
      var subCategoryLine = (ILoadMessageCategoryLine)categorySubCategoryLine.LoadMessageList.FirstOrDefault(message => message.MessageId == msgIdSubCategory) ??
          categorySubCategoryLine.AddSubCategoryLine(PlusDownloadMessage.s_FeedbackBlocklogic, msgIdSubCategory);

      foreach (var unitName in sortedUnitNames)
      {
        this.GetOrCreateSubCategoryLineUnit(subCategoryLine, unitName);
      }
    }

    /// <summary>
    /// Only block items are used. Each one is passed to ShowBlockMessage, which may skip it.
    /// </summary>
    private bool ShowBlockMessages(IEnumerable<IPlusDownloadItem> items, string msgIdSubCategory, string msgIdColum, bool isOnline)
    {
      bool hasMessages = false;

      foreach (IPlusDownloadItem item in items.Where(i => (i is PlusLoadContextData.PlusDownloadBlock)))
      {
        var feedbackLine = this.ShowBlockMessage(item, msgIdSubCategory, msgIdColum, isOnline);
        hasMessages = feedbackLine != null;
      }

      return hasMessages;
    }

    /// <summary>
    /// Returns the added line, or null when a filter hides the item, when an online id is not an
    /// OnlineRid, or when the online block is named UserConstants.
    /// </summary>
    private ILoadMessage ShowBlockMessage(IPlusDownloadItem item, string msgIdSubCategory, string msgIdColum, bool isOnline)
    {
      // Filters are asked with the item id and the column message id, so the same block can be
      // hidden for one action and shown for another.
      if (this.DownloadMessageFilters.Any(filter => filter.IgnoreMessageInUserFeedback(item.Id, msgIdColum)))
      {
        return null;
      }

      IBlockDescription block;
      if (isOnline)
      {
        // Online lookups need an OnlineRid, so items with any other id type are left out.
        OnlineRid rid = item.Id as OnlineRid;
        if (rid == null)
        {
          return null;
        }

        block = this.m_DownloadContext.LoadContextData.OnlineModel.GetBlockDescription(rid);
        // A null block is not skipped. GetBlockColumnLine then returns an empty column text for
        // it.
        if (block != null && block.Name == "UserConstants")
        {
          return null;
        }
      }
      else
      {
        block = this.m_DownloadContext.LoadContextData.OfflineModel.GetBlockDescription(item.Id);
      }

      // The unit is resolved again for each item, so the line is found or created under the
      // matching unit line.
      var unitName = this.GetDownloadItemUnitName(item, isOnline);
      var categoryLine = this.GetOrCreateSubCategoryLine(msgIdSubCategory, item, unitName);
      var loadMessage =
          categoryLine.AddMessage(
              this.m_DownloadContext.LoadConnection.OfflineTarget,
              PlusDownloadMessage.s_FeedbackBlocklogic,
              msgIdColum,
              new[] { GetBlockColumnLine(block) },
              PlusDownloadMessage.OnMessageAction);

      return loadMessage;
    }

    /// <summary>
    /// Program units get no message line of their own. Their presence is shown only by a unit
    /// sub-category line named after the unit.
    /// </summary>
    private bool ShowUnitMessage(IEnumerable<IPlusDownloadItem> items, string msgIdSubCategory, bool isOnline)
    {
      bool hasMessages = false;

      foreach (IPlusDownloadItem item in items.Where(i => (i is PlusLoadContextData.PlusDownloadProgramUnit)))
      {
        var unitName = this.GetDownloadItemUnitName(item, isOnline);
        var categoryLine = this.GetOrCreateSubCategoryLine(msgIdSubCategory, item, unitName);
        this.GetOrCreateSubCategoryLineUnit(categoryLine, unitName);

        hasMessages = true;
      }

      return hasMessages;
    }

    /// <summary>
    /// Unlike ShowBlockMessage, this has no null check on the description. The tag table must exist
    /// in the chosen model.
    /// </summary>
    private bool ShowTagTableMessage(IEnumerable<IPlusDownloadItem> items, string msgIdSubCategory, string msgIdColum, bool isOnline)
    {
      bool hasMessages = false;
      foreach (IPlusDownloadItem item in items.Where(i => (i is PlusLoadContextData.PlusDownloadTagTable)))
      {
        if (this.DownloadMessageFilters.Any(filter => filter.IgnoreMessageInUserFeedback(item.Id, msgIdColum)))
        {
          continue;
        }

        var unitName = this.GetDownloadItemUnitName(item, isOnline);
        var categoryLine = this.GetOrCreateSubCategoryLine(msgIdSubCategory, item, unitName);

        // The online model is used for deletes and the offline model otherwise, both indexed by
        // the item id.
        var tagTable = isOnline
            ? this.m_DownloadContext.LoadContextData.OnlineModel.GetTagTableDescription(item.Id)
            : this.m_DownloadContext.LoadContextData.OfflineModel.GetTagTableDescription(item.Id);
        categoryLine.AddMessage(
           this.m_DownloadContext.LoadConnection.OfflineTarget,
           PlusDownloadMessage.s_FeedbackBlocklogic,
           msgIdColum,
           new[] { tagTable.Name },
           PlusDownloadMessage.OnMessageAction);
        hasMessages = true;
      }

      return hasMessages;
    }

    /// <summary>
    /// Documents that cannot be found, or that have no name, are skipped silently and do not count
    /// as messages.
    /// </summary>
    private bool ShowDocumentMessage(IEnumerable<IPlusDownloadItem> items, string msgIdSubCategory, string msgIdColum, bool isOnline)
    {
      bool hasMessages = false;
      foreach (var item in items.Where(i => (i is PlusLoadContextData.PlusDownloadDocument)))
      {
        if (this.DownloadMessageFilters.Any(filter => filter.IgnoreMessageInUserFeedback(item.Id, msgIdColum)))
        {
          continue;
        }

        // TryGetDocument picks the online or offline model the same way GetDownloadItemUnitName
        // does.
        var document = this.TryGetDocument(item.Id, isOnline);
        if (document != null && document.DocumentName != null)
        {
          var unitName = this.GetDownloadItemUnitName(item, isOnline);
          var categoryLine = this.GetOrCreateSubCategoryLine(msgIdSubCategory, item, unitName);
          categoryLine.AddMessage(
              this.m_DownloadContext.LoadConnection.OfflineTarget,
              PlusDownloadMessage.s_FeedbackBlocklogic,
              msgIdColum,
              new[] { document.DocumentName },
              PlusDownloadMessage.OnMessageAction);
          hasMessages = true;
        }
      }

      return hasMessages;
    }

    /// <summary>
    /// Adds one BL_TAGS line under the overwrite sub-category when the constants and tags will
    /// change. Returns whether it added the line.
    /// </summary>
    private bool ShowConstantsAndTagsMessage()
    {
      var isCommandReload = (this.m_DownloadContext.LoadContextData.Command == PlusDownloadCommand.Reload);
      var isOnlineTargetReadable = this.SupportsOnlineTagTables();
      // When any tag table is a download item, tag tables are shown one by one, so this summary
      // line is added only when none of them differs online.
      if (isOnlineTargetReadable)
      {
        // Check existence of tag tables to be downloaded. In case of "Reload" there is nothing to check => continue.
        if (isCommandReload)
        {
          return false;
        }

        // An item counts only if it is a tag table whose compare state is not IdenticalOnline. For
        // example, a single Different tag table makes this true and the method returns false.
        var existsTagTablesToDownload = this.m_DownloadContext.LoadContextData.DownloadItems.Values.Any(
            item => {
                   bool cbItemIsTagTable = (item is PlusLoadContextData.PlusDownloadTagTable);
                   if (cbItemIsTagTable)
                   {
                     if (item.CompareState == PlusDownloadCompareState.IdenticalOnline)
                     {
                       return false;    // Exclude cases where there is nothing to be changed
                     }
                   }

                   return cbItemIsTagTable;
               } );
        if (existsTagTablesToDownload)
        {
          return false;
        }
      }

      // Used below to leave out the ES source info of the document container, which is reported by
      // other lines.
      var documentRidManager = new DocumentRidManager(this.m_DownloadContext.RidService);

      // Counts Different area and constant items. The id is cast to OnlineRid, so an item of these
      // kinds with another id type throws here.
      int numberOfItemsWithDifference = this.m_DownloadContext.LoadContextData.DownloadItems.Values.Where(
          item => {
                 if (item is PlusLoadContextData.PlusDownloadArea || item is PlusLoadContextData.PlusDownloadConstants)
                 {
                   if (item.CompareState == PlusDownloadCompareState.Different)
                   {
                     return !documentRidManager.IsDocumentContainerEsSourceInfoRid((OnlineRid)item.Id);
                   }
                 }
                 return false;
               }).Count();

      // Reload alone is enough only when no tag table is a download item. The check above already
      // returned false for Reload in the other case.
      if (numberOfItemsWithDifference > 0 || isCommandReload)
      {
        var subCategoryLine = this.GetOrCreateSubCategoryLine(PlusDownloadMessage.s_SubCategoryOverwriteItems);
        subCategoryLine.AddMessage(
            this.m_DownloadContext.LoadConnection.OfflineTarget,
            PlusDownloadMessage.s_FeedbackBlocklogic,
            "BL_TAGS",
            null,
            PlusDownloadMessage.OnMessageAction);

        return true;
      }

      return false;
    }

    /// <summary>
    /// Checks whether any tag table is part of the download items.
    /// </summary>
    private bool SupportsOnlineTagTables()
    {
      // True when any download item is a tag table, whatever its action or compare state.
      return
          this.m_DownloadContext.LoadContextData.DownloadItems.Values.Any(item => (item is PlusLoadContextData.PlusDownloadTagTable));
    }

    /// <summary>
    /// No message text is added. Only the ready state of the mixed-download sub-category is set,
    /// which blocks the load until that line is changed.
    /// </summary>
    private bool ShowCpuDbMessage()
    {
      if (this.m_DownloadContext.LoadContextData.OfflineModel.HasCPUDB)
      {
        var subCategoryLine = this.GetOrCreateSubCategoryLine("SubCategoryMixedDownload");
        subCategoryLine.ReadyForLoad = LoadMessageStatus.UNREADY;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Adds the simulation message only when a card reader slot is set and either there is no
    /// offline target or the download attributes are of the expected kind and have the memory-card
    /// flag set.
    /// </summary>
    private void ShowAdvancedSimulationMessage()
    {
      IMDDPlusServiceDownload download = this.m_DownloadContext.LoadContextData.MddService.DownloadAttributes as IMDDPlusServiceDownload;
      // A null attribute object, or one of another type, counts as flag not set and returns early
      // when an offline target exists.
      if (this.m_DownloadContext.LoadConnection.CardReaderSlot == null || (this.m_DownloadContext.LoadConnection.OfflineTarget != null && (download == null || !download.SoftwareForPlcSimMemoryCard)))
      {
        return;
      }

      this.m_DownloadContext.LoadMessageService.AddPlcSimulationAdvancedMessage();
    }

    /// <summary>
    /// Looks the category line up by its id and never creates it. It returns null when no message
    /// has been shown yet.
    /// </summary>
    private ILoadMessageCategoryLine GetCategoryLine()
    {
      var categoryLine = this.m_DownloadContext.LoadMessageHeadline.LookForCategoryLine(this.DownloadCategoryString);
      return categoryLine;
    }

    /// <summary>
    /// Creates the category line on first use and registers OnCategoryLineAction as its callback.
    /// Every sub-category line in this class hangs under it.
    /// </summary>
    private ILoadMessageCategoryLine GetOCreateCategoryLine()
    {
      var categoryLine = this.GetCategoryLine();
      if (categoryLine == null)
      {
        categoryLine = this.m_DownloadContext.LoadMessageHeadline.AddCategoryLine(
            this.DownloadCategoryString,
            s_FeedbackBlocklogic,
            this.DownloadCategoryString,
            new CheckAgain(this.OnCategoryLineAction));
      }

      return categoryLine;
    }

    /// <summary>
    /// Without an item, returns the sub-category line itself. With one, returns the unit line below
    /// it for unitName, which is the sub-category line again when unitName is empty.
    /// </summary>
    private ILoadMessageCategoryLine GetOrCreateSubCategoryLine(string messageId, IPlusDownloadItem downloadItem = null, string unitName = "")
    {
      var categorySubCategoryLine = this.GetOCreateCategoryLine();
      // Only the direct children are searched, by message id. A child with that id but another
      // line type gives null after the cast, and a new sub-category is added.
      var subCategoryLine =
          (ILoadMessageCategoryLine)categorySubCategoryLine.LoadMessageList.FirstOrDefault(message => message.MessageId == messageId) ?? categorySubCategoryLine.AddSubCategoryLine(PlusDownloadMessage.s_FeedbackBlocklogic, messageId);
      if (downloadItem == null)
      {
        return subCategoryLine;
      }

      // The default unitName is empty, so a caller that passes an item but no unit still gets the
      // sub-category line itself.
      subCategoryLine = this.GetOrCreateSubCategoryLineUnit(subCategoryLine, unitName);
      return subCategoryLine;
    }

    /// <summary>
    /// Does nothing when no category line was created, for example when every item was filtered
    /// out.
    /// </summary>
    private void DisableCheckBoxes()
    {
      var categoryLine = this.GetCategoryLine();
      if (categoryLine == null)
      {
        return;
      }

      this.DisableCheckBoxes(categoryLine.LoadMessageList);
    }

    /// <summary>
    /// Walks the whole tree depth-first and marks every check box read-only while leaving other
    /// input types as they are.
    /// </summary>
    private void DisableCheckBoxes(IList<ILoadMessage> loadMessageList)
    {
      if (loadMessageList == null || loadMessageList.Count == 0)
      {
        return;
      }

      foreach (var categoryLine in loadMessageList)
      {
        if (categoryLine.InputType == LoadMessageInputType.CHECKBOX)
        {
          categoryLine.ReadOnly = true;
        }

        this.DisableCheckBoxes(categoryLine.LoadMessageList);
      }
    }

    /// <summary>
    /// Keeps feedback-relevant items whose action is Download, or OverwriteCompatible when the item
    /// would not be shown as a replacement.
    /// </summary>
    private IEnumerable<IPlusDownloadItem> FilterToDownloadItems(IEnumerable<IPlusDownloadItem> standardDownloadItems)
    {
      var itemsToDownload = standardDownloadItems.Where(
          item => IsFeedbackRelevantItem(item) &&
                  (item.Action == PlusDownloadAction.Download || (item.Action == PlusDownloadAction.OverwriteCompatible && !this.ShowBlockToReplaceAsOverwrite(item))));

      return itemsToDownload;
    }

    /// <summary>
    /// An item goes here when it is overwritten, when it is an OB linked to a changed event, when
    /// it is a compatible item shown as a replacement, or when it is identical online during a
    /// Reload.
    /// </summary>
    private IEnumerable<IPlusDownloadItem> FilterToOverwriteItems(IEnumerable<IPlusDownloadItem> standardDownloadItems)
    {
      // Computed once, when the filter is built, and not again on each enumeration of the result.
      var additionalOBs = this.GetDiffObRidsFromEventList();

      var itemsToOverwrite = standardDownloadItems.Where(
          item =>
          {
            if (IsFeedbackRelevantItem(item))
            {
              return
                  item.Action == PlusDownloadAction.Overwrite ||
                  (
                      (
                          item.Action == PlusDownloadAction.Unchanged ||
                          item.Action == PlusDownloadAction.None) &&
                      additionalOBs.Contains(item.Id)) ||
                  (item.Action == PlusDownloadAction.OverwriteCompatible && this.ShowBlockToReplaceAsOverwrite(item)) ||
                  item.CompareState == PlusDownloadCompareState.IdenticalOnline &&
                  this.m_DownloadContext.LoadContextData.Command == PlusDownloadCommand.Reload;
            }

            return false;
          });

      return itemsToOverwrite;
    }

    /// <summary>
    /// Includes OverwriteCompatible items that are not shown as replacements, the same ones
    /// FilterToDownloadItems keeps, and, on Reload, unchanged items whose description is Deleted.
    /// </summary>
    private IEnumerable<IPlusDownloadItem> FilterToDeleteItems(IEnumerable<IPlusDownloadItem> standardDownloadItems)
    {
      var itemsToDelete = standardDownloadItems.Where(
          item =>
          {
            if (IsFeedbackRelevantItem(item))
            {
              return
                item.Action == PlusDownloadAction.Delete ||
                ((item.Action == PlusDownloadAction.OverwriteCompatible && !this.ShowBlockToReplaceAsOverwrite(item))) ||
                (item.Action == PlusDownloadAction.Unchanged && item.CompareDescription == PlusDownloadCompareDescription.Deleted &&
                 this.m_DownloadContext.LoadContextData.Command == PlusDownloadCommand.Reload);
            }

            return false;
          });
      return itemsToDelete;
    }

    /// <summary>
    /// Only these four item kinds appear in the three groups. Areas, constants and events are
    /// handled elsewhere.
    /// </summary>
    private static bool IsFeedbackRelevantItem(IPlusDownloadItem item)
    {
      return (item is PlusLoadContextData.PlusDownloadBlock) || (item is PlusLoadContextData.PlusDownloadTagTable) ||
             (item is PlusLoadContextData.PlusDownloadProgramUnit) || (item is PlusLoadContextData.PlusDownloadDocument);
    }

    /// <summary>
    /// Picks the column text for an overwritten block. Later checks win: a DB that is
    /// OverwriteCompatible gets ReInit, a keep-value block with KeepValues status replaces that
    /// with KeepValues, and a Consistent description replaces either one.
    /// </summary>
    private string GetOverwriteMessageIdForDownloadItem(IPlusDownloadItem downloadItem)
    {
      string messageId = PlusDownloadMessage.s_PreviewTargetColumnTextOverwrite;
      var blockDecription = this.m_DownloadContext.LoadContextData.OfflineModel.GetBlockDescription(downloadItem.Id);
      // Only data blocks can get the ReInit or KeepValues texts. Other blocks keep the plain
      // overwrite text unless they are Consistent.
      if (blockDecription != null && blockDecription.Type == BlockClass.DB)
      {
        var offlineObject = this.m_DownloadContext.LoadContextData.OfflineModel.GetOfflineObject(downloadItem.Id);
        if (downloadItem.Action == PlusDownloadAction.OverwriteCompatible && !this.m_DatablockCheck.IsInstanceDBofProDiagFB(offlineObject) &&
            downloadItem.CompareDescription != PlusDownloadCompareDescription.NoCompatible)
        {
          messageId = PlusDownloadMessage.s_PreviewTargetColumnTextOverwriteReInit;
        }

        // Needs both the block's keep-value setting and the status passed to DownloadMessage. For
        // example, a keep-value DB under any other status keeps ReInit or plain Overwrite.
        if (this.m_DownloadContext.LoadContextData.DataBlockValueHandlingSettings.IsKeepValueBlock(downloadItem.Id) && this.m_ReInitStatus == PlusCheckBeforeDownloadProvider.ReInitStatus.KeepValues)
        {
          messageId = PlusDownloadMessage.s_PreviewTargetColumnTextKeepValues;
        }
      }

      // Checked for every item type, not just DBs.
      if (downloadItem.CompareDescription == PlusDownloadCompareDescription.Consistent)
      {
        messageId = PlusDownloadMessage.s_PreviewTargetColumnTextOverwriteConsistentLowLatency;
      }

      return messageId;
    }

    /// <summary>
    /// True for the three NoCompatible descriptions and for instance DBs that the datablock checker
    /// flags. Such items go into the overwrite group instead of both the download and delete
    /// groups.
    /// </summary>
    private bool ShowBlockToReplaceAsOverwrite(IPlusDownloadItem item)
    {
      return item.CompareDescription == PlusDownloadCompareDescription.NoCompatible ||
             item.CompareDescription == PlusDownloadCompareDescription.NoCompatibleLanguage ||
             item.CompareDescription == PlusDownloadCompareDescription.NoCompatibleMemoryLayout ||
             this.m_DatablockCheck.IsInstanceDBofProDiagFB(this.m_DownloadContext.LoadContextData.OfflineModel.GetOfflineObject(item.Id));
    }

    /// <summary>
    /// Show sw up to date headline
    /// </summary>
    private SetConditionStatus ShowSWUpToDateHeadLine()
    {
      // The load type is passed to the condition under the key UpToDateLoadType.
      NameObjectCollection data = new NameObjectCollection();
      data.Add("UpToDateLoadType", this.m_DownloadContext.LoadData.LoadType);
      NameObjectCollection arg1Tag = data;

      SetConditionStatus status = this.m_DownloadContext.LoadConditionService.SetCondition(
          "MessageSwIsUpToDate",
          this.m_DownloadContext.LoadConnection.DomainServiceLoadConnection,
          this.m_DownloadContext.LoadMessageHeadline,
          arg1Tag);

      // These two statuses are turned into an exception. Any other status is returned as it is.
      if (status == SetConditionStatus.ERROR || status == SetConditionStatus.CHANGE_LEVEL_NOT_FOUND)
      {
        throw new BlockLogicException("Couldn't load condition service: MessageSwIsUpToDate");
      }

      return status;
    }

    /// <summary>
    /// Adds one password line for each group of bound blocks that has a block without a cached
    /// password. Nothing happens when either list is null or the copy protection service cannot be
    /// obtained.
    /// </summary>
    protected void ShowBindingPasswordMessages(IEnumerable<IPlusDownloadItem> onlyOfflineBlocks, IEnumerable<IPlusDownloadItem> differentBlocks)
    {
      if (onlyOfflineBlocks == null || differentBlocks == null)
      {
        return;
      }

      // Reading this property may load and cache the service.
      if (this.CopyProtectionService == null)
      {
        return;
      }

      // Tag tables are skipped. Other items are turned into blocks, and those that are not IBlock
      // are dropped.
      List<IBlock> iecplBlocks = new List<IBlock>();
      foreach (var offlineItem in onlyOfflineBlocks)
      {
        if (!(offlineItem is PlusLoadContextData.PlusDownloadTagTable))
        {
          var item = this.m_DownloadContext.LoadContextData.OfflineModel.GetOfflineObject(offlineItem.Id);

          var block = IecplUtilities.GetIECPLObject(item) as IBlock;

          if (block != null)
          {
            iecplBlocks.Add(block);
          }
        }
      }

      // A block found in both lists is added twice. The service receives the combined list.
      foreach (var differenceItem in differentBlocks)
      {
        if (!(differenceItem is PlusLoadContextData.PlusDownloadTagTable))
        {
          var item = this.m_DownloadContext.LoadContextData.OfflineModel.GetOfflineObject(differenceItem.Id);

          var block = IecplUtilities.GetIECPLObject(item) as IBlock;

          if (block != null)
          {
            iecplBlocks.Add(block);
          }
        }
      }

      // The service returns groups of blocks. A null result means there is nothing to show.
      var groupedBindedBlocks = this.CopyProtectionService.GetBlocksWithDynamicBinding(iecplBlocks);
      if (groupedBindedBlocks == null)
      {
        return;
      }

      foreach (var sameNameGroupInBindedBlocks in groupedBindedBlocks)
      {
        if (sameNameGroupInBindedBlocks.Count == 0)
        {
          continue;
        }

        // Counts non-null blocks whose password is not cached. A group where every password is
        // cached gets no line.
        var passwordRequired = sameNameGroupInBindedBlocks.Count(block => block != null && this.CopyProtectionService.IsPasswordCached(block) == false);
        if (passwordRequired > 0)
        {
          // The password category line is created at most once and is shared by all groups.
          var bindingWithoutKnowhowProtectionCategoryLine = this.m_DownloadContext.LoadMessageHeadline.LookForCategoryLine(PlusDownloadMessage.s_PreviewPassordCategoryLine);
          if (bindingWithoutKnowhowProtectionCategoryLine == null)
          {
            bindingWithoutKnowhowProtectionCategoryLine = this.m_DownloadContext.LoadMessageHeadline.AddCategoryLine(
                                                               PlusDownloadMessage.s_PreviewPassordCategoryLine,
                                                               PlusDownloadMessage.s_FeedbackBlocklogic,
                                                               PlusDownloadMessage.s_PreviewPassordCategoryLine);
          }

          StringBuilder sb = new StringBuilder();
          foreach (var aBlock in sameNameGroupInBindedBlocks)
          {
            if (aBlock != null && this.CopyProtectionService.IsPasswordCached(aBlock) == false)
            {
              // Each block is written as a quoted name followed by its type and number, for
              // example "Pump" [FB3] and a trailing space.
              sb.Append("\"" + aBlock.Name + "\" [" + aBlock.Blocktype.ToString() + aBlock.Number.ToString() + "] ");
            }
          }

          var message = bindingWithoutKnowhowProtectionCategoryLine.AddMessage(this.m_DownloadContext.LoadConnection.OfflineTarget, PlusDownloadMessage.s_FeedbackBlocklogic, PlusDownloadMessage.s_PreviewPasswordMessageId, new[] { sb.ToString() }, this.OnPasswordAction);

          // A count above zero guarantees a non-null block, so First cannot throw here.
          // OnPasswordAction checks the password against this block.
          message.PrivateObject = sameNameGroupInBindedBlocks.First(block => block != null);
        }
      }
    }

    #region Static Methods

    /// <summary>
    /// Formats as Name [TypeNumber], for example "Motor [DB5]". A null block gives an empty string,
    /// so the message still has a column.
    /// </summary>
    internal static string GetBlockColumnLine(IBlockDescription block)
    {
      if (block != null)
      {
        return $"{block.Name} [{block.Type}{block.Number}]";
      }
      else
      {
        return string.Empty;
      }
    }

    #endregion Static Methods

    /// <summary>
    /// Collects the ids of OBs linked to events that differ, so that FilterToOverwriteItems can
    /// list unchanged OBs as overwritten.
    /// </summary>
    private List<OnlineID> GetDiffObRidsFromEventList()
    {
      List<OnlineID> additionalOBs = new List<OnlineID>();
      // Only event items that are Different or BlockSourceDifferent are used.
      var events = this.m_DownloadContext.LoadContextData.DownloadItems.Values.Where(
          eventObj => eventObj is PlusLoadContextData.PlusDownloadEvent && (eventObj.CompareState == PlusDownloadCompareState.Different || eventObj.CompareState == PlusDownloadCompareState.BlockSourceDifferent));
      foreach (IPlusDownloadItem wdoItem in events)
      {
        ICoreObject metaObj = this.m_DownloadContext.LoadContextData.OfflineModel.GetOfflineObject(wdoItem.Id);
        if (metaObj != null)
        {
          // The linked-object collection is disposable, so it is freed even if resolving a rid
          // throws.
          using (var objects = metaObj.GetLinkedObjects(ControllerEventData.Handler, GetLinkedObjectsFlags.Source))
          {
            if (objects != null && objects.Count > 0)
            {
              foreach (ICoreObject obItem in objects)
              {
                // The block rid is cast to uint and then to OnlineRid, so the list matches items
                // by OnlineRid ids.
                var dataBlockId = (uint)this.m_DownloadContext.RidService.GetBlockRid(obItem);
                bool isChanged = false;
                // A linked OB is added only when IsObjectChangedInUnit returns true for it, that
                // is when its unit is downloaded or no units are used. The check also keeps
                // duplicates out of the list.
                if (!this.UnitLoadContext.IsObjectChangedInUnit(obItem))
                {
                  isChanged = true;
                }

                if (!isChanged && !additionalOBs.Contains((OnlineRid)dataBlockId))
                {
                  additionalOBs.Add((OnlineRid)dataBlockId);
                }
              }
            }
          }
        }
      }

      return additionalOBs;
    }

    /// <summary>
    /// Returns the ids of download items that the fail-safe classifier places in its domain. It
    /// throws when that service cannot be loaded.
    /// </summary>
    private IList<OnlineID> GetFailsafeRidList()
    {
      IList<OnlineID> failSafeRidList = new List<OnlineID>();
      // Loaded by name from the DLC manager each time. A missing service, or one of another type,
      // stops the whole preview with an exception.
      var failSafeClassifier = this.m_DownloadContext.WorkingContext.DlcManager.Load("Siemens.Welrator.Safety.Tia.FClassifier.FailsafeClassifierService") as IClassifier;
      if (failSafeClassifier == null)
      {
        throw new BlockLogicException("failSafeClassifier is null");
      }

      // The offline object is checked first. The online object is used only when there is no
      // offline object.
      foreach (var downloadItem in this.m_DownloadContext.LoadContextData.DownloadItems.Values)
      {
        var offlineObject = this.m_DownloadContext.LoadContextData.OfflineModel.GetOfflineObject(downloadItem.Id);

        if (offlineObject != null)
        {
          if (failSafeClassifier.IsInDomain(offlineObject) == ClassifierResult.On)
          {
            failSafeRidList.Add(downloadItem.Id);
          }
        }
        else
        {
          // The cast gives null for non-OnlineRid ids, so the online model is asked with null in
          // that case.
          var online = this.m_DownloadContext.LoadContextData.OnlineModel.GetOnlineObject(downloadItem.Id as OnlineRid);

          if (online != null && failSafeClassifier.IsInDomain(online) == ClassifierResult.On && !failSafeRidList.Contains(downloadItem.Id))
          {
            failSafeRidList.Add(downloadItem.Id);
          }
        }
      }

      return failSafeRidList;
    }

    #region Event handler

    #region General Event Handler for LoadMessage and LoadMessageCategoryLine

    /// <summary>
    /// Shared callback for message lines. It returns true only for the message ids it handles.
    /// </summary>
    public static bool OnMessageAction(ILoadMessage message)
    {
      LoadMessageStatus readyForLoad = LoadMessageStatus.UNREADY;
      // When a confirmation cell was shown, its result replaces the input: OK gives "true", any
      // other result gives "false".
      if (message.FeedbackMessageCellDisplayed)
      {
        if (message.FeedbackMessageCell.ConfirmationResult == FeedbackService.ConfirmationResult.OK)
        {
          message.InputValue = "true";
        }
        else
        {
          message.InputValue = "false";
        }
      }

      // For these ids, "true" (any case) gives READY. Any other value, including "false", leaves
      // READY unset, so the line is UNREADY.
      if (message.MessageId == "BL_DOWNLOAD_ORDER" ||
          message.MessageId == "BL_PREVIEW_BLOCK_DOWNLOAD" ||
          message.MessageId == PlusDownloadMessage.s_PreviewTargetColumnTextDownload ||
          message.MessageId == PlusDownloadMessage.s_PreviewTargetColumnTextOverwrite ||
          message.MessageId == PlusDownloadMessage.s_PreviewTargetColumnTextDelete ||
          message.MessageId == "BL_PREVIEW_BLOCK_OVERWRITE" ||
          message.MessageId == "BL_PREVIEW_BLOCK_DELETE" ||
          message.MessageId == "BL_DATATYPES_DOWNLOAD" ||
          message.MessageId == "BL_TAGS")
      {
        // Throws if InputValue is null, because ToLower is called on it.
        if (message.InputValue.ToLower(CultureInfo.InvariantCulture) == Boolean.TrueString.ToLower(CultureInfo.InvariantCulture))
        {
          readyForLoad = LoadMessageStatus.READY;
        }
        else if (message.InputValue.ToLower(CultureInfo.InvariantCulture) == Boolean.FalseString.ToLower(CultureInfo.InvariantCulture))
        {
          readyForLoad = LoadMessageStatus.UNREADY;
        }

        message.ReadyForLoad = readyForLoad;
        return true;
      }

      // Here "false" gives DYN_BINDING_REJECTED instead of UNREADY. Other values than true or
      // false still give UNREADY.
      if (message.MessageId == "BL_BINDING_WITHOUT_KNOWHOW_PROTECTION")
      {
        if (message.InputValue.ToLower(CultureInfo.InvariantCulture) == Boolean.TrueString.ToLower(CultureInfo.InvariantCulture))
        {
          readyForLoad = LoadMessageStatus.READY;
        }
        else if (message.InputValue.ToLower(CultureInfo.InvariantCulture) == Boolean.FalseString.ToLower(CultureInfo.InvariantCulture))
        {
          readyForLoad = LoadMessageStatus.DYN_BINDING_REJECTED;
        }

        message.ReadyForLoad = readyForLoad;
        return true;
      }

      return false;
    }

    #endregion General Event Handler for LoadMessage and LoadMessageCategoryLine

    /// <summary>
    /// Handles the combo box on the download category line. Index 0 sets every line below to true
    /// or READY, index 1 sets every line below to false or UNREADY, and any other index changes
    /// nothing but still returns true.
    /// </summary>
    private bool OnCategoryLineAction(ILoadMessage message)
    {
      if (message.MessageId == this.DownloadCategoryString)
      {
        // Sub-category lines are recognised by the runtime type name. Their children get the input
        // value, while other direct children only get a ready state.
        if (message.SelectedComboBoxItem == 0)
        {
          foreach (var loadMesssage in message.LoadMessageList)
          {
            var type = loadMesssage.GetType();
            // Only one level below a sub-category is reached, so unit lines inside a sub-category
            // receive the input value themselves and their children are not visited.
            if (type.Name == "LoadMessageCategoryLine")
            {
              foreach (var loadMesssage2 in loadMesssage.LoadMessageList)
              {
                loadMesssage2.SetInputValue(true.ToString(), true);
              }
            }
            else
            {
              loadMesssage.ReadyForLoad = LoadMessageStatus.READY;
            }
          }
        }
        else if (message.SelectedComboBoxItem == 1)
        {
          // The same walk as for index 0, with false and UNREADY.
          foreach (var lm in message.LoadMessageList)
          {
            var type = lm.GetType();
            if (type.Name == "LoadMessageCategoryLine")
            {
              foreach (var lm2 in lm.LoadMessageList)
              {
                lm2.SetInputValue(false.ToString(), true);
              }
            }
            else
            {
              lm.ReadyForLoad = LoadMessageStatus.UNREADY;
            }
          }
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Checks the entered password against the block stored in PrivateObject by
    /// ShowBindingPasswordMessages. It sets the ready state and error info from the result.
    /// </summary>
    private bool OnPasswordAction(ILoadMessage message)
    {
      if (message.MessageId != PlusDownloadMessage.s_PreviewPasswordMessageId)
      {
        return false;
      }

      // A password message that is not an ILoadMessagePassword, or that has no Password, is
      // treated as a caller error and throws.
      ILoadMessagePassword loadMessagePassword = message as ILoadMessagePassword;
      if (loadMessagePassword == null)
      {
        throw new ArgumentException("Parameter loadMessage doesn't implement ILoadMessagePassword!");
      }

      if (loadMessagePassword.Password == null)
      {
        throw new ArgumentOutOfRangeException("message", "Parameter loadMessage doesn't have ILoadMessagePassword.Password instance!");
      }

      var iecplBlock = message.PrivateObject as IBlock;
      if (iecplBlock == null)
      {
        return false;
      }

      if (this.CopyProtectionService == null)
      {
        throw new BlockLogicException("Cannot get CopyProtectionService.");
      }

      // The error info is created here when missing, so it can be set on both outcomes below.
      if (message.ErrorInfo == null)
      {
        message.ErrorInfo = new ErrorInfo();
      }

      // A correct password gives READY and clears the error text and state.
      if (this.CopyProtectionService.CheckPassword(iecplBlock, loadMessagePassword.Password))
      {
        message.ReadyForLoad = LoadMessageStatus.READY;
        message.ErrorInfo.ErrorDescription = string.Empty;
        message.ErrorInfo.ErrorState = ErrorState.NoError;
        return true;
      }

      // A wrong password gives INVALID_PASSWORD and a warning with the localized tooltip text. It
      // still returns true because the message was handled.
      message.ReadyForLoad = LoadMessageStatus.INVALID_PASSWORD;
      MultiLanguageString errorString = new MultiLanguageString(PlusDownloadMessage.s_PreviewPasswordTooltipId, PlusDownloadMessage.s_AssemblyName, PlusDownloadMessage.s_ResourceName);
      message.ErrorInfo.ErrorDescription = errorString.ToString();
      message.ErrorInfo.ErrorState = ErrorState.Warning;

      return true;
    }

    #endregion Event handler

    #region Helper

    /// <summary>
    /// Simple holder for the error text and state, created by OnPasswordAction when a message has
    /// none.
    /// </summary>
    private sealed class ErrorInfo : IErrorInfo
    {
      public string ErrorDescription { get; set; }

      public ErrorState ErrorState { get; set; }
    }

    /// <summary>
    /// With no unit, returns the parent itself. Otherwise it returns the child whose target text
    /// equals the unit name, or adds a units sub-category line with that name.
    /// </summary>
    private ILoadMessageCategoryLine GetOrCreateSubCategoryLineUnit(ILoadMessageCategoryLine parentCategoryLine, string unitName)
    {
      if (unitName.Equals(string.Empty))
      {
        return parentCategoryLine;
      }

      // A child with matching text that is not a category line gives null after the cast, so a new
      // unit line is added.
      var subCategoryLine =
          parentCategoryLine.LoadMessageList.FirstOrDefault(
              message => message.TargetText == unitName) as ILoadMessageCategoryLine ??
          parentCategoryLine.AddSubCategoryLine(PlusDownloadMessage.s_FeedbackBlocklogic, PlusDownloadMessage.s_SubCategoryUnits, new[] { unitName });

      return subCategoryLine;
    }

    /// <summary>
    /// Returns an empty string whenever units are not supported or the unit cannot be found, except
    /// for tag tables, which throw when missing.
    /// </summary>
    private string GetDownloadItemUnitName(IPlusDownloadItem downloadItem, bool isOnline)
    {
      string unitName = string.Empty;
      // Without unit support every item returns an empty name, so no unit lines are created
      // anywhere.
      if (!this.UnitLoadContext.IsSupportUnit)
      {
        return unitName;
      }

      // Blocks are looked up in the PLC content info of the chosen side. A missing info object or
      // entity gives an empty name.
      if (downloadItem is PlusLoadContextData.PlusDownloadBlock)
      {
        var plcContentInfo = isOnline
            ? this.UnitLoadContext.OnlinePlcContentInfo
            : this.UnitLoadContext.OfflinePlcContentInfo;

        if (plcContentInfo == null)
        {
          return unitName;
        }

        // The item id is turned into an entity instance id for the lookup.
        var entity = plcContentInfo.GetEntity(downloadItem.Id.ToEntityInstanceId());
        if (entity == null)
        {
          return unitName;
        }

        // When reading the entity properties fails, an empty name is returned, even though the out
        // parameter may already have been set.
        if (UnitLoadContext.UnitPlcEntityAccess.ReadBlockEntityProperties(entity, out unitName, out UnitElementAccess access, out string id))
        {
          return unitName;
        }
        return string.Empty;
      }

      // Tag tables are looked up by indexing the model's dictionary directly, so a missing id
      // throws KeyNotFoundException.
      if (downloadItem is PlusLoadContextData.PlusDownloadTagTable)
      {
        var model = isOnline
            ? this.m_DownloadContext.LoadContextData.OnlineModel.OnlineTagTables
            : this.m_DownloadContext.LoadContextData.OfflineModel.OfflineTagTables;

        // The container's unit name is used as it is. A null name would make the callers' Equals
        // checks throw.
        try
        {
          var tagTable = model[downloadItem.Id];
          unitName = tagTable.TagTablesContainer.UnitName;
        }
        catch (KeyNotFoundException e)
        {
          // Builds a diagnostic dump of the id, the unit mode, the command and both tag-table
          // dictionaries, then throws it as InvalidOperationException wrapping the original
          // exception.
          StringBuilder sb = new StringBuilder();
          sb.AppendLine("Could not find entry in dictionary for tag table ID " + downloadItem.Id + " for isOnline = " + isOnline.ToString());
          sb.AppendLine("Unit download mode: " + this.m_DownloadContext.LoadContextData.UnitLoadContext.DownloadMode.ToString("g"));
          sb.AppendLine("Load command: " + this.m_DownloadContext.LoadContextData.Command);

          sb.AppendLine("Content of offline dictionary:");
          foreach (var keyValuePair in this.m_DownloadContext.LoadContextData.OfflineModel.OfflineTagTables)
          {
            sb.AppendLine("Id: " + keyValuePair.Key + ", Tag table: " + (keyValuePair.Value.Name ?? "***Name*") + " Unit: " + keyValuePair.Value.TagTablesContainer.UnitName);
          }

          sb.AppendLine("Content of online dictionary:");
          foreach (var keyValuePair in this.m_DownloadContext.LoadContextData.OnlineModel.OnlineTagTables)
          {
            sb.AppendLine("Id: " + keyValuePair.Key + ", Tag table: " + (keyValuePair.Value.Name ?? "***Name*") + " Unit: " + keyValuePair.Value.TagTablesContainer.UnitName);
          }

          throw new InvalidOperationException(sb.ToString(), e);
        }
      }
      else if (downloadItem is PlusLoadContextData.PlusDownloadProgramUnit)
      {
        // A program unit's own name is its unit name. A missing description gives an empty name.
        var programUnit = isOnline
            ? this.m_DownloadContext.LoadContextData.OnlineModel.GetProgramUnitDescription(downloadItem.Id)
            : this.m_DownloadContext.LoadContextData.OfflineModel.GetProgramUnitDescription(downloadItem.Id);
        unitName = programUnit == null
            ? string.Empty
            : programUnit.Name;
      }
      else if (downloadItem is PlusLoadContextData.PlusDownloadDocument)
      {
        var document = TryGetDocument(downloadItem.Id, isOnline);
        // This can return null when the document is not found. The callers compare with Equals on
        // the name, so an empty name is used instead of null.
        unitName = document?.UnitName ?? string.Empty;
      }

      return unitName;
    }

    /// <summary>
    /// Returns null when the chosen model has no document for the id.
    /// </summary>
    private VelvoTroDocument TryGetDocument(OnlineID id, bool isOnline)
    {
      return isOnline
          ? this.m_DownloadContext.LoadContextData.OnlineModel.GetDocument(id)
          : this.m_DownloadContext.LoadContextData.OfflineModel.GetDocument(id);
    }

    /// <summary>
    /// The unit context provides the category id when it exists. Otherwise the fixed id is used,
    /// and GetCategoryLine and OnCategoryLineAction compare against the same value.
    /// </summary>
    private string DownloadCategoryString => UnitLoadContext != null
        ? this.UnitLoadContext.DownloadCategoryString
        : PlusDownloadMessage.s_DownloadBlocksConsistently;

    #endregion Helper
  }
}
