/*
 * Builds the objects that regenerate failsafe data after an upload from a CPU. RegisterServices
 * makes the command, log, library version, know-how, F-link, common-interface and block services
 * available to Resolve. CreateOnlineRegenerationData or CreateSafetyUnitOnlineRegenerationData
 * produces an IOnlineRegenerationData object. That object is passed to two iterator methods, which
 * yield regenerators in a fixed sequence: one set for the upload and one for after it. Every
 * regenerator from one call receives that same data object or members of it.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Communication;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.OfflineDataBasedUploadRegenerationService;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.OnlineService.BlockLogic;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories
{
    internal class DataRegeneratorFactory : AbstractFactory, IDataRegeneratorFactory
    {
        #region Constructor

        /// <summary> 
        /// Standard constructor.
        /// </summary>
        /// <param name="serviceContainer">Service container that provides the services of this factory.</param>
        public DataRegeneratorFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        #endregion

        #region AbstractFactory implementation

        /// <summary>
        /// Performs the registration process of the services that this factory supplies.
        /// </summary>
        protected override void RegisterServices()
        {
            // The first six registrations take their target from Dlcs values, while the next two
            // map an interface directly to a concrete type named here.
            Register<ICommandProcessor>(Dlcs.CommandProcessor);
            Register<IOfflineDataBasedUploadRegenerationService>(Dlcs.OfflineDataBasedUploadRegenerationService);
            Register<IFailsafeLogService>(Dlcs.FailsafeLogService);
            Register<ILibraryVersionService>(Dlcs.LibraryVersionService);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IFlexibleF_LinkService>(Dlcs.FlexibleF_LinkService);
            Register<IInterfaceCommonFactory, Interface.Common.Implementation.InterfaceCommonFactory>();
            Register<IBlockFactory, BlockFactory>();
            // IFailsafeObjectFactory is not registered in this method and the resolved instance is
            // not kept; both data-creation methods below resolve it again on each call.
            Resolve<IFailsafeObjectFactory>();
        }

        #endregion

        #region IDataRegeneratorFactory implementation

        /// <see cref="IDataRegeneratorFactory.CreateUploadOnlineDataRegenerator"/>
        public IEnumerable<IDataRegenerator> CreateUploadOnlineDataRegenerator(IOnlineRegenerationData onlineRegenerationData, ILoadServiceData loadServiceData)
        {
            // Being an iterator, this method builds each regenerator only when the caller advances
            // to it, so every enumeration creates new instances and repeats the Resolve calls;
            // callers receive them in exactly this sequence, from the offline cleanup first to the
            // hardware-dependent regenerator last.
            yield return new OfflineCleanupBeforeRegeneration(onlineRegenerationData, Resolve<ICommandProcessor>());
            // This is the only regenerator here that also receives the load service data.
            yield return new LibraryBlocksChecker(onlineRegenerationData, loadServiceData);
            yield return new FailsafeAttributesRegenerator(onlineRegenerationData);
            yield return new CompilationInfoRegenerator(onlineRegenerationData);
            yield return new FProgramFrameLinkRegenerator(onlineRegenerationData);
            yield return new RuntimegroupRegenerator(onlineRegenerationData, Resolve<ICommandProcessor>());
            yield return new RuntimegroupFrameRegenerator(onlineRegenerationData);
            yield return new RuntimegroupSplitFobLinkRegenerator(onlineRegenerationData);
            yield return new GlobalContextAdaptionLinkRegenerator(onlineRegenerationData);
            yield return new GlobalCorrectionBlockLinkRegenerator(onlineRegenerationData);
            // Unlike those above, this one and the next take the block RID dictionary and the
            // online F-program info from the data object instead of the whole object.
            yield return new GctxCorrectionDbLinkRegenerator(onlineRegenerationData.BlockRidDictionary, onlineRegenerationData.OnlineFProgramInfo);
            // CreatePlainCodedLinkLogic is called once per enumeration, when this item is reached.
            yield return new PlainCodedLinkRegenerator(onlineRegenerationData.BlockRidDictionary, onlineRegenerationData.OnlineFProgramInfo, Resolve<IInterfaceCommonFactory>().CreatePlainCodedLinkLogic());
            yield return new GlobalFioStatusRegenerator(onlineRegenerationData.OnlineFioStatusBlockRegenerationData);
            yield return new FProgramDataRegenerator(onlineRegenerationData, Resolve<ILibraryVersionService>(), Resolve<IFailsafeKnowHowFactory>());
            yield return new LibBlockCrcChecker(onlineRegenerationData);
            yield return new KhpDataRegenerator(onlineRegenerationData);
            // The know-how factory is resolved here and again for the next regenerator, in both
            // cases to read the block interface member informations of LibraryKnowHowPlus.
            yield return new FCommunicationsRegenerator(onlineRegenerationData,
                Resolve<IInterfaceCommonFactory>().CreateCommunicationModel(), Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus.BlockInterfaceMemberInformations, Resolve<IFlexibleF_LinkService>());
            yield return new FCommunicationCoverSchemataRegeneration(onlineRegenerationData, Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus.BlockInterfaceMemberInformations);
            // This regenerator gets an upload storage transfer storage that the common-interface
            // factory builds around a fresh PlainTreeStorageConverter.
            yield return new OfflineBasedHardwareDependantDataRegenerator(onlineRegenerationData,
                Resolve<IOfflineDataBasedUploadRegenerationService>(), Resolve<IInterfaceCommonFactory>().CreateUploadStorageTransferStorage(new PlainTreeStorageConverter()));
        }

        /// <see cref="IDataRegeneratorFactory.CreatePostUploadOnlineDataRegenerator"/>
        public IEnumerable<IDataRegenerator> CreatePostUploadOnlineDataRegenerator(IOnlineRegenerationData onlineRegenerationData)
        {
            // Only these two regenerators are yielded for the post-upload step, in this order, and
            // neither receives load service data.
            yield return new ChangelogRegenerator(onlineRegenerationData, Resolve<IFailsafeLogService>(), Resolve<ICommandProcessor>());
            yield return new GlobalDependantDataPostRegenerator(onlineRegenerationData, Resolve<IOfflineDataBasedUploadRegenerationService>());
        }

        /// <see cref="IDataRegeneratorFactory.CreateOnlineRegenerationData"/>
        public IOnlineRegenerationData CreateOnlineRegenerationData(IFailsafeOnlineService failsafeOnlineService,
            IFCpu fCpu, IFailsafeProgramInfo fOnlineProgramInfo)
        {
            // Both data-creation methods take the same arguments and resolve the same block and
            // failsafe object factories; they differ only in returning OnlineRegenerationData here
            // and SwUnitOnlineRegenerationData in the safety unit variant.
            return new OnlineRegenerationData(failsafeOnlineService, fCpu, fOnlineProgramInfo, Resolve<IBlockFactory>(),
                Resolve<IFailsafeObjectFactory>());
        }

        /// <see cref="IDataRegeneratorFactory.CreateSafetyUnitOnlineRegenerationData"/>
        public IOnlineRegenerationData CreateSafetyUnitOnlineRegenerationData(IFailsafeOnlineService failsafeOnlineService,
            IFCpu fCpu, IFailsafeProgramInfo fOnlineProgramInfo)
        {
            return new SwUnitOnlineRegenerationData(failsafeOnlineService, fCpu, fOnlineProgramInfo, Resolve<IBlockFactory>(),
                Resolve<IFailsafeObjectFactory>());
        }

        #endregion
    }
}
