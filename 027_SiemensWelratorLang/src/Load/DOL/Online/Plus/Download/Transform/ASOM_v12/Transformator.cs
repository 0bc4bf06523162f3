/*
 * Converts an ES object into the AS object behind an IAsDataMapper during a download. The
 * constructor fills an ordered list of transformer adapters. EStoAS uses the first adapter whose
 * ClassRid matches the mapper, adds a new object to PlcProgram, runs the extension hooks found for
 * the ES object, stores a block attributes hash for class 2547 and finally applies the
 * store-in-separate-file flag. A failing step returns its Error at once, except that every hook
 * runs before a hook error is acted on. IsConfiguredTypeOnlineOfflineDifferent compares two
 * attributes of an offline configured type with online values cached per RID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Transformator;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.ConfiguredObjects;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Client;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Utilities.RID.BlockLogic;
using Error = Siemens.Automation.OMSPlus.Managed.Error;
using Object = Siemens.Automation.OMSPlus.Managed.Object;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;




namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    /// <summary>
    /// Its only own state is the adapter list, built once in the constructor and afterwards only
    /// read, by GetTransformer.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Because of great number of classes of objects (900) that must be supported during processing")]
    internal class Transformator : PlusDownloadAbstractTransformator
    {
        /// <summary>
        /// Ordered adapters searched front to back; when several match an object, the earlier entry
        /// handles it.
        /// </summary>
        private List<ITransformerAdapter> m_TransformerObjects;

        /// <summary>
        /// Each adapter wraps a new instance of the class it handles. DBAdapter gets a lambda, so
        /// it reads ConfiguredTypes whenever it calls it, not when this list is built, while the
        /// RIDs of the four EsSourceInfoAdapter entries are computed once, here. OBAdapter follows
        /// every specific OB adapter and SWEventDefinitionAdapter follows every specific event
        /// adapter, so the specific ones are tried first.
        /// </summary>
        private void InitInstance()
        {
            //The order of sub-classes matters, since these classes will be iterated in order to find proper transformer 
            m_TransformerObjects = new List<ITransformerAdapter> 
            {                  
                #region ASOM_v02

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
                
                new EsSourceInfoAdapter(new PlcContentInfo(), RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ProjectRevisionInfo)),
                new EsSourceInfoAdapter(new TypeInstanceMapping(), RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.PlcCanonicalSymbol)),
                new EsSourceInfoAdapter(new ConstantsGlobal(), RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.StorageInfo)),
                
                new EsSourceInfoAdapter(new Documents(), DocumentRidManager.GetDocumentContainerEsSourceInfoRid()),

                // ASOM_v04 : no additions

                // ASOM_v06
                new PlcProgramChangeAdapter(new PlcProgramChange()),
                new ContainerChangesAdapter(new ContainerChanges()),
                new IAreaAdapter(new IArea()),
                new QAreaAdapter(new QArea()),
                new MAreaAdapter(new MArea()),

                new S7TimersAdapter(new S7Timers()),
                new S7CountersAdapter(new S7Counters()),
                #endregion
            };
        }

        /// <summary>
        /// The base constructor runs first and InitInstance second, so the list exists before
        /// EStoAS can reach GetTransformer.
        /// </summary>
        internal Transformator(IPlusLoadContext loadContext) : base(loadContext)
        {
            InitInstance();
        }

        /// <summary>
        /// Returns the first failing Error, or the Error of ApplyStoreInSeparateFileFlag when every
        /// step succeeds. The steps run in a fixed order: transform, add if new, hooks (only for a
        /// non-null esObject), hash, flag.
        /// </summary>
        public override Error EStoAS(ICoreObject esObject, IAsDataMapper splAsObject)
        {
            ITransformerAdapter transformer = GetTransformer(splAsObject);
            // A null splAsObject also ends here, because GetTransformer returns null for it, as it
            // does for an object no adapter matches.
            if (transformer == null) return new Error(ErrorCode.UNABLE_TO_LOCATE_TRANSFORMATOR);

            // The adapter fills splAsObject from esObject and gets this transformator as context;
            // ToOmspError turns its result into the Error type used by the later steps.
            Error error = transformer.EStoAS(esObject, splAsObject, this).ToOmspError();

            if (error.Failed)
            {
                return error;
            }

            if (splAsObject == null)
            {
                throw new ArgumentNullException("splAsObject");
            }
            // Only objects in state New are added to PlcProgram, appended after its current
            // objects.
            if (splAsObject.ObjectState == ObjectStateType.New)
            {
                var placement = new ObjectPlacement { NewPosition = PlacementHint.Last };
                // no inter-container transaction is needed here, therefore an empty container is used. 
                // If required, simply substitute an appropriate container for it
                error = PlcProgram.ObjectGuarded.AddObject(splAsObject.AsObject, placement, new Composition());

                // A failed AddObject returns before any hook runs, so no hook sees an object that
                // could not be added.
                if (error.Failed)
                {
                    return error;
                }
            }
            //In some online classes we have a com object wrapper
            //up to check to decide If classes are applicable for extra processing.
            if (esObject != null)
            {
                // Hooks are gathered only here, so with a null esObject the method goes straight
                // to the hash step. At most three are collected: the one HookHelper finds, one for
                // two interrupt OB block types, and one for FB objects.
                List<IIECPLOnlineExtensionHook> extensionList = new List<IIECPLOnlineExtensionHook>();
                // Besides the hook, HookHelper returns the IBlock through the out parameter; a
                // null hook is not added, but a non-null block is still checked below.
                IIECPLOnlineExtensionHook extension = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.HookHelper.GetIECPLOnlineExtensionHook(esObject, out IBlock block);
                if(extension!=null)
                    extensionList.Add(extension);

                if(block != null)  
                {
                    // Only these two block types get the extra hook loaded by name through
                    // DlcManager; the as cast yields null when the loaded object is not an
                    // IIECPLOnlineExtensionHook, and then nothing is added.
                    if (block.Blocktype == BlockClass.AddOn_InterruptOb || block.Blocktype == BlockClass.WhiteListInterruptOb)
                    {
                        extension =
                          WorkingContext.DlcManager.Load("Siemens.Simatic.AlarmServices.LangConnector.LoadFactory")
                            as IIECPLOnlineExtensionHook;
                        if (extension != null)
                            extensionList.Add(extension);
                    }
                }

                //BRIVOBEX-61839 - Begin
                IIECPLObject iecplo = IecplUtilities.GetIECPLObject(esObject);
                // This check uses the IIECPLObject from IecplUtilities rather than block, so it
                // applies even when HookHelper returned no block.
                if (iecplo != null && iecplo.Blocktype == BlockClass.Fb)
                {
                    extension = WorkingContext.DlcManager.Load("Siemens.Simatic.Safety.Tia.LoadService.FailsafeLoadService")
                      as IIECPLOnlineExtensionHook;
                    if (extension != null)
                    {
                        extensionList.Add(extension);
                    }
                }
                //BRIVOBEX-61839 - End
                
                IList<IList<HookDownloadAction>> actions = null;
                // A failing hook does not stop the loop, and its error stays in error and blocks
                // the hash step even if a later hook succeeds.
                foreach (IIECPLOnlineExtensionHook iecplOnlineExtensionHook in extensionList)
                {
                    IList<HookDownloadAction> newActions;
                    // Each hook gets ClientSession, the RID of splAsObject and esObject. Example:
                    // hooks returning success, failure, failure leave the second hook's Error in
                    // error, since assignment only happens while error still succeeds.
                    Error hookError = iecplOnlineExtensionHook.CompleteDownloadBlock(ClientSession, splAsObject.RID, esObject, out newActions);
                    if (error.Succeeded)
                    {
                        error = hookError;
                    }
                    if (hookError.Succeeded && newActions != null && newActions.Count > 0)
                    {
                        if (actions == null)
                        {
                            actions = new List<IList<HookDownloadAction>>();
                        }
                        actions.Add(newActions);
                    }
                }
            }
            
            // Set Hash
            if (error.Succeeded && splAsObject.IsClass(2547u))
            {
                // Reached only when no earlier step failed and splAsObject is of class 2547; the
                // hash from GetBlockAttributesHash is written under id 7949, and a failed write
                // becomes error.
                byte[] blockAttributesHash = splAsObject.GetBlockAttributesHash();
                var result = splAsObject.SetData(7949u, blockAttributesHash);
                error = result.ToOmspError();
            }

            // Catches a hook error or a hash-write error; either one skips the flag step.
            if (error.Failed)
            {
                return error;
            }
            // Runs last and only after every earlier step succeeded; its Error is the method's
            // result.
            return ApplyStoreInSeparateFileFlag(splAsObject);
        }

        /// <summary>
        /// Returns true as soon as one of two offline attributes differs from the online pair
        /// stored under offlineCFType's RID, and false when both match. onlineCFTypeData must
        /// contain that RID with an array of at least two elements, or the indexers throw. Example:
        /// offline values 100 and 200 against online {100, 250} pass the first check and fail the
        /// second, giving true.
        /// </summary>
        protected override bool IsConfiguredTypeOnlineOfflineDifferent(ICoreObject offlineObject, Object offlineCFType, Dictionary<uint, ulong[]> onlineCFTypeData)
        {
            if (offlineCFType == null)
            {
                throw new ArgumentNullException("offlineCFType");
            }
            if (onlineCFTypeData == null)
            {
                throw new ArgumentNullException("onlineCFTypeData");
            }

            // Both locals start at 0 and receive attributes 529 and 410; each using block disposes
            // its Value once the attribute is copied out.
            ulong offlineLastModified = 0;
            ulong offlineStructureModified = 0;

            using (Value value = new Value())
            {
                offlineCFType.GetVariable(new Aid(529u), value);
                value.GetValue(ref offlineLastModified);
            }
            using (Value value2 = new Value())
            {
                offlineCFType.GetVariable(new Aid(410u), value2);
                value2.GetValue(ref offlineStructureModified);
            }

            // Element 0 pairs with attribute 529 and element 1 with attribute 410.
            if (offlineLastModified != onlineCFTypeData[offlineCFType.RID.RID][0])
            {
                return true;
            }
            if (offlineStructureModified != onlineCFTypeData[offlineCFType.RID.RID][1])
            {
                return true;
            }
            return false;
        }

        // Searches a matching ObjectDownloader (e.g.: DB -> DBObjectDownloader)
        private ITransformerAdapter GetTransformer(IAsDataMapper mapper)
        {
            if (mapper == null)
            {
                return null;
            }

            // An adapter matches when the mapper is of its ClassRid class or when the mapper's own
            // RID equals ClassRid; FirstOrDefault returns the earliest match in list order, or
            // null when none matches.
            return m_TransformerObjects.FirstOrDefault(transformer => mapper.IsClass(transformer.ClassRid) || (mapper.RID.RID == transformer.ClassRid));
        }
    }
		
}
