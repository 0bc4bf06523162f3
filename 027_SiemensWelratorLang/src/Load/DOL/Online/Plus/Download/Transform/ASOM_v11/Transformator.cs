namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;
    using Siemens.Welrator.Lang.Types.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Online;

    /// <summary>
    /// Transformator for Creating the Dataobjects of PLP_V11
    /// </summary>
    internal class Transformator : PlusDownloadAbstractTransformator
    {
        #region private members
        /// <summary>
        /// Holds the transformer objects.
        /// </summary>
        private List<ITransformerAdapter> m_TransformerObjects;
        #endregion

        #region constructor

        /// <summary>
        /// Initialize Transformator instance
        /// </summary>
        private void InitInstance()
        {
            // The list is searched in order and the first adapter whose class RID matches wins, so
            // a more specific adapter must stay ahead of a general one; the generic OB adapter
            // sits after every specialised OB adapter for that reason.
            m_TransformerObjects = new List<ITransformerAdapter>
                                 {   // Transformator for DB
                                     new DBAdapter(new DB(), () => ConfiguredTypes),
                                     // Transformator for FB
                                     new FBAdapter(new FB()),
                                     // Transformator for FC
                                     new FCAdapter(new FC()),
                                     // Transformator for Synchrones Zyklus OB
                                     new SynchronousCycleOBAdapter(new SynchronousCycleOB()),
                                     // Transformator for Profile Event OB
                                     new ProfileEventOBAdapter(new ProfileEventOB()),
                                     // Transformator for Program Cycle OB
                                     new ProgramCycleOBAdapter(new ProgramCycleOB()),
                                     // Transformator for TimeOfDay OB
                                     new TimeOfDayOBAdapter(new TimeOfDayOB()),
                                     // Transformator for DiagnosticError OB
                                     new DiagnosticErrorOBAdapter(new DiagnosticErrorOB()),
                                     // Transformator for TimeDelay OB
                                     new TimeDelayOBAdapter(new TimeDelayOB()),
                                     // Transformator for PullPlugEvent OB
                                     new PullPlugEventOBAdapter(new PullPlugEventOB()),
                                     // Transformator for TechnologyEvent OB
                                     new TechnologyEventOBAdapter(new TechnologyEventOB()),
                                     // Transformator for IOredundancyError OB
                                     new IOredundancyErrorOBAdapter(new IOredundancyErrorOB()),
                                     // Transformator for CPUredundancyError OB
                                     new CPUredundancyErrorOBAdapter(new CPUredundancyErrorOB()),
                                     // Transformator for TimeError OB
                                     new TimeErrorOBAdapter(new TimeErrorOB()),
                                     // Transformator for Cyclic OB
                                     new CyclicOBAdapter(new CyclicOB()),
                                     // Transformator for ProcessEvent OB
                                     new ProcessEventOBAdapter(new ProcessEventOB()),
                                     // Transformator for ACCcommunication OB
                                     new ACCcommunicationOBAdapter(new ACCcommunicationOB()),
                                     // Transformator for StatusEvent OB
                                     new StatusEventOBAdapter(new StatusEventOB()),
                                     // Transformator for UpdateEvent OB
                                     new UpdateEventOBAdapter(new UpdateEventOB()),
                                     // Transformator for IOaccessError OB
                                     new IOaccessErrorOBAdapter(new IOaccessErrorOB()),
                                     // Transformator for ProgrammingError OB
                                     new ProgrammingErrorOBAdapter(new ProgrammingErrorOB()),
                                     // Transformator for Startup OB
                                     new StartupOBAdapter(new StartupOB()),
                                     // Transformator for PeripheralAccessError OB
                                     new PeripheralAccessErrorOBAdapter(new PeripheralAccessErrorOB()),
                                     // Transformator for RackStationFailure OB
                                     new RackStationFailureOBAdapter(new RackStationFailureOB()),
                                     // Transformator for Transformation OB
                                     new TransformationOBAdapter(new TransformationOB()),
                                     // Transformator for LookAhead OB
                                     new LookAheadOBAdapter(new LookAheadOB()),
                                     // Transformator for OB
                                     new OBAdapter(new OB()),
                                     // Transformator for TimeOfDayEvent OB
                                     new TimeOfDayEventAdapter(new TimeOfDayEvent()),
                                     // Transformator for CyclicEvent OB
                                     new CyclicEventAdapter(new CyclicEvent()),
                                     // Transformator for IpoEvent OB
                                     new IpoEventAdapter(new IpoEvent()),
                                     // Transformator for LookAheadEvent OB
                                     new LookAheadEventAdapter(new LookAheadEvent()),
                                     // Transformator for TransformationEvent OB
                                     new TransformationEventAdapter(new TransformationEvent()),
                                     // Transformator for PeripheralAccessError OB
                                     new PeripheralAccessErrorAdapter(new PeripheralAccessError()),
                                     // Transformator for SynchronousCycleEvent OB
                                     new SynchronousCycleEventAdapter(new SynchronousCycleEvent()),
                                     // Transformator for SWEventDefinition OB
                                     new SWEventDefinitionAdapter(new SWEventDefinition()),

                                    // Transformator for UDT
                                     new UDTAdapter(new UDT()),
                                     // Transformator for PLP_V02 PlcContentInfo
                                     new EsSourceInfoAdapter(
                                        new PlcContentInfo(), 
                                        (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.PlcContentInfo)),
                                     // Transformator for PLP_V02 TypeInstanceMapping
                                     new EsSourceInfoAdapter(
                                        new TypeInstanceMapping(),
                                        (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.SwSourceInfoData)),
                                     // Transformator for PLP_V02 ProgramProperties
                                     new EsSourceInfoAdapter(
                                        new ConstantsGlobal(), 
                                        (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ProgramProperties)),
                                      // Transformator for SW Documents
                                     new EsSourceInfoAdapter(
                                        new Documents(), 
                                        DocumentRidManager.GetDocumentContainerEsSourceInfoRid()),
                                        // Transformator for Plc Program Change
                                      new PlcProgramChangeAdapter(new PlcProgramChange()),
                                     // Transformator for ContainerChanges
                                     new ContainerChangesAdapter(new ContainerChanges()),
                                     // Transformator for I Area
                                     new IAreaAdapter(new IArea()),
                                     // Transformator for Q Area
                                     new QAreaAdapter(new QArea()),
                                     // Transformator for M Area
                                     new MAreaAdapter(new MArea()),
                                     // Transformator for S7 Timer
                                     new S7TimersAdapter(new S7Timers()),
                                     // Transformator for S7 Counters
                                     new S7CountersAdapter(new S7Counters())
                                 };
        }
        #endregion constructor

        #region construction

        /// <summary>
        /// Internal constructor for creation of a dll Instance
        /// </summary>
        /// <param name="loadContext">context object</param>
        internal Transformator(IPlusLoadContext loadContext)
            : base(loadContext)
        {
            // The adapter list must exist before any EStoAS call, because GetTransformer reads it
            // without a null check.
            InitInstance();
        }

        #endregion construction

        #region public methods
        /// <summary>
        /// Transform the object from EngineeringSystem into ASOMonPLCLang
        /// </summary>
        /// <param name="esObject">Object from EngineeringSystem</param>
        /// <param name="splAsObject">Object from ASOMonPLCLang</param>
        /// <returns>The Error on failure or Ok on success</returns>
        public override Automation.OMSPlus.Managed.Error EStoAS(
            ICoreObject esObject,
            IAsDataMapper splAsObject)
        {
            // A null mapper yields no transformer, so a null splAsObject ends here with an
            // argument error rather than reaching the later null check.
            var transformer = GetTransformer(splAsObject);

            if (transformer == null)
            {
                return new Error(ErrorCode.PRIVATE_ARGUMENT_ERROR);
            }

            // The adapter fills the controller-side object first; placement, hooks and the hash
            // all depend on its content, so a failure returns before any of them run.
            var transformError = transformer.EStoAS(esObject, splAsObject, this).ToOmspError();
            if (transformError.Failed)
            {
                return transformError;
            }

            if (splAsObject == null)
            {
                throw new ArgumentNullException(nameof(splAsObject));
            }

            // Only newly created objects are added to the program, placed first; existing objects
            // are already part of it and adding them again would be a duplicate.
            if (splAsObject.ObjectState == ObjectStateType.NEW)
            {
                ObjectPlacement objectPlacement = new ObjectPlacement();
                objectPlacement.NewPosition = PlacementHint.PlaceFirst;

                transformError = PlcProgram.ObjectGuarded.AddObject(splAsObject.AsObject, objectPlacement, new Composition());
                if (transformError.Failed)
                {
                    return transformError;
                }
            }

            // Hooks need the engineering object, so with no esObject the hook stage is skipped and
            // transformError keeps the adapter result.
            if (esObject != null)
            {
                List<IIECPLOnlineExtensionHook> hooks = new List<IIECPLOnlineExtensionHook>();

                IIECPLOnlineExtensionHook iecplOnlineExtentionHook =
                    HookHelper.GetIECPLOnlineExtensionHook(esObject, out var bloc);

                if (iecplOnlineExtentionHook != null)
                {
                    hooks.Add(iecplOnlineExtentionHook);
                }

               
                if (bloc != null)
                {
                    // Only global and instance data blocks get the alarm services hook in addition
                    // to the block's own hook.
                    if ((bloc as IIECPLObject).Blocktype == BlockClass.GlobalDB ||
                        (bloc as IIECPLObject).Blocktype == BlockClass.InstanceDB)
                    {
                        // The hook is loaded by name at run time; if it cannot be loaded or is not
                        // a hook, it is silently left out.
                        iecplOnlineExtentionHook = WorkingContext.DlcManager.Load(
                            "Siemens.Simatic.AlarmServices.LangConnector.LoadFactory") as IIECPLOnlineExtensionHook;
                        if (iecplOnlineExtentionHook != null)
                        {
                            hooks.Add(iecplOnlineExtentionHook);
                        }
                    }
                }

                IIECPLObject progObj = IecplUtilities.GetIECPLObject(esObject);
                if (progObj != null)
                {
                    // Only FC blocks get the failsafe load service hook.
                    if (progObj.Blocktype == BlockClass.FC)
                    {
                        iecplOnlineExtentionHook = WorkingContext.DlcManager.Load(
                            "Siemens.Simatic.Safety.Tia.LoadService.FailsafeLoadService") as IIECPLOnlineExtensionHook;
                        if (iecplOnlineExtentionHook != null)
                        {
                            hooks.Add(iecplOnlineExtentionHook);
                        }
                    }
                }
                
                // Lists stay null until a hook returns a non-empty action list; failed hooks and
                // empty results are not collected.
                IList<IList<HookDownloadAction>> collectedHookDownloadActions = null;
                foreach (IIECPLOnlineExtensionHook hook in hooks)
                {
                    IList<HookDownloadAction> hookDownloadActions;
                    // The first hook failure is kept in transformError, so it reaches the final
                    // return and the hash step is skipped.
                    var hookError = hook.CompleteDownloadBlock(ClientSession, splAsObject.RID, esObject, out hookDownloadActions);
                    if (transformError.Succeeded)
                    {
                        transformError = hookError;
                    }
                    if (hookError.Succeeded && (hookDownloadActions != null) && (hookDownloadActions.Count != 0))
                    {
                        if (collectedHookDownloadActions == null)
                        {
                            collectedHookDownloadActions = new List<IList<HookDownloadAction>>();
                        }
                        collectedHookDownloadActions.Add(hookDownloadActions);
                    }
                }
            }

            // The attribute hash is stored only when everything so far succeeded and the object
            // belongs to class 2547.
            if (transformError.Succeeded && splAsObject.IsClass(2547u))
            {
                byte[] hashValue = splAsObject.GetBlockAttributesHash();
                IDataAccessResult result = splAsObject.SetData(7949u, hashValue);
                transformError = result.ToOmspError();
            }

            if (transformError.Failed)
            {
                return transformError;
            }

            // Runs last, after the object is placed and hashed, and its error becomes the result.
            return this.ApplyStoreInSeparateFileFlag(splAsObject);
        }

        /// <summary>
        /// True if the data are different in connection with a configured type
        /// </summary>
        /// <param name="offlineObject">Core Object to test</param>
        /// <param name="offlineCFType">References the configure type</param>
        /// <param name="onlineCFTypeData">Dictionary with all Rids and the related version and tmstp</param>
        /// <returns>True if the Asom object is different to his configure type else False</returns>
        protected override bool IsConfiguredTypeOnlineOfflineDifferent(
           ICoreObject offlineObject,
           global::Siemens.Automation.OMSPlus.Managed.Object offlineCFType,
           Dictionary<uint, ulong[]> onlineCFTypeData)
        {
            // Both arguments are required; a null is a caller error, not a difference.
            if (offlineCFType == null)
            {
                throw new ArgumentNullException(nameof(offlineCFType));
            }

            if (onlineCFTypeData == null)
            {
                throw new ArgumentNullException(nameof(onlineCFTypeData));
            }

            // check version
            ulong offlineVersionValue = 0;
            ulong offlineTimestampValue = 0;
            using (Value offlineVersion = new Value())
            {
                // Attribute 529 holds the version and 410 the timestamp; each read is zero if
                // GetValue leaves the value unchanged.
                offlineCFType.GetVariable(new Aid(529u), offlineVersion);
                offlineVersion.GetValue(ref offlineVersionValue);
            }

            using (Value offlineTimestamp = new Value())
            {
                offlineCFType.GetVariable(new Aid(410u), offlineTimestamp);
                offlineTimestamp.GetValue(ref offlineTimestampValue);
            }

            // The online array holds version at index 0 and timestamp at index 1. A RID missing
            // from the dictionary throws KeyNotFoundException. Equal versions fall through to the
            // timestamp, so version 3 vs 3 with timestamps 100 vs 101 counts as different; any
            // version mismatch counts as different.
            if (offlineVersionValue == onlineCFTypeData[offlineCFType.RID.RID][0])
            {
                // check time stamp
                return offlineTimestampValue != onlineCFTypeData[offlineCFType.RID.RID][1];
            }

            return true;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Get the corresponding transformer
        /// </summary>
        /// <param name="mapper">ASom element</param>
        /// <returns>The corresponding transformer</returns>
        private ITransformerAdapter GetTransformer(IAsDataMapper mapper)
        {
            if (mapper == null)
            {
                return null;
            }

            // Matches either by class membership or by the mapper's own RID equal to the adapter's
            // class RID, which lets instance-RID objects such as the source info containers find
            // their adapter.
            return m_TransformerObjects.FirstOrDefault(
                transformer =>  
                mapper.IsClass(transformer.ClassRid) || mapper.RID.RID == transformer.ClassRid);
        }
        #endregion   // private methods
    }

    /// <summary>
    /// Element of class UDT
    /// </summary>
    internal class UDT : global::Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.UDT
    {
        /// <summary>
        /// constructor
        /// </summary>
        public UDT()
        {
            // Links the UDT to the DataType of this version so the parent chain stays within these
            // classes.
            Parent = new DataType();
        }
    }

    /// <summary>
    /// Element of class TypeInstanceMapping
    /// </summary>
    internal class TypeInstanceMapping : ASOM_v10.TypeInstanceMapping
    {
        /// <summary>
        /// constructor
        /// </summary>
        public TypeInstanceMapping()
        {
            // The parent chain for this mapping runs through SWObject.
            Parent = new SWObject();
        }
    }

    /// <summary>
    /// element of class UpdateEventOB
    /// </summary>
    internal class UpdateEventOB : global::Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.UpdateEventOB
    {
        /// <summary>
        /// constructor
        /// </summary>
        public UpdateEventOB()
        {
            // Update event OBs are handled by the generic OB as parent.
            Parent = new OB();
        }
    }
}
