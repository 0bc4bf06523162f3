//---------------------------------------------------------------------
// Global Namespace Declarations

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.Facts;
using Siemens.Welrator.PlcLanguages.FingerprintService;
using Siemens.Welrator.PlcLanguages.Hwsw.VariantManager;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Exceptions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Rules;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.UnitDetection;
using Siemens.Welrator.PlcLanguages.PLInterface;
   
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
   /// <summary>
   /// Class storing the diff between offline and online repository
   /// </summary>
   internal class ModelDiff : IModelDiff
   {
      /// <summary>
      /// Signature of one block match rule. ApplyMatchRules calls every subscribed rule on its own,
      /// and the first rule that returns false makes the offline/online pair count as not matched.
      /// </summary>
      private delegate bool MatchRuleDelegate(Automation.ObjectFrame.ICoreObject offlineBlock, Automation.OMSPlus.Managed.Object onlineBlock);

      /// <summary>
      /// Signature of one block or event diff rule. A true return lets the next rule run. A false
      /// return stops the chain, and the out value compareState then becomes the caller's answer:
      /// true for equal, false for different.
      /// </summary>
      private delegate bool DiffRuleDelegate(Automation.ObjectFrame.ICoreObject offlineBlock, Automation.OMSPlus.Managed.Object onlineBlock, out bool compareState);

      /// <summary>
      /// Signature of one tag-area diff rule. It gets the load context and one address range.
      /// ApplyTagsDiffRules marks the area equal only when every subscribed rule returns true.
      /// </summary>
      private delegate bool DiffRuleTagsDelegate(IPlusLoadContext loadContext, Automation.DomainServices.SimaticAddressRange area);

      /// <summary>
      /// Signature of one diff rule for the PLC program change item. ApplyPlcProgramChangeDiffRules
      /// stops the chain at the first rule that returns false.
      /// </summary>
      private delegate bool DiffRulePlcProgramChangeDelegate(IPlusLoadContext loadContext, IPlusDownloadItem downloadItem);

      /// <summary>
      /// Unit-download filter rule for blocks. A true result takes the block out of the unit
      /// download and sets its download item to equal.
      /// </summary>
      private delegate bool FilterUnitBlockRuleDelegate(Automation.ObjectFrame.ICoreObject offlineBlock, Automation.OMSPlus.Managed.Object onlineBlock);

      /// <summary>
      /// Unit-download filter rule for events, with the same meaning as the block filter: true
      /// means the event is treated as equal.
      /// </summary>
      private delegate bool FilterUnitEventRuleDelegate(Automation.ObjectFrame.ICoreObject offlineBlock, Automation.OMSPlus.Managed.Object onlineBlock);

      /// <summary>
      /// Unit-download filter rule for one tag area. The return value says whether the rule decided
      /// the area, and filterState then says equal (true) or different (false).
      /// </summary>
      private delegate bool FilterUnitTagRuleDelegate(Automation.DomainServices.SimaticAddressRange area, out bool filterState);

      /// <summary>
      /// Unit-download filter rule for the user global constants, following the same
      /// decided/filterState pattern as the tag-area filter.
      /// </summary>
      private delegate bool FilterUnitConstantRuleDelegate(out bool filterState);

      /// <summary>
      /// Unit-download filter rule for tag tables. A true result moves the table into the equal set
      /// and sets its item to EQUAL.
      /// </summary>
      private delegate bool FilterUnitTagTableRuleDelegate(VelvoTroTagTable offlineTagTable, VelvoTroTagTable onlineTagTable);

      /// <summary>
      /// Unit-download filter rule for program units. Either side may be null when the key exists
      /// on only one side.
      /// </summary>
      private delegate bool FilterUnitRuleDelegate(IProgramUnitDescription offlineUnit, IProgramUnitDescription onlineUnit);

      /// <summary>
      /// Unit-download filter rule for documents. A true result only sets the document's download
      /// action to SKIP, so its dictionary entry and compare state stay as they are.
      /// </summary>
      private delegate bool FilterUnitDocumentsDelegate(VelvoTroDocument offlineDocument, VelvoTroDocument onlineDocument);

      #region Member Variables

      /// <summary>Description list of offline only blocks</summary>
      private List<IBlockDescription> m_OnlyOfflineBlocks = new List<IBlockDescription>();

      /// <summary>Description list of online only blocks</summary>
      private List<IBlockDescription> m_OnlyOnlineBlocks = new List<IBlockDescription>();

      /// <summary>Description list of equal blocks</summary>
      private List<IBlockDescription> m_EqualBlocks = new List<IBlockDescription>();

      /// <summary>Description list of different blocks</summary>
      private List<IBlockDescription> m_DifferentBlocks = new List<IBlockDescription>();

      /// <summary>Description list of offline only events</summary>
      private List<IObjectDescription> m_OnlyOfflineEvents = new List<IObjectDescription>();

      /// <summary>Description list of online only  events</summary>
      private List<IObjectDescription> m_OnlyOnlineEvents = new List<IObjectDescription>();

      /// <summary>Description list of equal  events</summary>
      private List<IObjectDescription> m_EqualEvents = new List<IObjectDescription>();

      /// <summary>Description list of different events</summary>
      private List<IObjectDescription> m_DifferentEvents = new List<IObjectDescription>();

      /// <summary>
      /// Tag tables that exist only offline, filled by MatchTagTables. The key is a TagTableID
      /// built from the table name and its container's unit name.
      /// </summary>
      private Dictionary<OnlineID, VelvoTroTagTable> m_OnlyOfflineTagTables = new Dictionary<OnlineID, VelvoTroTagTable>();

      /// <summary>Description list of online only tag tables</summary>
      private Dictionary<OnlineID, VelvoTroTagTable> m_OnlyOnlineTagTables = new Dictionary<OnlineID, VelvoTroTagTable>();

      /// <summary>Description list of equal tag tables</summary>
      private Dictionary<OnlineID, VelvoTroTagTable> m_EqualTagTables = new Dictionary<OnlineID, VelvoTroTagTable>();

      /// <summary>Description list of different tag tables</summary>
      private Dictionary<OnlineID, VelvoTroTagTable> m_DifferentTagTables = new Dictionary<OnlineID, VelvoTroTagTable>();

      /// <summary>Description list of offline only programunits</summary>
      private Dictionary<OnlineID, IProgramUnitDescription> m_OnlyOfflineProgramUnits = new Dictionary<OnlineID, IProgramUnitDescription>();

      /// <summary>Description list of online only programunits</summary>
      private Dictionary<OnlineID, IProgramUnitDescription> m_OnlyOnlineProgramUnits = new Dictionary<OnlineID, IProgramUnitDescription>();

      /// <summary>Description list of equal programunits</summary>
      private Dictionary<OnlineID, IProgramUnitDescription> m_EqualProgramUnits = new Dictionary<OnlineID, IProgramUnitDescription>();

      /// <summary>Description list of different programunits</summary>
      private Dictionary<OnlineID, IProgramUnitDescription> m_DifferentProgramUnits = new Dictionary<OnlineID, IProgramUnitDescription>();

      /// <summary>
      /// Description list of different offline and online contained documents.
      /// </summary>
      private readonly Dictionary<OnlineID, VelvoTroDocument> m_DifferentDocuments = new Dictionary<OnlineID, VelvoTroDocument>();

      /// <summary>
      /// Description list of online only contained documents.
      /// </summary>
      private readonly Dictionary<OnlineID, VelvoTroDocument> m_OnlineOnlyDocuments = new Dictionary<OnlineID, VelvoTroDocument>();

      /// <summary>
      /// Description list of offline only contained documents.
      /// </summary>
      private readonly Dictionary<OnlineID, VelvoTroDocument> m_OfflineOnlyDocuments = new Dictionary<OnlineID, VelvoTroDocument>();

      private Dictionary<string, OnlineRid> m_OfflineAndOnlineOnlyDocumentsEsSourceInfoRids = new Dictionary<string, OnlineRid>();

      /// <summary>
      /// Offline side of the comparison, taken from the context data at construction. Every public
      /// Match, Diff and Filter method except DiffTags, DiffConstants and DiffPlcProgramChange
      /// returns false when this or the online model is null.
      /// </summary>
      private IOfflineModel m_OfflineModel;

      /// <summary>
      /// Online side of the comparison, also taken from the context data. DiffPlcProgramChange
      /// checks only this one before it runs.
      /// </summary>
      private IOnlineModel m_OnlineModel;

      /// <summary>
      /// Block match chain. Its order is MatchName, MatchClassRid, MatchDBConfiguredType, then the
      /// unit MatchBlocks rule when the ES language level major is 12 or higher. Subscription order
      /// is call order.
      /// </summary>
      private MatchRuleDelegate m_MatchRuleDelegate;

      /// <summary>
      /// Block diff chain used by DiffBlocks through ApplyDiffRules. The first rule that stops the
      /// chain supplies the result.
      /// </summary>
      private DiffRuleDelegate m_DiffRuleDelegate;

      /// <summary>
      /// Event diff chain. Its first rule depends on the ES language level, and CompareEventLinks
      /// always comes after it.
      /// </summary>
      private DiffRuleDelegate m_DiffRuleEventsDelegate;

      /// <summary>
      /// Tag-area diff chain: CompareTags, then CheckAreaRetainMemory. Both must pass for an area
      /// to be equal.
      /// </summary>
      private DiffRuleTagsDelegate m_DiffRuleTagsDelegate;

      /// <summary>
      /// Diff chain for the PLC program change item, holding only
      /// ComparePlcProgramChangeCultureList.
      /// </summary>
      private DiffRulePlcProgramChangeDelegate m_diffRulePlcProgramChangeDelegate;

      /// <summary>
      /// Holds the diff rule methods that the delegate chains point to. It is built with both
      /// models, the context and the load connection cast with 'as' to IOMSConnection, so it
      /// receives null when the connection is of another type.
      /// </summary>
      private DiffRuleImplementation m_DiffRules;

      /// <summary>
      /// Holds the block match rule methods that the match chain points to.
      /// </summary>
      private MatchRuleImplementation m_MatchRules;

      /// <summary>
      /// Load context. The constructor guarantees it is not null. Its RidService, LoadConnection,
      /// TagService and feature sets are read by several steps.
      /// </summary>
      private IPlusLoadContext m_Context;

      /// <summary>
      /// Shared context data. Its DownloadItems collection is where every Match, Diff and Filter
      /// step writes a compare state and an action per id. Later steps read and overwrite earlier
      /// entries, so the order of calls matters.
      /// </summary>
      private IPlusLoadContextData m_ContextData;

      /// <summary>
      /// Unit filter rule object. It is created only when the ES language level major is 12 or
      /// higher, and FilterUnit calls AdaptLoadItemsForUnitDownload on it directly.
      /// </summary>
      private UnitFilterRuleImplementation m_UnitFilterRules;

      /// <summary>
      /// Unit match rule object. It is created only at ES language level major 12 or higher, and
      /// its MatchBlocks is appended to the block match chain.
      /// </summary>
      private UnitMatchRuleImplementation m_UnitMatchRules;

      /// <summary>
      /// The unit filter delegates from here on are assigned only in the level-12 branch of the
      /// constructor. FilterUnit and its helpers call GetInvocationList on them, so they depend on
      /// that branch having run.
      /// </summary>
      private FilterUnitBlockRuleDelegate m_FilterUnitBlockRuleDelegate;

      private FilterUnitEventRuleDelegate m_FilterUnitEventRuleDelegate;

      private FilterUnitTagRuleDelegate m_FilterUnitTagRuleDelegate;

      private FilterUnitConstantRuleDelegate m_FilterUnitConstantRuleDelegate;

      private readonly FilterUnitTagTableRuleDelegate m_FilterUnitTagTableRuleDelegate;

      private readonly FilterUnitRuleDelegate m_FilterUnitRuleDelegate;

      private readonly FilterUnitDocumentsDelegate m_FilterUnitDocumentsDelegate;

      /// <summary>
      /// Tells which rid is the EsSourceInfo marker of the document container among the global
      /// constants. It is built from the context's RidService after everything else in the
      /// constructor.
      /// </summary>
      private readonly DocumentRidManager m_DocumentRidManager;

      #endregion

      /// <summary>
      /// Gets the offline only blocks
      /// </summary>
      public List<IBlockDescription> OnlyOfflineBlocks
      {
         // These getters hand out the live collections, not copies. The Diff and Filter methods
         // move entries between them, and callers that change them change this diff's state.
         get { return m_OnlyOfflineBlocks; }
      }

      /// <summary>
      /// Gets the online only blocks
      /// </summary>
      public List<IBlockDescription> OnlyOnlineBlocks
      {
         get { return m_OnlyOnlineBlocks; }
      }

      /// <summary>
      /// Gets the equal blocks
      /// </summary>
      public List<IBlockDescription> EqualBlocks
      {
         get { return m_EqualBlocks; }
      }

      /// <summary>
      /// Gets the different blocks
      /// </summary>
      public List<IBlockDescription> DifferentBlocks
      {
         get { return m_DifferentBlocks; }
      }

      /// <summary>
      /// Gets the offline only events
      /// </summary>
      public List<IObjectDescription> OnlyOfflineEvents
      {
         get { return m_OnlyOfflineEvents; }
      }

      /// <summary>
      /// Gets the online only events
      /// </summary>
      public List<IObjectDescription> OnlyOnlineEvents
      {
         get { return m_OnlyOnlineEvents; }
      }

      /// <summary>
      /// Gets the equal events
      /// </summary>
      public List<IObjectDescription> EqualEvents
      {
         get { return m_EqualEvents; }
      }

      /// <summary>
      /// Gets the different events
      /// </summary>
      public List<IObjectDescription> DifferentEvents
      {
         get { return m_DifferentEvents; }
      }

      /// <summary>
      /// Gets the offline model
      /// </summary>
      public IOfflineModel OfflineModel
      {
         get { return m_OfflineModel; }
      }

      /// <summary>
      /// Gets the offline only tag tables
      /// </summary>
      public Dictionary<OnlineID, VelvoTroTagTable> OnlyOfflineTagTables
      {
         get { return m_OnlyOfflineTagTables; }
      }

      /// <summary>
      /// Gets the online only tag tables
      /// </summary>
      public Dictionary<OnlineID, VelvoTroTagTable> OnlyOnlineTagTables
      {
         get { return m_OnlyOnlineTagTables; }
      }

      /// <summary>
      /// Gets the equal tag tables
      /// </summary>
      public Dictionary<OnlineID, VelvoTroTagTable> EqualTagTables
      {
         get { return m_EqualTagTables; }
      }

      /// <summary>
      /// Gets the different tag tables
      /// </summary>
      public Dictionary<OnlineID, VelvoTroTagTable> DifferentTagTables
      {
         get { return m_DifferentTagTables; }
      }

      /// <summary>
      /// gets Dictionary of offline only program units
      /// </summary>
      public Dictionary<OnlineID, IProgramUnitDescription> OnlyOfflineProgramUnits
      {
         get { return m_OnlyOfflineProgramUnits; }
      }

      /// <summary>
      /// gets Dictionary of online only program units
      /// </summary>
      public Dictionary<OnlineID, IProgramUnitDescription> OnlyOnlineProgramUnits
      {
         get { return m_OnlyOnlineProgramUnits; }
      }

      /// <summary>
      /// gets Dictionary of equal program units
      /// </summary>
      public Dictionary<OnlineID, IProgramUnitDescription> EqualProgramUnits
      {
         get { return m_EqualProgramUnits; }
      }

      /// <summary>
      /// gets Dictionary of different program units
      /// </summary>
      public Dictionary<OnlineID, IProgramUnitDescription> DifferentProgramUnits
      {
         get { return m_DifferentProgramUnits; }
      }

      /// <summary>
      /// Gets the different contained documents.
      /// </summary>
      public Dictionary<OnlineID, VelvoTroDocument> DifferentDocuments
      {
         get { return m_DifferentDocuments; }
      }

      /// <summary>
      /// Gets the online only contained documents.
      /// </summary>
      public Dictionary<OnlineID, VelvoTroDocument> OnlineOnlyDocuments
      {
         get { return m_OnlineOnlyDocuments; }
      }

      /// <summary>
      /// Gets the offline only contained documents.
      /// </summary>
      public Dictionary<OnlineID, VelvoTroDocument> OfflineOnlyDocuments
      {
         get { return m_OfflineOnlyDocuments; }
      }

      /// <summary>
      /// Reads both models from the context data, builds the rule implementations and wires the
      /// delegate chains. It throws ArgumentNullException for a null context and
      /// BlockLogicException when the offline target has no internal feature set.
      /// </summary>
      public ModelDiff(IPlusLoadContext context)
      {
         m_Context = context ?? throw new ArgumentNullException(nameof(context));

         m_ContextData = context.LoadContextData;
         m_OfflineModel = m_ContextData.OfflineModel;
         m_OnlineModel = m_ContextData.OnlineModel;

         this.m_MatchRules = new MatchRuleImplementation(m_OfflineModel, m_OnlineModel, context);
         this.m_DiffRules = new DiffRuleImplementation(
            m_OfflineModel,
            m_OnlineModel,
            context,
            context.LoadConnection.Connection as Automation.OnlineAccess.OnlineInterface.IOMSConnection);

         // Because of the null-conditional call, a missing target info also yields null here, so
         // both cases end in the exception below.
         var internalFs = context.LoadConnection.OfflineTarget.GetTargetInfo()?.GetFeatureSet<IInternalFeatureSet>();
         if (internalFs is null)
         {
            throw new BlockLogicException($"internalFS is null");
         }

         // The += order fixes the invocation order that GetInvocationList later returns, so
         // reordering these lines changes which rule decides first.
         this.m_MatchRuleDelegate += this.m_MatchRules.MatchName;
         this.m_MatchRuleDelegate += this.m_MatchRules.MatchClassRid;
         this.m_MatchRuleDelegate += this.m_MatchRules.MatchDBConfiguredType;

         // Block diff order: CompareLoadRelevant, CheckDbWritDbl, CompareBlockNumber, then
         // HookCompare. ApplyDiffRules returns the compareState of the first rule that returns
         // false.
         this.m_DiffRuleDelegate += this.m_DiffRules.CompareLoadRelevant;
         this.m_DiffRuleDelegate += this.m_DiffRules.CheckDbWritDbl;
         this.m_DiffRuleDelegate += this.m_DiffRules.CompareBlockNumber;
         this.m_DiffRuleDelegate += this.m_DiffRules.HookCompare;

         // The first event rule depends on the ES language level. At major 12 or higher, events
         // are compared by last-modified time. At, for example, 11.x, the chain becomes
         // CompareOBsForEventV11Compatibility followed by CompareEventLinks.
         if (internalFs.GetESLanguageLevel().Major >= 12)
         {
            this.m_DiffRuleEventsDelegate += this.m_DiffRules.CompareEventLastModified;
         }
         else
         {
            this.m_DiffRuleEventsDelegate += this.m_DiffRules.CompareOBsForEventV11Compatibility;
         }

         this.m_DiffRuleEventsDelegate += this.m_DiffRules.CompareEventLinks;

         // Both tag rules must return true for an area to be set to EQUAL in DiffTags.
         this.m_DiffRuleTagsDelegate += this.m_DiffRules.CompareTags;
         this.m_DiffRuleTagsDelegate += this.m_DiffRules.CheckAreaRetainMemory;

         this.m_diffRulePlcProgramChangeDelegate += this.m_DiffRules.ComparePlcProgramChangeCultureList;

         // Below language level 12, the unit rule objects and every unit filter delegate stay
         // null, and the block match chain keeps only its three basic rules.
         if (internalFs.GetESLanguageLevel().Major >= 12)
         {
            this.m_UnitMatchRules = new UnitMatchRuleImplementation(
               m_OfflineModel,
               m_OnlineModel,
               context);
            this.m_UnitFilterRules = new UnitFilterRuleImplementation(
               m_OfflineModel,
               m_OnlineModel,
               context);

            // The unit MatchBlocks rule is appended after MatchDBConfiguredType, so it runs last
            // in the block match chain.
            this.m_MatchRuleDelegate += this.m_UnitMatchRules.MatchBlocks;

            this.m_FilterUnitBlockRuleDelegate += this.m_UnitFilterRules.FilterBlocks;
            this.m_FilterUnitEventRuleDelegate += this.m_UnitFilterRules.FilterEvents;
            this.m_FilterUnitTagRuleDelegate += this.m_UnitFilterRules.FilterTagArea;
            this.m_FilterUnitConstantRuleDelegate += this.m_UnitFilterRules.FilterConstants;
            this.m_FilterUnitTagTableRuleDelegate += this.m_UnitFilterRules.FilterTagTables;
            this.m_FilterUnitRuleDelegate += this.m_UnitFilterRules.FilterUnits;
            this.m_FilterUnitDocumentsDelegate += this.m_UnitFilterRules.FilterDocuments;
         }

         // Created from the context's RidService. MatchConstants, the document steps,
         // DiffConstants and FilterUnit all query it for the document container marker rid.
         this.m_DocumentRidManager = new DocumentRidManager(this.m_Context.RidService);
      }

      /// <summary>
      /// Applies match rules on offline and online blocks.
      /// Following scenarios could come true (intial load and partial downloads):
      /// Blocks are existing in offline and online
      /// Blocks are exising in offline but not in online
      ///  - this is true if a block is newly added or user has deleted blocks
      ///    on partial downlads with block selection
      /// Blocks are exising in online but not in offline
      ///  - this is true if a block is newly deleted (only a local change)
      /// </summary>
      /// <returns>False on error cases</returns>
      public bool MatchBlocks()
      {
         // Returns false only when a model is missing. Otherwise it always returns true, and the
         // outcome is stored in the lists and DownloadItems.
         if (m_OfflineModel == null || m_OnlineModel == null)
            return false;

         // no need to compare blocks with the same names - just the types, rids, IDs
         IList<IBlockDescription> onlineBlocks = m_OnlineModel.GetAllBlocks().ToList();
         // Both sequences are copied into lists, so matched online blocks can be removed from
         // onlineBlocks, which leaves only unmatched online blocks for the second loop.
         IList<IBlockDescription> offlineBlocks = m_OfflineModel.GetAllBlocks().ToList();

         // Each offline block with an offline object goes one of two ways. If it is found online
         // and all match rules pass, it becomes DIFFERENT with OVERWRITE. Otherwise it becomes
         // OFFLINE_ONLY with DOWNLOAD.
         foreach (IBlockDescription block in offlineBlocks)
         {
            // Ignore temporary blocks and DBs which do not exist on the PLC (DBGs and DBNs can not be created via OMP)
            if (block.Type == BlockClass.Sdb || block.Type == BlockClass.Lib ||
                block.Type == BlockClass.Vdb || block.Type == BlockClass.OmsFilter ||
                block.Type == BlockClass.OmsArchive || block.Type == BlockClass.Blank)
            {
               // Skipped types get no download item and are not removed from onlineBlocks, so an
               // equal online block of such a type is classed online only by the loop below.
               continue;
            }
            // Test if block is in online repository
            var offlineObject = m_OfflineModel.GetOfflineObject(block.Id);
            // A block without an offline object is neither listed nor given a download item here.
            if (offlineObject != null)
            {
               // Contains uses the equality of IBlockDescription, and the && means the match rules
               // run only for blocks present in the online list. If a rule fails, the block is
               // classed offline only while its online twin stays in onlineBlocks.
               if (onlineBlocks.Contains(block) &&
                   ApplyMatchRules(block))
               {
                  // block is different
                  m_DifferentBlocks.Add(block);
                  m_ContextData.DownloadItems.Add(block.Id, new PlusLoadContextData.PlusDownloadBlock(block.Id, PlusDownloadCompareState.DIFFERENT, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.OVERWRITE));
                  // Removing the matched online block keeps it out of the online-only pass below.
                  onlineBlocks.Remove(block);
               }
               else
               {
                  // block is offline only
                  m_OnlyOfflineBlocks.Add(block);
                  m_ContextData.DownloadItems.Add(block.Id, new PlusLoadContextData.PlusDownloadBlock(block.Id, PlusDownloadCompareState.OFFLINE_ONLY, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.DOWNLOAD));
               }
            }
         }

         // Test if block is in offline repository
         foreach (IBlockDescription block in onlineBlocks)
         {
            // Block is online only
            m_OnlyOnlineBlocks.Add(block);
            // An online-only block whose id already has an item was rejected by the match rules in
            // the first loop. Its item becomes DIFFERENT with action OFFLINE instead of a DELETE
            // item. Example: MatchName fails for id X, the first loop adds OFFLINE_ONLY/DOWNLOAD
            // for X, and here X turns into DIFFERENT/OFFLINE.
            if (m_ContextData.DownloadItems.ContainsKey(block.Id))
            {
               ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[block.Id]).m_CompareState = PlusDownloadCompareState.DIFFERENT;
               m_ContextData.DownloadItems[block.Id].Action = PlusDownloadAction.OFFLINE;
            }
            else
            {
               // Unmatched online blocks with no item get ONLINE_ONLY with DELETE.
               m_ContextData.DownloadItems.Add(block.Id, new PlusLoadContextData.PlusDownloadBlock(block.Id, PlusDownloadCompareState.ONLINE_ONLY, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.DELETE));
            }
         }

         return true;
      }


      /// <summary>
      /// Applies match rules on offline and online event.
      /// Following scenarios could come true (intial load and partial downloads):
      /// Events are existing in offline and online
      /// Blocks are exising in offline but not in online
      ///  - this is true if a block is newly added or user has deleted blocks
      ///    on partial downlads with block selection
      /// Events are exising in online but not in offline
      ///  - this is true if a block is newly deleted (only a local change)
      /// </summary>
      /// <returns>False on error cases</returns>
      public bool MatchEvents()
      {
         // Returns false only when a model is missing. Otherwise the result is recorded in the
         // event lists and DownloadItems.
         if (m_OfflineModel == null || m_OnlineModel == null)
            return false;

         // no need to compare blocks with the same names - just the types, rids, IDs
         IList<IObjectDescription> onlineEvents = m_OnlineModel.GetAllEvents().ToList();
         // Both event sequences are copied, so matched offline events can be removed before the
         // offline-only pass.
         IList<IObjectDescription> offlineEvents = m_OfflineModel.GetAllEvents().ToList();

         // Contains and IndexOf rely on the equality of IObjectDescription, which the next branch
         // shows can hold even when the two ids differ.
         foreach (IObjectDescription eventDesc in onlineEvents)
         {
            // Test if event is in online repository
            if (offlineEvents.Contains(eventDesc))
            {
               // Every matched online event is added to the different list, whether or not its id
               // equals the offline one.
               m_DifferentEvents.Add(eventDesc);
               // Fetches the offline event that compares equal to this online event, to read its
               // id.
               IObjectDescription offlineEvent = offlineEvents[offlineEvents.IndexOf(eventDesc)];
               // some events are already create during device configuration so rids are different. added
               // own events for differnt rids
               if (eventDesc.Id != offlineEvent.Id)
               {
                  m_ContextData.DownloadItems.Add(eventDesc.Id, new PlusLoadContextData.PlusDownloadEvent(eventDesc.Id, PlusDownloadCompareState.ONLINE_ONLY, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.DELETE));
                  m_ContextData.DownloadItems.Add(offlineEvent.Id, new PlusLoadContextData.PlusDownloadEvent(offlineEvent.Id, PlusDownloadCompareState.OFFLINE_ONLY, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.DOWNLOAD));
               }
               else
               {
                  m_ContextData.DownloadItems.Add(eventDesc.Id, new PlusLoadContextData.PlusDownloadEvent(eventDesc.Id, PlusDownloadCompareState.DIFFERENT, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.OVERWRITE));
               }

               // Removing the matched offline event leaves only unmatched offline events for the
               // final loop.
               offlineEvents.Remove(eventDesc);
            }
            else
            {
               // An unmatched online event with rid 110 gets neither a list entry nor a download
               // item.
               if (eventDesc.Id != (OnlineRid)110u) // startup/basicOB1
               {
                  m_OnlyOnlineEvents.Add(eventDesc);
                  m_ContextData.DownloadItems.Add(eventDesc.Id, new PlusLoadContextData.PlusDownloadEvent(eventDesc.Id, PlusDownloadCompareState.ONLINE_ONLY, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.DELETE));
                  Automation.OMSPlus.Managed.Object onlineObject = m_OnlineModel.GetOnlineObject(eventDesc.Id);
                  // For native-fixed online-only events, the value of attribute id 2453 is read.
                  // linkCount starts at ulong.MaxValue, so only a read that actually yields 0
                  // changes the action.
                  if (onlineObject.FlagObjectNativeFixed)
                  {
                     ulong linkCount = ulong.MaxValue;
                     // The using block disposes the managed Value wrapper right after the read.
                     using (Automation.OMSPlus.Managed.Value val = new Automation.OMSPlus.Managed.Value())
                     {
                        onlineObject.GetVariable(new Automation.OMSPlus.Managed.Aid(2453u), val);
                        val.GetValue(ref linkCount);
                     }

                     if (linkCount == 0)
                     {
                        // Replaces the DELETE action just set with SKIP. The item stays
                        // ONLINE_ONLY and the event stays in the online-only list.
                        m_ContextData.GetItem(eventDesc.Id).Action = PlusDownloadAction.SKIP;//IGNORE calls for reconfig
                     }
                  }
               }
            }
         }

         // Every offline event left here had no online twin. When its id already has an item, it
         // becomes DIFFERENT/OFFLINE, just as for blocks. Otherwise it gets OFFLINE_ONLY/DOWNLOAD.
         foreach (IObjectDescription eventDesc in offlineEvents)
         {
            // Test if event is in offline repository
            {
               // Event is offline only
               m_OnlyOfflineEvents.Add(eventDesc);
               if (m_ContextData.DownloadItems.ContainsKey(eventDesc.Id))
               {
                  ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[eventDesc.Id]).m_CompareState = PlusDownloadCompareState.DIFFERENT;
                  m_ContextData.DownloadItems[eventDesc.Id].Action = PlusDownloadAction.OFFLINE;
               }
               else
               {
                  m_ContextData.DownloadItems.Add(eventDesc.Id, new PlusLoadContextData.PlusDownloadEvent(eventDesc.Id, PlusDownloadCompareState.OFFLINE_ONLY, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.DOWNLOAD));
               }
            }
         }

         return true;
      }

      /// <summary>
      /// Applies compare rules on global consts
      /// </summary>
      /// <returns>True on success</returns>
      public bool MatchConstants()
      {
         // Returns false only when a model is missing. The constants step works purely on
         // DownloadItems and does not fill any list of this class.
         if (m_OfflineModel == null || m_OnlineModel == null)
            return false;

         // Returns early without creating any constants item, so later steps find no
         // pseudo-constant entries.
         if (m_Context.LoadContextData.MddServiceDownload.ConstantObjects == false)
         {
            return true; // cscd downloads do not contain global constants so skip this step
         }

         // Lazy sequence of the online constants, enumerated only after the pseudo rids have been
         // set below.
         IEnumerable<IBlockDescription> globalConstsUserTags = m_ContextData.OnlineModel.GetAllConstants();
         // The user and system global-constants EsSourceInfo rids are always pseudo rids. The
         // protection-level rid is added only in HwStation scope.
         var pseudoConstRids = new List<uint>()
         { (uint)m_Context.RidService.GetEsInfoRid(EsSourceInfoShape.GlobalConstantsUser),
           (uint)m_Context.RidService.GetEsInfoRid(EsSourceInfoShape.GlobalConstantsSystem) };

         PlcScope scope = m_Context.LoadConnection.OfflineTarget.GetPlcScope();

         bool isHwStation = scope == PlcScope.HwStation;

         if (isHwStation)
         {
            pseudoConstRids.Add((uint)m_Context.RidService.GetEsInfoRid(EsSourceInfoShape.GlobalConstantsGlobalProtectionLevel));
         }

         // foreach converts each uint element to OnlineRid explicitly. Each pseudo rid is set to
         // OFFLINE_ONLY/DOWNLOAD, and an existing item is overwritten rather than replaced.
         foreach (OnlineRid constRid in pseudoConstRids)
         {
            if (m_ContextData.DownloadItems.ContainsKey(constRid))
            {
               ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[constRid]).m_CompareState = PlusDownloadCompareState.OFFLINE_ONLY;
               m_ContextData.DownloadItems[constRid].Action = PlusDownloadAction.DOWNLOAD;
            }
            else
            {
               m_ContextData.DownloadItems.Add(constRid, new PlusLoadContextData.PlusDownloadConstants(constRid, PlusDownloadCompareState.OFFLINE_ONLY, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.DOWNLOAD));
            }
         }

         // Every online constant other than the document container marker is first set to
         // ONLINE_ONLY/DELETE. It is promoted to DIFFERENT/OVERWRITE only when its online object
         // exists and its rid is a pseudo rid. Example: the online user constants rid ends up
         // DIFFERENT/OVERWRITE, while any other rid is deleted.
         foreach (IBlockDescription globalConstUserTag in globalConstsUserTags)
         {
            // The document container marker is left to MatchDocuments, which creates and adjusts
            // its item.
            if (!m_DocumentRidManager.IsDocumentContainerEsSourceInfoRid(globalConstUserTag.Id))
            {
               Automation.OMSPlus.Managed.Object onlineGCT = m_ContextData.OnlineModel.GetOnlineObject(globalConstUserTag.Id);
               PlusLoadContextData.PlusDownloadItem gctDownloadItem = null;
               if (m_ContextData.DownloadItems.ContainsKey(globalConstUserTag.Id))
               {
                  // An existing item is cast to PlusDownloadConstants, which throws
                  // InvalidCastException if another item type already holds this id.
                  gctDownloadItem = (PlusLoadContextData.PlusDownloadConstants)m_ContextData.DownloadItems[globalConstUserTag.Id];
               }
               else
               {
                  gctDownloadItem = new PlusLoadContextData.PlusDownloadConstants(globalConstUserTag.Id,
                                                                                  PlusDownloadCompareState.NONE,
                                                                                  PlusDownloadCompareDescription.NONE,
                                                                                  PlusDownloadSyncDescription.NONE,
                                                                                  PlusDownloadAction.NONE);
                  m_ContextData.DownloadItems.Add(globalConstUserTag.Id, gctDownloadItem);
               }
               gctDownloadItem.m_CompareState = PlusDownloadCompareState.ONLINE_ONLY;
               gctDownloadItem.m_Action = PlusDownloadAction.DELETE;
               if (onlineGCT != null && pseudoConstRids.Contains((uint)globalConstUserTag.Id))
               {
                  gctDownloadItem.m_CompareState = PlusDownloadCompareState.DIFFERENT;
                  gctDownloadItem.m_Action = PlusDownloadAction.OVERWRITE;
               }
            }
         }

         return true;
      }


      /// <summary>
      /// Applies match rules on global tags(V12.0+ only)
      /// </summary>
      /// <returns>True on success</returns>
      private bool MatchTagTables()
      {
         // Called only from DiffTags. Returns false when a model is missing, and returns true
         // after recording the outcome in the tag table dictionaries and DownloadItems.
         if (m_OfflineModel == null || m_OnlineModel == null)
            return false;

         // With no offline tag tables, nothing is recorded, and online tables are not marked
         // online only either.
         if (m_OfflineModel.OfflineTagTables == null)
         {
            return true;
         }

         // A copy of the online tables, so matched ones can be removed and the remainder classed
         // online only.
         List<VelvoTroTagTable> onlineTagTables = new List<VelvoTroTagTable>(m_OnlineModel.OnlineTagTables.Values);

         foreach (VelvoTroTagTable offlineTagTable in m_OfflineModel.OfflineTagTables.Values)
         {
            // Pairing first compares unit names case-insensitively, then compares the TagTableIDs
            // built from name and unit name.
            VelvoTroTagTable onlineTagTable = FindMatchingOnlineTagTable(offlineTagTable, onlineTagTables);

            if (onlineTagTable != null)
            {
               // The key is built from the offline table. DiffTagTables later looks up the online
               // table under this same key to compare timestamps.
               OnlineID mdiTagTableId = new TagTableID(offlineTagTable.Name, offlineTagTable.TagTablesContainer.UnitName);
               m_DifferentTagTables.Add(mdiTagTableId, offlineTagTable);
               m_ContextData.DownloadItems.Add(mdiTagTableId, new PlusLoadContextData.PlusDownloadTagTable(mdiTagTableId, PlusDownloadCompareState.DIFFERENT, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.OVERWRITE));
               onlineTagTables.Remove(onlineTagTable);
            }
            else
            {
               OnlineID tagTableId = new TagTableID(offlineTagTable.Name, offlineTagTable.TagTablesContainer.UnitName);
               m_OnlyOfflineTagTables.Add(tagTableId, offlineTagTable);
               m_ContextData.DownloadItems.Add(tagTableId, new PlusLoadContextData.PlusDownloadTagTable(tagTableId, PlusDownloadCompareState.OFFLINE_ONLY, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.DOWNLOAD));
            }
         }

         // Online tables left unpaired get ONLINE_ONLY/DELETE under a key built from their own
         // name and unit name.
         foreach (VelvoTroTagTable onlyOnlineTagTable in onlineTagTables)
         {
            OnlineID tagTableId = new TagTableID(onlyOnlineTagTable.Name, onlyOnlineTagTable.TagTablesContainer.UnitName);
            m_OnlyOnlineTagTables.Add(tagTableId, onlyOnlineTagTable);
            m_ContextData.DownloadItems.Add(tagTableId, new PlusLoadContextData.PlusDownloadTagTable(tagTableId, PlusDownloadCompareState.ONLINE_ONLY, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.DELETE));
         }

         return true;
      }

      /// <summary>
      /// Pairs documents by name and path, records their compare states, then creates and adjusts
      /// the document container marker item. Returns false only when a model is missing.
      /// </summary>
      public bool MatchDocuments()
      {
         if (m_OfflineModel == null || m_OnlineModel == null)
            return false;

         // Returns true with no document items, so DiffDocuments and the filter steps find none.
         if (m_OfflineModel.OfflineDocuments == null || m_OnlineModel.OnlineDocuments == null)
         {
            return true; // While we don't load documents for all Platforms. IxsaLor >= 16.
         }

         // A copy of the online documents that HandleMatchedDocuments shrinks as documents pair
         // up.
         List<VelvoTroDocument> onlineDocuments = new List<VelvoTroDocument>(m_OnlineModel.OnlineDocuments.Values);

         // This order matters: matched online documents are removed first, so
         // SetOnlineDocumentStateToOnlineOnly sees only unpaired ones.
         HandleMatchedDocuments(onlineDocuments);
         SetOnlineDocumentStateToOnlineOnly(onlineDocuments);

         // The match steps never assign SKIP to documents, so this check is true mainly when there
         // are no document items at all, because All on an empty sequence is true. In that case no
         // marker item is created.
         if (!AllDocumentsAreIgnored())
         {
            // The marker is first set to OFFLINE_ONLY/DOWNLOAD. MatchDocumentEsSourceInfos then
            // promotes it to DIFFERENT/OVERWRITE if the online constants contain it. The last step
            // may turn it into ONLINE_ONLY/DELETE.
            AddDocumentEsSourceInfoDownloadItem(m_DocumentRidManager.GetDocumentContainerEsSourceInfoRid());
            MatchDocumentEsSourceInfos();
            DeleteEsSourceInfoIfNoDocumentIsDownloaded();
         }

         return true;
      }

      /// <summary>
      /// Every online document still in the list has no offline twin, so it is stored and its item
      /// is set to ONLINE_ONLY, which maps to DELETE.
      /// </summary>
      private void SetOnlineDocumentStateToOnlineOnly(List<VelvoTroDocument> onlineDocuments)
      {
         foreach (VelvoTroDocument onlineDocument in onlineDocuments)
         {
            var documentId = new Load.DOL.Online.Plus.DocumentID(onlineDocument);
            m_OnlineOnlyDocuments.Add(documentId, onlineDocument);
            AddDownloadDocumentItems(documentId, PlusDownloadCompareState.ONLINE_ONLY);
         }
      }

      /// <summary>
      /// Each offline document is paired with the first online document of the same name and path.
      /// A pair becomes DIFFERENT/OVERWRITE. An unpaired offline document becomes
      /// OFFLINE_ONLY/DOWNLOAD.
      /// </summary>
      private void HandleMatchedDocuments(List<VelvoTroDocument> onlineDocuments)
      {
         foreach (var offlineDocument in m_OfflineModel.OfflineDocuments.Values)
         {
            VelvoTroDocument onlineDocument = GetMatchedDocument(onlineDocuments, offlineDocument);
            if (onlineDocument != null)
            {
               // The id is built from the offline document. DiffDocuments can only find the online
               // twin if the online model's dictionary holds an equal key.
               var documentId = new Load.DOL.Online.Plus.DocumentID(offlineDocument);
               m_DifferentDocuments.Add(documentId, offlineDocument);
               AddDownloadDocumentItems(documentId, PlusDownloadCompareState.DIFFERENT);

               // Removing the paired online document stops it from pairing again or being classed
               // online only.
               onlineDocuments.Remove(onlineDocument);
            }
            else
            {
               var documentId = new Load.DOL.Online.Plus.DocumentID(offlineDocument);
               m_OfflineOnlyDocuments.Add(documentId, offlineDocument);
               AddDownloadDocumentItems(documentId, PlusDownloadCompareState.OFFLINE_ONLY);
            }
         }
      }

      /// <summary>
      /// Compares name and path with string ==, which is ordinal and case-sensitive. Returns null
      /// when no online document matches.
      /// </summary>
      private static VelvoTroDocument GetMatchedDocument(IEnumerable<VelvoTroDocument> onlineDocuments, VelvoTroDocument document)
      {
         return onlineDocuments.FirstOrDefault(onlineDocument => document.DocumentName == onlineDocument.DocumentName
                                 && document.Path == onlineDocument.Path);
      }

      /// <summary>
      /// Maps the compare state to an action: DIFFERENT gives OVERWRITE, OFFLINE_ONLY gives
      /// DOWNLOAD, ONLINE_ONLY gives DELETE, and any other state gives SKIP.
      /// </summary>
      private void AddDownloadDocumentItems(OnlineID id, PlusDownloadCompareState compareState)
      {
         PlusDownloadAction action;
         switch (compareState)
         {
            case PlusDownloadCompareState.DIFFERENT:
               action = PlusDownloadAction.OVERWRITE;
               break;
            case PlusDownloadCompareState.OFFLINE_ONLY:
               action = PlusDownloadAction.DOWNLOAD;
               break;
            case PlusDownloadCompareState.ONLINE_ONLY:
               action = PlusDownloadAction.DELETE;
               break;
            default:
               action = PlusDownloadAction.SKIP;
               break;
         }

         var downloadDocument = new PlusLoadContextData.PlusDownloadDocument(id, compareState, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, action);

         // An existing entry is removed and a fresh PlusDownloadDocument is added, so the item for
         // this id is always a document item afterwards, even if an item of another type held the
         // id before.
         if (m_ContextData.DownloadItems.ContainsKey(id))
         {
            m_ContextData.DownloadItems.Remove(id);
         }

         m_ContextData.DownloadItems.Add(id, downloadDocument);
      }

      /// <summary>
      /// Looks at marker items, which are constants items that the rid manager recognises as the
      /// document container. If every document item not set to SKIP has DELETE, or there are none,
      /// the marker becomes ONLINE_ONLY/DELETE. Example: A is DELETE and B is SKIP, so the marker
      /// is deleted. If A is DELETE and C is DOWNLOAD, it is kept.
      /// </summary>
      private void DeleteEsSourceInfoIfNoDocumentIsDownloaded()
      {
         IEnumerable<IPlusDownloadItem> documentIdentifierItems = m_ContextData.DownloadItems.Values
                                             .Where(obj => obj is PlusLoadContextData.PlusDownloadConstants &&
                                             (obj.Action != PlusDownloadAction.SKIP
                                                  || obj.Action != PlusDownloadAction.DELETE))
                                             .Where(obj => m_DocumentRidManager.IsDocumentContainerEsSourceInfoRid(obj.Id));

         foreach (IPlusDownloadItem downloadItem in documentIdentifierItems)
         {
            // The set of document items does not depend on the marker item, so each pass of the
            // loop reaches the same verdict.
            IEnumerable<IPlusDownloadItem> documentDownloadItems = m_ContextData.DownloadItems.Values
                                                .Where(obj => obj is PlusLoadContextData.PlusDownloadDocument
                                                              && !(obj.Action == PlusDownloadAction.SKIP));

            var allDocumentsNotToDownload = documentDownloadItems.All(item => item.Action == PlusDownloadAction.DELETE);

            if (allDocumentsNotToDownload)
            {
               // Re-reads the marker through the dictionary to get the concrete constants type
               // whose fields can be set.
               var constantsItem = m_ContextData.DownloadItems[downloadItem.Id] as PlusLoadContextData.PlusDownloadConstants;

               constantsItem.m_Action = PlusDownloadAction.DELETE;
               constantsItem.m_CompareState = PlusDownloadCompareState.ONLINE_ONLY;
            }
         }
      }

      /// <summary>
      /// If the online constants contain the marker, its item becomes DIFFERENT/OVERWRITE,
      /// replacing the OFFLINE_ONLY/DOWNLOAD set just before. Any other online marker without an
      /// item is added as ONLINE_ONLY/DELETE.
      /// </summary>
      private void MatchDocumentEsSourceInfos()
      {
         IEnumerable<IBlockDescription> constants = m_OnlineModel.GetAllConstants();

         foreach (IBlockDescription constant in constants)
         {
            if (m_DocumentRidManager.IsDocumentContainerEsSourceInfoRid(constant.Id))
            {
               if (m_ContextData.DownloadItems.ContainsKey(constant.Id))
               {
                  var downloadItem = ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[constant.Id]);
                  downloadItem.m_CompareState = PlusDownloadCompareState.DIFFERENT;
                  downloadItem.m_Action = PlusDownloadAction.OVERWRITE;
               }
               else
               {
                  // The object initializer runs after the constructor, so the NONE values passed
                  // in are replaced by ONLINE_ONLY and DELETE.
                  var downloadItem = new PlusLoadContextData.PlusDownloadConstants(constant.Id, PlusDownloadCompareState.NONE, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.NONE)
                  {
                     m_CompareState = PlusDownloadCompareState.ONLINE_ONLY,
                     m_Action = PlusDownloadAction.DELETE,
                  };

                  m_ContextData.DownloadItems.Add(constant.Id, downloadItem);
               }
            }
         }
      }

      /// <summary>
      /// Creates the marker item as OFFLINE_ONLY/DOWNLOAD, or resets an existing one to that state.
      /// An existing item must be a PlusDownloadConstants, or the cast throws.
      /// </summary>
      private void AddDocumentEsSourceInfoDownloadItem(OnlineRid rid)
      {
         if (!m_ContextData.DownloadItems.ContainsKey(rid))
         {
            m_ContextData.DownloadItems.Add(rid, new PlusLoadContextData.PlusDownloadConstants(rid, PlusDownloadCompareState.OFFLINE_ONLY, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.DOWNLOAD));
         }
         else
         {
            ((PlusLoadContextData.PlusDownloadConstants)m_ContextData.DownloadItems[rid]).m_CompareState = PlusDownloadCompareState.OFFLINE_ONLY;
            ((PlusLoadContextData.PlusDownloadConstants)m_ContextData.DownloadItems[rid]).m_Action = PlusDownloadAction.DOWNLOAD;
         }
      }

      /// <summary>
      /// Linear search that returns the first online table whose unit name equals the offline one,
      /// ignoring case with the invariant culture, and whose TagTableID compares equal. Returns
      /// null when there is none.
      /// </summary>
      private VelvoTroTagTable FindMatchingOnlineTagTable(VelvoTroTagTable offlineTagTable, List<VelvoTroTagTable> onlineTagTables)
      {
         VelvoTroTagTable onlineTagTable = null;
         foreach (VelvoTroTagTable candidate in onlineTagTables)
         {
            // UnitNames are equal and case insensitive equal for PLC and Compute, plus tagTable names
            if (candidate.TagTablesContainer.UnitName.Equals(offlineTagTable.TagTablesContainer.UnitName, StringComparison.InvariantCultureIgnoreCase))
            {
               var offlineMdiId = new TagTableID(offlineTagTable.Name, offlineTagTable.TagTablesContainer.UnitName);
               var onlineMdiId = new TagTableID(candidate.Name, candidate.TagTablesContainer.UnitName);
               // Both IDs are built from name and unit name, so a table that shares only its unit
               // name with the offline one is passed over.
               if (offlineMdiId == (OnlineID)onlineMdiId)
               {
                  onlineTagTable = candidate;
                  break;
               }
            }
         }
         return onlineTagTable;
      }

      /// <summary>
      /// Returns the first online unit whose Id Equals the offline unit's Id, or null when there is
      /// none.
      /// </summary>
      private IProgramUnitDescription FindMatchingOnlineProgramUnit(IProgramUnitDescription offlineUnit, List<IProgramUnitDescription> onlineUnits)
      {
         IProgramUnitDescription result = null;
         foreach (IProgramUnitDescription online in onlineUnits)
         {
            if (online.Id.Equals(offlineUnit.Id))
            {
               result = online;
               break;
            }
         }
         return result;
      }

      /// <summary>
      /// Same pattern as MatchTagTables, keyed by the units' own Ids: pairs become
      /// DIFFERENT/OVERWRITE, offline-only units get DOWNLOAD, and online-only units get DELETE.
      /// </summary>
      public bool MatchProgramUnits()
      {
         if (m_OfflineModel == null || m_OnlineModel == null)
            return false;

         // With no offline units, nothing is recorded, not even the online units.
         if (m_OfflineModel.OfflineProgramUnits == null)
         {
            return true;
         }

         // A copy of the online units, so paired ones can be removed and the rest classed online
         // only.
         List<IProgramUnitDescription> onlineUnits = new List<IProgramUnitDescription>(m_OnlineModel.OnlineProgramUnits.Values);

         foreach (IProgramUnitDescription offUnitDesc in m_OfflineModel.OfflineProgramUnits.Values)
         {
            IProgramUnitDescription onlineMatch = FindMatchingOnlineProgramUnit(offUnitDesc, onlineUnits);
            if (onlineMatch != null)
            {
               OnlineID mdiUnitId = offUnitDesc.Id;
               m_DifferentProgramUnits.Add(mdiUnitId, offUnitDesc);
               m_ContextData.DownloadItems.Add(mdiUnitId, new PlusLoadContextData.PlusDownloadProgramUnit(mdiUnitId, PlusDownloadCompareState.DIFFERENT, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.OVERWRITE));
               onlineUnits.Remove(onlineMatch);
            }
            else
            {
               OnlineID mdiUnitId = offUnitDesc.Id;
               m_OnlyOfflineProgramUnits.Add(mdiUnitId, offUnitDesc);
               m_ContextData.DownloadItems.Add(mdiUnitId, new PlusLoadContextData.PlusDownloadProgramUnit(mdiUnitId, PlusDownloadCompareState.OFFLINE_ONLY, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.DOWNLOAD));
            }
         }

         // Every online unit left unpaired gets ONLINE_ONLY/DELETE under its own Id.
         foreach (IProgramUnitDescription onlyOnlineTagTable in onlineUnits)
         {
            OnlineID mdiUnitId = onlyOnlineTagTable.Id;
            m_OnlyOnlineProgramUnits.Add(mdiUnitId, onlyOnlineTagTable);
            m_ContextData.DownloadItems.Add(mdiUnitId, new PlusLoadContextData.PlusDownloadProgramUnit(mdiUnitId, PlusDownloadCompareState.ONLINE_ONLY, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.DELETE));
         }

         return true;
      }

      /// <summary>
      /// Applies diff rules on blocks.
      /// This method is the counterpart to ApplaDormatchRules(...) in the 
      /// sense that it removes blocks from OnlyOffline and OnlyOnline lists
      /// if they have changed.
      /// </summary>
      /// <returns>False on error cases</returns>
      public bool DiffBlocks()
      {
         // MatchBlocks must have run first, because each different block needs its download item
         // for the indexer below.
         if (m_OfflineModel == null || m_OnlineModel == null)
            return false;

         // Scenario: DifferentBlocks
         // Case A: Block has not changed, IsIdentical is true

         List<IBlockDescription> differentBlocks = new List<IBlockDescription>(DifferentBlocks);

         // Loops over a snapshot because DifferentBlocks is changed inside the loop.
         foreach (IBlockDescription item in differentBlocks)
         {
            // Blocks judged equal move to EqualBlocks and their item becomes EQUAL. The action is
            // OVERWRITE for an UPLOAD command and SKIP otherwise. Example: during an upload, an
            // unchanged block is still overwritten.
            if (ApplyDiffRules(item))
            {
               EqualBlocks.Add(item);
               DifferentBlocks.Remove(item);
               ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[item.Id]).m_CompareState = PlusDownloadCompareState.EQUAL;
               m_ContextData.DownloadItems[item.Id].Action = m_ContextData.Command == PlusDownloadCommand.UPLOAD ? PlusDownloadAction.OVERWRITE : PlusDownloadAction.SKIP;
            }
         }

         return true;
      }

      /// <summary>
      /// Applies diff rules on blocks.
      /// This method is the counterpart to ApplaDormatchRules(...) in the 
      /// sense that it removes events from OnlyOffline and OnlyOnline lists
      /// if they have changed.
      /// </summary>
      /// <returns>False on error cases</returns>
      public bool DiffEvents()
      {
         // MatchEvents must have run first, because every different event's id needs an item in
         // DownloadItems.
         if (m_OfflineModel == null || m_OnlineModel == null)
            return false;

         // Scenario: DifferentBlocks
         // Case A: Block has not changed, IsIdentical is true

         List<IObjectDescription> differentEvents = new List<IObjectDescription>(DifferentEvents);

         // Loops over a snapshot because DifferentEvents is changed inside the loop.
         foreach (IObjectDescription item in differentEvents)
         {
            // Equal events move to EqualEvents and their item becomes EQUAL, with OVERWRITE for
            // UPLOAD and SKIP otherwise.
            if (ApplyEventDiffRules(item))
            {
               EqualEvents.Add(item);
               DifferentEvents.Remove(item);
               ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[item.Id]).m_CompareState = PlusDownloadCompareState.EQUAL;
               m_ContextData.DownloadItems[item.Id].Action = m_ContextData.Command == PlusDownloadCommand.UPLOAD ? PlusDownloadAction.OVERWRITE : PlusDownloadAction.SKIP;
            }
         }

         return true;
      }

      /// <summary>
      /// Applies diff rules on tagTables.
      /// This method is the counterpart to ApplyMatchRules(...) in the 
      /// sense that it removes blocks from OnlyOffline and OnlyOnline lists if they have changed.
      /// </summary>
      /// <returns>False on error cases</returns>
      private bool DiffTagTables()
      {
         // Called from DiffTags right after MatchTagTables, whose DifferentTagTables and items it
         // reads.
         if (m_OfflineModel == null || m_OnlineModel == null)
            return false;

         // Loops over a snapshot because DifferentTagTables is changed inside the loop.
         Dictionary<OnlineID, VelvoTroTagTable> tagTables = new Dictionary<OnlineID, VelvoTroTagTable>(DifferentTagTables);

         foreach (var item in tagTables)
         {
            bool isEqual = false;
            VelvoTroTagTable onlineTagTable;
            // A table is equal only when the online model has a table under the same key with the
            // same LastLoadRelevantModified. A missing online table keeps it different.
            if (m_OnlineModel.OnlineTagTables.TryGetValue(item.Key, out onlineTagTable))
            {
               isEqual = item.Value.LastLoadRelevantModified == onlineTagTable.LastLoadRelevantModified;
            }

            if (isEqual)
            {
               EqualTagTables.Add(item.Key, item.Value);
               DifferentTagTables.Remove(item.Key);
               ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[item.Key]).m_CompareState = PlusDownloadCompareState.EQUAL;
               m_ContextData.DownloadItems[item.Key].Action = m_ContextData.Command == PlusDownloadCommand.UPLOAD ? PlusDownloadAction.OVERWRITE : PlusDownloadAction.SKIP;
            }
         }

         return true;
      }

      /// <summary>
      /// Needs only the online model. It adds exactly one item for the PLC program change object
      /// and lets the diff rules adjust it.
      /// </summary>
      public bool DiffPlcProgramChange()
      {
         if (m_OnlineModel == null) return false;

         IObjectDescription plcProgramChange = m_OnlineModel.GetPlcProgramChange();

         // With no program change object online, nothing is added and the call still succeeds.
         if (plcProgramChange == null) return true;

         // The id must not have an item yet, so a second call throws instead of replacing the
         // item.
         if (m_ContextData.DownloadItems.ContainsKey(plcProgramChange.Id))
         {
            throw new BlockLogicException("Either DiffPlcProgramChange is called twice or someone else has added a DownloadItem for PLCProgramChange!");
         }

         // The starting state comes from IsSwUp2Date. The rules below may then refine the item.
         IPlusDownloadItem downloadItem = CreatePlcProgramChangeDownloadItem(plcProgramChange);

         m_ContextData.DownloadItems.Add(plcProgramChange.Id, downloadItem);

         // The item is added before the rules run, so a rule sees it both as an argument and in
         // the context's DownloadItems.
         ApplyPlcProgramChangeDiffRules(downloadItem);
         return true;
      }

      /// <summary>
      /// Applies diff rules on program units.
      /// Program units which are equal for download are moved from the different to the equal ones.
      /// </summary>
      /// <returns>False on error cases</returns>
      public bool DiffProgramUnits()
      {
         // MatchProgramUnits must have run first so that every different unit has a download item.
         if (m_OfflineModel == null || m_OnlineModel == null)
            return false;

         IHwcnMethodFacade hwcnFacade = HwcnMethodFacade.Create(m_OfflineModel.Target.GetWorkingContext());
         // The offline target's culture list is materialised once and passed to every unit
         // comparison.
         IList<CultureInfo> cultures = hwcnFacade.GetTargetCultureList(m_OfflineModel.Target).ToList();

         VelvoTroContentFactory contentFactory = m_Context.PlcContentFactory;
         VelvoTroContentInfo onlineContent = contentFactory.CreatePlcContent(m_Context.LoadContextData.OnlineModel);
         // Both content infos are built once per call, outside the loop, from the online and
         // offline models.
         VelvoTroContentInfo offlineContent = contentFactory.CreatePlcContent(m_Context.LoadContextData.OfflineModel);

         // The core extension facade is cast to ICoreExtensionServiceFacade, which throws
         // InvalidCastException if it is of another type.
         ISplSwUnitPlcEntityAccess unitAccess = ((ICoreExtensionServiceFacade)m_Context.CoreExtensionFacade).GetUnitService<ISplSwUnitPlcEntityAccess>(m_Context.LoadConnection.OfflineTarget);

         // Loops over a snapshot because DifferentProgramUnits is changed inside the loop.
         Dictionary<OnlineID, IProgramUnitDescription> units = new Dictionary<OnlineID, IProgramUnitDescription>(DifferentProgramUnits);

         foreach (var item in units)
         {
            bool isEqual = false;
            IProgramUnitDescription onlineUnit;
            // A unit is compared only when the online model has a unit under the same key. The
            // comparison passes the unit name, both target entities (null when a content info is
            // null) and the cultures.
            if (m_OnlineModel.OnlineProgramUnits.TryGetValue(item.Key, out onlineUnit))
            {
               isEqual = unitAccess.IsEqualForDownload(item.Value.Name,
                                                       offlineContent?.GetEntity(EntityInstanceRid.TargetId),
                                                       onlineContent?.GetEntity(EntityInstanceRid.TargetId),
                                                       cultures);
            }

            if (isEqual)
            {
               EqualProgramUnits.Add(item.Key, item.Value);
               DifferentProgramUnits.Remove(item.Key);
               ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[item.Key]).m_CompareState = PlusDownloadCompareState.EQUAL;
               m_ContextData.DownloadItems[item.Key].Action = m_ContextData.Command == PlusDownloadCommand.UPLOAD ? PlusDownloadAction.OVERWRITE : PlusDownloadAction.SKIP;
            }
         }

         return true;
      }

      /// <summary>
      /// When the software is up to date, the item is EQUAL with action NONE. Otherwise it is
      /// DIFFERENT with description LTR_CHANGED and action OVERWRITE.
      /// </summary>
      private IPlusDownloadItem CreatePlcProgramChangeDownloadItem(IObjectDescription plcProgramChange)
      {
         if (m_ContextData.IsSwUp2Date)
         {
            return new PlusLoadContextData.PlusDownloadPlcAdditionalItems(plcProgramChange.Id,
                                                                          PlusDownloadCompareState.EQUAL,
                                                                          PlusDownloadCompareDescription.NONE,
                                                                          PlusDownloadSyncDescription.NONE,
                                                                          PlusDownloadAction.NONE);
         }
         else
         {
            return new PlusLoadContextData.PlusDownloadPlcAdditionalItems(plcProgramChange.Id,
                                                                          PlusDownloadCompareState.DIFFERENT,
                                                                          PlusDownloadCompareDescription.LTR_CHANGED,
                                                                          PlusDownloadSyncDescription.NONE,
                                                                          PlusDownloadAction.OVERWRITE);
         }
      }

      /// <summary>
      /// apply match and diff rules on tags
      /// This method is a merge of MatchTags and DiffTags. In the past we test tagareas in
      /// offline and online model but because we pass areas to the device we don't need it anymore
      /// Instead we will remove an area if its similar to the online one. And if it doesn't exist offline,
      /// we have to delete it by downloading an empty area.
      /// </summary>
      /// <returns>False on error cases</returns>
      public bool DiffTags()
      {
         // 1. Collect available areas in offline repository
         Dictionary<Automation.DomainServices.SimaticAddressRange, OnlineID> onlineAreas = GetTagAreasRids();

         // 2. Iterate over online areas and find their absence/existence in the offline data
         // and write necessary information to download items and attribute them an action to perform
         foreach (OnlineID onlineId in onlineAreas.Values)
         {
            // Every area rid is first set to DIFFERENT/OVERWRITE, updating an existing item or
            // adding a PlusDownloadArea. This guarantees the indexer lookups in the next loop.
            if (m_ContextData.DownloadItems.ContainsKey(onlineId))
            {
               ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[onlineId]).m_CompareState = PlusDownloadCompareState.DIFFERENT;
               m_ContextData.DownloadItems[onlineId].Action = PlusDownloadAction.OVERWRITE;
            }
            else
            {
               m_ContextData.DownloadItems.Add(onlineId, new PlusLoadContextData.PlusDownloadArea(onlineId, PlusDownloadCompareState.DIFFERENT, PlusDownloadCompareDescription.NONE, PlusDownloadSyncDescription.NONE, PlusDownloadAction.OVERWRITE));
            }
         }

         // 3. Start diff process for each area:
         // Use the area as query to the data while keeping it as primary key of the resulting data
         foreach (Automation.DomainServices.SimaticAddressRange area in onlineAreas.Keys)
         {
            // An area whose tag rules all pass becomes EQUAL, with OVERWRITE for UPLOAD and SKIP
            // otherwise. Any other area stays DIFFERENT/OVERWRITE.
            if (ApplyTagsDiffRules(area))
            {
               ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[onlineAreas[area]]).m_CompareState = PlusDownloadCompareState.EQUAL;
               m_ContextData.DownloadItems[onlineAreas[area]].Action = m_ContextData.Command == PlusDownloadCommand.UPLOAD ? PlusDownloadAction.OVERWRITE : PlusDownloadAction.SKIP;
            }
         }
         // Tag tables are matched and then diffed here. DiffTagTables depends on the
         // DifferentTagTables that MatchTagTables fills.
         MatchTagTables();
         DiffTagTables();

         return true;
      }

      /// <summary>
      /// Diffs additional tags referenced by _VS_INFO_CONSTANTS_GLOBAL_USER.
      /// That specific input structure can contain multiple MR2 and OMS sources.
      /// </summary>
      /// <returns>True on success</returns>
      public bool DiffConstants()
      {
         // Does nothing when constants are not part of the download, which matches MatchConstants
         // creating no items in that case.
         if (!m_Context.LoadContextData.MddServiceDownload.ConstantObjects)
         {
            return true; // cscd downloads do not contain global constants so skip this step
         }

         // Only constants items left DIFFERENT by the match steps are considered. The loop changes
         // item fields but never adds or removes entries, so the lazy query over Values can be
         // enumerated while it runs.
         IEnumerable<IPlusDownloadItem> globalConstUserInfos =
             m_ContextData.DownloadItems.Values.Where(obj => obj is PlusLoadContextData.PlusDownloadConstants
                                                       && (obj.CompareState == PlusDownloadCompareState.DIFFERENT));
         foreach (var globalConstInfo in globalConstUserInfos)
         {
            // The protection-level and system constants rids are always set to EQUAL/SKIP.
            if (globalConstInfo.Id == (OnlineID)m_Context.RidService.GetEsInfoRid(EsSourceInfoShape.GlobalConstantsGlobalProtectionLevel)
                || globalConstInfo.Id == (OnlineID)m_Context.RidService.GetEsInfoRid(EsSourceInfoShape.GlobalConstantsSystem)) // V12.0 doesn't use these model entries anymore, but lower ES versions do
            {
               ((PlusLoadContextData.PlusDownloadItem)globalConstInfo).m_CompareState = PlusDownloadCompareState.EQUAL;
               globalConstInfo.Action = PlusDownloadAction.SKIP;
            }
            else if (!m_DocumentRidManager.IsDocumentContainerEsSourceInfoRid(globalConstInfo.Id))
            {
               Automation.OMSPlus.Managed.Object onlineGCT = m_ContextData.OnlineModel.GetOnlineObject(globalConstInfo.Id);

               // The online timestamp is read from attribute id 2453 of the online object.
               DateTime onlineTS = OmsPlusBlockUtilities.GetTimestampAttribute(onlineGCT, 2453u);
               // Starts at tick 0 UTC. It is only left there if the older path returns that value.
               var offLineTS = new DateTime(0L, DateTimeKind.Utc);

               // This branch tests the ES functionality level, not the language level the
               // constructor uses. At 12 or higher, the offline time comes from the tag service
               // and is raised to at least ConvertPLCToESTime(0) when it is earlier.
               if (m_Context.InternalFeatureSet.GetESFunctionalityLevel().Major >= 12)
               {
                  offLineTS = m_Context.TagService.GetLoadRelevantModifiedTimeForConstants(m_Context.LoadConnection.OfflineTarget);

                  if (offLineTS < DateTimeExtensions.ConvertPLCToESTime(0))
                  {
                     offLineTS = DateTimeExtensions.ConvertPLCToESTime(0);
                  }
               }
               else
               {
                  var workingContext = m_Context.WorkingContext;
                  OMSPlusGlobalConst gctObject = new OMSPlusGlobalConst(workingContext,
                                                                        m_Context.LoadConnection.OfflineTarget);
                  System.Collections.IList gctList = gctObject.GetGlobalConstants(m_Context.LoadConnection.OfflineTarget);
                  // Below level 12, the offline time is taken from the global constants list of
                  // the offline target.
                  offLineTS = gctList.GetTimestampForControllerTags();
               }

               // DateTime equality compares ticks only, so the Kind does not affect the result.
               // When the times are unequal, the item keeps DIFFERENT/OVERWRITE.
               if (offLineTS.AddMilliseconds(0) == onlineTS)
               {
                  ((PlusLoadContextData.PlusDownloadItem)globalConstInfo).m_CompareState = PlusDownloadCompareState.EQUAL;
                  globalConstInfo.Action = PlusDownloadAction.SKIP;
               }
            }
         }
         return true;
      }

      /// <summary>
      /// Needs MatchDocuments to have run. It gives documents their storage keys, marks equal
      /// documents, and may set the marker to SKIP.
      /// </summary>
      public bool DiffDocuments()
      {
         if (m_OfflineModel == null || m_OnlineModel == null)
            return false;

         if (m_OfflineModel.OfflineDocuments == null)
         {
            return true;
         }

         // The order matters: different documents take over their online keys, online-only keys
         // are reserved next, and offline-only documents then get the lowest keys still free.
         HashSet<uint> usedKeys = HandleDifferentDocuments();

         AddOnlineOnlyDocumentKeys(usedKeys);
         AssignNotUsedKeysToOfflineOnlyDocuments(usedKeys);

         // When every document item is SKIP, including when there are none, an OVERWRITE marker is
         // set to SKIP/EQUAL.
         if (AllDocumentsAreIgnored())
         {
            SetDocumentContainerFromOverwriteToIgnore();
         }

         return true;
      }

      /// <summary>
      /// Changes the marker only if its action is OVERWRITE. A DOWNLOAD or DELETE marker is left
      /// alone.
      /// </summary>
      private void SetDocumentContainerFromOverwriteToIgnore()
      {
         OnlineRid documentContainerRid = m_DocumentRidManager.GetDocumentContainerEsSourceInfoRid();
         if (m_ContextData.DownloadItems.TryGetValue(documentContainerRid, out IPlusDownloadItem result)
             && result.Action == PlusDownloadAction.OVERWRITE)
         {
            result.Action = PlusDownloadAction.SKIP;
            ((PlusLoadContextData.PlusDownloadItem)result).m_CompareState = PlusDownloadCompareState.EQUAL;
         }
      }

      /// <summary>
      /// True when every document item has SKIP. This is also true when there are no document
      /// items, because All on an empty sequence returns true.
      /// </summary>
      private bool AllDocumentsAreIgnored()
      {
         return m_ContextData.DownloadItems.Values
             .Where(downloadItem => downloadItem is PlusLoadContextData.PlusDownloadDocument)
             .All(x => x.Action == PlusDownloadAction.SKIP);
      }

      /// <summary>
      /// Example: used keys {0,1,3} and two offline-only documents. The first document tries 0 and
      /// 1 (both taken), then 2, which is free, so it gets key 2 and the counter moves to 3. The
      /// second tries 3, which is taken, then 4, which is free, so it gets 4.
      /// </summary>
      private void AssignNotUsedKeysToOfflineOnlyDocuments(HashSet<uint> usedKeys)
      {
         uint notUsedKey = 0;
         foreach (VelvoTroDocument offlineDocument in OfflineOnlyDocuments.Values)
         {
            // HashSet.Add returns false for a taken key and also reserves the key it accepts, so
            // no two documents get the same one.
            while (!usedKeys.Add(notUsedKey))
            {
               notUsedKey++;
            }
            offlineDocument.Key = notUsedKey;
            notUsedKey++;
         }
      }

      private void AddOnlineOnlyDocumentKeys(HashSet<uint> usedKeys)
      {
         // OnlineOnly documents are already on the PLC. Downloads will delete them.
         // To avoid key collisions with both other OnlineOnly, DifferentDocuments
         // and OfflineOnly Documents these keys will be added to the usedKeys.
         foreach (VelvoTroDocument onlineOnlyDocument in OnlineOnlyDocuments.Values)
         {
            // HashSet.Add ignores a key that is already reserved, so duplicate online keys are
            // harmless here.
            usedKeys.Add(onlineOnlyDocument.Key);
         }
      }

      /// <summary>
      /// For each different document that has an online twin under the same key, the online key is
      /// written onto the offline document and reserved. If the fingerprints are equal, the
      /// document also leaves DifferentDocuments and its item becomes EQUAL.
      /// </summary>
      private HashSet<uint> HandleDifferentDocuments()
      {
         var usedKeys = new HashSet<uint>();// this will be returned to ensure so usedKeys won't be used twice

         // documents are stored by their name and their _VS_Source RID,
         // that's why here in all cases the offline key should be taken.
         IEnumerable<KeyValuePair<OnlineID, VelvoTroDocument>> differentDocs
             = new Dictionary<OnlineID, VelvoTroDocument>(DifferentDocuments);

         foreach (KeyValuePair<OnlineID, VelvoTroDocument> document in differentDocs)
         {
            if (TryGetOnlineDocument(document.Key, out VelvoTroDocument onlineDocument))
            {
               // The key is copied even when the documents turn out to differ, so an overwrite
               // keeps the storage key the PLC already uses.
               document.Value.Key = onlineDocument.Key;
               usedKeys.Add(onlineDocument.Key);

               // An equal document is not stored in any equal collection. Only its download item
               // records the result.
               if (IsEqual(document.Value, onlineDocument))
               {
                  DifferentDocuments.Remove(document.Key);
                  SetToEqual(document);
               }
            }
         }

         return usedKeys;
      }

      private bool TryGetOnlineDocument(OnlineID onlineId, out VelvoTroDocument onlineDocument)
      {
         // Looks up the online document under the same id that was built from the offline
         // document.
         return m_OnlineModel.OnlineDocuments.TryGetValue(onlineId, out onlineDocument);
      }

      /// <summary>
      /// If documents are exactly the same it's unneccesary to deal with them anymore.
      /// </summary>
      /// <param name="document">Exactly same offline document</param>
      private void SetToEqual(KeyValuePair<OnlineID, VelvoTroDocument> document)
      {
         ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[document.Key]).m_CompareState = PlusDownloadCompareState.EQUAL;
         // The item for this key must exist. The action is OVERWRITE for UPLOAD and SKIP
         // otherwise.
         m_ContextData.DownloadItems[document.Key].Action 
            = m_ContextData.Command == PlusDownloadCommand.UPLOAD 
                  ? PlusDownloadAction.OVERWRITE 
                  : PlusDownloadAction.SKIP;
      }

      /// <summary>
      /// Only fingerprints whose Id exists on both sides are compared, and an Id on one side only
      /// does not affect the result. Example: left {A,B} and right {B,C} compares only B. With no
      /// common Id, the result is true.
      /// </summary>
      private bool IsEqual(VelvoTroDocument left, VelvoTroDocument right)
      {
         bool result = true;
         // ToDictionary throws ArgumentException if the left document has two fingerprints with
         // the same Id.
         var leftFps = left.FingerprintInfoContainer.FingerprintInfos.ToDictionary(x => x.Id, x => x);

         foreach (IFingerprintInfo rightFp in right.FingerprintInfoContainer.FingerprintInfos)
         {
            if (leftFps.TryGetValue(rightFp.Id, out IFingerprintInfo leftFp))
            {
               result &= CompareFingerprintInfos(leftFp, rightFp);
            }
         }

         return result;
      }

      /// <summary>
      /// Marks as equal the items the unit filter rules exclude from a unit download. It needs the
      /// Match and Diff steps to have run, because it changes their download items by id.
      /// </summary>
      public bool FilterUnit()
      {
         if (m_OfflineModel == null || m_OnlineModel == null)
            return false;

         // A complete upgrade download or a whole-software download keeps every item, so nothing
         // is filtered.
         if (m_Context.UpgradeDownloadType == DownloadType.CompleteUpgradeDownload || m_ContextData.UnitLoadContext.IsDownloadWholeSW)
            return true;

         // Blocks in the returned set are never filtered out by FilterUnitBlockList, whatever the
         // block rules say.
         HashSet<IBlockDescription> blacklist = m_UnitFilterRules.AdaptLoadItemsForUnitDownload(OnlyOfflineBlocks, OnlyOnlineBlocks);

         // Different, online-only and offline-only collections are each filtered in turn, for
         // blocks, events, tag tables, units and documents alike.
         FilterUnitBlockList(DifferentBlocks, blacklist);
         FilterUnitBlockList(OnlyOnlineBlocks, blacklist);
         FilterUnitBlockList(OnlyOfflineBlocks, blacklist);
         FilterUnitEventList(DifferentEvents);
         FilterUnitEventList(OnlyOnlineEvents);
         FilterUnitEventList(OnlyOfflineEvents);

         // The same area table as in DiffTags is rebuilt, and FilterUnitTagArea needs the items
         // DiffTags created for those rids.
         Dictionary<Automation.DomainServices.SimaticAddressRange, OnlineID> onlineAreas = GetTagAreasRids();

         foreach (Automation.DomainServices.SimaticAddressRange area in onlineAreas.Keys)
         {
            FilterUnitTagArea(area, onlineAreas[area]);
         }

         // Needs the user constants item, which MatchConstants creates when constants are part of
         // the download.
         FilterUnitConstants(m_Context.RidService.GetEsInfoRid(EsSourceInfoShape.GlobalConstantsUser));

         FilterUnitTagTableList(DifferentTagTables);
         FilterUnitTagTableList(OnlyOnlineTagTables);
         FilterUnitTagTableList(OnlyOfflineTagTables);
         FilterUnitList(DifferentProgramUnits);
         FilterUnitList(OnlyOnlineProgramUnits);
         FilterUnitList(OnlyOfflineProgramUnits);
         FilterUnitDocumentList(DifferentDocuments);
         FilterUnitDocumentList(OnlineOnlyDocuments);
         FilterUnitDocumentList(OfflineOnlyDocuments);

         // Runs last because it reads the document actions that FilterUnitDocumentList has just
         // set.
         FilterUnitEsSourceInfoForDocuments();

         return true;
      }

      #region Rules

      /// <summary>
      /// Applies the defined match rules for blocks on the given block description.
      /// </summary>
      /// <returns>True or false whether the online and offline object matched or not.</returns>
      private bool ApplyMatchRules(IBlockDescription block)
      {
         // Both objects are looked up by the same id, and all match rules must return true for the
         // pair to count as matched.
         if (block == null)
            throw new ArgumentNullException(nameof(block));

         var offlineBlock = m_OfflineModel.GetOfflineObject(block.Id);
         var onlineBlock = m_OnlineModel.GetOnlineObject(block.Id);

         // GetInvocationList returns the subscribed rules in order. Calling each one separately
         // lets the loop check every result, whereas invoking the multicast delegate directly
         // would return only the last rule's result.
         foreach (MatchRuleDelegate rule in this.m_MatchRuleDelegate.GetInvocationList())
         {
            if (!rule(offlineBlock, onlineBlock))
               return false;
         }

         return true;
      }

      /// <summary>
      /// Applies the defined diff rules for blocks on the given block description.
      /// </summary>
      /// <returns>True or false whether the online and offline object diff or not.</returns>
      private bool ApplyDiffRules(IBlockDescription block)
      {
         // Both sides are looked up by the block id, as in ApplyMatchRules.
         if (block == null)
            throw new ArgumentNullException(nameof(block));

         var offlineBlock = m_OfflineModel.GetOfflineObject(block.Id);
         var onlineBlock = m_OnlineModel.GetOnlineObject(block.Id);

         // Store result of last rule
         bool res = true;

         // Example: CompareLoadRelevant returns true, so the chain continues. CheckDbWritDbl then
         // returns false with res false, so the block is different. A rule returning false with
         // res true ends the chain as equal. If no rule stops the chain, the block is equal.
         foreach (DiffRuleDelegate rule in this.m_DiffRuleDelegate.GetInvocationList())
         {
            if (!rule(offlineBlock, onlineBlock, out res))
               return res;
         }

         return true;
      }

      /// <summary>
      /// Gets a table of all possible tag scopes/areas/address ranges
      /// for a controller, with the corresponding OnlineRids of each area
      /// </summary>
      /// <returns>Tag areas</returns>
      private Dictionary<Automation.DomainServices.SimaticAddressRange, OnlineID> GetTagAreasRids()
      {
         // A new table is built on each call. Retentive, counting and timer memory always map to
         // rids 80, 81 and 82.
         Dictionary<Automation.DomainServices.SimaticAddressRange, OnlineID> onlineAreas = new Dictionary<Automation.DomainServices.SimaticAddressRange, OnlineID>();
         onlineAreas.Add(Automation.DomainServices.SimaticAddressRange.RetentiveMemory, (OnlineRid)80u);
         onlineAreas.Add(Automation.DomainServices.SimaticAddressRange.CoutingMemory, (OnlineRid)81u);
         onlineAreas.Add(Automation.DomainServices.SimaticAddressRange.TimerMemory, (OnlineRid)82u);
         // S7 timers (rid 84) are added only when MaxT is above 0, and S7 counters (rid 83) only
         // when MaxC is above 0. Example: MaxT 0 and MaxC 5 gives four areas.
         if (m_ContextData.MddServiceEdit.MaxT > 0)
            onlineAreas.Add(Automation.DomainServices.SimaticAddressRange.S7TimerMemory, (OnlineRid)84u);
         if (m_ContextData.MddServiceEdit.MaxC > 0)
            onlineAreas.Add(Automation.DomainServices.SimaticAddressRange.S7CounterMemory, (OnlineRid)83u);
         return onlineAreas;
      }

      private void FilterUnitBlockList(List<IBlockDescription> blockList, HashSet<IBlockDescription> blackList)
      {
         // Loops over a copy because blockList is changed inside the loop.
         List<IBlockDescription> loopArray = new List<IBlockDescription>(blockList);
         foreach (IBlockDescription item in loopArray)
         {
            if (!blackList.Contains(item))
            {
               var offlineBlock = m_OfflineModel.GetOfflineObject(item.Id);
               var onlineBlock = m_OnlineModel.GetOnlineObject(item.Id);

               // The first rule that returns true decides. The block moves to EqualBlocks, leaves
               // the list it came from, gets an EQUAL item and is recorded in FilteredOutBlocks
               // with its type and id. The break stops the remaining rules.
               foreach (FilterUnitBlockRuleDelegate rule in this.m_FilterUnitBlockRuleDelegate.GetInvocationList())
               {
                  if (rule(offlineBlock, onlineBlock))
                  {
                     EqualBlocks.Add(item);
                     blockList.Remove(item);
                     ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[item.Id]).m_CompareState = PlusDownloadCompareState.EQUAL;
                     m_ContextData.DownloadItems[item.Id].Action = m_ContextData.Command == PlusDownloadCommand.UPLOAD ? PlusDownloadAction.OVERWRITE : PlusDownloadAction.SKIP;

                     m_ContextData.UnitLoadContext.FilteredOutBlocks.Add(
                         new ValueTuple<BlockClass, OnlineID>(item.Type, item.Id));
                     break;
                  }
               }
            }
         }
      }

      private void FilterUnitEventList(List<IObjectDescription> eventList)
      {
         // Loops over a copy because eventList is changed inside the loop. Unlike blocks, events
         // have no blacklist.
         List<IObjectDescription> loopArray = new List<IObjectDescription>(eventList);

         foreach (IObjectDescription item in loopArray)
         {
            var offlineObject = m_OfflineModel.GetOfflineObject(item.Id);
            var onlineObject = m_OnlineModel.GetOnlineObject(item.Id);

            // The first rule that returns true moves the event to EqualEvents with an EQUAL item,
            // using OVERWRITE for UPLOAD and SKIP otherwise.
            foreach (FilterUnitEventRuleDelegate rule in this.m_FilterUnitEventRuleDelegate.GetInvocationList())
            {
               if (rule(offlineObject, onlineObject))
               {
                  EqualEvents.Add(item);
                  eventList.Remove(item);
                  ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[item.Id]).m_CompareState = PlusDownloadCompareState.EQUAL;
                  m_ContextData.DownloadItems[item.Id].Action = m_ContextData.Command == PlusDownloadCommand.UPLOAD ? PlusDownloadAction.OVERWRITE : PlusDownloadAction.SKIP;
                  break;
               }
            }

         }
      }

      private void FilterUnitTagArea(Automation.DomainServices.SimaticAddressRange area, OnlineID rid)
      {
         bool compareState = true;
         // The first rule that reports a decision wins. Its filterState true gives EQUAL, and
         // false gives DIFFERENT/OVERWRITE. If no rule decides, the item keeps the state DiffTags
         // left.
         foreach (FilterUnitTagRuleDelegate rule in this.m_FilterUnitTagRuleDelegate.GetInvocationList())
         {
            if (rule(area, out compareState))
            {
               if (compareState)
               {
                  ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[rid]).m_CompareState = PlusDownloadCompareState.EQUAL;
                  m_ContextData.DownloadItems[rid].Action = m_ContextData.Command == PlusDownloadCommand.UPLOAD ? PlusDownloadAction.OVERWRITE : PlusDownloadAction.SKIP;
               }
               else
               {
                  ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[rid]).m_CompareState = PlusDownloadCompareState.DIFFERENT;
                  m_ContextData.DownloadItems[rid].Action = PlusDownloadAction.OVERWRITE;
               }

               break;
            }
         }
      }

      private void FilterUnitConstants(OnlineID rid)
      {
         bool compareState = true;
         // Same decision pattern as the tag areas, applied to the user constants item.
         foreach (FilterUnitConstantRuleDelegate rule in this.m_FilterUnitConstantRuleDelegate.GetInvocationList())
         {
            if (rule(out compareState))
            {
               if (compareState)
               {
                  ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[rid]).m_CompareState = PlusDownloadCompareState.EQUAL;
                  m_ContextData.DownloadItems[rid].Action = m_ContextData.Command == PlusDownloadCommand.UPLOAD ? PlusDownloadAction.OVERWRITE : PlusDownloadAction.SKIP;
               }
               else
               {
                  ((PlusLoadContextData.PlusDownloadItem)m_ContextData.DownloadItems[rid]).m_CompareState = PlusDownloadCompareState.DIFFERENT;
                  m_ContextData.DownloadItems[rid].Action = PlusDownloadAction.OVERWRITE;
               }

               break;
            }
         }
      }

      private void FilterUnitTagTableList(Dictionary<OnlineID, VelvoTroTagTable> tagTables)
      {
         // Loops over a copy because the passed dictionary is changed inside the loop.
         Dictionary<OnlineID, VelvoTroTagTable> loopArray = new Dictionary<OnlineID, VelvoTroTagTable>(tagTables);

         foreach (var item in loopArray)
         {
            // TryGetValue leaves the out value null when the key is absent, so a rule receives
            // null for the side that lacks the table.
            m_OfflineModel.OfflineTagTables.TryGetValue(item.Key, out VelvoTroTagTable offlineTagTable);
            m_OnlineModel.OnlineTagTables.TryGetValue(item.Key, out VelvoTroTagTable onlineTagTable);

            foreach (FilterUnitTagTableRuleDelegate rule in this.m_FilterUnitTagTableRuleDelegate.GetInvocationList())
            {
               // Every rule that returns true moves the table. It is added to EqualTagTables,
               // removed from its source dictionary, and its item set to EQUAL.
               if (rule(offlineTagTable, onlineTagTable))
               {
                  EqualTagTables.Add(item.Key, item.Value);
                  tagTables.Remove(item.Key);
                  var dlItem = m_ContextData.DownloadItems[item.Key];
                  ((PlusLoadContextData.PlusDownloadItem)dlItem).m_CompareState = PlusDownloadCompareState.EQUAL;
                  dlItem.Action = m_ContextData.Command == PlusDownloadCommand.UPLOAD ? PlusDownloadAction.OVERWRITE : PlusDownloadAction.SKIP;
               }
            }
         }
      }

      private void FilterUnitDocumentList(IEnumerable<KeyValuePair<OnlineID, VelvoTroDocument>> documentsToFilter)
      {
         // The dictionary itself is iterated because only item actions change, not the
         // dictionary's entries.
         foreach (KeyValuePair<OnlineID, VelvoTroDocument> item in documentsToFilter)
         {
            m_OfflineModel.OfflineDocuments.TryGetValue(item.Key, out VelvoTroDocument offlineDocument);
            m_OnlineModel.OnlineDocuments.TryGetValue(item.Key, out VelvoTroDocument onlineDocument);

            foreach (FilterUnitDocumentsDelegate rule in this.m_FilterUnitDocumentsDelegate.GetInvocationList())
            {
               // A true result only sets SKIP, and only when an item exists for the key. The
               // compare state and the document dictionaries stay unchanged.
               if (rule(offlineDocument, onlineDocument))
               {
                  if (m_ContextData.DownloadItems.ContainsKey(item.Key))
                  {
                     m_ContextData.DownloadItems[item.Key].Action = PlusDownloadAction.SKIP;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Runs only for a partial unit download on a platform that supports units. A whole-software
      /// or whole-unit download leaves the marker unchanged.
      /// </summary>
      private void FilterUnitEsSourceInfoForDocuments()
      {
         // EsSourceInfo entry for document container is only a marker to identify the individual document entries within the group of global constants.
         // When there are no document entries downloaded anymore, this EsSourceInfo entry has to be deleted, too
         if (!m_ContextData.UnitLoadContext.IsSupportUnit || m_ContextData.UnitLoadContext.IsDownloadWholeSW || m_ContextData.UnitLoadContext.IsDownloadWholeUnits || !m_ContextData.UnitLoadContext.IsUnitDownload)
            return;

         // Lazy query over the constants items not already set to SKIP. The loop changes only an
         // item's action, so no entries are added or removed while it runs.
         var downloadItems = m_ContextData.DownloadItems.Values.Where(obj => obj is PlusLoadContextData.PlusDownloadConstants
                                                               && !(obj.Action == PlusDownloadAction.SKIP));

         foreach (var downloadItem in downloadItems)
         {
            // Only ids that are OnlineRid values can be the marker, so other OnlineID kinds are
            // passed over.
            if (!(downloadItem.Id is OnlineRid id))
            {
               continue;
            }

            if (!(m_DocumentRidManager.IsDocumentContainerEsSourceInfoRid(id)))
            {
               continue;
            }

            // The marker is set to SKIP only when every document item is SKIP after
            // FilterUnitDocumentList.
            bool allDocumentsIgnored = AllDocumentsAreIgnored();

            if (allDocumentsIgnored)
            {
               m_ContextData.DownloadItems[downloadItem.Id].Action = PlusDownloadAction.SKIP;
            }
         }
      }

      private void FilterUnitList(Dictionary<OnlineID, IProgramUnitDescription> units)
      {
         // Loops over a copy because the passed dictionary is changed inside the loop.
         Dictionary<OnlineID, IProgramUnitDescription> loopArray = new Dictionary<OnlineID, IProgramUnitDescription>(units);

         foreach (KeyValuePair<OnlineID, IProgramUnitDescription> item in loopArray)
         {
            // A side without the unit gets null, so a rule sees null for the missing side.
            m_OfflineModel.OfflineProgramUnits.TryGetValue(item.Key, out IProgramUnitDescription offUnitDesc);
            m_OnlineModel.OnlineProgramUnits.TryGetValue(item.Key, out IProgramUnitDescription onlineUnitDesc);

            foreach (FilterUnitRuleDelegate rule in this.m_FilterUnitRuleDelegate.GetInvocationList())
            {
               // Every rule that returns true moves the unit. It is added to EqualProgramUnits,
               // removed from its source dictionary, and its item set to EQUAL.
               if (rule(offUnitDesc, onlineUnitDesc))
               {
                  EqualProgramUnits.Add(item.Key, item.Value);
                  units.Remove(item.Key);
                  var dlItem = m_ContextData.DownloadItems[item.Key];
                  ((PlusLoadContextData.PlusDownloadItem)dlItem).m_CompareState = PlusDownloadCompareState.EQUAL;
                  dlItem.Action = m_ContextData.Command == PlusDownloadCommand.UPLOAD ? PlusDownloadAction.OVERWRITE : PlusDownloadAction.SKIP;
               }
            }
         }
      }

      /// <summary>
      /// Applies the defined rules for events on the given event description.
      /// </summary>
      /// <returns>True or false whether the online and offline object diff or not.</returns>
      private bool ApplyEventDiffRules(IObjectDescription eventDesc)
      {
         // The offline event is looked up by name and the online event by id.
         if (eventDesc == null)
            throw new ArgumentNullException(nameof(eventDesc));

         // Get both objects
         var offlineBlock = m_OfflineModel.GetOfflineEvent(eventDesc.Name);
         var onlineBlock = m_OnlineModel.GetOnlineObject(eventDesc.Id);


         // Store result of last rule
         bool res = true;

         // Same stop-and-answer rule as ApplyDiffRules: the first rule that returns false supplies
         // res as the result, and if none stops the chain the event is equal.
         foreach (DiffRuleDelegate rule in this.m_DiffRuleEventsDelegate.GetInvocationList())
         {
            if (!rule(offlineBlock, onlineBlock, out res))
               return res;
         }

         return true;
      }

      private bool ApplyTagsDiffRules(Automation.DomainServices.SimaticAddressRange area)
      {
         // The first rule that returns false leaves the area different. If every rule passes, the
         // area is equal.
         foreach (DiffRuleTagsDelegate rule in this.m_DiffRuleTagsDelegate.GetInvocationList())
         {
            if (!rule(this.m_Context, area))
               return false;
         }

         return true;
      }

      private void ApplyPlcProgramChangeDiffRules(IPlusDownloadItem downloadItem)
      {
         // The chain stops at the first rule that returns false. This method does not change the
         // item itself.
         Delegate[] rules = this.m_diffRulePlcProgramChangeDelegate.GetInvocationList();

         foreach (DiffRulePlcProgramChangeDelegate rule in rules)
         {
            if (!rule(this.m_Context, downloadItem))
               return;
         }
      }

      /// <summary>
      /// Both disabled counts as equal, and exactly one enabled counts as different. When both are
      /// enabled, both invalid counts as equal, differing validity counts as different, and when
      /// both are valid the byte data decides. Example: enabled and valid on both sides with the
      /// same bytes gives true.
      /// </summary>
      private bool CompareFingerprintInfos(IFingerprintInfo fingerprintInfos1, IFingerprintInfo fingerprintInfos2)
      {
         if (!fingerprintInfos1.IsEnabled && !fingerprintInfos2.IsEnabled)
         {
            return true; // both are disabled, so they are equal
         }

         bool bothEnabled = fingerprintInfos1.IsEnabled && fingerprintInfos2.IsEnabled;

         if (bothEnabled && (!fingerprintInfos1.IsValid && !fingerprintInfos2.IsValid))
         {
            return true; // both are invalid, so they are equal
         }

         return bothEnabled
                && (fingerprintInfos1.IsValid == fingerprintInfos2.IsValid
                    && FingerprintHelper.CompareByteIReadOnlyLists(fingerprintInfos1.Data, fingerprintInfos2.Data));
      }

      #endregion
   }
}
