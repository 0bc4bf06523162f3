/*
 * Turns an IIECPLObject into an IEntityNameProvider and answers whether a core object lies in a
 * library as a versioned block or as a master copy. The static UseNewEntityNameProvider switch
 * chooses between two implementations. One is EntityNameProvider, given a strategy factory and a
 * subscription service that match where the object lies. The other is
 * EntityNameProvider_old.EntityNameProvider, given an IDACEntityNameProvider. Every data-access
 * object comes from one of the delegate fields set in the constructor, so a new one is built for
 * each query. GetEntityNameProvider checks a supplier function once and wraps it in
 * EntityNameProviderProxy, which later calls back into CreateEntityNameProvider whenever it needs
 * a provider.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.DAC.EntityNames;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.Eventing;
using Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategyFactory;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames.Legacy;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames
{
    /// <summary>
    /// Provides access to an <see cref="EntityNameProvider_old.EntityNameProvider"/> instance which is dedicated
    /// to a concrete <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject"/>.
    /// </summary>
    public class EntityNameProviderDlc : ProxyDlcBase<IEntityNameProviderFactory>, ICoreObjectValidator, IEntityNameProviderFactory
    {
        /// <summary>
        /// Static, so the choice is shared by all instances; it is read on each
        /// CreateEntityNameProvider call rather than captured, so changing it affects providers
        /// created afterwards.
        /// </summary>
        public static bool UseNewEntityNameProvider { get; set; } = true;

        /// <summary>
        /// These delegates are assigned only in the constructor, and each invocation creates a new
        /// data-access object built with the IecplUtilitiesFacade and CoreExtensionFacade
        /// instances.
        /// </summary>
        private readonly Func<ICoreObject, IDACEntityNameProvider> m_GetEntityNameProvider;
        private readonly Func<ICoreObject, IDacProject> m_GetDacProject;
        private readonly Func<ICoreObject, IDacVersionedType> m_GetDacVersionedType;
        private readonly Func<ICoreObject, IDacMasterCopy> m_GetDacMasterCopy;
        private readonly Func<ICoreObject, IDacCoreObjectValidator> m_GetDacCoreObjectValidator;

        public EntityNameProviderDlc()
        {
            // The name-provider delegate and the validator delegate both construct
            // DACEntityNameProvider with null as the last argument; they differ only in the
            // interface they return.
            m_GetEntityNameProvider = block => new DACEntityNameProvider(block, IecplUtilitiesFacade.Instance, CoreExtensionFacade.Instance, null);
            m_GetDacProject = block => new DacProject(block, IecplUtilitiesFacade.Instance, CoreExtensionFacade.Instance);
            m_GetDacVersionedType = block => new DacVersionedType(block, IecplUtilitiesFacade.Instance, CoreExtensionFacade.Instance);
            m_GetDacMasterCopy = block => new DacMasterCopy(block, IecplUtilitiesFacade.Instance, CoreExtensionFacade.Instance);
            m_GetDacCoreObjectValidator = block => new DACEntityNameProvider(block, IecplUtilitiesFacade.Instance, CoreExtensionFacade.Instance, null);
        }

        /// <summary>
        /// Determines whether the specified block (project tree node) is in a versioned library as
        /// versioned block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>If the block is in a versioned library as versioned block, true is returned, otherwise false.</returns>
        /// <exception cref="System.ArgumentNullException">block</exception>
        public bool IsVersionedBlockInLib(ICoreObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            // A new validator is built for every query, so the answer is not cached between calls.
            var dacCoreObjectValidator = m_GetDacCoreObjectValidator(block);
            return dacCoreObjectValidator.IsVersionedBlockInLib();
        }

        /// <summary>
        /// The IIECPLObject overloads forward CoreObject; if that is null, the ICoreObject overload
        /// throws ArgumentNullException naming block.
        /// </summary>
        public bool IsVersionedBlockInLib(IIECPLObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            return IsVersionedBlockInLib(block.CoreObject);
        }

        /// <summary>
        /// Determines whether the specified block (project tree node) is in a versioned library as
        /// masterCopy.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>If the block is in a versioned library as masterCopy, true is returned, otherwise false.</returns>
        /// <exception cref="System.ArgumentNullException">block</exception>
        public bool IsMasterCopyInLib(ICoreObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            var dacCoreObjectValidator = m_GetDacCoreObjectValidator(block);
            return dacCoreObjectValidator.IsMasterCopyInLib();
        }

        public bool IsMasterCopyInLib(IIECPLObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            return IsMasterCopyInLib(block.CoreObject);
        }

        /// <summary>
        /// Gets an IEntityNameProvider object which is dedicated to a concrete <paramref name="iecplObject"/>.
        /// </summary>
        /// <param name="iecplObject">The iecpl object.</param>
        /// <returns>An IEntityNameProvider object.</returns>
        public IEntityNameProvider CreateEntityNameProvider(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }

            // A missing CoreObject is rejected with ArgumentException before the switch is read,
            // so both branches can rely on it.
            var block = iecplObject.CoreObject;
            if (block == null)
            {
                throw new ArgumentException("The EntityNameProviderDlc does not support iecpl objects without coreObject.", nameof(iecplObject));
            }

            if (UseNewEntityNameProvider)
            {
                var dataModel = iecplObject.CoreObject;

                // The order of the tests decides the strategy set: the versioned-block test wins
                // over the master-copy test, and an object matching neither is handled as a
                // project object.
                if (IsVersionedBlockInLib(dataModel))
                {
                    var dacVersionedType = m_GetDacVersionedType(dataModel);
                    INameStrategyFactory nameStrategyFactory = new VersionedTypeNameStrategyFactory(iecplObject, dacVersionedType);
                    // The casts to the concrete Dac types hold because the constructor's delegates
                    // build exactly those types; a delegate returning another implementation would
                    // make these casts throw InvalidCastException.
                    ISubscriptionService service = new SubscriptionService((DacVersionedType)dacVersionedType);
                    return new EntityNameProvider(nameStrategyFactory, service);
                }
                if (IsMasterCopyInLib(dataModel))
                {
                    var dacMasterCopy = m_GetDacMasterCopy(dataModel);
                    INameStrategyFactory nameStrategyFactory = new MasterCopyNameStrategyFactory(iecplObject, dacMasterCopy);
                    ISubscriptionService service = new SubscriptionService((DacMasterCopy)dacMasterCopy);
                    return new EntityNameProvider(nameStrategyFactory, service);
                }

                var dacProject = m_GetDacProject(dataModel);
                INameStrategyFactory strategyFactory = new ProjectNameStrategyFactory(iecplObject, dacProject);
                ISubscriptionService subscriptionService = new SubscriptionService((DacProject)dacProject);
                return new EntityNameProvider(strategyFactory, subscriptionService);
            }
            else
            {
                // This branch skips the library checks and builds the DAC name provider directly
                // from the core object.
                IDACEntityNameProvider dacEntityNameProvider = m_GetEntityNameProvider(iecplObject.CoreObject);
                return new EntityNameProvider_old.EntityNameProvider(iecplObject, dacEntityNameProvider);
            }
        }

        public IEntityNameProvider GetEntityNameProvider(Func<IIECPLObject> getIecplObject)
        {
            if (getIecplObject == null)
            {
                throw new ArgumentNullException(nameof(getIecplObject));
            }

            // The supplier is called once here only to validate its result; the proxy calls it
            // again on each access, and those later results are not checked by this method.
            var block = getIecplObject();

            if (block == null)
            {
                throw new ArgumentException($"getIecplObject does not return an IIECPLObject", nameof(getIecplObject));
            }

            if (block.CoreObject == null)
            {
                throw new ArgumentException("The EntityNameProviderDlc does not support iecpl objects without coreObject.", nameof(getIecplObject));
            }

            // Passing this instance as the factory makes the proxy rebuild providers through
            // CreateEntityNameProvider, so the UseNewEntityNameProvider switch is read again at
            // every rebuild.
            return new EntityNameProviderProxy(getIecplObject, this);
        }

        /// <summary>
        /// Returns a new instance with its own delegate set, not this one.
        /// </summary>
        protected override IEntityNameProviderFactory CreateImplementation()
        {
            return new EntityNameProviderDlc();
        }
    }
}
