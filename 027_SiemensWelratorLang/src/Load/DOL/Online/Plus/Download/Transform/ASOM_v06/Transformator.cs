/*
 * Version-6 element transformator. The constructor registers one adapter per supported AS class,
 * covering logic blocks, OBs, events, UDTs, ES-internal source info and symbol areas. EStoAS asks
 * GetTransformer for the first adapter that matches the mapper and runs it. It then appends new
 * objects to the PLC program and runs online extension hooks chosen by block type. For objects of
 * class 2547 it stores an attribute hash, and it finishes with the store-in-separate-file step.
 * IsConfiguredTypeOnlineOfflineDifferent compares two attributes of an offline configured type
 * against online values looked up by the type's RID.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.PlcContent.Providers;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using OMSPlus = Siemens.Automation.OMSPlus;

/// <summary>
/// Implementierung des Element-Transformators für Version 6.
/// </summary>
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{

    /// <summary>
    /// Implementierung des Element-Transformators.
    /// </summary>
    internal class Transformator : PlusDownloadAbstractTransformator
    {

        /// <summary>
        /// Liste mit allen Transformator-Objekten.
        /// </summary>
        private List<ITransformerAdapter> m_TransformerObjects;

        /// <summary>Initialisiert die Instanz.</summary>
        private void InitInstance()
        {
            // Order matters because GetTransformer takes the first adapter that matches. An
            // earlier entry therefore wins over a later one that also matches, and all the
            // specific OB adapters come before the generic OBAdapter. DBAdapter receives
            // ConfiguredTypes as a delegate, so the value is read when the adapter calls it, not
            // when the list is built.
            m_TransformerObjects = new List<ITransformerAdapter>
            {
                // logik
                new DBAdapter(new DB(), ()=> ConfiguredTypes),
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
                new TransformationOBAdapter(new TransformationOB()),
                new OBAdapter(new OB()),
                new TimeOfDayEventAdapter(new TimeOfDayEvent()),
                new CyclicEventAdapter(new CyclicEvent()),
                new TransformationEventAdapter(new TransformationEvent()),
                new PeripheralAccessErrorAdapter(new PeripheralAccessError()),
                new SynchronousCycleEventAdapter(new SynchronousCycleEvent()),
                new SWEventDefinitionAdapter(new SWEventDefinition()),
                new UDTAdapter(new UDT()),
                // Es-Internal
                new EsSourceInfoAdapter(new PlcContentInfo(),                                 (uint)RidService.GetEsInfoRid(EsSourceInfoShape.PlcContentInfo)),
                new EsSourceInfoAdapter(new TypeInstanceMapping(),                            (uint)RidService.GetEsInfoRid(EsSourceInfoShape.TypeInstanceMapping)),
                new EsSourceInfoAdapter(new ConstantsGlobal(),                                (uint)RidService.GetEsInfoRid(EsSourceInfoShape.ConstantsGlobal)),
                new EsSourceInfoAdapter(new Documents(),                             DocumentRidManager.GetDocumentContainerEsSourceInfoRid()),
                new PlcProgramChangeAdapter(new PlcProgramChange()),
                new ContainerChangesAdapter(new ContainerChanges()),
                // Symbols
                new IAreaAdapter(new IArea()),
                new QAreaAdapter(new QArea()),
                new MAreaAdapter(new MArea()),
                new S7TimersAdapter(new S7Timers()),
                new S7CountersAdapter(new S7Counters()),
            };
        }

        #region konstruktoren


        /// <summary>Standardkonstruktor.</summary>
        /// <param name="loadContext">ladekontext</param>
        internal Transformator(IPlusLoadContext loadContext)
            : base(loadContext)
        {
            // The list must be filled here, because GetTransformer reads m_TransformerObjects on
            // every EStoAS call.
            InitInstance();
        }

        #endregion

        #region überschriebene Methoden

        /// <summary>Transformiert das Element.</summary>
        /// <param name="esObject">quellelement</param>
        /// <param name="splAsObject">zielmapper</param>
        /// <returns>Error-Objekt</returns>
        public override OMSPlus.Managed.Error EStoAS(ICoreObject esObject, IAsDataMapper splAsObject)
        {
            // get transformer
            ITransformerAdapter transformer = GetTransformer(splAsObject);
            // A null mapper also ends here, because GetTransformer returns null for it, so the
            // caller gets UnknownType.
            if (transformer == null)
            {
                // type not found
                return new OMSPlus.Managed.Error(OMSPlus.Managed.ErrorCode.UnknownType);
            }

            // transformation
            OMSPlus.Managed.Error omspError = transformer.EStoAS(esObject, splAsObject, this).ToOmspError();
            // The adapter's result is converted to an OMS error, and a failure returns before the
            // object is added or any hook runs.
            if (omspError.Failed)
            {
                return omspError;
            }

            // add inner ASObject to ASoM memory
            if (splAsObject == null)
            {
                throw new ArgumentNullException("splAsObject");
            }

            // Only objects in state ObjectNew are appended to the end of the guarded PLC program,
            // and objects in any other state skip this step.
            if (splAsObject.ObjectState == ObjectStateType.ObjectNew)
            {
                ObjectPlacement objectPlacement = new ObjectPlacement { NewPosition = PlacementHint.PHintAppend };
                omspError = PlcProgram.ObjectGuarded.AddObject(splAsObject.AsObject, objectPlacement, new Composition());
                if (omspError.Failed)
                {
                    return omspError;
                }
            }

            // Up to three hooks are gathered: the one HookHelper finds for the object, one loaded
            // by name for organization blocks and system functions, and one loaded by name for
            // data blocks.
            if (esObject != null)
            {
                List<IIECPLOnlineExtensionHook> hooks = new List<IIECPLOnlineExtensionHook>();
                IIECPLOnlineExtensionHook hook;
                IBlock block;
                // HookHelper also returns the block through the out parameter, and the block is
                // used for the type check below even when no hook was found.
                hook = HookHelper.GetIECPLOnlineExtensionHook(esObject, out block);
                if (hook != null)
                {
                    hooks.Add(hook);
                }

                if (block != null)
                {
                    // A hook loaded by name that does not implement IIECPLOnlineExtensionHook
                    // becomes null through the as-cast and is skipped without an error.
                    if (block.Blocktype == BlockClass.OrganizationBlock || block.Blocktype == BlockClass.SystemFunction)
                    {
                        hook = WorkingContext.DlcManager.Load("Siemens.Simatic.AlarmServices.LangConnector.LoadFactory") as IIECPLOnlineExtensionHook;
                        if (hook != null)
                        {
                            hooks.Add(hook);
                        }
                    }
                }

                // The data-block test reads the block type from the IECPL object, not from the
                // block HookHelper returned.
                IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(esObject);
                if (iecplObject != null && iecplObject.Blocktype == BlockClass.DataBlock)
                {
                    hook = WorkingContext.DlcManager.Load("Siemens.Simatic.Safety.Tia.LoadService.FailsafeLoadService") as IIECPLOnlineExtensionHook;
                    if (hook != null)
                    {
                        hooks.Add(hook);
                    }
                }

                IList<IList<HookDownloadAction>> actions = null;

                // Every collected hook runs in the order it was added, even after an earlier hook
                // has failed.
                foreach (var hook2 in hooks)
                {
                    IList<HookDownloadAction> returnActions;
                    // The first hook failure is kept in omspError and reaches the hash step below;
                    // later hook results do not replace it.
                    OMSPlus.Managed.Error hookError = hook2.CompleteDownloadBlock(ClientSession, splAsObject.RID, esObject, out returnActions);
                    if (omspError.Succeeded)
                    {
                        omspError = hookError;
                    }

                    // Returned actions are kept only from hooks that succeeded and returned at
                    // least one action.
                    if (hookError.Succeeded && returnActions != null && returnActions.Count > 0)
                    {
                        if (actions == null)
                        {
                            actions = new List<IList<HookDownloadAction>>();
                        }

                        actions.Add(returnActions);
                    }
                }
            }

            // The attribute hash is stored only for objects of class 2547 and only when the
            // preceding steps succeeded, so a failing hook skips it and is returned below.
            if (omspError.Succeeded && splAsObject.IsClass(2547u))
            {
                byte[] hash = splAsObject.GetBlockAttributesHash();
                // The result of the hash write replaces omspError, so a failed write is returned
                // below and the separate-file step is skipped.
                var result = splAsObject.SetData(7949u, hash);
                omspError = result.ToOmspError();
            }

            // This return covers a hook failure or a failed hash write, since adapter and
            // AddObject failures have already returned above.
            if (omspError.Failed)
            {
                return omspError;
            }

            // store in separate file instruction
            return ApplyStoreInSeparateFileFlag(splAsObject);
        }

        /// <summary>
        /// Implementierung der verschobenen Methode ElementTransformer.IsConfiguredTypeOnlineOfflineDifferent
        /// </summary>
        /// <param name="offlineObject">Offline-Objekt.</param>
        /// <param name="offlineCFType">Offline-Typ.</param>
        /// <param name="onlineCFTypeData">Dictionary.</param>
        /// <returns>true, wenn Online- und Offline-Typ unterschiedlich sind.</returns>
        protected override bool IsConfiguredTypeOnlineOfflineDifferent(ICoreObject offlineObject, OMSPlus.Managed.Object offlineCFType,
            Dictionary<uint, ulong[]> onlineCFTypeData)
        {
            if (offlineCFType == null)
            {
                throw new ArgumentNullException("offlineCFType");
            }

            if (onlineCFTypeData == null)
            {
                throw new ArgumentNullException("onlineCFTypeData");
            }

            ulong mocTimestamp, mocChecksum;
            mocTimestamp = 0;
            mocChecksum = 0;
            // Each Value is disposed by its using block after its content is copied: attribute 529
            // is read into mocTimestamp and attribute 410 into mocChecksum.
            using (var value = new Value())
            {
                offlineCFType.GetVariable(new Aid(529u), value);
                value.GetValue(ref mocTimestamp);
            }

            using (var value = new Value())
            {
                offlineCFType.GetVariable(new Aid(410u), value);
                value.GetValue(ref mocChecksum);
            }

            // onlineCFTypeData is keyed by the offline type's RID, holding the timestamp at index
            // 0 and the checksum at index 1. A missing key throws KeyNotFoundException. For
            // example, timestamps 100 and 100 with checksums 7 and 8 give true, while differing
            // timestamps return true without looking at the checksum.
            var rs = (mocTimestamp == onlineCFTypeData[offlineCFType.RID.RID][0]);
            if (!rs)
            {
                return true;
            }

            return (mocChecksum != onlineCFTypeData[offlineCFType.RID.RID][1]);
        }

        #endregion

        #region private Methoden

        /// <summary>
        /// ermittel den Transformator.
        /// </summary>
        /// <param name="mapper">ASoM-Objekt</param>
        /// <returns>transformator</returns>
        private ITransformerAdapter GetTransformer(IAsDataMapper mapper)
        {
            // A null mapper gives null, which EStoAS turns into UnknownType.
            if (mapper == null)
            {
                return null;
            }

            // The first adapter matches when the mapper is of the adapter's ClassRid, or when the
            // mapper's own RID equals that ClassRid. If no adapter matches, null is returned.
            return
                m_TransformerObjects.FirstOrDefault(
                    transformer => mapper.IsClass(transformer.ClassRid) || ((mapper.RID.RID == transformer.ClassRid)));
        }
        #endregion
    }

    /// <summary>
    /// Translator for type instances
    /// </summary>
    internal class TypeInstanceMapping : ASOM_v05.TypeInstanceMapping
    {
        /// <summary>Standardkonstruktor.</summary>
        public TypeInstanceMapping()
        {
            // Type instance mappings are parented by an SWObject translator.
            Parent = new SWObject();
        }
    }

    /// <summary>
    /// ASOM Translator for DataType
    /// </summary>
    internal class UDT : ASOM_v05.UDT
    {
        /// <summary>Standardkonstruktor.</summary>
        public UDT()
        {
            // The version-6 UDT translator is parented by a DataType translator.
            this.Parent = new DataType();
        }
    }

    internal class UpdateEventOB : ASOM_v05.UpdateEventOB
    {
        /// <summary>
        /// Define BaseClass OB
        /// </summary>
        public UpdateEventOB()
        {
            // The update-event OB translator is parented by a newly created OB translator.
            this.Parent = new OB();
        }
    }
}
