/*
 * Selects and runs the ASOM_v02 transformer for each object of a download. InitInstance builds an
 * ordered list of adapters, GetTransformer picks the first one whose class RID matches a mapper,
 * and EStoAS delegates the write to it. The class also tailors base download steps. It compares
 * configured types by a stored value and by membership in the downloaded blocks. It forces the PLC
 * content info into the download, plus the type instance mapping for project library targets. It
 * turns the program change and checksum steps into immediate success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockInterface.Adapter.SplOmsPlus;
using Siemens.Welrator.Lang.BlockInterface.Adapter.SplOmsPlus.Assignments;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.Assignments;
using Siemens.Welrator.Lang.Documents.DocumentService.TIA;
using Siemens.Welrator.Lang.Documents.DocumentService.TIA.Internal;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Loader.PlcContent.Providers;
using Siemens.Welrator.Lang.Loader.PlcContent.Tags;
using Siemens.Welrator.Lang.Loader.PlcContent.Tags.TagAttributes;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Extensions;
using Siemens.Welrator.Lang.Model.Utilities;
using Siemens.Welrator.Lang.Online.UDT;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.Toolbox.Tia.Download;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Toolbox.Tia.Infrastructure;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Adapters = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class Transformator : PlusDownloadAbstractTransformator
    {
        /// <summary>
        /// Built once by the constructor. List order is the lookup order, because GetTransformer
        /// takes the first match.
        /// </summary>
        private List<Adapters.ITransformerAdapter> m_TransformerObjects;
        /// <summary>
        /// Holds the downloaded block ids only while TransformConfiguredTypes runs; it is null
        /// before and after.
        /// </summary>
        private IList<ObjectId> m_ListOfDownloadedBlocks;

        private void InitInstance()
        {
            // When a mapper matches several adapters, the earliest one in this list handles it.
            // For example, if a mapper matches both a specific OB adapter and OBAdapter, the
            // specific one wins because it comes first. The DB adapter takes a delegate, so
            // ConfiguredTypes is read each time the delegate is invoked rather than captured now.
            // The three EsSourceInfoAdapter entries wrap different transformers, each under the
            // RID that RidService returns for its shape.
            m_TransformerObjects = new List<Adapters.ITransformerAdapter>
            {
                new Adapters.DBAdapter(new DB(),() => ConfiguredTypes),
                new Adapters.FBAdapter(new FB()),
                new Adapters.FCAdapter(new FC()),
                new Adapters.SynchronousCycleOBAdapter(new SynchronousCycleOB()),
                new Adapters.ProfileEventOBAdapter(new ProfileEventOB()),
                new Adapters.ProgramCycleOBAdapter(new ProgramCycleOB()),
                new Adapters.TimeOfDayOBAdapter(new TimeOfDayOB()),
                new Adapters.DiagnosticErrorOBAdapter(new DiagnosticErrorOB()),
                new Adapters.TimeDelayOBAdapter(new TimeDelayOB()),
                new Adapters.PullPlugEventOBAdapter(new PullPlugEventOB()),
                new Adapters.TechnologyEventOBAdapter(new TechnologyEventOB()),
                new Adapters.IOredundancyErrorOBAdapter(new IOredundancyErrorOB()),
                new Adapters.CPUredundancyErrorOBAdapter(new CPUredundancyErrorOB()),
                new Adapters.TimeErrorOBAdapter(new TimeErrorOB()),
                new Adapters.CyclicOBAdapter(new CyclicOB()),
                new Adapters.ProcessEventOBAdapter(new ProcessEventOB()),
                new Adapters.ACCcommunicationOBAdapter(new ACCcommunicationOB()),
                new Adapters.StatusEventOBAdapter(new StatusEventOB()),
                new Adapters.UpdateEventOBAdapter(new UpdateEventOB()),
                new Adapters.IOaccessErrorOBAdapter(new IOaccessErrorOB()),
                new Adapters.ProgrammingErrorOBAdapter(new ProgrammingErrorOB()),
                new Adapters.StartupOBAdapter(new StartupOB()),
                new Adapters.PeripheralAccessErrorOBAdapter(new PeripheralAccessErrorOB()),
                new Adapters.RackStationFailureOBAdapter(new RackStationFailureOB()),
                new Adapters.OBAdapter(new OB()),
                new Adapters.TimeOfDayEventAdapter(new TimeOfDayEvent()),
                new Adapters.CyclicEventAdapter(new CyclicEvent()),
                new Adapters.PeripheralAccessErrorAdapter(new PeripheralAccessError()),
                new Adapters.SynchronousCycleEventAdapter(new SynchronousCycleEvent()),
                new Adapters.SWEventDefinitionAdapter(new SWEventDefinition()),
                new Adapters.UDTAdapter(new UDT()),
                new Adapters.EsSourceInfoAdapter(new PlcContentInfo(), (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.PlcContentInfo)),
                new Adapters.EsSourceInfoAdapter(new TypeInstanceMapping(), (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.TypeInstanceMapping)),
                new Adapters.EsSourceInfoAdapter(new ConstantsGlobal(), (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ConstantsGlobal)),
                new Adapters.IAreaAdapter(new IArea()),
                new Adapters.QAreaAdapter(new QArea()),
                new Adapters.MAreaAdapter(new MArea()),
                new Adapters.S7TimersAdapter(new S7Timers()),
                new Adapters.S7CountersAdapter(new S7Counters())
            };
        }

        internal Transformator(IPlusLoadContext loadContext)
                    : base(loadContext)
        {
            // The adapter list must exist before EStoAS is called, because GetTransformer reads it
            // without a null check.
            InitInstance();
        }

        public override Error EStoAS(ICoreObject esObject, IAsDataMapper splAsObject)
        {
            // A null mapper and a mapper matching no adapter both yield
            // TransformerForClassNotFound. Otherwise this Transformator is passed as the load
            // context, and the adapter's result is converted with ToOmspError.
            var transformer = GetTransformer(splAsObject);
            if (null == transformer)
            {
                return new Error(ErrorCode.TransformerForClassNotFound);
            }
            return transformer.EStoAS(esObject, splAsObject, this).ToOmspError();
        }

        internal override Error TransformConfiguredTypes()
        {
            // The list is built before the base comparison so that
            // IsConfiguredTypeOnlineOfflineDifferent can read it. The finally block clears it even
            // when the base call throws.
            m_ListOfDownloadedBlocks = GenerateDownloadBlocksList(LoadContextData.DownloadItems, LoadContextData.OfflineModel);
            try
            {
                return base.TransformConfiguredTypes();
            }
            finally
            {
                m_ListOfDownloadedBlocks = null;
            }
        }

        /// <summary>
        /// Find out, if an object, which is already online, is different to the offline object.
        /// An object is different, when any of the following conditions is true:
        ///  - Timestamp is different
        ///  - Object is part of the downloaded blocks
        /// </summary>
        protected override Boolean IsConfiguredTypeOnlineOfflineDifferent(ICoreObject offlineObject, Siemens.Automation.OMSPlus.Managed.Object offlineCFType, Dictionary<UInt32, UInt64[]> onlineCFTypeData)
        {
            // All three arguments are required; each null throws ArgumentNullException naming that
            // argument.
            if (offlineObject == null)
            {
                throw new ArgumentNullException("offlineObject");
            }

            if (offlineCFType == null)
            {
                throw new ArgumentNullException("offlineCFType");
            }

            if (onlineCFTypeData == null)
            {
                throw new ArgumentNullException("onlineCFTypeData");
            }

            ulong timestampOffline = 0;
            // The using block disposes the Value wrapper as soon as the read is done, before any
            // comparison.
            using (Value value = new Value())
            {
                offlineCFType.GetVariable(new Aid(529), value);
                value.GetValue(ref timestampOffline);
            }

            // The online entry is looked up by the offline type's RID, and only its first element
            // is compared, so a RID missing from the dictionary throws KeyNotFoundException. For
            // example, offline 100 against online 100 falls through to the block check, while 100
            // against 101 returns true at once.
            if (timestampOffline != onlineCFTypeData[offlineCFType.RID.RID][0])
            {
                return true;
            }
            // This is valid only inside TransformConfiguredTypes, while the downloaded-block list
            // is set; at other times the field is null.
            return m_ListOfDownloadedBlocks.Contains(offlineObject.Id);
        }

        /// <summary>
        /// Forces plcContent download, and typeInstanceMapping download for project library targets
        /// this ensures consistent mapping in offline and online project also if always a full download is executed
        /// the artifacts are already downloaded with comparison result no longer exist on target
        /// </summary>
        protected override void AddAdditionalDownloadItems()
        {
            // PLC content info is always forced. The type instance mapping is added only when the
            // offline target's scope is ProjectLibrary; a null target info counts as not a project
            // library through the null-conditional access.
            IPlusDownloadDescription dlDescr = LoadContextData;

            var classesRids = new List<OnlineRid>() { RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.PlcContentInfo) };
            ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(LoadContext.LoadConnection.OfflineTarget);
            Boolean isProjectLibraryDownload = targetInfo?.PlcScope == PlcScope.ProjectLibrary;
            if (isProjectLibraryDownload)
            {
                classesRids.Add(RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.TypeInstanceMapping));
            }
            foreach (var classRid in classesRids)
            {
                // ChangeItem is tried first on an existing item. When it returns false, a new
                // entry with the same ForceDownload action and ChangedOfflToTarget state is added
                // under the RID.
                if (!dlDescr.ChangeItem(classRid, PlusDownloadAction.ForceDownload, PlusDownloadCompareState.ChangedOfflToTarget,
                            default(PlusDownloadCompareDescription), default(PlusDownloadSyncDescription)))
                {
                    LoadContextData.DownloadItems.Add(classRid, new Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.PlusLoadContextData.PlusDownloadConstants(
                                classRid, PlusDownloadCompareState.ChangedOfflToTarget, default(PlusDownloadCompareDescription),
                                default(PlusDownloadSyncDescription), PlusDownloadAction.ForceDownload));
                }
            }
        }

        protected override Error TransformPlcProgramChange()
        {
            // Overridden to return Success without doing anything, so this ASOM version performs
            // no program change step.
            return new Error(ErrorCode.Success);
        }

        protected override Error TransformSoftwareChecksum()
        {
            // Also returns Success at once, so the software checksum step does nothing in this
            // version.
            return new Error(ErrorCode.Success);
        }

        /// <summary>
        /// An adapter matches when the mapper reports its class RID through IsClass or the mapper's
        /// own RID equals it. The first matching adapter in list order wins, and a null mapper
        /// returns null without searching.
        /// </summary>
        private Adapters.ITransformerAdapter GetTransformer(IAsDataMapper mapper) => mapper == null
                    ? null
                    : m_TransformerObjects.FirstOrDefault(
                        transformer => mapper.IsClass(transformer.ClassRid) || mapper.RID.RID == transformer.ClassRid);
    }
}
