/*
 * Turns offline engineering objects into their online counterparts during a download, using a list
 * of adapters chosen by the class or rid of the target object. EStoAS finds the adapter and runs
 * it. It then appends new objects as the last child of the program, runs the extension hooks for
 * the block and, for one class, stores a hash of the block attributes before applying the
 * separate-file flag. TransformEvents collects event ids by compare state, creates the events
 * online, then passes each through EStoAS and links it to the blocks tied to it. The remaining
 * overrides compare configured-type attributes, add internal info items to the download list, and
 * leave the program-change and checksum steps as no-ops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.DomainModel;
using Object = Siemens.Automation.OMSPlus.Managed.Object;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    /// <summary>
    /// Holds one adapter list, built in the constructor and shared by every EStoAS call on this
    /// instance.
    /// </summary>
    class Transformator : PlusDownloadAbstractTransformator
    {
        /// <summary>
        /// GetTransformer searches this list in order and uses the first entry that matches. Order
        /// therefore decides which adapter handles an object that matches more than one entry, and
        /// the specific OB adapters come before the plain OB adapter.
        /// </summary>
        private List<ITransformerAdapter> m_TransformerObjects;

        private void InitInstance()
        {
            // The DB adapter gets a delegate instead of a value, so it reads ConfiguredTypes each
            // time it runs rather than once here. The three EsSourceInfo adapters share one type
            // and differ only in the object and rid passed in.
            m_TransformerObjects = new List<ITransformerAdapter>
            {
                new DBAdapter(new DB(), () => ConfiguredTypes),
                new FBAdapter(new FB()),
                new FCAdapter(new FC()),
                new SynchronousCycleOBAdapter(new SynchronousCycleOB()),
                new ProfileEventOBAdapter(new ProfileEventOB()),
                new ProgramCycleOBAdapter(new ProgramCycleOB()),
                new TimeOfDayOBAdapter(new TimeOfDayOB()),
                new DiagnosticErrorOBAdapter(new DiagnosticErrorOB()),
                new TimeDelayOBAdapter(new TimeDelayOB()),
                new PullPlugEventOBAdapter(new PullPlugEventOB()),
                new TechnologyEventOBAdapter(new TechnologyEventOB()),
                new IOredundancyErrorOBAdapter(new IOredundancyErrorOB()),
                new CPUredundancyErrorOBAdapter(new CPUredundancyErrorOB()),
                new TimeErrorOBAdapter(new TimeErrorOB()),
                new CyclicOBAdapter(new CyclicOB()),
                new ProcessEventOBAdapter(new ProcessEventOB()),
                new ACCcommunicationOBAdapter(new ACCcommunicationOB()),
                new StatusEventOBAdapter(new StatusEventOB()),
                new UpdateEventOBAdapter(new UpdateEventOB()),
                new IOaccessErrorOBAdapter(new IOaccessErrorOB()),
                new ProgrammingErrorOBAdapter(new ProgrammingErrorOB()),
                new StartupOBAdapter(new StartupOB()),
                new PeripheralAccessErrorOBAdapter(new PeripheralAccessErrorOB()),
                new RackStationFailureOBAdapter(new RackStationFailureOB()),
                new OBAdapter(new OB()),
                new TimeOfDayEventAdapter(new TimeOfDayEvent()),
                new CyclicEventAdapter(new CyclicEvent()),
                new PeripheralAccessErrorAdapter(new PeripheralAccessError()),
                new SynchronousCycleEventAdapter(new SynchronousCycleEvent()),
                new SWEventDefinitionAdapter(new SWEventDefinition()),
                new UDTAdapter(new UDT()),
                new EsSourceInfoAdapter(new PlcContentInfo(), (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.NaviFileInfo)),
                new EsSourceInfoAdapter(new TypeInstanceMapping(), (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ObjectMapping)),
                new EsSourceInfoAdapter(new ConstantsGlobal(), (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.GlobalConstants)),
                new IAreaAdapter(new IArea()),
                new QAreaAdapter(new QArea()),
                new MAreaAdapter(new MArea()),
                new S7TimersAdapter(new S7Timers()),
                new S7CountersAdapter(new S7Counters())
            };
        }

        internal Transformator(IPlusLoadContext loadContext)
            : base(loadContext)
        {
            // The list must exist before any EStoAS call, since GetTransformer reads it.
            InitInstance();
        }

        /// <summary>
        /// Runs the matching adapter on the offline object, then finishes the online object. Each
        /// step returns at the first failure, except for hooks: every hook still runs, but the
        /// error of the first failing hook is kept.
        /// </summary>
        public override Error EStoAS(ICoreObject esObject, IAsDataMapper splAsObject)
        {
            ITransformerAdapter transformer = GetTransformer(splAsObject);
            if (transformer == null)
            {
                // Either no adapter matches the object's class or rid, or the mapper is null.
                return new Error(ErrorCode.CommandNotFound);
            }
            Error result = transformer.EStoAS(esObject, splAsObject, this).ToOmspError();

            if (result.Failed)
            {
                return result;
            }

            //Call Place Object interface to correctly add the transformed object to the application area
            if (splAsObject == null)
            {
                throw new ArgumentNullException("splAsObject");
            }

            //If the object state is new we note that we want to add it at the end of the list
            if (splAsObject.ObjectState == ObjectStateType.OST_NEW)
            {
                // Only new objects are placed, and they are appended as the last child; objects
                // that already exist online keep their position.
                var placement = new ObjectPlacement
                {
                    NewPosition = PlacementHint.HINT_LAST_CHILD
                };

                result = PlcProgram.ObjectGuarded.AddObject(splAsObject.AsObject, placement, new Composition());
                if (result.Failed)
                {
                    return result;
                }
            }

            //Hook for code generator
            //The rid has to be used because splAsObject can have an empty name because of the id access key.
            if (esObject != null)
            {
                // Hooks come from up to three sources: the hook the helper finds for the object,
                // one loaded by name for organization and event-class blocks, and one loaded by
                // name for function blocks.
                List<IIECPLOnlineExtensionHook> hooks = new List<IIECPLOnlineExtensionHook>();
                IIECPLOnlineExtensionHook cgdlcHook = HookHelper.GetIECPLOnlineExtensionHook(esObject, out IBlock testBlock);
                if (cgdlcHook != null)
                {
                    hooks.Add(cgdlcHook);
                }
                // testBlock is filled in by the helper call above; the extra hook is added only
                // when it is an OB or an event-class OB.
                if (testBlock != null && (testBlock.Blocktype == BlockClass.ORGANIZATION_BLOCK || testBlock.Blocktype == BlockClass.EVENT_CLASS_OB))
                {
                    cgdlcHook = WorkingContext.DlcManager.Load("Siemens.Simatic.AlarmServices.LangConnector.LoadFactory") as IIECPLOnlineExtensionHook;
                    if (cgdlcHook != null)
                    {
                        hooks.Add(cgdlcHook);
                    }
                }
                IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(esObject);
                // This check reads the block type from the IECPL object rather than from
                // testBlock, so it does not depend on the helper having found a block.
                if (iecplObject != null && iecplObject.Blocktype == BlockClass.FUNCTION_BLOCK)
                {
                    cgdlcHook = WorkingContext.DlcManager.Load("Siemens.Simatic.Safety.Tia.LoadService.FailsafeLoadService") as IIECPLOnlineExtensionHook;
                    if (cgdlcHook != null)
                    {
                        hooks.Add(cgdlcHook);
                    }
                }
                IList<IList<HookDownloadAction>> actions = null;
                foreach (IIECPLOnlineExtensionHook hook in hooks)
                {
                    // result is replaced only while it still succeeds, so the first failure
                    // sticks. For example, hooks returning success, failure A and failure B leave
                    // result as failure A, and all three hooks are still called.
                    Error hookResult = hook.CompleteDownloadBlock(ClientSession, splAsObject.RID, esObject, out IList<HookDownloadAction> actionsOfOneHook);
                    if (result.Succeeded)
                    {
                        result = hookResult;
                    }
                    // Only non-empty action lists from hooks that succeeded are collected.
                    if (hookResult.Succeeded &&
                        actionsOfOneHook != null &&
                        actionsOfOneHook.Count > 0)
                    {
                        if (actions == null)
                        {
                            actions = new List<IList<HookDownloadAction>>();
                        }
                        actions.Add(actionsOfOneHook);
                    }
                }
            }

            // Writes the attribute hash into attribute 7949 for objects of class 2547. It runs
            // after the hooks and is skipped if any earlier step has failed.
            if (result.Succeeded &&
                splAsObject.IsClass(2547u))
            {
                byte[] attributesHash = splAsObject.GetBlockAttributesHash();
                result = splAsObject.SetData<byte[]>(7949u, attributesHash).ToOmspError();
            }

            if (result.Failed)
            {
                return result;
            }

            // Reached only when everything above succeeded; the flag step's error becomes the
            // method's result.
            return ApplyStoreInSeparateFileFlag(splAsObject);
        }

        /// <summary>
        /// Builds the list of events to write. Offline-only events are always created, synchronized
        /// ones only on a full load, and on a full load online-only ones are created and then
        /// marked for deletion. Each listed event is then fetched from the logical controller,
        /// passed through EStoAS and linked to its blocks.
        /// </summary>
        internal override Error TransformEvents()
        {
            Error error = new Error();
            // Both fields must be set before this step; without them, code -263 is returned at
            // once and nothing is created.
            if (m_ConfiguredTypes == null || m_PlcProgram == null)
            {
                error.CompleteCode = -263L;
                return error;
            }

            Object onlineEvent = null;
            Object onlineLogicalController = null;

            // Object 10 of the program is the container under which the events are looked up
            // later.
            error = PlcProgram.ObjectGuarded.GetObjectFromID(10u, ref onlineLogicalController);
            if (error.Failed)
            {
                return error;
            }

            List<OnlineID> eventList = new List<OnlineID>();

            IEnumerable<IPlusDownloadItem> filteredPlusEventOffline = LoadContextData.DownloadItems.Values.Where(
                eventItem => eventItem is PlusLoadContextData.PlusDownloadEvent && eventItem.CompareState == PlusDownloadCompareState.ONLY_OFFLINE);

            foreach (IPlusDownloadItem eventItem in filteredPlusEventOffline)
            {
                IObjectDescription evtDescription = LoadContextData.OfflineModel.GetEventDescription(eventItem.Id);
                error = CreateEvent(evtDescription);
                if (error.Failed)
                {
                    return error;
                }

                // Ids are collected in this order: offline-only, then synchronized, then
                // online-only. The EStoAS calls below follow the same order.
                eventList.Add(evtDescription.Id);
            }

            IEnumerable<IPlusDownloadItem> filteredPlusEventsSync = LoadContextData.DownloadItems.Values.Where(
                eventItem => eventItem is PlusLoadContextData.PlusDownloadEvent && eventItem.CompareState == PlusDownloadCompareState.SYNC);

            foreach (IPlusDownloadItem eventItem in filteredPlusEventsSync)
            {
                IObjectDescription evtDescription = LoadContextData.OfflineModel.GetEventDescription(eventItem.Id);
                // On a delta load, synchronized events already exist online, so they are only
                // listed and not created again.
                if (LoadContextData.Command == PlusDownloadCommand.LOADALL)
                {
                    error = CreateEvent(evtDescription);
                    if (error.Failed)
                    {
                        return error;
                    }
                }

                eventList.Add(evtDescription.Id);
            }

            if (LoadContextData.Command == PlusDownloadCommand.LOADALL)
            {
                //We have to create all events that are only online no matter what state they are in.
                //During Target Data Diff every object that should be deleted gets the operation delete flag set
                //EventLoad does not care about events with this flag. Therefore if we want to delete an event
                //we have to create it with this flag -> it is no longer in the old list of events in the controller
                //and will be deleted after the next download.
                IEnumerable<IPlusDownloadItem> filteredPlusEventsOnline = LoadContextData.DownloadItems.Values.Where(
                    eventItem => eventItem is PlusLoadContextData.PlusDownloadEvent && eventItem.CompareState == PlusDownloadCompareState.ONLY_ONLINE);
                foreach (IPlusDownloadItem eventItem in filteredPlusEventsOnline)
                {
                    IObjectDescription evtDescription = LoadContextData.OfflineModel.GetEventDescription(eventItem.Id);
                    error = CreateEvent(evtDescription);
                    if (error.Failed)
                    {
                        return error;
                    }

                    eventList.Add(evtDescription.Id);
                    // The action is set only after CreateEvent succeeded, so a failing event is
                    // never marked for deletion.
                    eventItem.Action = PlusDownloadAction.ACTION_DELETE;
                }

            }

            // With no events to handle, the success from the controller lookup is returned.
            if (eventList.Count == 0)
            {
                return error;
            }

            foreach (OnlineID eventId in eventList)
            {
                // Ids that are not rids cannot be looked up online and are skipped.
                OnlineRid evtRid = eventId as OnlineRid;
                if (evtRid == (OnlineRid)null)
                {
                    continue;
                }

                // Events are looked up under the logical controller, not under the program.
                error = onlineLogicalController.GetObjectFromID((uint)evtRid, ref onlineEvent);
                if (error.Failed)
                {
                    return error;
                }

                // add event to target list
                ICoreObject cObj = LoadContextData.OfflineModel.GetOfflineEvent(onlineEvent.Name);
                // The online event is wrapped as a mapper and fed through the same EStoAS as
                // blocks, so the event adapters and hooks apply to it.
                error = EStoAS(cObj, SPLOMSPlusObject.Create(ref onlineEvent, false));
                if (error.Failed)
                {
                    return error;
                }

                //Copy Organizational Blocks
                using (ICoreObjectCollection foundOBs = cObj.GetLinkedObjects(ControllerEventData.Handler, GetLinkedObjectsFlags.Backwards))
                {
                    // If nothing is linked, the loop moves on to the next event.
                    if (foundOBs == null)
                    {
                        continue;
                    }

                    foreach (ICoreObject ob in foundOBs)
                    {
                        Object onlineOB = null;
                        // Each linked block's online counterpart is found in the program by its
                        // block rid.
                        error = PlcProgram.ObjectGuarded.GetObjectFromID((uint)RidService.GetBlockRid(ob), ref onlineOB);
                        if (error.Failed)
                        {
                            return error;
                        }

                        error = onlineEvent.AddLink(onlineOB);
                        // A link that already exists counts as success, so linking the same block
                        // again does not fail. The error is reset so the method can still end with
                        // success.
                        if (error.Code == ErrorCode.LinkAlreadyExists)
                        {
                            error = new Error();
                        }
                        else if (error.Failed)
                        {
                            return error;
                        }
                    }
                }
            }

            // At this point the value holds the success of the last link or EStoAS step.
            return error;
        }

        /// <summary>
        /// Reports a difference when the offline type's attribute 529 (read as bitSize) or
        /// attribute 410 (read as minAccessInterval) differs from the online values stored for the
        /// type's rid at index 0 and index 1. A rid missing from the dictionary throws
        /// KeyNotFoundException.
        /// </summary>
        protected override bool IsConfiguredTypeOnlineOfflineDifferent(ICoreObject offlineObject, Object offlineCFType, Dictionary<uint, ulong[]> onlineCFTypeData)
        {
            ulong bitSize = 0, minAccessInterval = 0;

            if (offlineCFType == null)
            {
                throw new ArgumentNullException("offlineCFType");
            }

            if (onlineCFTypeData == null)
            {
                throw new ArgumentNullException("onlineCFTypeData");
            }

            // Each attribute is read into its own Value, which the using block disposes.
            using (Value corefValue = new Value())
            {
                offlineCFType.GetVariable(new Aid(529u), corefValue);
                corefValue.GetValue(ref bitSize);
            }

            using (Value corefValue = new Value())
            {
                offlineCFType.GetVariable(new Aid(410u), corefValue);
                corefValue.GetValue(ref minAccessInterval);
            }

            return bitSize != onlineCFTypeData[offlineCFType.RID.RID][0] ||
                minAccessInterval != onlineCFTypeData[offlineCFType.RID.RID][1];
        }

        /// <summary>
        /// Makes sure the navigation info is in the download items as offline-only with no action,
        /// and on LIVA targets the object mapping as well.
        /// </summary>
        protected override void AddAdditionalDownloadItems()
        {
            IPlusDownloadDescription plusDownloadDescription = LoadContextData;

            List<OnlineRid> infoRidsToAdd = new List<OnlineRid>()
            {
                RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.NaviFileInfo),
            };

            ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(LoadContext.LoadConnection.OfflineTarget);

            // TypeInstanceMapping only in LIVA
            bool targetIsPlcLiva = targetInfo?.PlcScope == PlcScope.PLCSCOPE_LIVA;
            if (targetIsPlcLiva)
            {
                infoRidsToAdd.Add(RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ObjectMapping));
            }

            foreach (var esInfoRid in infoRidsToAdd)
            {
                // If ChangeItem returns false, a new constants item with the same state,
                // descriptions and action is added under that rid.
                if (!plusDownloadDescription.ChangeItem(esInfoRid,
                    PlusDownloadAction.NOTHING, PlusDownloadCompareState.ONLY_OFFLINE, PlusDownloadCompareDescription.Undefined, PlusDownloadSyncDescription.Undefined))
                {
                    // internal infos are typically not part of LoadContextData.DownloadItems on load for AS
                    LoadContextData.DownloadItems.Add(esInfoRid, new PlusLoadContextData.PlusDownloadConstants(esInfoRid, PlusDownloadCompareState.ONLY_OFFLINE,
                        PlusDownloadCompareDescription.Undefined, PlusDownloadSyncDescription.Undefined, PlusDownloadAction.NOTHING));
                }
            }
        }

        /// <summary>
        /// This step has nothing to do and always returns success.
        /// </summary>
        protected override Error TransformPlcProgramChange()
        {
            return new Error();
        }

        /// <summary>
        /// This step has nothing to do and always returns success.
        /// </summary>
        protected override Error TransformSoftwareChecksum()
        {
            return new Error();
        }

        /// <summary>
        /// Returns null for a null mapper or when no adapter matches. An adapter matches when the
        /// mapper is of the adapter's class or when the mapper's own rid equals ClassRid.
        /// </summary>
        private ITransformerAdapter GetTransformer(IAsDataMapper mapper)
        {
            if (mapper == null)
            {
                return null;
            }
            return m_TransformerObjects.FirstOrDefault(transformer => mapper.IsClass(transformer.ClassRid) || mapper.RID.RID == transformer.ClassRid);
        }
    }
}
