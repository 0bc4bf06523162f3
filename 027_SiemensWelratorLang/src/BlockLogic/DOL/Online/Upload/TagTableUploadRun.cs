/*
 * Uploads tag tables from a connected PLC into the offline project and then sets the offline
 * load-relevant modification timestamps. Upload first creates or reuses the offline tag tables
 * named in the online entity through RegenerateTagTables. It then transforms the input, output,
 * marker, timer, counter and global-constant areas in that fixed order, stops at the first
 * failure, and writes one log message per affected object. Upload fills m_UploadTagTables and
 * m_UploadedEAMTags, which are read later by the post action it queues and by PostUpload.
 * UpdateOfflineLoadRelevantModifiedTimes consumes the timestamp cache that Upload returns, and
 * fingerprint comparisons between offline and online tables decide whether timestamps are copied
 * or replaced.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload {
    internal class TagTableUploadRun {
        /// <summary>
        /// Message ID recorded in the log dictionary for each tag table when every area transforms
        /// successfully.
        /// </summary>
        private const string c_LoadSuccessfull_ErrorId = "S7BlockSuccessfulLoaded";

        /// <summary>
        /// Message ID recorded in the log dictionary for each requested object when any step of the
        /// upload fails.
        /// </summary>
        private const string c_LoadFailed_ErrorId = "NothingToUpload1";

        /// <summary>
        /// Fixed object IDs for the address areas; TransformArea looks each one up in the client
        /// session's proxy root, and an ID with no object there counts as an empty area, not an
        /// error.
        /// </summary>
        private static readonly Siemens.Welrator.PlcLanguages.Online.OnlineRid c_InputTagsRid = (Siemens.Welrator.PlcLanguages.Online.OnlineRid)80u;

        private static readonly Siemens.Welrator.PlcLanguages.Online.OnlineRid c_OutputTagsRid = (Siemens.Welrator.PlcLanguages.Online.OnlineRid)81u;

        private static readonly Siemens.Welrator.PlcLanguages.Online.OnlineRid c_MarkerTagsRid = (Siemens.Welrator.PlcLanguages.Online.OnlineRid)82u;

        private static readonly Siemens.Welrator.PlcLanguages.Online.OnlineRid c_CounterTagsRid = (Siemens.Welrator.PlcLanguages.Online.OnlineRid)83u;

        private static readonly Siemens.Welrator.PlcLanguages.Online.OnlineRid c_TimerTagsRid = (Siemens.Welrator.PlcLanguages.Online.OnlineRid)84u;

        /// <summary>
        /// Shape used to ask the RID service for the global-constants object ID; unlike the area
        /// IDs above, that ID is resolved at upload time.
        /// </summary>
        private const Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape c_GlobalConstantsInfoShape = Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ConstantsGlobal;

        /// <summary>
        /// Upload compares the actual process state with this value after raising progress, and
        /// reports failure when they are equal.
        /// </summary>
        private const Siemens.Automation.DomainServices.ProcessState c_CanceledProcessState = (Siemens.Automation.DomainServices.ProcessState)2;

        /// <summary>
        /// Maps tag table name to the offline tag table created or reused by RegenerateTagTables;
        /// it is null when the entity carries no tag table data. The post action queued by Upload
        /// reads this field when it runs, not when it is queued.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Siemens.Automation.ObjectFrame.ICoreObject> m_UploadTagTables;

        /// <summary>
        /// Collects only the tags created for the input, output and marker areas; timer, counter
        /// and constant tags are not added. PostUpload groups these tags by their owning tag table.
        /// </summary>
        private System.Collections.Generic.List<Siemens.Automation.DomainServices.IBLTag> m_UploadedEAMTags;

        private readonly Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext m_LoadContext;

        private readonly IPlusUploadContext m_PlusUploadContext;

        /// <summary>
        /// Upload mode fixed per run. SwComplete forces an upload even with an empty selection,
        /// skips the IQM array step and passes no offline tag cache.
        /// </summary>
        private readonly Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum m_UploadAction;

        /// <summary>
        /// Requested objects as handed to Init; null means every tag table in the entity is
        /// requested by RegenerateTagTables.
        /// </summary>
        private System.Collections.Generic.IList<Siemens.Automation.ObjectFrame.ICoreObject> m_ObjectsToUpload;

        private readonly Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare.Helper m_Helper;

        private readonly Siemens.Automation.Basics.IWorkingContext m_WorkingContext;

        private Siemens.Automation.Basics.Collections.Generic.PEDictionary<Siemens.Automation.ObjectFrame.ICoreObject, string> m_LogUploadMessagesDictionary = new Siemens.Automation.Basics.Collections.Generic.PEDictionary<Siemens.Automation.ObjectFrame.ICoreObject, string>();

        internal System.Collections.Generic.IList<Siemens.Automation.ObjectFrame.ICoreObject> ObjectsToUpload => m_ObjectsToUpload;

        internal Siemens.Automation.Basics.Collections.Generic.PEDictionary<Siemens.Automation.ObjectFrame.ICoreObject, string> LogUploadMessagesDictionary => m_LogUploadMessagesDictionary;

        internal TagTableUploadRun(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum uploadAction, Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext loadContext, IPlusUploadContext plusUploadContext, Siemens.Automation.Basics.IWorkingContext workingContext) {
            m_UploadAction = uploadAction;
            m_LoadContext = loadContext;
            m_PlusUploadContext = plusUploadContext;
            m_WorkingContext = workingContext;
            m_Helper = new Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare.Helper();
        }

        /// <summary>
        /// Stores the caller's list itself, so a later Clear empties the caller's list too.
        /// </summary>
        internal void Init(System.Collections.Generic.IList<Siemens.Automation.ObjectFrame.ICoreObject> objectsToUpload) {
            m_ObjectsToUpload = objectsToUpload;
        }

        /// <summary>
        /// Only the selection and the log messages are reset; m_UploadTagTables and
        /// m_UploadedEAMTags keep the previous run's data until the next Upload replaces them, so
        /// PostUpload after Clear still sees old tags.
        /// </summary>
        internal void Clear () {
            if (m_ObjectsToUpload != null) {
                m_ObjectsToUpload.Clear();
            }
            m_LogUploadMessagesDictionary.Clear();
        }

        /// <summary>
        /// Returns true without doing anything when the mode is not SwComplete and nothing was
        /// requested, because result starts as true. modificationTimeCache is only overwritten when
        /// every step succeeds, and addPostAction receives work that must run after the upload, not
        /// immediately.
        /// </summary>
        internal bool Upload(System.Collections.Generic.IDictionary<string, Siemens.Automation.ObjectFrame.ICoreObject> uploadDestination, Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal.VelvoTroEntityInfo entity, Siemens.Welrator.Lang.Load.DOLInternal.GroupStructure.UploadRunIntegration.IGroupProvider groupProvider, Siemens.Welrator.Lang.Online.IDownloadSetService downloadSetService, ref PlusUploadRun.TagModifiedTime modificationTimeCache, System.Action<System.Action> addPostAction) {
            Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator.IPlusTransformatorPrivate plusTransformatorPrivate;
            Siemens.Automation.ObjectFrame.ICoreObject offlineTarget;
            Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.TagLidAmbiguityResolver tagLidAmbiguityResolver;
            Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroEntityAllTagTables entityProvider;
            Siemens.Welrator.PlcLanguages.SplTagService.ITagCache allTags;
            PlusUploadRun.TagModifiedTime value;
            Siemens.Welrator.PlcLanguages.Online.OnlineRid onlineRid;
            System.Collections.Generic.IReadOnlyList<Siemens.Automation.DomainServices.IBLTag> inputTags ;
            System.Collections.Generic.IReadOnlyList<Siemens.Automation.DomainServices.IBLTag> outputTags ;
            System.Collections.Generic.IReadOnlyList<Siemens.Automation.DomainServices.IBLTag> markerTags;
            System.Collections.Generic.IReadOnlyList<Siemens.Automation.DomainServices.IBLTag> timerTags;
            System.Collections.Generic.IReadOnlyList<Siemens.Automation.DomainServices.IBLTag> counterTags;
            System.Collections.Generic.IReadOnlyList<Siemens.Automation.DomainServices.IBLTag> constantTags;
            bool result = true;
            // SwComplete always runs; other modes run only when Init supplied a non-empty
            // selection.
            if (m_UploadAction == Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum.SwComplete || (m_ObjectsToUpload != null && m_ObjectsToUpload.Count > 0)) {
                m_UploadTagTables = null;
                // Reset per run so tags from an earlier Upload are never reprocessed by
                // PostUpload.
                m_UploadedEAMTags = new System.Collections.Generic.List<Siemens.Automation.DomainServices.IBLTag>();
                plusTransformatorPrivate = TransformatorFactory.GetTransformator(m_LoadContext);
                // The new cache carries over only the default tag table time. The area fields are
                // filled through ref by TransformArea and keep default(DateTime) when an area has
                // no online object.
                value = new PlusUploadRun.TagModifiedTime {
                    DefaultTagTable = modificationTimeCache.DefaultTagTable
                };
                offlineTarget = m_LoadContext.LoadConnection.OfflineTarget;
                tagLidAmbiguityResolver = new Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.TagLidAmbiguityResolver(offlineTarget, m_LoadContext.TagService);
                entityProvider = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.PlcContentFactory.GetEntityProvider<Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroEntityAllTagTables>(entity);
                allTags = null;
                // Outside SwComplete, IQM arrays are uploaded first and the offline tag cache is
                // loaded. A false result here skips every area and the tag table regeneration;
                // with SwComplete, allTags stays null and is passed as null to each area.
                if (m_UploadAction != Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum.SwComplete) {
                    result = new TagTableUploadHelper().UploadIqmArrays(m_LoadContext.LoadConnection.ClientSession, new Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService.RidServiceFactory().GetRidService(m_LoadContext.LoadConnection.OnlineTarget), 0);
                    allTags = m_LoadContext.TagService.GetAllTags(offlineTarget);
                }
                if (result) {
                    // Tag tables must exist before any area is transformed, because CreateTags and
                    // CreateConstants receive this dictionary as their destination.
                    RegenerateTagTables(uploadDestination, entity, groupProvider, out m_UploadTagTables);
                    onlineRid = c_InputTagsRid;
                    // Each area runs only if all earlier steps succeeded. For example, if the
                    // output area fails, the marker, timer, counter and constant areas are skipped
                    // and Upload returns false with only input tags collected.
                    result = TransformArea(onlineRid, m_UploadTagTables, plusTransformatorPrivate, downloadSetService, tagLidAmbiguityResolver, entityProvider, allTags, ref value.Input, out inputTags );
                    // Safe even after a failed transform, because TransformArea assigns a fresh
                    // list to its out parameter before anything else.
                    m_UploadedEAMTags.AddRange(inputTags);
                }
                if (result) {
                    onlineRid = c_OutputTagsRid;
                    result = TransformArea(onlineRid, m_UploadTagTables, plusTransformatorPrivate, downloadSetService, tagLidAmbiguityResolver, entityProvider, allTags, ref value.Output, out outputTags);
                    m_UploadedEAMTags.AddRange(outputTags);
                }
                if (result) {
                    onlineRid = c_MarkerTagsRid;
                    result = TransformArea(onlineRid, m_UploadTagTables, plusTransformatorPrivate, downloadSetService, tagLidAmbiguityResolver, entityProvider, allTags, ref value.Marker, out markerTags);
                    m_UploadedEAMTags.AddRange(markerTags);
                }
                if (result) {
                    onlineRid = c_TimerTagsRid;
                    // Timer and counter tags are transformed, but they are not added to
                    // m_UploadedEAMTags, so PostUpload ignores them.
                    result = TransformArea(onlineRid, m_UploadTagTables, plusTransformatorPrivate, downloadSetService, tagLidAmbiguityResolver, entityProvider, allTags, ref value.Timer, out timerTags);
                }
                if (result) {
                    onlineRid = c_CounterTagsRid;
                    result = TransformArea(onlineRid, m_UploadTagTables, plusTransformatorPrivate, downloadSetService, tagLidAmbiguityResolver, entityProvider, allTags, ref value.Counter, out counterTags);
                }
                if (result) {
                    // createConstants switches TransformArea to CreateConstants, which leaves
                    // constantTags as an empty list.
                    onlineRid = m_PlusUploadContext.RidService.GetEsInfoRid(c_GlobalConstantsInfoShape);
                    result = TransformArea(onlineRid, m_UploadTagTables, plusTransformatorPrivate, downloadSetService, tagLidAmbiguityResolver, entityProvider, allTags, ref value.GlobalConstants, out constantTags, createConstants: true);
                }
                if (result) {
                    // On success, every regenerated tag table gets the success ID; if no tables
                    // were regenerated, nothing is logged.
                    if (m_UploadTagTables != null) {
                        foreach (System.Collections.Generic.KeyValuePair<string, Siemens.Automation.ObjectFrame.ICoreObject> item in m_UploadTagTables) {
                            m_LogUploadMessagesDictionary.Add(item.Value, "S7BlockSuccessfulLoaded");
                        }
                    }
                } else if (m_ObjectsToUpload != null) {
                    foreach (Siemens.Automation.ObjectFrame.ICoreObject onlineUploadedObject in m_ObjectsToUpload) {
                        m_LogUploadMessagesDictionary.Add(onlineUploadedObject, "NothingToUpload1");
                    }
                }
                // The cache is committed and the post action queued before cancellation is
                // checked. A cancelled run therefore returns false but still keeps the new
                // timestamps and the queued update.
                if (result) {
                    modificationTimeCache = value;
                    // The delegate reads m_UploadTagTables when it is invoked, so a later Upload
                    // on this instance before the post actions run changes which tables it
                    // updates.
                    addPostAction(delegate {
                        UpdateTagTablesLastModified(entity, m_UploadTagTables);
                    });
                    if (m_LoadContext.DomainServiceProcessState != null) {
                        m_LoadContext.DomainServiceProcessState.IncreaseProgressValue(m_LoadContext.LoadProvider, 1L);
                        // The progress step is counted once per Upload call, however many areas
                        // were transformed.
                        result = !m_LoadContext.DomainServiceProcessState.ActualProcessState.Equals(c_CanceledProcessState);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Does nothing when no input, output or marker tags were created. Otherwise it loads every
        /// DLC that declares IIfrPostUploadAction under the EAMTZTagTableData keyword and calls
        /// each one for each distinct owning tag table; the flag passed says whether the mode is
        /// SwComplete. The Cast throws an InvalidCastException if a loaded DLC does not implement
        /// the interface.
        /// </summary>
        internal void PostUpload(System.Func<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass, int, Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject> func) {
            if (m_UploadedEAMTags == null || m_UploadedEAMTags.Count == 0) {
                return;
            }
            Siemens.Automation.Basics.IDlcManager dlcManager = m_WorkingContext.DlcManager;
            Siemens.Automation.Basics.DlcLoadFilter filter = new Siemens.Automation.Basics.DlcLoadFilter {
                InterfaceIds = new string[1] { typeof(Siemens.Welrator.Lang.IFR.IIfrPostUploadAction).FullName },
                Keywords = new string[1] { Siemens.Automation.DomainModel.EAMTZTagTableData.FullName }
            };
            Siemens.Automation.Basics.IDlc[] postUploadActions = dlcManager.Load(filter);
            // Distinct makes each tag table get the actions once, even when it owns many uploaded
            // tags.
            foreach (Siemens.Automation.ObjectFrame.ICoreObject tagTableCoreObject in m_UploadedEAMTags.Select((Siemens.Automation.DomainServices.IBLTag b) => b.TagTable).Distinct()) {
                foreach (Siemens.Welrator.Lang.IFR.IIfrPostUploadAction item in postUploadActions.Cast<Siemens.Welrator.Lang.IFR.IIfrPostUploadAction>()) {
                    item.AdaptIdentManagerFromOnline(tagTableCoreObject, m_UploadAction == Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum.SwComplete, func);
                }
            }
        }

        /// <summary>
        /// Chooses by mode: SwComplete always assigns timestamps; None and RenameBlocks assign only
        /// when objects were requested; OverwriteBlocks first sets the constants and default-table
        /// times individually and then assigns if objects were requested. Any other mode, such as
        /// Unit, changes nothing. It reads m_ObjectsToUpload.Count without a null check, so Init
        /// must have been called for the non-SwComplete modes.
        /// </summary>
        internal void UpdateOfflineLoadRelevantModifiedTimes(PlusUploadRun.TagModifiedTime tagModifiedTimeCache) {
            Siemens.Automation.ObjectFrame.ICoreObject offlineTarget = m_LoadContext.LoadConnection.OfflineTarget;
            // The tag service is resolved by DLC name from the offline target's working context
            // and cast to ISplTagService.
            Siemens.Welrator.PlcLanguages.SplTagService.ISplTagService tagService = (Siemens.Welrator.PlcLanguages.SplTagService.ISplTagService)offlineTarget.GetWorkingContext().DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");
            switch (m_UploadAction) {
                case Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum.SwComplete:
                    AssignTimeStamps(tagModifiedTimeCache, tagService, offlineTarget);
                    break;
                case Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum.None:
                    if (m_ObjectsToUpload.Count > 0) {
                        AssignTimeStamps(tagModifiedTimeCache, tagService, offlineTarget);
                    }
                    break;
                case Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum.OverwriteBlocks: {
                    // default(DateTime) means "no time recorded"; an area that had no online
                    // object keeps this value, and such values are never written here.
                    System.DateTime arg = default(System.DateTime);
                    if (!tagModifiedTimeCache.GlobalConstants.Equals(arg)) {
                        tagService.SetLoadRelevantModifiedTimeForConstants(offlineTarget, tagModifiedTimeCache.GlobalConstants);
                    }
                    // The default tag table time is written only when none of the requested
                    // objects is the default tag table. If the user requested it, this step leaves
                    // it alone.
                    if (!tagModifiedTimeCache.DefaultTagTable.Equals(arg) && !m_ObjectsToUpload.Any((Siemens.Automation.ObjectFrame.ICoreObject x) => tagService.IsDefaultTagTable(x))) {
                        Siemens.Automation.ObjectFrame.ICoreObject defaultTagTable = tagService.GetDefaultTagTable(offlineTarget);
                        if (defaultTagTable != null) {
                            tagService.SetLoadRelevantModifiedTime(defaultTagTable, Siemens.Automation.DomainServices.SimaticAddressRange.None, tagModifiedTimeCache.DefaultTagTable);
                        }
                    }
                    if (m_ObjectsToUpload.Count > 0) {
                        AssignTimeStamps(tagModifiedTimeCache, tagService, offlineTarget);
                    }
                    break;
                }
                case Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum.RenameBlocks:
                    if (m_ObjectsToUpload.Count > 0) {
                        AssignTimeStamps(tagModifiedTimeCache, tagService, offlineTarget);
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes the constants time and the five area times onto the offline target. Outside
        /// SwComplete it skips everything when the PLC supports online tag tables and the offline
        /// and online tables differ. Short-circuit evaluation means the target-info cast and the
        /// table comparison run only for non-SwComplete modes.
        /// </summary>
        private void AssignTimeStamps(PlusUploadRun.TagModifiedTime tagModifiedTimeCache, Siemens.Welrator.PlcLanguages.SplTagService.ISplTagService tagService, Siemens.Automation.ObjectFrame.ICoreObject offlineTarget) {
            if (m_UploadAction != Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum.SwComplete && ((Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROInfo)Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.GetTargetInfo(offlineTarget)).GetFeatureSet<Siemens.Welrator.PlcLanguages.BlockLogic.IExternalFeatureSet>().IsOnlineTagTableSupported && !AreOfflineAndOnlineTagTablesEqual(tagService, offlineTarget)) {
                return;
            }
            tagService.SetLoadRelevantModifiedTimeForConstants(offlineTarget, tagModifiedTimeCache.GlobalConstants);
            tagService.SetLoadRelevantModifiedTime(offlineTarget, Siemens.Automation.DomainServices.SimaticAddressRange.Input, tagModifiedTimeCache.Input);
            tagService.SetLoadRelevantModifiedTime(offlineTarget, Siemens.Automation.DomainServices.SimaticAddressRange.Output, tagModifiedTimeCache.Output);
            tagService.SetLoadRelevantModifiedTime(offlineTarget, Siemens.Automation.DomainServices.SimaticAddressRange.Marker, tagModifiedTimeCache.Marker);
            tagService.SetLoadRelevantModifiedTime(offlineTarget, Siemens.Automation.DomainServices.SimaticAddressRange.Timer, tagModifiedTimeCache.Timer);
            tagService.SetLoadRelevantModifiedTime(offlineTarget, Siemens.Automation.DomainServices.SimaticAddressRange.Counter, tagModifiedTimeCache.Counter);
        }

        /// <summary>
        /// Runs only when the PLC content exposes a tag table entity. It then deletes every offline
        /// tag table except the default one in a single DeleteObjects call; tables are collected
        /// first so the enumerated collection is not changed during deletion.
        /// </summary>
        internal void DeleteOfflineTagTables() {
            if (!PlcSupportsOnlineTagTables()) {
                return;
            }
            Siemens.Automation.ObjectFrame.ICoreObject offlineTarget = m_LoadContext.LoadConnection.OfflineTarget;
            Siemens.Welrator.PlcLanguages.SplTagService.ISplTagService splTagService = (Siemens.Welrator.PlcLanguages.SplTagService.ISplTagService)offlineTarget.GetWorkingContext().DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");
            System.Collections.Generic.ICollection<Siemens.Automation.ObjectFrame.ICoreObject> allTagTables = splTagService.GetAllTagTables(offlineTarget);
            System.Collections.Generic.List<Siemens.Automation.ObjectFrame.ICoreObject> tagTablesToDelete = new System.Collections.Generic.List<Siemens.Automation.ObjectFrame.ICoreObject>();
            foreach (Siemens.Automation.ObjectFrame.ICoreObject item in allTagTables) {
                if (!splTagService.IsDefaultTagTable(item)) {
                    tagTablesToDelete.Add(item);
                }
            }
            offlineTarget.Context.DeleteObjects(tagTablesToDelete.ToArray());
        }

        /// <summary>
        /// For each online tag table whose name matches a regenerated offline table, sets the
        /// offline table's load-relevant time. It copies the online LastLoadRelevantModified when
        /// the fingerprints match, and otherwise uses the current UTC time, so differing tables
        /// look freshly modified.
        /// </summary>
        private void UpdateTagTablesLastModified(Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal.VelvoTroEntityInfo entity, System.Collections.Generic.Dictionary<string, Siemens.Automation.ObjectFrame.ICoreObject> tagTables) {
            Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroEntityAllTagTables entityProvider = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.PlcContentFactory.GetEntityProvider<Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroEntityAllTagTables>(entity);
            if (entityProvider == null) {
                return;
            }
            Siemens.Welrator.PlcLanguages.SplTagService.ISplTagService splTagService = (Siemens.Welrator.PlcLanguages.SplTagService.ISplTagService)m_LoadContext.LoadConnection.OfflineTarget.GetWorkingContext().DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");
            foreach (Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.VelvoTroTagTablesContainer unitTagTablesEntity in entityProvider.UnitTagTablesEntities) {
                foreach (Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.VelvoTroTagTable value in unitTagTablesEntity.TagTables.Values) {
                    if (!tagTables.TryGetValue(value.Name, out Siemens.Automation.ObjectFrame.ICoreObject value2)) {
                        continue;
                    }
                    // The online counterpart is found by the offline table's current name in the
                    // online target, or in the card reader slot when there is no online target.
                    Siemens.Automation.ObjectFrame.ICoreObject coreObject = splTagService.FindTagTable(value2.GetName(), GetOnlineTarget());
                    m_LoadContext.TagService.SetLoadRelevantModifiedTime(value2, Siemens.Automation.DomainServices.SimaticAddressRange.None, AreOnlineRelevantFingerprintsEqual(value2, coreObject) ? value.LastLoadRelevantModified : Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions.EnhancedUtcNow);
                }
            }
        }

        /// <summary>
        /// Falls back to the card reader slot when no online target is connected; either may be
        /// null.
        /// </summary>
        private Siemens.Automation.ObjectFrame.ICoreObject GetOnlineTarget() {
            return m_LoadContext.LoadConnection.OnlineTarget ?? m_LoadContext.LoadConnection.CardReaderSlot;
        }

        /// <summary>
        /// A missing online table always counts as unequal. Offline fingerprints are recomputed
        /// first, then every online fingerprint except the four whole-table content and constants
        /// kinds must have an offline fingerprint with the same ID and the same IsEnabled flag, and
        /// enabled ones must have identical bytes. Offline fingerprints absent online are not
        /// checked, so the test runs in one direction only.
        /// </summary>
        private bool AreOnlineRelevantFingerprintsEqual(Siemens.Automation.ObjectFrame.ICoreObject offlineTagTable, Siemens.Automation.ObjectFrame.ICoreObject onlineTagTable) {
            if (onlineTagTable == null) {
                return false;
            }
            Siemens.Welrator.PlcLanguages.Fingerprints.IFingerprintContainer fingerprintContainer = Siemens.Welrator.PlcLanguages.FingerprintService.FingerprintHelper.GetFingerprintContainer(offlineTagTable);
            fingerprintContainer.ComputeFingerprints();
            Siemens.Welrator.PlcLanguages.Fingerprints.IFingerprintContainer fingerprintContainer2 = Siemens.Welrator.PlcLanguages.FingerprintService.FingerprintHelper.GetFingerprintContainer(onlineTagTable);
            foreach (Siemens.Welrator.PlcLanguages.Fingerprints.IFingerprint onlineFingerprint in fingerprintContainer2.Fingerprints) {
                // These four IDs are excluded from the comparison; only the remaining fingerprint
                // kinds decide equality.
                if (onlineFingerprint.Id.Equals(m_Helper.TagTableInvalidContentFingerprintId) || onlineFingerprint.Id.Equals(m_Helper.TagTableInvalidConstantsFingerprintId) || onlineFingerprint.Id.Equals(m_Helper.TagTableCompleteContentFingerprintId) || onlineFingerprint.Id.Equals(m_Helper.TagTableCompleteConstantsFingerprintId)) {
                    continue;
                }
                Siemens.Welrator.PlcLanguages.Fingerprints.IFingerprint iFingerprint = fingerprintContainer.Fingerprints.FirstOrDefault((Siemens.Welrator.PlcLanguages.Fingerprints.IFingerprint x) => x.Id == onlineFingerprint.Id);
                if (iFingerprint == null) {
                    return false;
                }
                // Example: online B disabled and offline B enabled returns false here, even though
                // neither side's bytes are compared.
                if (onlineFingerprint.IsEnabled != iFingerprint.IsEnabled) {
                    return false;
                }
                if (onlineFingerprint.IsEnabled && !Siemens.Welrator.PlcLanguages.FingerprintService.FingerprintHelper.CompareByteArrays(onlineFingerprint.RawData, iFingerprint.RawData)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only when both sides have the same number of tag tables and each offline table has
        /// an online namesake with matching fingerprints. An offline name missing online yields
        /// null, which AreOnlineRelevantFingerprintsEqual treats as unequal.
        /// </summary>
        private bool AreOfflineAndOnlineTagTablesEqual(Siemens.Welrator.PlcLanguages.SplTagService.ISplTagService tagService, Siemens.Automation.ObjectFrame.ICoreObject offlineTarget) {
            System.Collections.Generic.ICollection<Siemens.Automation.ObjectFrame.ICoreObject> allTagTables = tagService.GetAllTagTables(offlineTarget);
            System.Collections.Generic.ICollection<Siemens.Automation.ObjectFrame.ICoreObject> allTagTables2 = tagService.GetAllTagTables(GetOnlineTarget());
            if (allTagTables.Count != allTagTables2.Count) {
                return false;
            }
            // ToDictionary throws an ArgumentException if two online tag tables share a name.
            System.Collections.Generic.Dictionary<string, Siemens.Automation.ObjectFrame.ICoreObject> onlineTagTables = allTagTables2.ToDictionary((Siemens.Automation.ObjectFrame.ICoreObject onlineTagTable) => onlineTagTable.GetName());
            foreach (Siemens.Automation.ObjectFrame.ICoreObject item in allTagTables) {
                onlineTagTables.TryGetValue(item.GetName(), out Siemens.Automation.ObjectFrame.ICoreObject value);
                if (!AreOnlineRelevantFingerprintsEqual(item, value)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the PLC content from the session's plc content value, takes the target entity and
        /// returns true only when that entity has a tag table provider. A null at any step of the
        /// chain gives false.
        /// </summary>
        private bool PlcSupportsOnlineTagTables() {
            bool result = false;
            Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroContentFactory plcContentFactory = m_LoadContext.PlcContentFactory;
            Siemens.Automation.OMSPlus.Managed.Value value = new Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.PlcContentLocator().FindPlcContentOmsValue(m_LoadContext.LoadConnection.ClientSession);
            Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.VelvoTroContentInfo plcContentInfo = (value == null) ? null : plcContentFactory.CreatePlcContent(new Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.PlcContentStore(value));
            // The managed value is disposed right after the content has been created from it;
            // nothing after this line uses it.
            value?.Dispose();
            Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal.VelvoTroEntityInfo plcEntityInfo = (plcContentInfo == null) ? null : plcContentInfo.GetEntity((Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal.EntityInstanceId)Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal.EntityInstanceRid.TargetId);
            if (plcEntityInfo != null) {
                Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroEntityAllTagTables entityProvider = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.PlcContentFactory.GetEntityProvider<Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroEntityAllTagTables>(plcEntityInfo);
                if (entityProvider != null) {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Looks up the area object by rid; when it is absent, it returns true with no tags and
        /// leaves timeStamp unchanged. Otherwise it maps the online data into initialization data,
        /// creates constants or tags from it, registers the area's download time and reads the
        /// structure timestamp. Any failing step returns false and leaves timeStamp as it was.
        /// </summary>
        private bool TransformArea(Siemens.Welrator.PlcLanguages.Online.OnlineRid rid, System.Collections.Generic.Dictionary<string, Siemens.Automation.ObjectFrame.ICoreObject> tagTablesToUpload, Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator.IPlusTransformatorPrivate transformator, Siemens.Welrator.Lang.Online.IDownloadSetService downloadSetService, Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.TagLidAmbiguityResolver tagLidAmbiguityResolver, Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroEntityAllTagTables allOnlineTagTables, Siemens.Welrator.PlcLanguages.SplTagService.ITagCache allOfflineTags, ref System.DateTime timeStamp, out System.Collections.Generic.IReadOnlyList<Siemens.Automation.DomainServices.IBLTag> createdTags, bool createConstants = false) {
            Siemens.Automation.OMSPlus.Managed.Object out_obj = null;
            // Assigned first so the out parameter holds a valid empty list on every return path,
            // including the constants branch.
            createdTags = new System.Collections.Generic.List<Siemens.Automation.DomainServices.IBLTag>();
            m_LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID((uint)rid, ref out_obj);
            if (out_obj == null) {
                return true;
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData id = new Siemens.Welrator.PlcLanguages.BlockLogic.Online.InitializationData();
            // The mapper wraps the proxy object found above; the initialization data id then
            // carries the converted content to the create call.
            Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper dataMapper = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.SPLOMSPlusObject.Create(ref out_obj, false);
            Siemens.Automation.OMSPlus.Managed.Error result = transformator.AStoES(dataMapper, id);
            bool result2 = result.Succeeded;
            if (result2) {
                // Both branches consume the same initialization data filled by AStoES, so AStoES
                // must succeed first.
                result = (createConstants ? transformator.CreateConstants(dataMapper, id, tagTablesToUpload, allOnlineTagTables, allOfflineTags) : transformator.CreateTags(id, tagTablesToUpload, tagLidAmbiguityResolver, allOnlineTagTables, allOfflineTags, out createdTags));
                result2 = result.Succeeded;
            }
            if (result2) {
                id.GetAttributeValue<System.DateTime>(typeof(Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData), "DownloadTime", out System.DateTime value);
                ulong plcDownloadTime = value.ConvertESToPLCTime();
                // A PLC time of zero is not registered, and the download set step is skipped
                // entirely when no service is supplied.
                if (plcDownloadTime != 0 && downloadSetService != null) {
                    downloadSetService.Add(plcDownloadTime, new System.Collections.Generic.List<Siemens.Welrator.PlcLanguages.Online.OnlineID> {
                        (Siemens.Welrator.PlcLanguages.Online.OnlineID)rid
                    });
                }
                // Only reached on success, so the caller's cache field is written only for areas
                // that transformed completely.
                id.GetAttributeValue<System.DateTime>(typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), "structTimestamp", out timeStamp);
            }
            return result2;
        }

        /// <summary>
        /// Outputs null when there is no entity, no provider or no unit containers, and otherwise a
        /// dictionary that may stay empty. Each container's tables belong to the offline target, or
        /// to the named software unit when its unit name is non-empty and the unit is found.
        /// Dictionary.Add throws if two created or reused tables end up with the same name.
        /// </summary>
        private void RegenerateTagTables(System.Collections.Generic.IDictionary<string, Siemens.Automation.ObjectFrame.ICoreObject> uploadDestination, Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal.VelvoTroEntityInfo entity, Siemens.Welrator.Lang.Load.DOLInternal.GroupStructure.UploadRunIntegration.IGroupProvider groupProvider, out System.Collections.Generic.Dictionary<string, Siemens.Automation.ObjectFrame.ICoreObject> tagTables) {
            tagTables = null;
            if (entity == null) {
                return;
            }
            Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroEntityAllTagTables entityProvider = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.PlcContentFactory.GetEntityProvider<Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroEntityAllTagTables>(entity);
            if (entityProvider == null || entityProvider.UnitTagTablesEntities.Count == 0) {
                return;
            }
            tagTables = new System.Collections.Generic.Dictionary<string, Siemens.Automation.ObjectFrame.ICoreObject>();
            foreach (Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.VelvoTroTagTablesContainer unitTagTablesEntity in entityProvider.UnitTagTablesEntities) {
                Siemens.Automation.ObjectFrame.ICoreObject coreObject = m_LoadContext.LoadConnection.OfflineTarget;
                // An empty unit name, or a unit that cannot be found, keeps the offline target as
                // owner.
                if (!unitTagTablesEntity.UnitName.IsEmpty()) {
                    Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitManager unitService = m_LoadContext.CoreExtensionFacade.GetUnitService<Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitManager>(coreObject);
                    if (unitService != null) {
                        Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnit iSplSwUnit = unitService.FindUnit(unitTagTablesEntity.UnitName);
                        if (iSplSwUnit != null) {
                            coreObject = iSplSwUnit.CoreObject;
                        }
                    }
                }
                foreach (Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.VelvoTroTagTable value in unitTagTablesEntity.TagTables.Values) {
                    string name = value.Name;
                    // Matching ignores case, so a requested "Motors" selects an online table named
                    // "MOTORS"; a null selection requests every table.
                    bool isRequested = m_ObjectsToUpload == null || m_ObjectsToUpload.Count((Siemens.Automation.ObjectFrame.ICoreObject u) => string.Compare(u.GetName(), name, System.StringComparison.InvariantCultureIgnoreCase) == 0) > 0;
                    if (!isRequested) {
                        continue;
                    }
                    Siemens.Automation.ObjectFrame.ICoreObject appropriateFolder = GetAppropriateFolder(uploadDestination, groupProvider, name, unitTagTablesEntity.UnitName);
                    // An existing table with that name anywhere in the owner's target is reused,
                    // unless the next check shows it belongs to another unit.
                    Siemens.Automation.ObjectFrame.ICoreObject iCoreObject = m_LoadContext.TagService.FindTagTable(name, coreObject.GetTarget());
                    if (iCoreObject != null) {
                        Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitCodeElement iSplSwUnitCodeElement = m_LoadContext.CoreExtensionFacade.GetUnitService<Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitCodeElement>(iCoreObject);
                        // A table that belongs to a different unit is renamed to a unique name to
                        // free the original name, and a new table is created for this owner. A
                        // table with no unit code element stays in use.
                        if (iSplSwUnitCodeElement != null && iSplSwUnitCodeElement.Unit.CoreObject != coreObject) {
                            iCoreObject.SetName(m_LoadContext.TagService.GetUniqueTagTableName(iCoreObject.GetName(), coreObject.GetTarget()));
                            iCoreObject = null;
                        }
                    }
                    if (iCoreObject == null) {
                        // The final argument is true for every mode except SwComplete and Unit.
                        iCoreObject = Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlinePlusTargetTagTableCache.CreateTagTable(value, coreObject, appropriateFolder, m_LoadContext.TagService, m_LoadContext.CoreExtensionFacade, null, m_UploadAction != Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum.SwComplete && m_UploadAction != Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService.UploadActionEnum.Unit);
                    } else {
                        // A reused table keeps its contents here; only its access qualifier is
                        // taken from the online table.
                        Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlinePlusTargetTagTableCache.UpdateTagTableAccessQualifier(iCoreObject, value, m_LoadContext.CoreExtensionFacade);
                    }
                    if (iCoreObject != null) {
                        tagTables.Add(iCoreObject.GetName(), iCoreObject);
                    }
                }
            }
        }

        /// <summary>
        /// An explicit destination entry for the table name wins. Otherwise the group provider is
        /// asked by table name and unit, and its entity ID is parsed into an object ID and looked
        /// up in the project context. It returns null when neither applies, and CreateTagTable then
        /// gets a null folder.
        /// </summary>
        private Siemens.Automation.ObjectFrame.ICoreObject GetAppropriateFolder(System.Collections.Generic.IDictionary<string, Siemens.Automation.ObjectFrame.ICoreObject> uploadDestination, Siemens.Welrator.Lang.Load.DOLInternal.GroupStructure.UploadRunIntegration.IGroupProvider groupStructureFolderProvider, string tagTableName, string unitName) {
            if (!uploadDestination.IsNullOrEmpty() && uploadDestination.TryGetValue(tagTableName, out Siemens.Automation.ObjectFrame.ICoreObject value)) {
                return value;
            }
            if (groupStructureFolderProvider == null) {
                return null;
            }
            Siemens.Automation.DomainObject.DomainEntityId domainEntityId = groupStructureFolderProvider.GetGroup(new Siemens.Welrator.PlcLanguages.Online.TagTableID(tagTableName, unitName));
            // An empty entity ID means the provider has no group for this table.
            if (domainEntityId == Siemens.Automation.DomainObject.DomainEntityId.EmptyId) {
                return null;
            }
            Siemens.Automation.ObjectFrame.ICorePersistence iCorePersistence = m_LoadContext.LoadConnection.OfflineTarget.GetWorkingContext().DlcResolver.Get<Siemens.Automation.ObjectFrame.ICorePersistence>();
            Siemens.Automation.ObjectFrame.ObjectId id = Siemens.Automation.ObjectFrame.ObjectId.Parse(domainEntityId.GetData());
            return iCorePersistence.ProjectContext.LookupInstance(id);
        }
    }
}
