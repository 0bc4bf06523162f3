/*
 * Converts an ES object into its AS data mapper during a download by choosing an adapter from a
 * fixed list and running that adapter's EStoAS. The constructor calls InitInstance, which builds
 * the list once, and GetTransformer returns the first adapter whose ClassRid matches the mapper.
 * After the adapter succeeds, EStoAS adds NEW objects to the PLC program, runs the extension hooks
 * it finds for the block, writes the attribute hash for class 2547u, and finally applies the
 * store-in-separate-file flag. IsConfiguredTypeOnlineOfflineDifferent compares an offline
 * configured type's hash and version with the online pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.PlcProgram;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    internal class Transformator:PlusDownloadAbstractTransformator
    {
        /// <summary>
        /// Holds the adapters in match order; InitInstance sets it and GetTransformer reads it.
        /// </summary>
        private List<ITransformerAdapter> m_TransformerObjects;

        /// <summary>
        /// Builds the adapter list, where order matters because GetTransformer takes the first
        /// match: an earlier entry wins over any later entry that matches the same mapper, so the
        /// generic OBAdapter stands after the specific OB adapters. The DBAdapter receives a lambda
        /// rather than a value, so ConfiguredTypes is read each time the adapter calls it and not
        /// when the list is built.
        /// </summary>
        private void InitInstance()
        {
            var blockNodeTransformerAdapterObjects = new List<ITransformerAdapter>()
            {
                new DBAdapter(new DB() , () => { return this.ConfiguredTypes; } ),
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
                new LookAheadOBAdapter(new LookAheadOB()),
                new OBAdapter(new OB()),

                new TimeOfDayEventAdapter(new TimeOfDayEvent()),
                new CyclicEventAdapter(new CyclicEvent()), 
                new IpoEventAdapter(new IpoEvent()), 
                new LookAheadEventAdapter(new LookAheadEvent()), 
                new TransformationEventAdapter(new TransformationEvent()),
                new PeripheralAccessErrorAdapter(new PeripheralAccessError()),
                new SynchronousCycleEventAdapter(new SynchronousCycleEvent()),
                new SWEventDefinitionAdapter(new SWEventDefinition()), 

                new UDTAdapter(new UDT()),

                new EsSourceInfoAdapter(new PlcContentInfo(), RidService.GetEsInfoRid(EsSourceInfoShape.PlcContentInfo)), 
                new EsSourceInfoAdapter(new TypeInstanceMapping(), RidService.GetEsInfoRid(EsSourceInfoShape.TypeInstanceMapping)), 
                new EsSourceInfoAdapter(new ConstantsGlobal(), RidService.GetEsInfoRid(EsSourceInfoShape.ConstantsGlobal)),
                new EsSourceInfoAdapter(new Documents(), DocumentRidManager.GetDocumentContainerEsSourceInfoRid()),
        
                new PlcProgramChangeAdapter(new PlcProgramChange()),
                new ContainerChangesAdapter(new ContainerChanges()),

                new IAreaAdapter(new IArea()),
                new QAreaAdapter(new QArea()),
                new MAreaAdapter(new MArea()),

                new S7TimersAdapter(new S7Timers()),
                new S7CountersAdapter(new S7Counters())
            };

            this.m_TransformerObjects = blockNodeTransformerAdapterObjects;
        }

        /// <summary>
        /// The base constructor runs with the load context before InitInstance, so the adapter list
        /// exists before any EStoAS call.
        /// </summary>
        internal Transformator(IPlusLoadContext loadContext): base(loadContext)
        {
            InitInstance();
        }

        /// <summary>
        /// Returns the first failing Error along the way. A hook failure is recorded but does not
        /// stop the other hooks, and on full success the result of ApplyStoreInSeparateFileFlag is
        /// returned.
        /// </summary>
        public override Error EStoAS(ICoreObject esObject, IAsDataMapper splAsObject)
        {
            var transformer = this.GetTransformer(splAsObject);
            // A null mapper, or a mapper with no matching adapter, yields
            // LOADOPERATIONNOTSUPPORTED instead of an exception.
            if (transformer == null)
            {
                return new Error(ErrorCode.LOADOPERATIONNOTSUPPORTED);
            }

            Error err = transformer.EStoAS(esObject, splAsObject, this).ToOmspError();
            // If the adapter fails, EStoAS returns before the object is added to the PLC program
            // or any hook runs.
            if (err.Failed)
            {
                return err;
            }

            if (splAsObject == null)
            {
                throw new ArgumentNullException("splAsObject");
            }
            // Only mappers in state NEW are added, with INSERTORREPLACE placement; mappers in any
            // other state skip this step.
            if (splAsObject.ObjectState == ObjectStateType.NEW)
            {
                ObjectPlacement position = new ObjectPlacement() { NewPosition = PlacementHint.INSERTORREPLACE };
                err = this.PlcProgram.ObjectGuarded.AddObject(splAsObject.AsObject, position, new Composition());
                if (err.Failed)
                {
                    return err;
                }
            }

            // Hooks are gathered only when an ES object is given; when it is null, control goes
            // straight to the hash step.
            if (esObject != null)
            {
                List<IIECPLOnlineExtensionHook> hooks = new List<IIECPLOnlineExtensionHook>();

                // The first hook comes from HookHelper, which also returns the block used by the
                // DB check below.
                IIECPLOnlineExtensionHook hook = HookHelper.GetIECPLOnlineExtensionHook(esObject, out var block);
                if (hook != null)
                {
                    hooks.Add(hook);
                }

                // DB and DBA blocks get one more hook, loaded by name through DlcManager; if the
                // load result is not an IIECPLOnlineExtensionHook, it is skipped.
                if (block != null && (block.Blocktype == BlockClass.DB_CLASS ||
                          block.Blocktype == BlockClass.DBA_CLASS))
                {
                    hook = this.WorkingContext.DlcManager.Load("Siemens.Welrator.AlarmServices.LangConnector.LoadFactory") as IIECPLOnlineExtensionHook;
                    if (hook != null)
                    {
                        hooks.Add(hook);
                    }
                }

                // FB blocks are detected through the IECPL object rather than the block returned
                // by HookHelper, and they get another hook loaded the same way.
                IIECPLObject objIecPl = esObject.GetIECPLObject();
                if (objIecPl != null && objIecPl.Blocktype == BlockClass.FB_CLASS)
                {
                    hook = this.WorkingContext.DlcManager.Load("Siemens.Welrator.Safety.Tia.LoadService.FailsafeLoadService") as IIECPLOnlineExtensionHook;
                    if (hook != null)
                    {
                        hooks.Add(hook);
                    }
                }
                IList<IList<HookDownloadAction>> completeDownloadHooksList = null;

                // For example, a DB whose HookHelper lookup returns a hook runs two hooks here, in
                // the order in which they were added.
                foreach (var extensionHook in hooks)
                {
                    
                    // The first hook failure is kept in err and decides whether the hash step runs;
                    // later hooks still run.
                    Error hookErr = extensionHook.CompleteDownloadBlock(this.ClientSession, splAsObject.RID, esObject,
                        out var hookDownloadActions);
                    if (err.Succeeded)
                    {
                        err = hookErr;
                    }
                    // Only hooks that succeeded and returned a non-empty action list are
                    // collected; the outer list is created when the first such hook appears.
                    if (hookErr.Succeeded && hookDownloadActions != null && hookDownloadActions.Count > 0)
                    {
                        if (completeDownloadHooksList == null)
                        {
                            completeDownloadHooksList = new List<IList<HookDownloadAction>>();
                        }

                        completeDownloadHooksList.Add(hookDownloadActions);
                    }
                }
            }

         

            // Runs only if everything so far has succeeded, including every hook, and the result
            // of SetData replaces err.
            if (err.Succeeded == true && splAsObject.IsClass(2547u) == true)
            {
                // write the hash value of the block attributes
                byte[] attributesHash = splAsObject.GetBlockAttributesHash();
                IDataAccessResult dacRet = splAsObject.SetData<byte[]>(7949u, attributesHash);
                err = dacRet.ToOmspError();
            }

            if (err.Failed)
            {
                return err;
            }

            // On success, the Error from ApplyStoreInSeparateFileFlag is the final result.
            return ApplyStoreInSeparateFileFlag(splAsObject);
        }

        /// <summary>
        /// Returns true when the offline hash or version differs from the online pair stored under
        /// the type's RID, with index 0 for the hash and 1 for the version. For example, equal
        /// hashes with offline version 3 and online version 4 give true. The RID must be a key
        /// whose array has at least two values; otherwise the dictionary or array indexer throws.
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
            // Both values start at 0 and are read through a Value that the using block disposes of
            // after each read.
            ulong offlineHash = 0;
            using (Value val = new Value())
            {
                offlineCFType.GetVariable(new Aid(529u), val);
                val.GetValue(ref offlineHash);
            }
            ulong offlineVersion = 0;
            using (Value val = new Value())
            {
                offlineCFType.GetVariable(new Aid(410u), val);
                val.GetValue(ref offlineVersion);
            }
            // The hash is checked first, and a hash mismatch returns true without looking at the
            // version.
            if (offlineHash != onlineCFTypeData[offlineCFType.RID.RID][0]) //onlineHash
            {
                return true;
            }
            return offlineVersion != onlineCFTypeData[offlineCFType.RID.RID][1];
        }

        /// <summary>
        /// Returns null for a null mapper, and EStoAS turns that into LOADOPERATIONNOTSUPPORTED.
        /// </summary>
        private ITransformerAdapter GetTransformer(IAsDataMapper mapper)
        {
            if (mapper == null)
            {
                return null;
            }
            return this.m_TransformerObjects.FirstOrDefault(
                new Func<ITransformerAdapter, bool>(
                    (transformer) => {
                        // An adapter matches when the mapper is of its class or when the mapper's
                        // own RID equals ClassRid; if no adapter matches, FirstOrDefault returns
                        // null.
                        return (mapper.IsClass(transformer.ClassRid) == true || mapper.RID.RID == transformer.ClassRid);
                    }));
        }
    }
}
