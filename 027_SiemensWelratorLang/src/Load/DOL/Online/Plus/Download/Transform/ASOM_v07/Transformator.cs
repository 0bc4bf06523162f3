/*
 * Maps ES objects onto AS objects during a download. The constructor builds an ordered list of
 * adapters, each tied to a class RID. EStoAS picks the first adapter matching the target object,
 * runs it, adds new objects to the program, runs extension hooks, writes a signature hash for one
 * class of object and finally applies the separate-file flag.
 * IsConfiguredTypeOnlineOfflineDifferent compares an offline configured type's version and
 * timestamp with online data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class Transformator : PlusDownloadAbstractTransformator
    {
        /// <summary>
        /// Class RID checked near the end of EStoAS: only objects of this class get their block
        /// attributes hash written under BlockSignatureHashDownloadAid.
        /// </summary>
        private const uint ASObjectESClassRid = 2547;
        private const uint BlockSignatureHashDownloadAid = 7949;
        /// <summary>
        /// Attribute IDs that IsConfiguredTypeOnlineOfflineDifferent reads from the offline
        /// configured type; the values read are compared with entries 0 and 1 of the online data.
        /// </summary>
        private const uint VersionAid = 529;
        private const uint TimestampAid = 410;

        [ExcludeFromCodeCoverage]
        internal Transformator(IPlusLoadContext loadContext)
            : base(loadContext)
        {
            // The adapter list must exist before EStoAS runs, because GetTransformer enumerates it
            // without a null check.
            InitInstance();
        }
        [ExcludeFromCodeCoverage]
        private void InitInstance()
        {
            // Order matters: GetTransformer returns the first adapter whose class RID matches, so
            // when an object matches several entries, the earlier one handles it. The specific OB
            // adapters come before the generic OBAdapter, and the specific event adapters before
            // SWEventDefinitionAdapter. DBAdapter receives a lambda, so ConfiguredTypes is read
            // each time the adapter calls it, not when the list is built.
            m_TransformerObjects = new List<ITransformerAdapter>
            {
                new DBAdapter(new DB(), () => ConfiguredTypes),
                new FBAdapter(new FB()),
                new FCAdapter(new FC()),
                new SynchronousCycleOBAdapter(new SynchronousCycleOB()),
                new ProfileEventOBAdapter(new ProfileEventOB()),      new ProgramCycleOBAdapter(new ProgramCycleOB()),
                new TimeOfDayOBAdapter(new TimeOfDayOB()),            new DiagnosticErrorOBAdapter(new DiagnosticErrorOB()),
                new TimeDelayOBAdapter(new TimeDelayOB()),            new PullPlugEventOBAdapter(new PullPlugEventOB()),
                new TechnologyEventOBAdapter(new TechnologyEventOB()),new IOredundancyErrorOBAdapter(new IOredundancyErrorOB()),
                new CPUredundancyErrorOBAdapter(new CPUredundancyErrorOB()),new TimeErrorOBAdapter(new TimeErrorOB()),
                new CyclicOBAdapter(new CyclicOB()),                  new ProcessEventOBAdapter(new ProcessEventOB()),
                new ACCcommunicationOBAdapter(new ACCcommunicationOB()),    new StatusEventOBAdapter(new StatusEventOB()),
                new UpdateEventOBAdapter(new UpdateEventOB()),        new IOaccessErrorOBAdapter(new IOaccessErrorOB()),
                new ProgrammingErrorOBAdapter(new ProgrammingErrorOB()),      new StartupOBAdapter(new StartupOB()),
                new PeripheralAccessErrorOBAdapter(new PeripheralAccessErrorOB()), new RackStationFailureOBAdapter(new RackStationFailureOB()),
                new TransformationOBAdapter(new TransformationOB()),
                new LookAheadOBAdapter(new LookAheadOB()),
                new OBAdapter(new OB()),
                new TimeOfDayEventAdapter(new TimeOfDayEvent()),
                new CyclicEventAdapter(new CyclicEvent()),
                new LookAheadEventAdapter(new LookAheadEvent()),
                new TransformationEventAdapter(new TransformationEvent()),
                new PeripheralAccessErrorAdapter(new PeripheralAccessError()),
                new SynchronousCycleEventAdapter(new SynchronousCycleEvent()),
                new SWEventDefinitionAdapter(new SWEventDefinition()),
                new UDTAdapter(new UDT()),
                new EsSourceInfoAdapter(new PlcContentInfo(), RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.Program)),
                new EsSourceInfoAdapter(new TypeInstanceMapping(), RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.TypeInstanceMapping)),
                new EsSourceInfoAdapter(new ConstantsGlobal(), RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.Other)),
                new EsSourceInfoAdapter(new Documents(), DocumentRidManager.GetDocumentContainerEsSourceInfoRid()),
                new PlcProgramChangeAdapter(new PlcProgramChange()), new ContainerChangesAdapter(new ContainerChanges()),
                new IAreaAdapter(new IArea()),                          new QAreaAdapter(new QArea()),
                new MAreaAdapter(new MArea()),            new S7TimersAdapter(new S7Timers()),
                new S7CountersAdapter(new S7Counters())
            };
        }
      
        /// <summary>
        /// Returns the first failing step's error; otherwise it returns the result of
        /// ApplyStoreInSeparateFileFlag. A null or unmatched splAsObject yields TransformFailed
        /// before anything is written.
        /// </summary>
        public override Error EStoAS(ICoreObject esObject, IAsDataMapper splAsObject)
        {
            var transformer = GetTransformer(splAsObject);
            if (transformer == null)
            {
                return new Error(EncoderError.TransformFailed);
            }

            // If the chosen adapter fails, nothing is added to the program and no hook runs.
            var failAssert = transformer.EStoAS(esObject, splAsObject, this).ToOmspError();
            if (failAssert.Failed)
            {
                return failAssert;
            }

            if (splAsObject == null)
            {
                throw new ArgumentNullException(nameof(splAsObject));
            }

            // Only objects in the New state are added to PlcProgram, appended after the last
            // object; existing objects keep their place.
            if (splAsObject.ObjectState == ObjectStateType.New)
            {
                var placement = new ObjectPlacement {NewPosition = PlacementHint.LastObject};
                failAssert = PlcProgram.ObjectGuarded.AddObject(splAsObject.AsObject, placement, new Composition());
                if (failAssert.Failed)
                {
                    return failAssert;
                }
            }

            // Hooks run only when an ES object is given; with a null esObject, control goes
            // straight to the hash step.
            if (esObject != null)
            {
                // Up to three hooks are collected: the one found for the ES object, one loaded for
                // OB and FC blocks, and one loaded for DB objects. A loaded object that does not
                // implement IIECPLOnlineExtensionHook becomes null through the as cast and is
                // skipped.
                var iecPlHooks = new List<IIECPLOnlineExtensionHook>();
                var iecPlHook = HookHelper.GetIECPLOnlineExtensionHook(esObject, out var iecplBlock);
                if (iecPlHook != null)
                {
                    iecPlHooks.Add(iecPlHook);
                }

                // The block type comes from the out value of the hook lookup, so this check still
                // applies when that lookup found no hook.
                if (iecplBlock != null &&
                    (iecplBlock.Blocktype == BlockClass.OB || iecplBlock.Blocktype == BlockClass.FC))
                {
                    iecPlHook = WorkingContext.DlcManager.Load("Siemens.Welrator.AlarmServices.LangConnector.LoadFactory") as IIECPLOnlineExtensionHook;
                    if (iecPlHook != null)
                    {
                        iecPlHooks.Add(iecPlHook);
                    }
                }

                // The DB check uses the object from IecplUtilities rather than the block returned
                // by the hook lookup.
                var iecplObject = IecplUtilities.GetIECPLObject(esObject);
                if (iecplObject != null && (iecplObject.Blocktype == BlockClass.DB))
                {
                    iecPlHook = WorkingContext.DlcManager.Load("Siemens.Welrator.Safety.Tia.LoadService.FailsafeLoadService") as IIECPLOnlineExtensionHook;
                    if (iecPlHook != null)
                    {
                        iecPlHooks.Add(iecPlHook);
                    }
                }

                IList<IList<HookDownloadAction>> storedDownloadActions = null;

                // Every hook runs even after an earlier one failed; the loop never stops early.
                foreach (var hook in iecPlHooks)
                {
                    // The first failing hook's result is kept, so the later check sees that failure.
                    var hookResult = hook.CompleteDownloadBlock(ClientSession, splAsObject.RID, esObject,
                        out var actions);
                    if (failAssert.Succeeded)
                    {
                        failAssert = hookResult;
                    }
                    // Actions are kept only from hooks that succeeded and returned at least one
                    // action; the outer list is created on the first such hook.
                    if (hookResult.Succeeded && actions != null && actions.Count > 0)
                    {
                        if (storedDownloadActions == null)
                        {
                            storedDownloadActions = new List<IList<HookDownloadAction>>();
                        }
                        storedDownloadActions.Add(actions);
                    }
                }
            }
            // The hash is written only when every earlier step succeeded and the object is of the
            // ASObjectESClassRid class; a failed SetData becomes the returned error.
            if (failAssert.Succeeded && splAsObject.IsClass(ASObjectESClassRid))
            {
                var hash = splAsObject.GetBlockAttributesHash();
                var result = splAsObject.SetData(BlockSignatureHashDownloadAid, hash);
                failAssert = result.ToOmspError();
            }

            if (failAssert.Failed)
            {
                return failAssert;
            }

            // Reached only after every step succeeded, so this call decides the final result.
            return ApplyStoreInSeparateFileFlag(splAsObject);
        }
        
        /// <summary>
        /// Returns true when either the offline version or the offline timestamp differs from the
        /// online pair stored under the type's RID, with index 0 for version and 1 for timestamp.
        /// For example, offline version 3 and timestamp 100 against online {3, 101} gives true. A
        /// RID missing from onlineCFTypeData makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        [ExcludeFromCodeCoverage]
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
            // If GetValue leaves a ref argument untouched, that value stays zero for the
            // comparison.
            var offlineVersion = 0UL;
            var offlineTimestamp = 0UL;
            // Each Value is disposed by its using block once its number has been copied out.
            using (var verValue = new Value())
            {
                offlineCFType.GetVariable(new Aid(VersionAid), verValue);
                verValue.GetValue(ref offlineVersion);
            }
            using (var timestampValue = new Value())
            {
                offlineCFType.GetVariable(new Aid(TimestampAid), timestampValue);
                timestampValue.GetValue(ref offlineTimestamp);
            }

            return (offlineVersion != onlineCFTypeData[offlineCFType.RID.RID][0] ||
                    offlineTimestamp != onlineCFTypeData[offlineCFType.RID.RID][1]);
        }

        /// <summary>
        /// Matches either by class through IsClass or by the object's own RID equalling the
        /// adapter's ClassRid. A null mapper or no match returns null, which EStoAS turns into
        /// TransformFailed.
        /// </summary>
        private ITransformerAdapter GetTransformer(IAsDataMapper mapper)
        {
            if (mapper == null)
            {
                return null;
            }

            return m_TransformerObjects.FirstOrDefault(transformer => mapper.IsClass(transformer.ClassRid) ||
                                                                      mapper.RID.RID == transformer.ClassRid);
        }

        /// <summary>
        /// Built once by InitInstance and afterwards only read, by GetTransformer.
        /// </summary>
        private List<ITransformerAdapter> m_TransformerObjects;
    }
}
