/*
 * Maps interface types to storages that resolve services for one working context, and keeps child
 * containers for other working contexts, created on first use. Registrations go first to every
 * existing child and then into this container's own map, while a child created later receives
 * clones of every storage held at that moment. Resolve calls taking a context pick this container
 * or a child, look up the storage for the requested type and cast its resolved object. A child is
 * disposed and dropped when its context raises its closed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface.ServiceContainer.Storages;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer
{
    internal class ServiceContainerImp : IServiceContainer, IServiceContainerInternal
    {
        /// <inheritdoc cref="IServiceContainer.WorkingContext"/>
        public IWorkingContext WorkingContext
        {
            get
            {
                CheckForDisposed();
                return m_WorkingContext;
            }
        }

        public ServiceContainerImp(IStorageFactory storageFactory, IWorkingContext workingContext) :
            this(storageFactory, workingContext, new Dictionary<Type, IStorage>())
        {
        }

        /// <summary>
        /// Used only for child containers: the storages passed in are the parent's map, and each
        /// one is cloned into this container.
        /// </summary>
        private ServiceContainerImp(IStorageFactory storageFactory, IWorkingContext workingContext
            , IEnumerable<KeyValuePair<Type, IStorage>> storages)
        {
            if (storageFactory == null)
            {
                throw new ArgumentNullException(nameof(storageFactory));
            }

            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // These must be set before InitializeStorage, because clones are made with this
            // half-built container and read its WorkingContext, and registration adds into
            // m_Storages.
            m_StorageFactory = storageFactory;
            m_WorkingContext = workingContext;
            m_Storages = new Dictionary<Type, IStorage>();
            m_AppropriateContainers = new Dictionary<IWorkingContext, IServiceContainer>();
            InitializeStorage(storages);
        }

        private void InitializeStorage(IEnumerable<KeyValuePair<Type, IStorage>> storages)
        {
            // Each clone is created for this container with its own factory and registered under
            // the parent's type key; Select is lazy, so cloning happens inside the loop.
            var storageTuples = storages.Select(
                t => new Tuple<Type, IStorage>(t.Key, t.Value.CloneStorage(this, m_StorageFactory)));
            foreach (var tuple in storageTuples)
            {
                RegisterStorage(tuple.Item1, tuple.Item2);
            }
        }

        #region IServiceContainer
        /// <inheritdoc cref="IServiceContainer.Resolve{TI}(IWorkingContext)"/>
        public TI Resolve<TI>(IWorkingContext workingContext)
            where TI : class
        {
            CheckForDisposed();

            // Throws for a detached context or for an ancestor of this container's context; any
            // other context is served here or by a child container for it.
            return ResolveServiceContainer(workingContext).Resolve<TI>();
        }

        /// <inheritdoc cref="IServiceContainer.Resolve{TI}(ICoreObject)"/>
        public TI Resolve<TI>(ICoreObject coreObject) where TI : class
        {
            CheckForDisposed();

            return Resolve<TI>(coreObject.GetWorkingContext());
        }

        /// <inheritdoc cref="IServiceContainer.ResolveMultiple{TI}(IWorkingContext)"/>
        public IEnumerable<TI> ResolveMultiple<TI>(IWorkingContext workingContext) where TI : class
        {
            CheckForDisposed();

            return ResolveServiceContainer(workingContext).ResolveMultiple<TI>();
        }

        /// <inheritdoc cref="IServiceContainer.ResolveMultiple{TI}(ICoreObject)"/>
        public IEnumerable<TI> ResolveMultiple<TI>(ICoreObject coreObject) where TI : class
        {
            CheckForDisposed();

            return ResolveMultiple<TI>(coreObject.GetWorkingContext());
        }

        /// <inheritdoc cref="IDlcServiceContainer.Register{TI}(string,IDlcStorageBehavior)"/>
        public IDlcRegistrationOptions Register<TI>(string serviceId, IDlcStorageBehavior dlcStorageBehavior)
        {
            CheckForDisposed();
            if (string.IsNullOrEmpty(serviceId))
            {
                throw new ArgumentNullException(nameof(serviceId));
            }

            // Existing children register first with the same behavior object, so their DLC
            // storages share it with this one; a child already holding TI under another id throws.
            m_AppropriateContainers.Select(t => t.Value).Cast<IServiceContainerInternal>()
                .ForEach(t => t.Register<TI>(serviceId, dlcStorageBehavior));

            // First registration creates the DLC storage; the same id again reuses it and returns
            // the same options, while a different id throws from CheckServiceId.
            return GetOrCreateStorage<IDlcStorage, TI>(
                t => t.CreateDlcStorage(m_WorkingContext, serviceId, dlcStorageBehavior),
                x => x.CheckServiceId(serviceId)).DlcRegistrationOptions;
        }

        /// <inheritdoc cref="IDlcServiceContainer.Register{TI}(string)"/>
        public IDlcRegistrationOptions Register<TI>(string serviceId)
        {
            CheckForDisposed();
            return Register<TI>(serviceId, m_StorageFactory.CreateDlcStorageBehavior(false));
        }

        /// <inheritdoc cref="IServiceContainer.Register{TI,TF}"/>
        public void Register<TI, TF>() where TI : class where TF : AbstractFactory, TI
        {
            CheckForDisposed();

            // Each child builds a factory storage bound to itself; repeating the registration with
            // the same TF is accepted, and a different TF throws.
            m_AppropriateContainers.ForEach(t => t.Value.Register<TI, TF>());
            GetOrCreateStorage<IFactoryStorage, TI>(
                t => t.CreateFactoryStorage(this, typeof(TF)), x => x.CheckType(typeof(TF)));
        }

        /// <inheritdoc cref="IServiceContainer.ResolveMultiple{TI}"/>
        public IEnumerable<TI> ResolveMultiple<TI>() where TI : class
        {
            CheckForDisposed();
            IStorage multipleDlcStorage;
            // With no storage for TI yet, a multiple-DLC storage is created here and in every
            // existing child, each for its own working context; a storage already registered for
            // TI is used as found, so its resolved object must be enumerable.
            if (!m_Storages.TryGetValue(typeof(TI), out multipleDlcStorage))
            {
                m_AppropriateContainers.ForEach(t =>
                    ((IServiceContainerInternal) t.Value).GetOrCreateStorage<IMultipleDlcStorage, TI>(y => y.CreateMultipleDlcStorage(t.Key, typeof(TI)), x =>
                    { }));
                multipleDlcStorage = GetOrCreateStorage<IMultipleDlcStorage, TI>(y => y.CreateMultipleDlcStorage(m_WorkingContext, typeof(TI)), x =>
                {});
            }

            // Select is lazy: elements are cast, or unwrapped from a DLC, only while the caller
            // enumerates, and an element that fits neither way throws at that point.
            return ((System.Collections.IEnumerable)multipleDlcStorage.GetResolvedObject()).Cast<object>().Select(Cast<TI>);
        }

        /// <inheritdoc cref="IServiceContainer.Resolve{TI}"/>
        public TI Resolve<TI>() where TI : class
        {
            CheckForDisposed();

            var type = typeof(TI);
            IStorage storage;
            if (!m_Storages.TryGetValue(type, out storage))
            {
                throw new InvalidOperationException($"Type {type} not registered.");
            }

            // A DLC storage that allows a missing service yields null, which Cast passes through
            // unchanged.
            return Cast<TI>(storage.GetResolvedObject());
        }
        #endregion IServiceContainer

        #region IDisposable

        /// <inheritdoc cref="IDisposable.Dispose"/>
        public void Dispose()
        {
            // Runs its cleanup only once; afterwards, members that call CheckForDisposed throw
            // ObjectDisposedException.
            if (!m_Disposed)
            {
                foreach (var storage in m_Storages.Values)
                {
                    storage.Dispose();
                }
                m_Storages.Clear();
                m_Storages = null;

                foreach (var keyValue in m_AppropriateContainers)
                {
                    UnregisterWorkingContextEvent(keyValue.Key);
                    keyValue.Value.Dispose();
                }
                m_AppropriateContainers.Clear();
                m_AppropriateContainers = null;

                m_WorkingContext = null;
                m_StorageFactory = null;

                m_Disposed = true;
            }
        }
        #endregion IDisposable

        /// <inheritdoc cref="IServiceContainerInternal.GetOrCreateStorage{T,TI}(Func{IStorageFactory,T},Action{T})"/>
        public T GetOrCreateStorage<T, TI>(Func<IStorageFactory, T> creation, Action<T> checkType)
            where T : IStorage
        {
            // Creates and registers a storage only when TI has none; otherwise the caller's check
            // runs on the existing one and throws on a conflict. The existing storage is cast to T
            // first, so a storage of another kind fails the cast.
            IStorage storage;
            if (!m_Storages.TryGetValue(typeof(TI), out storage))
            {
                storage = creation(m_StorageFactory);
                RegisterStorage<TI>(storage);
            }
            else
            {
                checkType((T) storage);
            }

            return (T) storage;
        }

        private IServiceContainer ResolveServiceContainer(IWorkingContext workingContext)
        {
            if (workingContext.IsDetached)
            {
                throw new InvalidOperationException("The working context is already detached.");
            }

            // Reference equality here; a different object that merely equals this context
            // continues to the ancestor check and may get a child container.
            if (ReferenceEquals(workingContext, m_WorkingContext))
            {
                return this;
            }

            // Any non-ancestor passes, including a context outside this container's hierarchy.
            if (!IsChildContext(workingContext))
            {
                throw new InvalidOperationException(
                    "The specified working context is a parent of the current one!");
            }

            IServiceContainer serviceContainer;
            if (!m_AppropriateContainers.TryGetValue(workingContext, out serviceContainer))
            {
                serviceContainer = CreateServiceContainer(workingContext);
            }

            return serviceContainer;
        }

        private bool IsChildContext(IWorkingContext workingContext)
        {
            // Walks upward from the parent of this container's context: with parent P and
            // grandparent G, passing P or G returns false and any other context returns true.
            for (var current = m_WorkingContext.ParentWorkingContext; current != null; current = current.ParentWorkingContext)
            {
                if (current.Equals(workingContext))
                {
                    return false;
                }
            }

            return true;
        }

        private IServiceContainer CreateServiceContainer(IWorkingContext workingContext)
        {
            // The child gets a new StorageFactory rather than m_StorageFactory, so its storages
            // come from StorageFactory whatever factory this container was given; the caller's
            // lookup ensures Add meets no duplicate key.
            var serviceContainer = new ServiceContainerImp(new StorageFactory(), workingContext, m_Storages);
            m_AppropriateContainers.Add(workingContext, serviceContainer);
            RegisterWorkingContextEvent(workingContext);

            return serviceContainer;
        }

        private void RegisterWorkingContextEvent(IWorkingContext workingContext)
        {
            workingContext.WorkingContextClosedEvent += OnWorkingContextClosedEvent;
        }

        private void UnregisterWorkingContextEvent(IWorkingContext workingContext)
        {
            workingContext.WorkingContextClosedEvent -= OnWorkingContextClosedEvent;
        }

        private void OnWorkingContextClosedEvent(object sender, EventArgs eventArgs)
        {
            var workingContext = (IWorkingContext) sender;
            if (!m_AppropriateContainers.ContainsKey(workingContext))
            {
                throw new InvalidOperationException("The working context is not part of the map.");
            }

            // The handler is removed and the child disposed before its entry goes, so a later
            // resolve for the same context builds a fresh child.
            UnregisterWorkingContextEvent(workingContext);
            m_AppropriateContainers[workingContext].Dispose();
            m_AppropriateContainers.Remove(workingContext);
        }

        private void RegisterStorage<T>(IStorage storage)
        {
            RegisterStorage(typeof(T), storage);
        }

        private void RegisterStorage(Type type, IStorage storage)
        {
            // Duplicates throw InvalidOperationException here before Dictionary.Add could throw
            // its ArgumentException.
            CheckType(type);
            m_Storages.Add(type, storage);
        }

        private void CheckType(Type t)
        {
            if (m_Storages.ContainsKey(t))
            {
                throw new InvalidOperationException($"Already contains interface {t.Name}");
            }
        }

        private void CheckForDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private T Cast<T>(object resolvedObject)
            where T : class
        {
            if (resolvedObject == null)
            {
                return null;
            }

            if (!(resolvedObject is T))
            {
                // A DLC that does not implement T itself may still provide T as a service; the
                // cast fails only when that lookup returns null.
                if (resolvedObject is IDlc)
                {
                    var providedExtension = ServiceProviderHelper.AccessService<T>(resolvedObject as IDlc);
                    if (providedExtension != null)
                    {
                        return providedExtension;
                    }
                }

                throw new InvalidOperationException($"resolvedObject is of type {resolvedObject.GetType()} which is not assignable to type {typeof(T)}.");
            }

            return (T) resolvedObject;
        }

        private IStorageFactory m_StorageFactory;
        private IWorkingContext m_WorkingContext;
        private IDictionary<Type, IStorage> m_Storages;
        /// <summary>
        /// Child containers keyed by working context; each key stays subscribed to its closed event
        /// until the child is removed or this container is disposed.
        /// </summary>
        private Dictionary<IWorkingContext, IServiceContainer> m_AppropriateContainers;
        private bool m_Disposed;
    }
}
