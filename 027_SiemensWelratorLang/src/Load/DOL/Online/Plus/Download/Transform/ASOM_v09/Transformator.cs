/*
 * Converts engineering-side objects into AS objects for download by handing each AS data mapper to
 * a registered adapter. The constructor fills the adapter list. EStoAS then finds the first
 * adapter whose class RID matches and runs it. It adds newly created objects to the PLC program,
 * lets extension hooks complete the block, writes a block attributes hash for class 2547 and
 * finally applies the store-in-separate-file flag. Any failed step returns its error at once.
 * IsConfiguredTypeOnlineOfflineDifferent separately compares two values of a configured type
 * against online data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    /// <summary>
    /// Implementation of ISPLtoAS and IASToES interfaces for transformation from ES model to AS model
    /// (this part of code includes transforming of ES model to SPL model and transforming of SPL model to AS model)
    /// </summary>
    internal class Transformator : PlusDownloadAbstractTransformator
    {
        /// <summary>
        /// Adapters in lookup order. GetTransformer returns the first match, so the specific OB
        /// adapters must stay ahead of the general OBAdapter. Likewise, a new adapter whose class
        /// RID overlaps an existing one only takes effect if it is placed before it.
        /// </summary>
        private List<ITransformerAdapter> m_TransformerObjects;

        /// <summary>
        /// Called once, from the constructor. The DB adapter gets a lambda rather than the
        /// ConfiguredTypes value itself, so the property is read whenever the adapter invokes it,
        /// not captured when the list is built.
        /// </summary>
        private void InitInstance()
        {
            // The four EsSourceInfoAdapter entries take their RID as an explicit argument. Three
            // come from RidService by source info shape, and the Documents one comes from
            // DocumentRidManager.
            m_TransformerObjects = new List<ITransformerAdapter>
            {
                #region DB region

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
                #endregion

                #region SourceInfos (STIs)
                new EsSourceInfoAdapter(new PlcContentInfo(), (uint)RidService.GetEsInfoRid(EsSourceInfoShape.NonAlignedShape)),
                new EsSourceInfoAdapter(new TypeInstanceMapping(), (uint)RidService.GetEsInfoRid(EsSourceInfoShape.fs_sti)),
                new EsSourceInfoAdapter(new ConstantsGlobal(), (uint)RidService.GetEsInfoRid(EsSourceInfoShape.AlignedShape)),
                new EsSourceInfoAdapter(new Documents(), DocumentRidManager.GetDocumentContainerEsSourceInfoRid()),
                #endregion

                #region Login-Logout
                new PlcProgramChangeAdapter(new PlcProgramChange()),
                new ContainerChangesAdapter(new ContainerChanges()),
                #endregion

                #region Areas
                new IAreaAdapter(new IArea()),
                new QAreaAdapter(new QArea()),
                new MAreaAdapter(new MArea()),
                #endregion

                new S7TimersAdapter(new S7Timers()),
                new S7CountersAdapter(new S7Counters())
            };
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal Transformator(IPlusLoadContext loadContext)
            : base(loadContext)
        {
            // The list has to exist before EStoAS runs, because GetTransformer enumerates it
            // without a null check.
            InitInstance();
        }

        /// <summary>
        /// Transforms the ES model into the SPL model
        /// </summary>
        /// <param name="esObject"></param>
        /// <param name="splAsObject"></param>
        /// <returns>Returns Error.kOk on success and a proper Error value otherwise</returns>
        public override Error EStoAS(ICoreObject esObject, IAsDataMapper splAsObject)
        {
            // A null mapper, or one that no adapter claims, yields null here, and the method
            // returns AsomElementUnknown without touching the PLC program.
            ITransformerAdapter transformer = GetTransformer(splAsObject);

            if (transformer == null)
            {
                return new Error(ErrorCode.AsomElementUnknown);
            }

            // The adapter receives this Transformator as context. Its result is converted to an
            // OMSP Error, and a failure stops this object's download before anything is added.
            var transformationResult = transformer.EStoAS(esObject, splAsObject, this).ToOmspError();

            if (transformationResult.Failed)
            {
                return transformationResult;
            }

            if (splAsObject == null)
            {
                throw new ArgumentNullException("splAsObject");
            }
            // Only mappers in the New state are added to the PLC program, with an Overwrite
            // placement hint and an empty Composition. Mappers in any other state skip the add and
            // go straight to the hook step.
            if (splAsObject.ObjectState == ObjectStateType.New)
            {
                ObjectPlacement lpPlacementHint = new ObjectPlacement { NewPosition = PlacementHint.Overwrite };
                transformationResult = PlcProgram.ObjectGuarded.AddObject(splAsObject.AsObject, lpPlacementHint, new Composition());

                if (transformationResult.Failed)
                {
                    return transformationResult;
                }
            }

            // With no ES object, no hook is collected, so the hash step below runs on the adapter
            // or add result alone.
            if (esObject != null)
            {
                System.Collections.Generic.List<IIECPLOnlineExtensionHook> extensionHooks =
                    new System.Collections.Generic.List<IIECPLOnlineExtensionHook>();

                // Part with possible 3rd party addon calls such as, for instance, the alarm server.
                // "Typed" hooks must be called before IECPLOnlineExtensionHookHookInterface.CompleteDownloadBlock() calls!
                IIECPLOnlineExtensionHook extensionHook;
                IBlock esIecBlock;
                // The first hook comes from the ES object itself and also yields its IEC block,
                // which decides whether the alarm hook is loaded next. The order in which hooks
                // are added to the list is the order CompleteDownloadBlock is called.
                extensionHook = HookHelper.GetIECPLOnlineExtensionHook(esObject, out esIecBlock);
                if (extensionHook != null)
                {
                    extensionHooks.Add(extensionHook);
                }

                // The alarm services hook is loaded by name only for function blocks and
                // organisation blocks. If the load returns something that is not an
                // IIECPLOnlineExtensionHook, the as cast gives null and nothing is added.
                if (esIecBlock != null && (esIecBlock.Blocktype == BlockClass.FunctionBlock || esIecBlock.Blocktype == BlockClass.Organisationblock))
                {
                    extensionHook = WorkingContext.DlcManager.Load("Siemens.Simatic.AlarmServices.LangConnector.LoadFactory")
                                                as IIECPLOnlineExtensionHook;
                    if (extensionHook != null)
                    {
                        extensionHooks.Add(extensionHook);
                    }
                }

                // F-Addon
                IIECPLObject extensionObject = IecplUtilities.GetIECPLObject(
                    esObject);
                // The failsafe load service is added only when the IECPL object is a FailsafeFB,
                // and it comes last in the call order.
                if (extensionObject != null)
                {
                    if (extensionObject.Blocktype == BlockClass.FailsafeFB)
                    {
                        extensionHook = WorkingContext.DlcManager.Load("Siemens.Simatic.Safety.Tia.LoadService.FailsafeLoadService")
                                                    as IIECPLOnlineExtensionHook;
                        if (extensionHook != null)
                        {
                            extensionHooks.Add(extensionHook);
                        }
                    }
                }
                System.Collections.Generic.IList<System.Collections.Generic.IList<HookDownloadAction>> hookActions = null;

                // Every collected hook runs even if an earlier one failed. transformationResult
                // ends up holding the first failed hook's result, and that result gates the steps below.
                foreach (IIECPLOnlineExtensionHook hook in extensionHooks)
                {
                    System.Collections.Generic.IList<HookDownloadAction> hookAction;
                    // Each hook gets the client session, the RID of the AS object and the ES
                    // object, and may hand back a list of download actions.
                    var hookResult = hook.CompleteDownloadBlock(ClientSession,
                                                                splAsObject.RID,
                                                                esObject, out hookAction);
                    if (transformationResult.Succeeded)
                    {
                        transformationResult = hookResult;
                    }
                    // Actions are kept only from hooks that succeeded and returned at least one
                    // action. The outer list is created lazily, so it stays null when no hook
                    // qualified.
                    if (hookResult.Succeeded && hookAction != null && hookAction.Count > 0)
                    {
                        if (hookActions == null)
                        {
                            hookActions = new System.Collections.Generic.List<System.Collections.Generic.IList<HookDownloadAction>>();
                        }
                        hookActions.Add(hookAction);
                    }
                }
                // end of third party DLC requests
            }

            // The hash is written only when every earlier step succeeded and the mapper is of
            // class 2547. The SetData result replaces transformationResult, so a failed write is
            // what gets returned below.
            if (transformationResult.Succeeded)
            {
                if (splAsObject.IsClass(2547u))
                {                    
                    byte[] blockAttributesHash = splAsObject.GetBlockAttributesHash();

                    IDataAccessResult setDataResult = splAsObject.SetData(7949u, blockAttributesHash);
                    transformationResult = setDataResult.ToOmspError();
                }
            }

            // By this point a failure can only come from a hook or the hash write, because adapter
            // and add failures have already returned.
            if (transformationResult.Failed)
            {
                return transformationResult;
            }

            // The store-in-separate-file step runs last, and its Error is returned unchanged as
            // the method's result.
            var returnVal = ApplyStoreInSeparateFileFlag(splAsObject);

            return returnVal;
        }

        /// <summary>
        /// Compares the type of the online object with the type of the offline object.
        /// </summary>
        protected override bool IsConfiguredTypeOnlineOfflineDifferent(ICoreObject offlineObject, Siemens.Automation.OMSPlus.Managed.Object offlineCFType, System.Collections.Generic.Dictionary<uint, ulong[]> onlineCFTypeData)
        {
            // Null arguments throw instead of being reported as a difference.
            if (offlineCFType == null)
            {
                throw new ArgumentNullException("offlineCFType");
            }

            if (onlineCFTypeData == null)
            {
                throw new ArgumentNullException("onlineCFTypeData");
            }

            // Check First Two Variables RID 529 and 410
            // a: Check TypeRelease ((RID 529)); modifing TypeRelease needs downloading
            // b: MakName05StrucUDT: flag, which shows that instance of UDT is within OB structure
            ulong lTypeRelease = 0;
            ulong lTypeReleaseMAK = 0;

            // Each Value is disposed by its using block right after its number has been copied
            // into the local.
            using (Siemens.Automation.OMSPlus.Managed.Value TypeRelease = new Siemens.Automation.OMSPlus.Managed.Value())
            {
                offlineCFType.GetVariable(new Siemens.Automation.OMSPlus.Managed.Aid(529u), TypeRelease);
                TypeRelease.GetValue(ref lTypeRelease);
            }

            using (Siemens.Automation.OMSPlus.Managed.Value MakName05StrucUDT = new Siemens.Automation.OMSPlus.Managed.Value())
            {
                offlineCFType.GetVariable(new Siemens.Automation.OMSPlus.Managed.Aid(410u), MakName05StrucUDT);
                MakName05StrucUDT.GetValue(ref lTypeReleaseMAK);
            }

            // The online entry is looked up by the offline type's RID and is expected to hold the
            // value of variable 529 at index 0 and of variable 410 at index 1. A missing key
            // throws KeyNotFoundException. Because of the short-circuit, a differing first value
            // returns true without reading the second. For example, offline 3 and 0 against online
            // [4] gives true, against online [3, 1] also gives true, but against online [3]
            // Skip(1).First() throws InvalidOperationException.
            if (lTypeRelease != onlineCFTypeData[offlineCFType.RID.RID].First() ||
                lTypeReleaseMAK != onlineCFTypeData[offlineCFType.RID.RID].Skip(1).First())
            {
                return true;
            }

            return false;
        }

		private ITransformerAdapter GetTransformer(IAsDataMapper mapper)
		{
            if (mapper == null)
			    return null;

			// An adapter matches when the mapper is of the adapter's class RID or the mapper's own
			// RID equals that value. The first match in list order wins, and null is returned when
			// none matches.
			return m_TransformerObjects.FirstOrDefault(transformer => mapper.IsClass(transformer.ClassRid) || mapper.RID.RID == transformer.ClassRid);
		}
    }
}
