/*
 * Builds a PLC unit manager from the content of a core object and attaches it, with the PLC entity
 * info, to that object's unit services. ReadDestinationData assembles unit, system object and
 * system constant containers. It combines them into the inherited Data value and hands the result
 * to the entity access service as offline state. The WriteDestinationData overloads return false
 * without doing anything while Data is null, so a read has to come first. CreateInstance does that
 * read right after construction. A successful write records the entity info as online state and
 * rebuilds the online units cache through deferred actions.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.OnlineServices;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit;
using Siemens.Welrator.Lang.ProgUnit.CrossReference;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.SwTarget.Legacy;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity
{
    /// <summary>
    /// Target provider for a PlcUnit from an online plc entity.
    /// </summary>
    internal class PlcEntityUnitTargetProvider : PlcUnitManagerProvider, VelvoTroEntityProviderDeferred<ICoreObject>,
        VelvoTroEntityProvider<ICoreObject>, VelvoTroEntityProvider
    {
        /// <summary>
        /// Used to look up unit services on each core object, and passed on to the content builder
        /// and assembler during a read.
        /// </summary>
        private readonly ICoreExtensionFacade m_CoreExtensionAccessor;
        private readonly IIecplFacade m_IecplAccessor;

        public PlcEntityUnitTargetProvider(ICoreExtensionFacade coreExtensionAccessor, IIecplFacade iecplAccessor,
            IXmlSerializer<VelvoTroUnitManager> serializer)
            : base(serializer)
        {
            m_CoreExtensionAccessor = coreExtensionAccessor;
            m_IecplAccessor = iecplAccessor;
        }

        /// <summary>
        /// Only coreObject and coreExtensionAccessor are null-checked here; a null entity is
        /// rejected by ReadDestinationData instead. The boolean result of that read is not checked,
        /// so the provider is returned either way.
        /// </summary>
        public static PlcEntityUnitTargetProvider CreateInstance(VelvoTroEntityInfo entity, ICoreObject coreObject,
            ICoreExtensionFacade coreExtensionAccessor, IIecplFacade iecplAccessor)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            if (coreExtensionAccessor == null)
            {
                throw new ArgumentNullException("coreExtensionAccessor");
            }

            var provider = new PlcEntityUnitTargetProvider(
                coreExtensionAccessor, iecplAccessor,
                XmlSerializerFactory.Create<VelvoTroUnitManager>());

            provider.ReadDestinationData(entity, coreObject);
            return provider;
        }

        /// <summary>
        /// Nothing changes and false is returned if either unit service is missing or no data has
        /// been read. Otherwise the online entity info is set, and the cache build-up actions are
        /// appended to the caller's list without being run, so the caller must execute them.
        /// </summary>
        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject destinationData, IList<IDeferredAction> deferredActions)
        {
            var unitServicesWriter = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitOnlineCache>(destinationData);
            var unitServiceAccess = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitPlcEntityAccess>(destinationData);

            if (unitServicesWriter == null || unitServiceAccess == null || Data == null)
            {
                return false;
            }

            unitServiceAccess.OnlinePlcEntityInfo = plcEntity;
            deferredActions.AddRange(unitServicesWriter.BuildupOnlineUnitsCache());
            return true;
        }

        /// <summary>
        /// Unlike the three-argument overload, this one validates its arguments and runs the
        /// collected actions itself. When the inner call returns false, the list stays empty, so no
        /// action runs.
        /// </summary>
        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject destinationData)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException("plcEntity");
            }
            if (destinationData == null)
            {
                throw new ArgumentNullException("destinationData");
            }

            if (Data == null)
            {
                return false;
            }

            var deferredActions = new List<IDeferredAction>();
            var result = WriteDestinationData(plcEntity, destinationData, deferredActions);

            // Actions execute in the order the cache writer returned them, and only after the
            // online entity info has been assigned.
            foreach (var action in deferredActions)
            {
                action.Execute();
            }

            return result;
        }


        /// <summary>
        /// Null arguments throw, but a missing entity access service only yields false and leaves
        /// Data untouched. The usage-info helpers built below feed the system object and system
        /// constant containers.
        /// </summary>
        public bool ReadDestinationData(Loader.PlcContent.DOLExternal.VelvoTroEntityInfo plcEntity, ICoreObject destinationData)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException("plcEntity");
            }
            if (destinationData == null)
            {
                throw new ArgumentNullException("destinationData");
            }

            // The `as` cast also yields null when the service is some other
            // ISplSwUnitPlcEntityAccess implementation, so such a service also makes the read
            // return false.
            var unitService = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitPlcEntityAccess>(destinationData) as UnitPlcEntityAccess;

            if (unitService == null)
            {
                return false;
            }

            var workingContext = destinationData.GetWorkingContext();
            // The same ident manager instance backs both the system block and the system constant
            // usage info.
            var identManager = workingContext.DlcManager.LoadByDlcId<IIdentManagerProgramXRef>(DlcIds.Iecpl.IdentManagerProgramXRef);
            ISystemBlockUsageInfo systemBlockUsageInfo = new SystemBlockUsageInfo(identManager, m_IecplAccessor, m_CoreExtensionAccessor);

            var ridService = new RidServiceFactory().GetRidService(destinationData);
            ISystemConstantUsageInfo systemConstantUsageInfo = new SystemConstantUsageInfo(identManager);

            var semanticTreeFactory = workingContext.DlcResolver.Get<ISemanticTreeFactory>();
            // This support object is resolved by an explicit name rather than by type alone.
            var coreToSplDomainObjectSupport = workingContext.DlcResolver.Get<ICoreToDomainObjectSupport>("Siemens.Simatic.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport");
            var systemLibResolverFactory = workingContext.DlcResolver.Get<ISystemLibraryElementsResolverFactory>();
            ISystemNamedValueTypeUsageInfo systemNamedValueTypeUsageInfo =
                new SystemNamedValueTypeUsageInfo(coreToSplDomainObjectSupport, semanticTreeFactory, systemLibResolverFactory);

            // One factory instance is shared by the builder and the assembler, so both create
            // content objects through the same source.
            var plcContentObjectFactory = new PlcContentObjectFactory();
            var plcContentObjectBuilder = new PlcContentObjectBuilder(plcContentObjectFactory, m_CoreExtensionAccessor, m_IecplAccessor);
            var plcContentAssembler = new PlcContentAssembler(plcContentObjectFactory, plcContentObjectBuilder, m_CoreExtensionAccessor);

            var unitReferenceAnalyzer = new UnitReferenceAnalyzer(m_CoreExtensionAccessor,
                workingContext.DlcResolver.Get<IIdentManagerProgramXRef>(),
                x => InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(x),
                semanticTreeFactory,
                ridService);

            // All three containers are assembled from the same destinationData with the shared
            // assembler.
            var unitContainer = plcContentAssembler.AssemblePlcUnitContainer(destinationData,
                unitReferenceAnalyzer, BlockInformationProvider.CreateInstance(), HwcnMethodFacade.Create(workingContext));

            var systemObjectContainer = plcContentAssembler.AssemblePlcSystemObjectContainer(destinationData,
                systemBlockUsageInfo, ridService, m_IecplAccessor, systemNamedValueTypeUsageInfo);

            var systemConstantContainer = plcContentAssembler.AssemblePlcSystemConstantContainer(destinationData,
                systemConstantUsageInfo);

            // Data is replaced only after all three assemblies return, so an exception in any of
            // them leaves the earlier Data in place.
            Data = plcContentAssembler.AssemblePlcUnitManager(
                unitContainer, systemObjectContainer, systemConstantContainer);

            // The service receives the entity info and the new unit manager only after assembly
            // has finished.
            unitService.OfflinePlcEntityInfo = plcEntity;
            unitService.SetOfflineUnitsEntity(Data);

            return true;
        }

    }
}
