/*
 * Supplies the services and the lazily built technical core object handler that the core object
 * business logic works with. RegisterServices gives each interface either a named service or a
 * concrete class, and the FomTechnicalCoreObjectHandler getter resolves them on first access to
 * assemble a FailsafeTechnicalCoreObjectBuilderManager together with a failsafe object cache. The
 * factory owns the handler it builds: Dispose disposes it once, and any later read of the getter
 * throws ObjectDisposedException. Which kind of cache the handler gets depends on the working
 * context environment.
 */
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Implementation;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Caching;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.BlockLogic.InstructionProfile;
using Siemens.Welrator.Safety.Tia.CustomerSpecificSettings;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.Factory;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders;
using Siemens.Welrator.Safety.Tia.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.TagService;
using System;
using System.Linq;
using WorkingContextEnvironment = Siemens.Automation.Basics.WorkingContextEnvironment;
using IInstructionProfileService = global::Siemens.Welrator.Safety.Tia.BlockLogic.InstructionProfile.IInstructionProfileService;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects
{
    internal class FomCoreObjectsBlFactory : AbstractFactory, IFomCoreObjectsBlFactory
    {
        /// <summary>
        /// This is resolved anew on each read rather than stored, and it is only needed when a
        /// FailsafeObjectCache is created.
        /// </summary>
        IFomNotificationServiceHolder FomNotificationServiceHolder => Resolve<IFomNotificationServiceHolder>();

        public FomCoreObjectsBlFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <summary>
        /// Register is given a Dlcs constant, a literal service name or, in the two-type form, a
        /// concrete class for the interface. IIecplInfoPublicFacade and IIecplTargetPublicFacade
        /// both receive the same IecplUtilities service. IFailsafeObjectFactory and
        /// ISupplementCachingFailsafeObjectFactory are resolved in the handler getter but are not
        /// registered in this method.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<IHwcnInfo>(Dlcs.GlobalHwcnInfoService);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IIECPLSystemfolderService>("PlcLanguages.Blocklogic.SystemfolderService");
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IXRefInformation>(Dlcs.IecplXrefInformationService);
            Register<IIdentManagerProgramXRef>("PlcLanguages.IdentManager.ProgramXRefService");
            Register<IFomNotificationFactory, FomNotificationFactory>();
            Register<IFChannelExtensionFactory, FChannelExtensionFactory>();
            Register<IFomTechnicalCoreObjectsBlFactory, FomTechnicalCoreObjectsBlFactory>();
            Register<IInterfaceCommonFactory, InterfaceCommonFactory>();
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
            Register<ICustomerSpecificSettingsFactory, CustomerSpecificSettingsFactory>();
            Register<IIecplInfoPublicFacade>(Dlcs.IecplUtilities);
            Register<IIecplTargetPublicFacade>(Dlcs.IecplUtilities);
            Register<ISafetyTagService>(Dlcs.SafetyTagService);
            Register<Automation.CommonServices.ICommandProcessor>(Dlcs.CommandProcessor);
            Register<IFomNotificationServiceHolder>(Dlcs.FomNotificationServiceHolder);
            Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");
            Register<IFomTransientStorage>(Dlcs.FomTransientStorage);
            Register<IInstructionProfileService>(Dlcs.InstructionProfileService);
            Register<IUniversalFomPackageService>(Dlcs.UniversalFomPackageService);
        }

        /// <summary>
        /// This is created on the first read of FomTechnicalCoreObjectHandler and reused
        /// afterwards, and it is set back to null when the factory is disposed.
        /// </summary>
        IFomCoreObjectHandler m_TechnicalObjectHandler;
        /// <summary>
        /// Once true it stays true, so every later handler access fails and repeated Dispose calls
        /// do nothing.
        /// </summary>
        bool m_Disposed;

        public IFomCoreObjectHandler FomTechnicalCoreObjectHandler
        {
            get
            {
                // The check runs before the lazy creation, so a disposed factory never builds a
                // fresh handler.
                CheckForDisposed();

                // The handler is created only once, and later reads return the same instance, so
                // all callers of this getter share one handler and its cache.
                if (m_TechnicalObjectHandler == null)
                {
                    // The builder manager receives twenty-one resolved services followed by extra
                    // builders. The last argument flattens the FObjectBuilders of every universal
                    // FOM package and keeps only those that implement
                    // IFObjectBuilder<ICoreObject>. LINQ defers this query, so the packages are
                    // read when the sequence is enumerated, not at this line. For example, two
                    // packages with two and three builders, one of which targets another object
                    // type, yield four builders.
                    m_TechnicalObjectHandler = new FomTechnicalCoreObjectHandler(CreateNewFailsafeObjectCache(),
                                                                                 new FailsafeTechnicalCoreObjectBuilderManager(Resolve<IFailsafeObjectFactory>(),
                                                                                                                               Resolve<IFomTechnicalCoreObjectsBlFactory>(),
                                                                                                                               Resolve<IIdentManagerProgramXRef>(),
                                                                                                                               Resolve<IFOnlineDlc>(),
                                                                                                                               Resolve<IHwcnInfo>(),
                                                                                                                               Resolve<IClassifier>(),
                                                                                                                               Resolve<IFChannelExtensionFactory>(),
                                                                                                                               Resolve<ISupplementCachingFailsafeObjectFactory>(),
                                                                                                                               Resolve<IFomNotificationFactory>(),
                                                                                                                               Resolve<IIECPLSystemfolderService>(),
                                                                                                                               Resolve<IFailsafeKnowHowFactory>(),
                                                                                                                               Resolve<IXRefInformation>(),
                                                                                                                               Resolve<IInterfaceCommonFactory>(),
                                                                                                                               Resolve<IFailsafeReleaseManagementService>(),
                                                                                                                               Resolve<ICustomerSpecificSettingsFactory>(),
                                                                                                                               Resolve<IIecplInfoPublicFacade>(),
                                                                                                                               Resolve<IIecplTargetPublicFacade>(),
                                                                                                                               Resolve<ISafetyTagService>(),
                                                                                                                               Resolve<IBlockService>(),
                                                                                                                               Resolve<IFomTransientStorage>(),
                                                                                                                               Resolve<IInstructionProfileService>(),
                                                                                                                               Resolve<IUniversalFomPackageService>().UniversalFomPackages.SelectMany(p => p.FObjectBuilders).OfType<IFObjectBuilder<Automation.ObjectFrame.ICoreObject>>()));
                }

                return m_TechnicalObjectHandler;
            }
        }

        public void Dispose()
        {
            // The flag is set before the handler is disposed, so the factory counts as disposed
            // even if that Dispose throws.
            if (!m_Disposed)
            {
                m_Disposed = true;

                if (m_TechnicalObjectHandler != null)
                {
                    m_TechnicalObjectHandler.Dispose();
                    m_TechnicalObjectHandler = null;
                }
            }
        }

        void CheckForDisposed()
        {
            // The message carries the runtime type name, so a derived factory reports its own
            // name.
            if (m_Disposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        /// <summary>
        /// In the Application working context a DisabledObjectCache is returned. In any other
        /// environment a FailsafeObjectCache is built from the notification service holder, an
        /// ObjectKeeper and the command processor.
        /// </summary>
        IFailsafeObjectCache CreateNewFailsafeObjectCache()
        {
            if (IsApplicationContext())
                return new DisabledObjectCache();

            return new FailsafeObjectCache(FomNotificationServiceHolder, new ObjectKeeper(256), Resolve<Automation.CommonServices.ICommandProcessor>());
        }

        bool IsApplicationContext()
        {
            // Only the environment of the service container's working context is compared; no
            // other context property is consulted.
            return ServiceContainer.WorkingContext.WorkingContextEnvironment == WorkingContextEnvironment.Application;
        }
    }
}
