/*
 * Builds and caches the two objects the DLC exposes: the identity storage logic and the block
 * creation handler. The creation handler's classifiers are those the DLC manager finds registered
 * under IFBlockCreationClassificationHandler, followed by the orphaned-IDB handler and then the
 * default handler. The creation handler writes identities through the cached storage logic. Both
 * objects are created on first access and reused afterwards.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Tia.Common;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    internal class FBlockIdentityStorageFactory : AbstractFactory, IFBlockIdentityStorageFactory
    {
        private IFailsafeBlockIdentityStorage m_FailsafeBlockIdentityStorageBl;
        IFBlockCreationHandler m_CreationHandlerBl;

        public FBlockIdentityStorageFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            // Needed by BlockIdentityStorageBl, which resolves the BL factory to build the storage
            // logic.
            Register<IFBlockIdentityStorageBlFactory, FBlockIdentityStorageBlFactory>();

            Register<IGlobalCommonFactory, GlobalCommonFactory>();

            Register<IIecplInfoPublicFacade>(Dlcs.IecplUtilities);
        }

        public IFailsafeBlockIdentityStorage BlockIdentityStorageBl
        {
            get
            {
                if (m_FailsafeBlockIdentityStorageBl == null)
                {
                    m_FailsafeBlockIdentityStorageBl = new FBlockIdentityStorageBl(Resolve<IFBlockIdentityStorageBlFactory>());
                }
                return m_FailsafeBlockIdentityStorageBl;
            }
        }

        public IFBlockCreationHandler BlockCreationHandlerBl
        {
            get
            {
                // The handler list is built once per factory instance. Handlers found by the DLC
                // manager after this point are not added.
                if (m_CreationHandlerBl == null)
                {
                    // The DLC manager comes from the service container's working context, so this
                    // getter only works once that context exists.
                    var dlcManager = ServiceContainer.WorkingContext.DlcManager;

                    // We are using Lists instead of Lazy<T> as the ServiceContainer is not ready when register hooks work. 
                    // Not collection initializer due to the fact we need a FBlockDefaultCreationClassificationHandler as default in the line after.
                    List<IFBlockCreationClassificationHandler> classifyHandlers =
                        dlcManager.FindDlcMetaInfos(new DlcLoadFilter()
                            {InterfaceIds = new[] {typeof(IFBlockCreationClassificationHandler).FullName}})
                            .ToList()
                            .Select(x => (IFBlockCreationClassificationHandler) dlcManager.Load(x.ServiceId))
                            .ToList();

                    // A null from Load aborts creation by throwing. m_CreationHandlerBl stays
                    // null, so the next access queries the DLC manager again.
                    if (classifyHandlers.Any(x => x == null))
                    {
                        throw new System.InvalidOperationException("Create hook not expected when dlcs can't be loaded. Create hook probably not called called from project context, which is necessary to classify blocks.");
                    }

                    // Order matters because FBlockCreationHandlerBl takes the first handler that
                    // returns a non-null identity. DLC handlers are tried first, then the
                    // orphaned-IDB check, and the default handler, which always matches, goes
                    // last.
                    classifyHandlers.Add(new FBlockOrphanedCodedIdbCreationClassificationHandler(Resolve<IFailsafeObjectFactory>(), Resolve<IIecplInfoPublicFacade>()));
                    classifyHandlers.Add(new FBlockDefaultCreationClassificationHandler());

                    // Passes the cached storage logic, so identities set during block creation go
                    // through the same instance that BlockIdentityStorageBl returns.
                    m_CreationHandlerBl = new FBlockCreationHandlerBl(BlockIdentityStorageBl,
                        Resolve<IGlobalCommonFactory>(), classifyHandlers.ToArray());
                }
                return m_CreationHandlerBl;
            }
        }
    }
}
