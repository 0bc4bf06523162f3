/*
 * Turns an ES object into the AS object behind an IAsDataMapper during download. The constructor
 * builds an ordered list of adapters, each bound to one target object. EStoAS picks the first
 * adapter that matches the mapper and runs it. It then adds newly created objects to the program
 * tree, lets extension hooks complete the block, writes a block attribute hash for one class and
 * applies the separate-file flag. The small classes at the end derive from ASOM_v07 and set Parent
 * in their constructors.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Online;

    internal class Transformator : PlusDownloadAbstractTransformator
    {
        /// <summary>
        /// Each adapter gets its own new target object. The DB adapter receives a lambda rather
        /// than the ConfiguredTypes value, so the property is read whenever the lambda is called.
        /// Each EsSourceInfoAdapter gets a RID computed here through RidService or
        /// DocumentRidManager. GetTransformer returns the first match, so list order decides which
        /// adapter wins when a mapper matches several ClassRid values, such as a specific OB
        /// adapter placed ahead of OBAdapter.
        /// </summary>
        private void InitInstance()
        {
            m_TransformerObjects = new List<ITransformerAdapter>
                { new DBAdapter(new DB(), () => { return ConfiguredTypes; }), new FBAdapter(new FB()), new FCAdapter(new FC()), new SynchronousCycleOBAdapter(new SynchronousCycleOB()), new ProfileEventOBAdapter(new ProfileEventOB()),
                    new ProgramCycleOBAdapter(new ProgramCycleOB()), new TimeOfDayOBAdapter(new TimeOfDayOB()), new DiagnosticErrorOBAdapter(new DiagnosticErrorOB()), new TimeDelayOBAdapter(new TimeDelayOB()),
                    new PullPlugEventOBAdapter(new PullPlugEventOB()), new TechnologyEventOBAdapter(new TechnologyEventOB()), new IOredundancyErrorOBAdapter(new IOredundancyErrorOB()), new CPUredundancyErrorOBAdapter(new CPUredundancyErrorOB()),
                    new TimeErrorOBAdapter(new TimeErrorOB()), new CyclicOBAdapter(new CyclicOB()), new ProcessEventOBAdapter(new ProcessEventOB()), new ACCcommunicationOBAdapter(new ACCcommunicationOB()), new StatusEventOBAdapter(new StatusEventOB()),
                    new UpdateEventOBAdapter(new UpdateEventOB()), new IOaccessErrorOBAdapter(new IOaccessErrorOB()), new ProgrammingErrorOBAdapter(new ProgrammingErrorOB()), new StartupOBAdapter(new StartupOB()),
                    new PeripheralAccessErrorOBAdapter(new PeripheralAccessErrorOB()), new RackStationFailureOBAdapter(new RackStationFailureOB()), new TransformationOBAdapter(new TransformationOB()), new LookAheadOBAdapter(new LookAheadOB()),
                    new OBAdapter(new OB()), new TimeOfDayEventAdapter(new TimeOfDayEvent()), new CyclicEventAdapter(new CyclicEvent()), new LookAheadEventAdapter(new LookAheadEvent()), new TransformationEventAdapter(new TransformationEvent()),
                    new PeripheralAccessErrorAdapter(new PeripheralAccessError()), new SynchronousCycleEventAdapter(new SynchronousCycleEvent()), new SWEventDefinitionAdapter(new SWEventDefinition()), new UDTAdapter(new UDT()),
                    new EsSourceInfoAdapter(new PlcContentInfo(), (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.PlcContentInfo)), new EsSourceInfoAdapter(new TypeInstanceMapping(), (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.TypeInstanceMapping)),
                    new EsSourceInfoAdapter(new ConstantsGlobal(), (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ConstantsGlobal)), new EsSourceInfoAdapter(new Documents(), DocumentRidManager.GetDocumentContainerEsSourceInfoRid()),
                    new PlcProgramChangeAdapter(new PlcProgramChange()), new ContainerChangesAdapter(new ContainerChanges()), new IAreaAdapter(new IArea()), new QAreaAdapter(new QArea()), new MAreaAdapter(new MArea()),
                    new S7TimersAdapter(new S7Timers()), new S7CountersAdapter(new S7Counters())
                };
        }

        internal Transformator(IPlusLoadContext loadContext)
            : base(loadContext)
        {
            // The adapter list must exist before any EStoAS call, because GetTransformer
            // enumerates it without a null check.
            InitInstance();
        }

        /// <summary>
        /// A failure in the adapter or in the tree insert returns at once. A hook failure is
        /// returned only after all hooks have run, and it skips the hash step. A null splAsObject
        /// yields OMS_NOT_IMPLEMENTED, because GetTransformer returns null for it.
        /// </summary>
        public override Error EStoAS(ICoreObject esObject, IAsDataMapper splAsObject)
        {
            ITransformerAdapter transformer = GetTransformer(splAsObject);
            if (transformer == null)
            {
                return new Error(ErrorCode.OMS_NOT_IMPLEMENTED);
            }

            // The adapter receives this Transformator as context, and its result is converted with
            // ToOmspError before it is checked.
            var error = transformer.EStoAS(esObject, splAsObject, this).ToOmspError();
            if (error.Failed)
            {
                return error;
            }
            if (splAsObject == null)
            {
                throw new ArgumentNullException(nameof(splAsObject));
            }

            // Only during creation the objects will be added, because OMS+ cannot handle moving objects
            // within the object-tree. (Only OMS++)
            if (splAsObject.ObjectState == ObjectStateType.c_Add)
            {
                // The new AS object goes below PlcProgram.ObjectGuarded with a Child placement
                // hint and a new Composition.
                ObjectPlacement objectPlacement = new ObjectPlacement() { NewPosition = PlacementHint.Child };
                error = PlcProgram.ObjectGuarded.AddObject(splAsObject.AsObject, objectPlacement, new Composition());
                if (error.Failed)
                {
                    return error;
                }
            }

            if (esObject != null)
            {
                List<IIECPLOnlineExtensionHook> hooks = new List<IIECPLOnlineExtensionHook>();
                IIECPLOnlineExtensionHook additionalHook;
                IBlock lcBlock;
                // HookHelper returns a hook for the ES object, if it finds one, and hands back the
                // block it found through lcBlock; that block decides the array hook below.
                additionalHook = HookHelper.GetIECPLOnlineExtensionHook(esObject, out lcBlock);
                if (additionalHook != null)
                {
                    hooks.Add(additionalHook);
                }
                if (lcBlock != null)
                {
                    // DigitalArray and DigitalArrayInstance blocks get an extra hook loaded by
                    // name through DlcManager. If the loaded object is not an
                    // IIECPLOnlineExtensionHook, the as cast yields null and nothing is added.
                    if (lcBlock.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DigitalArray ||
                            lcBlock.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DigitalArrayInstance)
                    {
                        additionalHook = WorkingContext.DlcManager.Load("Siemens.Welrator.AlarmServices.LangConnector.LoadFactory") as IIECPLOnlineExtensionHook;
                        if (additionalHook != null)
                        {
                            hooks.Add(additionalHook);
                        }
                    }
                }

                IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(esObject);
                // The failsafe check reads the block type from the IIECPLObject rather than from
                // lcBlock.
                if (iecplObject != null && iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FailsafeFC)
                {
                    additionalHook = WorkingContext.DlcManager.Load("Siemens.Welrator.Safety.Tia.LoadService.FailsafeLoadService") as IIECPLOnlineExtensionHook;
                    if (additionalHook != null)
                    {
                        hooks.Add(additionalHook);
                    }
                }

                IList<IList<HookDownloadAction>> downloadActions = null;
                // Hooks run in the order they were added: the HookHelper hook, then the array
                // hook, then the failsafe hook.
                foreach (var hook in hooks)
                {
                    IList<HookDownloadAction> actions;
                    // A failed hook's actions are dropped, and the first hook failure stays in
                    // error for the checks below; the loop still goes on to the next hook.
                    var hookError = hook.CompleteDownloadBlock(ClientSession, splAsObject.RID, esObject, out actions);
                    if (error.Succeeded)
                    {
                        error = hookError;
                    }
                    // If CompleteDownloadBlock has returned successfull insert download actions into queue.
                    // Warning or fault will be catched later
                    if (hookError.Succeeded && actions != null && actions.Count != 0)
                    {
                        if (downloadActions == null)
                        {
                            downloadActions = new List<IList<HookDownloadAction>>();
                        }
                        downloadActions.Add(actions);
                    }
                }
            }

            // Only objects of class 2547 get their block attribute hash written to attribute 7949.
            // This step is skipped when a hook reported failure.
            if (error.Succeeded && splAsObject.IsClass(2547u))
            {
                // The hash comes from the mapper itself, and the SetData result becomes error, so
                // a failed write is returned below.
                byte[] hashValue = splAsObject.GetBlockAttributesHash();
                IDataAccessResult result = splAsObject.SetData(7949u, hashValue);
                error = result.ToOmspError();
            }

            if (error.Failed)
            {
                return error;
            }

            // This is reached only when every earlier step succeeded; its Error becomes the result
            // of EStoAS.
            return ApplyStoreInSeparateFileFlag(splAsObject);
        }

        /// <summary>
        /// Returns true when either value read from offlineCFType differs from the pair stored
        /// under its RID: attribute 529 is compared with element 0 and attribute 410 with element
        /// 1. For example, a stored {5, 9} against read values 5 and 8 gives true. The RID must be
        /// a key of onlineCFTypeData and its array must hold at least two elements, or the indexer
        /// throws.
        /// </summary>
        protected override bool IsConfiguredTypeOnlineOfflineDifferent(ICoreObject offlineObject, Siemens.Automation.OMSPlus.Managed.Object offlineCFType, Dictionary<uint, ulong[]> onlineCFTypeData)
        {
            if (offlineCFType == null)
            {
                throw new ArgumentNullException(nameof(offlineCFType));
            }

            if (onlineCFTypeData == null)
            {
                throw new ArgumentNullException(nameof(onlineCFTypeData));
            }

            ulong onlineCFTypeSignSpec = 0;
            ulong onlineCFTypeSignInt = 0;
            // Each Value is disposed by its using block right after its number is copied out.
            using (Siemens.Automation.OMSPlus.Managed.Value value = new Siemens.Automation.OMSPlus.Managed.Value())
            {
                offlineCFType.GetVariable(new Aid(529u), value);
                value.GetValue(ref onlineCFTypeSignSpec);
            }
            using (Siemens.Automation.OMSPlus.Managed.Value value = new Siemens.Automation.OMSPlus.Managed.Value())
            {
                offlineCFType.GetVariable(new Aid(410u), value);
                value.GetValue(ref onlineCFTypeSignInt);
            }

            return onlineCFTypeSignSpec != onlineCFTypeData[offlineCFType.RID.RID][0] || onlineCFTypeSignInt != onlineCFTypeData[offlineCFType.RID.RID][1];
        }

        /// <summary>
        /// An adapter matches when the mapper IsClass of the adapter's ClassRid, or when the
        /// mapper's own RID equals that ClassRid. The method returns null for a null mapper or when
        /// nothing matches.
        /// </summary>
        private ITransformerAdapter GetTransformer(IAsDataMapper mapper)
        {
            if (mapper == null)
            {
                return null;
            }
            return m_TransformerObjects.FirstOrDefault(transformer =>
                mapper.IsClass(transformer.ClassRid) ||
                mapper.RID.RID == transformer.ClassRid);
        }

        private List<ITransformerAdapter> m_TransformerObjects;
    }


    /// <summary>
    /// The classes below derive from ASOM_v07 and replace Parent after the base constructor has
    /// run.
    /// </summary>
    internal class TypeInstanceMapping : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.TypeInstanceMapping
    {
        public TypeInstanceMapping()
            : base() { this.Parent = new SWObject(); }
    }

    internal class UDT : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.UDT
    {
        public UDT()
            : base() { this.Parent = new DataType(); }
    }

    internal class UpdateEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.UpdateEventOB
    {
        /// <summary>
        /// UpdateEventOB, UDT and TypeInstanceMapping are each wrapped by an adapter in
        /// InitInstance.
        /// </summary>
        public UpdateEventOB()
            : base() { Parent = new OB(); }
    }
}
