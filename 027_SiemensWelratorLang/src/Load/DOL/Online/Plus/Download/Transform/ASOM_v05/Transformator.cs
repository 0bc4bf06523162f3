/*
 * Turns downloaded engineering-system objects into their ASOM_v05 online counterparts. The
 * constructor fills a fixed, ordered list of adapters. EStoAS picks the first adapter that matches
 * the target object and runs it. It then adds the object to the PLC program when it is new, runs
 * the download extension hooks that apply, stores a block attribute hash for one class, and
 * finishes with the separate-file flag. TransformEvents walks the event download items, creates
 * events as the command requires, then passes each through EStoAS and links it to its blocks.
 * IsConfiguredTypeOnlineOfflineDifferent compares two stored values of a configured type with
 * online data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonUtil;
using Siemens.Automation.DomainModel;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.LoadableAccess;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using PlusDownloadEvent = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.PlusLoadContextData.PlusDownloadEvent;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    class Transformator : PlusDownloadAbstractTransformator
    {
        /// <summary>
        /// Adapters in lookup order: GetTransformer returns the first one that matches, so the
        /// specific OB adapters listed before OBAdapter are tried before it.
        /// </summary>
        private List<ITransformerAdapter> m_TransformerObjects;

        /// <summary>
        /// Builds a new adapter list for each Transformator, and each adapter is given its own
        /// fresh ASOM type instance.
        /// </summary>
        private void InitInstance()
        {
            // The DB adapter receives a lambda rather than the ConfiguredTypes value, so it reads
            // the property whenever it calls it and sees values set after construction. The three
            // EsSourceInfoAdapter entries share one adapter type and differ only in the RID taken
            // from RidService.
            m_TransformerObjects = new List<ITransformerAdapter>() {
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
                new EsSourceInfoAdapter(new PlcContentInfo(), RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.PlcContentInfo)),
                new EsSourceInfoAdapter(new TypeInstanceMapping(), RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.TypeInstanceMapping)),
                new EsSourceInfoAdapter(new ConstantsGlobal(), RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ConstantsGlobal)),
                new PlcProgramChangeAdapter(new PlcProgramChange()),
                new ContainerChangesAdapter(new ContainerChanges()),
                new IAreaAdapter(new IArea()),
                new QAreaAdapter(new QArea()),
                new MAreaAdapter(new MArea()),
                new S7TimersAdapter(new S7Timers()),
                new S7CountersAdapter(new S7Counters()),
            };
        }

        /// <summary>
        /// Runs the base constructor first and then InitInstance, so the adapter list exists before
        /// any EStoAS call.
        /// </summary>
        internal Transformator(IPlusLoadContext loadContext)
            : base(loadContext)
        {
            InitInstance();
        }

        /// <summary>
        /// Transforms downloaded object to ASOM
        /// </summary>
        /// <param name="esObject">ES coreobject</param>
        /// <param name="splAsObject">Transformation result</param>
        /// <returns>OMSPlus error code</returns>
        public override Error EStoAS(ICoreObject esObject, IAsDataMapper splAsObject)
        {
            // A null mapper also yields no adapter, so a null splAsObject ends here with
            // ERR_CXCOM_INVALID_OBJECT.
            var transformer = GetTransformer(splAsObject);
            if (transformer == null)
            {
                return new Error(ErrorCode.ERR_CXCOM_INVALID_OBJECT);
            }
            // The adapter fills splAsObject from esObject; its result is converted to an OMSPlus
            // Error, and a failure is returned before the object is added anywhere.
            var omspErr = transformer.EStoAS(esObject, splAsObject, this).ToOmspError();
            if (omspErr.Failed)
            {
                return omspErr;
            }

            if (splAsObject == null)
            {
                throw new ArgumentNullException("splAsObject");
            }

            // Only objects in state New are inserted into the PLC program, with a preferred
            // placement at the end and a new Composition.
            if (splAsObject.ObjectState == ObjectStateType.New)
            {
                var placement = new ObjectPlacement { NewPosition = PlacementHint.PreferredAtEnd };
                omspErr = PlcProgram.ObjectGuarded.AddObject(splAsObject.AsObject, placement, new Composition());
                if (omspErr.Failed)
                {
                    return omspErr;
                }
            }

            // Without an ES object no extension hooks run, and the hash and flag steps follow
            // directly.
            if (esObject != null)
            {
                // CFC chart completeDownload
                var extensions = new List<IIECPLOnlineExtensionHook>();
                IIECPLOnlineExtensionHook extensionHook;
                IBlock iBlock;
                // Returns the object's own hook, if any, and sets iBlock, which decides whether
                // the alarm-services hook is added below.
                extensionHook = HookHelper.GetIECPLOnlineExtensionHook(esObject, out iBlock);
                if (extensionHook != null)
                {
                    extensions.Add(extensionHook);
                }

                if (iBlock != null)
                {
                    // OB and Safety_Global blocks also get a hook loaded by name through
                    // DlcManager; the as cast yields null when the loaded object is not such a
                    // hook, and then nothing is added.
                    if (iBlock.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB
                        || iBlock.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Safety_Global)
                    {
                        // MgntSysCalls OB10x and OB32
                        extensionHook =
                            WorkingContext.DlcManager.Load("Siemens.Simatic.AlarmServices.LangConnector.LoadFactory") as
                                IIECPLOnlineExtensionHook;
                        if (extensionHook != null)
                        {
                            extensions.Add(extensionHook);
                        }
                    }
                }

                var iecplObject = IecplUtilities.GetIECPLObject(esObject);
                // The failsafe load-service hook is added only for DB blocks, found through the
                // IECPL object and independently of the iBlock test above.
                if (iecplObject != null && iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB)
                {
                    extensionHook =
                        WorkingContext.DlcManager.Load("Siemens.Simatic.Safety.Tia.LoadService.FailsafeLoadService") as
                            IIECPLOnlineExtensionHook;
                    if (extensionHook != null)
                    {
                        extensions.Add(extensionHook);
                    }
                }

                IList<IList<HookDownloadAction>> hookActionsInfos = null;

                // A failing hook does not stop later hooks; the first hook error is kept in
                // omspErr.
                foreach (var ext in extensions)
                {
                    IList<HookDownloadAction> hookActions;
                    // Each hook receives the client session, the online RID and the ES object; its
                    // actions are collected only when it succeeded and returned at least one.
                    var hookErr = ext.CompleteDownloadBlock(ClientSession, splAsObject.RID, esObject, out hookActions);
                    if (omspErr.Succeeded)
                    {
                        omspErr = hookErr;
                    }
                    if (hookErr.Succeeded && hookActions != null && hookActions.Count > 0)
                    {
                        if (hookActionsInfos == null)
                        {
                            hookActionsInfos = new List<IList<HookDownloadAction>>();
                        }
                        hookActionsInfos.Add(hookActions);
                    }
                }

            }

            // Runs only when everything so far succeeded and the object is of class 2547: the hash
            // from GetBlockAttributesHash is written into attribute 7949, and a failed write
            // becomes the result.
            if (omspErr.Succeeded && splAsObject.IsClass(2547u))
            {
                var hashValue = splAsObject.GetBlockAttributesHash();
                var daRes = splAsObject.SetData(7949u, hashValue);
                omspErr = daRes.ToOmspError();
            }

            if (omspErr.Failed)
            {
                return omspErr;
            }

            // On success the method's result is whatever ApplyStoreInSeparateFileFlag returns for
            // the object.
            return ApplyStoreInSeparateFileFlag(splAsObject);
        }

        /// <summary>
        /// Transforms events for the current software object
        /// </summary>
        /// <returns>OMSPlus error code</returns>
        internal override Error TransformEvents()
        {
            // A new Error starts as the result; when the configured-types or PLC-program fields
            // are unset, it gets CompleteCode -263 and is returned unchanged at the end.
            Error error = new Error();
            if (m_ConfiguredTypes == null || m_PlcProgram == null)
                error.CompleteCode = -263L;
            else
            {
                Siemens.Automation.OMSPlus.Managed.Object onlineObject = null;
                Siemens.Automation.OMSPlus.Managed.Object interfaceLinkFolder = null;
                
                // The link folder is fetched first because every event handled later is looked up
                // inside it.
                error = PlcProgram.ObjectGuarded.GetObjectFromID(RidConstants.RID_LINK, ref interfaceLinkFolder); // 10
                if (error.Failed)
                {
                    return error;
                }

                // Collects the IDs of events created or changed here; they are linked to their
                // blocks only after all creation has succeeded.
                List<OnlineID> linkedObjects = new List<OnlineID>();

                // Items in state LocalMissingTrgFound are created for any download command, and
                // the first failing CreateEvent stops the method.
                var newEventDl = LoadContextData.DownloadItems.Values.Where(eventItem => ((eventItem is PlusDownloadEvent) && (eventItem.CompareState == PlusDownloadCompareState.LocalMissingTrgFound)));
                foreach (PlusDownloadEvent eventItem in newEventDl)
                {
                    IObjectDescription objDescr = LoadContextData.OfflineModel.GetEventDescription(eventItem.Id);

                    error = this.CreateEvent(objDescr);
                    if (error.Failed)
                    {
                        return error;
                    }
                    linkedObjects.Add(objDescr.Id);
                }

                // changed events
                var changedEvents = LoadContextData.DownloadItems.Values.Where(eventItem => ((eventItem is PlusDownloadEvent) && (eventItem.CompareState == PlusDownloadCompareState.TargOnlyTRGNotEqual)));
                // Events in state TargOnlyTRGNotEqual are created again only for CompleteLoad, but
                // are linked for every command.
                foreach (PlusDownloadEvent eventItem in changedEvents)
                {
                    IObjectDescription objDescr = LoadContextData.OfflineModel.GetEventDescription(eventItem.Id);
                    if (LoadContextData.Command == PlusDownloadCommand.CompleteLoad)
                    {
                        error = CreateEvent(objDescr);
                        if (error.Failed)
                        {
                            return error;
                        }
                    }
                    linkedObjects.Add(objDescr.Id);                    
                }

                // Only for CompleteLoad are events in state LocalMissingTrgOnly created and
                // linked, and their Action is set to None once created.
                if (LoadContextData.Command == PlusDownloadCommand.CompleteLoad)
                {
                    var missingEvents = LoadContextData.DownloadItems.Values.Where(eventItem => ((eventItem is PlusDownloadEvent) && (eventItem.CompareState == PlusDownloadCompareState.LocalMissingTrgOnly)));
                    foreach (PlusDownloadEvent eventItem in missingEvents)
                    {
                        IObjectDescription objDescr = LoadContextData.OfflineModel.GetEventDescription(eventItem.Id);

                        error = CreateEvent(objDescr);
                        if (error.Failed)
                        {
                            return error;
                        }
                        linkedObjects.Add(objDescr.Id);
                        eventItem.Action = PlusDownloadAction.None;
                    }
                }

                // With no events collected, the still-succeeded error is returned and no links are
                // touched.
                if (linkedObjects.Count == 0)
                {
                    return error;
                }
                

                foreach (OnlineID link in linkedObjects)
                {
                    // IDs that are not OnlineRid are skipped without an error.
                    OnlineRid rid = link as OnlineRid;
                    if(null != rid)
                    {
                        // onlineObject is passed by ref and reused for every ID, so each lookup
                        // replaces the previous event object.
                        error = interfaceLinkFolder.GetObjectFromID(rid, ref onlineObject);
                        if (error.Failed)
                        {
                            return error;
                        }
                        // The offline event is found by the online object's name, so both sides
                        // must carry the same name.
                        ICoreObject coreObject = LoadContextData.OfflineModel.GetOfflineEvent(onlineObject.Name);

                        // event has a link to 1-N ob blocks
                        error = this.EStoAS(coreObject, SPLOMSPlusObject.Create(ref onlineObject , false));
                        if (error.Failed)
                        {
                            return error;
                        }

                        // Each event first passes through EStoAS, like a block, with a mapper
                        // created over onlineObject. Its blocks then come from write-relation
                        // links; the collection is disposed by using, and a null collection skips
                        // to the next event.
                        using (ICoreObjectCollection blocks = coreObject.GetLinkedObjects(ControllerEventData.Handler, GetLinkedObjectsFlags.LinkWriteRelation))
                        {
                            if (blocks == null)
                            {
                                continue;
                            }
                            foreach (ICoreObject curBlockObject in blocks)
                            {
                                Siemens.Automation.OMSPlus.Managed.Object blockObject = null;
                                // Each linked block is looked up in the PLC program by its block
                                // RID and linked from the event; a failed lookup ends the method
                                // with that error.
                                error = PlcProgram.ObjectGuarded.GetObjectFromID(RidService.GetBlockRid(curBlockObject), ref blockObject);
                                if (error.Failed)
                                {
                                    return error;
                                }
                                error = onlineObject.AddLink(blockObject);

                                // tolerate already linked
                                if ((int)ErrorCode.ERR_CXCOM_LINK_EXISTS == error.Code)
                                {
                                    // Resetting error matters because the last value of error is
                                    // what the method returns at the end.
                                    error = new Error();
                                }
                                else if (error.Failed)
                                {
                                    return error;
                                }
                            }
                        }
                    }
                }
            }

            // Reached after all links succeed, or directly with the -263 code set at the start.
            return error;
        }

        /// <summary>
        /// Reports whether the offline configured type differs from its online record by reading
        /// attributes 529 and 410 of offlineCFType as type version and checksum. Example: offline
        /// version 3 and checksum 7 against online entries 3 and 8 gives true, and equal pairs give
        /// false. The online dictionary is indexed by the type's RID, so a missing entry throws
        /// KeyNotFoundException.
        /// </summary>
        protected override bool IsConfiguredTypeOnlineOfflineDifferent(ICoreObject offlineObject, Siemens.Automation.OMSPlus.Managed.Object offlineCFType, Dictionary<uint, ulong[]> onlineCFTypeData)
        {
            if (offlineCFType == null)
            {
                throw new ArgumentNullException("offlineCFType");
            }
            if (onlineCFTypeData == null)
            {
                throw new ArgumentNullException("onlineCFTypeData");
            }

            ulong offlineTypeVersion = 0;
            ulong offlineChecksum = 0;
            // Each Value is disposed by using after its number is copied into a local ulong.
            using (var val = new Siemens.Automation.OMSPlus.Managed.Value())
            {
                offlineCFType.GetVariable(new Aid(529u), val);
                val.GetValue(ref offlineTypeVersion);
            }
            using (var val = new Siemens.Automation.OMSPlus.Managed.Value())
            {
                offlineCFType.GetVariable(new Aid(410u), val);
                val.GetValue(ref offlineChecksum);
            }

            return offlineTypeVersion != onlineCFTypeData[offlineCFType.RID.RID][(int)CfTypeDataPosition.TypeVersion] || offlineChecksum != onlineCFTypeData[offlineCFType.RID.RID][(int)CfTypeDataPosition.Checksum];
        }

        /// <summary>
        /// Returns the adapter to transform an ES object into an AS object.
        /// </summary>
        /// <param name="mapper">AS object</param>
        /// <returns>Appropriate adapter</returns>
        private ITransformerAdapter GetTransformer(IAsDataMapper mapper)
        {
            // A null mapper gives null, which EStoAS reports as an invalid object.
            if (mapper == null)
            {
                return null;
            }
            // An adapter matches when the mapper is of the adapter's class or when the mapper's
            // own RID equals that ClassRid; the first match in list order wins, and no match gives
            // null.
            return m_TransformerObjects.FirstOrDefault(transformer => mapper.IsClass(transformer.ClassRid) || mapper.RID.RID == transformer.ClassRid);
        }
    }
}
