/*
 * Builds the common services of the safety interface on top of AbstractFactory. RegisterServices
 * binds three interfaces to Dlcs entries, and the Create methods later fetch these, plus
 * IFailsafeObjectFactory, through Resolve. Most Create methods build a new object on each call.
 * NotificationServiceExtractor is built once and reused. CreateUploadStorageTransferStorage passes
 * this factory to StorageTransferStorage, which calls back into CreateDataContractPlainTreeStorage
 * when it patches a block's storage.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;
using Siemens.Welrator.Safety.Interface.Common.SystemFolderRepair;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation
{
    /// <summary>
    /// client for the InterfaceCommonFactory
    /// </summary>
    class InterfaceCommonFactory : AbstractFactory, IInterfaceCommonFactory
    {
        /// <summary>
        /// @copydoc IFailsafeNotificationService::NotificationServiceExtractor
        /// </summary>
        public INotificationServiceExtractor NotificationServiceExtractor => m_NotificationServiceExtractor ??
            (m_NotificationServiceExtractor = new FailsafeNotification.Implementation.NotificationServiceExtractor(this));
        /// <summary>
        /// Set on the first read of NotificationServiceExtractor and returned on every later read.
        /// The extractor receives this factory.
        /// </summary>
        INotificationServiceExtractor m_NotificationServiceExtractor;

        /// <summary>
        /// The container goes to AbstractFactory, whose Register and Resolve the methods below rely
        /// on.
        /// </summary>
        public InterfaceCommonFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <summary>
        /// These bindings supply what CreateFolderRepair looks up through Resolve for
        /// IExternalServices, IFailsafeDevSetting and IFeedbackService.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IExternalServices>(Dlcs.ExternalServices);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<IFeedbackService>(Dlcs.FeedbackService);
        }

        public IFailsafeNotificationService CreateFailsafeNotificationService(FailsafeNotificationServiceCreation failsafeNotificationServiceCreation)
        {
            return new FailsafeNotification.Implementation.FailsafeNotificationService(failsafeNotificationServiceCreation);
        }

        public INotificationService CreateNotificationService(Automation.ObjectFrame.ICoreObject coreObject)
        {
            // The service comes from the core object's context. GetServiceProvider throws
            // InvalidOperationException if that context is not an IServiceProvider. A provider
            // that lacks the service gives null through the as cast.
            var notificationService = GetServiceProvider(coreObject).GetService(typeof(INotificationService)) as INotificationService;
            if (notificationService == null)
            {
                // Callers get a service that ignores all subscriptions instead of null, so they
                // need no separate code path when notifications are unavailable.
                return new DisabledNotificationService();
            }

            return notificationService;
        }

        public IDataMemberResolver CreateDataMemberResolver()
        {
            return new DataMemberResolver();
        }

        public IPlainCodedLinkLogic CreatePlainCodedLinkLogic()
        {
            // Each call resolves IFailsafeObjectFactory again and builds a separate link logic.
            return new PlainCodedLinkLogic(Resolve<IFailsafeObjectFactory>());
        }

        public IStorage<TInterface> CreateDataContractPlainTreeStorage<TInterface, TClass>(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock)
        {
            return new DataContractPlainTreeStorage<TInterface, TClass>(converter, fBlock);
        }

        public IStorage<TInterface> CreateDataContractFunctionalSignatureStorage<TInterface, TClass>(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock)
        {
            return new DataContractFunctionalSignatureStorage<TInterface, TClass>(converter, fBlock);
        }

        public IStorage<TInterface> CreateDataContractFunctionalSignatureCompensationStorage<TInterface, TClass>(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock)
        {
            return new DataContractFunctionalSignatureCompensationStorage<TInterface, TClass>(converter, fBlock);
        }

        public IStorage<TInterface> CreateDataContractCodedTreeStorage<TInterface, TClass>(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock)
        {
            return new DataContractCodedTreeStorage<TInterface, TClass>(converter, fBlock);
        }

        public IStorage<TInterface> CreateDataContractGlobalTreeStorage<TInterface, TClass>(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock)
        {
            // The global tree storage is the only one with a second, single-type overload below.
            return new DataContractGlobalTreeStorage<TInterface, TClass>(converter, fBlock);
        }
        
        public IStorage<TInterface> CreateDataContractCompilerBlockVersionStorage<TInterface, TClass>(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock)
        {
            return new DataContractCompilerBlockVersionStorage<TInterface, TClass>(converter, fBlock);
        }
        
        public IStorage<TType> CreateDataContractGlobalTreeStorage<TType>(IFBlock fBlock, Func<TType> createNewFunc)
        {
            // With TInterface and TClass both set to TType, the object needs no conversion, so
            // DefaultStorageConverter only uses createNewFunc to produce new instances.
            return CreateDataContractGlobalTreeStorage<TType, TType>(new DefaultStorageConverter<TType>(createNewFunc), fBlock);
        }

        public IStorageTransferStorage CreateUploadStorageTransferStorage(IStorageConverter<FOM.KnowHowProtection.IPlainTreeStorage, DataContracts.PlainTreeAccessesStorageBase> plainTreeStorageConvertFactory)
        {
            // The transfer storage keeps this factory and the converter so that it can create a
            // plain tree storage for a block when PatchStorageIfNeccessaryFor runs.
            return new StorageTransferStorage(this, plainTreeStorageConvertFactory);
        }

        public ICodedCorrectionLinkLogic CreateCodedCorrectionLinkLogic()
        {
            return new CodedCorrectionLinkLogic(Resolve<IFailsafeObjectFactory>());
        }

        public IMultiLanguageBlockTextResolver CreateMultiLanguageBlockTextResolver()
        {
            // Each resolver gets its own new BlockCultureInfoCache, so cached block cultures are
            // not shared between resolvers.
            return new MultiLanguageBlockTextResolver(new BlockCultureInfoCache());
        }

        public IFolderRepair CreateFolderRepair()
        {
            // When the DisableFolderRepair developer setting is active, a DisabledFolderRepair is
            // returned, and the block service and feedback service are never resolved.
            if (Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.DisableFolderRepair))
            {
                return new DisabledFolderRepair();
            }

            // CreatePlainCodedLinkLogic runs here, so each folder repair gets its own link logic.
            return new FolderRepair(CreatePlainCodedLinkLogic(), Resolve<IExternalServices>().GetBlockService(), Resolve<IFeedbackService>());
        }

        public IFCommunicationModel CreateCommunicationModel()
        {
            return new FCommunicationModel(this.Resolve<IFailsafeObjectFactory>());
        }

        private IServiceProvider GetServiceProvider(Automation.ObjectFrame.ICoreObject coreObject)
        {
            // The context must implement IServiceProvider. The exception message includes the
            // object's Id to show which object lacked one.
            var serviceProvider = coreObject.Context as IServiceProvider;
            if (serviceProvider == null)
            {
                throw new InvalidOperationException($"Cannot get IServiceProvider for core object id = {coreObject.Id}");
            }

            return serviceProvider;
        }
    }
}
