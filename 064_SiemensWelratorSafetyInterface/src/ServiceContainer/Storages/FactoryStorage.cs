/*
 * Resolves a registered factory type by creating one instance on first use and returning that same
 * instance afterwards. The instance is built with the owning container as its only constructor
 * argument, and it is disposed with the storage when it implements IDisposable.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
    internal class FactoryStorage : StorageBase, IFactoryStorage
    {
        public FactoryStorage(IServiceContainer serviceContainer, Type factoryTypeToCreate)
        {
            if (serviceContainer == null)
            {
                throw new ArgumentNullException(nameof(serviceContainer));
            }

            if (factoryTypeToCreate == null)
            {
                throw new ArgumentNullException(nameof(factoryTypeToCreate));
            }

            m_ServiceContainer = serviceContainer;
            m_FactoryTypeToCreate = factoryTypeToCreate;
        }

        /// <inheritdoc cref="IFactoryStorage.CheckType"/>
        public void CheckType(Type type)
        {
            // Exact type comparison: a subclass or base of the registered factory type counts as
            // different and throws.
            if (type != m_FactoryTypeToCreate)
            {
                throw new InvalidOperationException(
                    $"Factory already registered with different type. {type} != {m_FactoryTypeToCreate}");
            }
        }

        #region HelperMethods
        protected override IStorage CloneStorageInternal(IServiceContainer serviceContainer,
            IStorageFactory storageFactory)
        {
            // The clone is bound to the other container and starts without an instance, so each
            // container gets its own factory built with itself.
            return storageFactory.CreateFactoryStorage(serviceContainer, m_FactoryTypeToCreate);
        }

        /// <inheritdoc cref="StorageBase.GetResolvedObjectInternal"/>
        protected override object GetResolvedObjectInternal()
        {
            CreateFactory();

            return m_Factory;
        }

        protected override void OnDispose()
        {
            m_ServiceContainer = null;
            var m_FactoryAsDisposable = m_Factory as IDisposable;
            if (m_FactoryAsDisposable != null)
            {
                m_FactoryAsDisposable.Dispose();
            }

            m_Factory = null;
            m_FactoryTypeToCreate = null;
        }

        private void CreateFactory()
        {
            if (m_Factory == null)
            {
                // Activator needs a public constructor taking the container; an instance that is
                // not an AbstractFactory is discarded by the as cast and reported below.
                m_Factory = Activator.CreateInstance(m_FactoryTypeToCreate, m_ServiceContainer) as AbstractFactory;
                if (m_Factory == null)
                {
                    throw new InvalidOperationException($"{m_FactoryTypeToCreate} cannot be created or is no AbstractFactory!");
                }
            }
        }

        #endregion HelperMethods

        private IServiceContainer m_ServiceContainer;
        private AbstractFactory m_Factory;
        private Type m_FactoryTypeToCreate;
    }
}
