namespace Siemens.Welrator.Safety.Interface
{
    using CommonUtilities = Siemens.Welrator.Safety.Interface.Utilities.CommonUtilities;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using InternalQuality.Annotations;
    using ServiceContainer;
    using FOM;
    using FOM.Internal;
    using Common;
    using Common.Implementation;
    using BlockInterface;
    using FOM.Supplements;

    /// <summary>
    /// Abstract base class for a domain logic controller.
    /// </summary>
    [UsedImplicitly]
    public abstract class AbstractDlc : IDlc
    {
        /// <summary>
        /// the working context of this domain logic class
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// informs about the implicit Detach() call
        /// </summary>
        private bool m_DetachCalled;

        /// <summary>
        /// Called before attach to apply the working context.
        /// </summary>
        /// <remarks> Override this method only if you use a workingContext saved in <see cref="IDlc.Attach"/> from an afferent domain logic controller.</remarks>
        /// <param name="workingContext">The WorkingContext passed from the communication manager.</param>
        /// <returns>The modified working context.</returns>
        protected virtual IWorkingContext OnApplyWorkingContext(IWorkingContext workingContext)
        {
            return workingContext;
        }

        /// <summary>
        /// Attaches the DLC to the environment.
        /// </summary>
        /// <param name="workingContext">The working context</param>
        /// <returns>True if the DLC is attached correctly, otherwise false.</returns>
        /// <exception cref="System.ArgumentNullException"> if working context is null</exception>
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            // Attach is the only entry that rejects a null context; everything later reads
            // m_WorkingContext without checking it.
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // A detached instance stays unusable for good, because m_DetachCalled is never reset,
            // so re-attaching throws instead of building a second container.
            CheckForDetach();

            // The override runs before the container exists, so the container is created from the
            // context it returns rather than the one passed in.
            m_WorkingContext = OnApplyWorkingContext(workingContext);

            // if we have a DLC (net10) the DLC should not create any services
            // otherwise it behaves like DLC (H) and will create a own service container
            if (ServiceContainer == null)
            {
                // The container is created only when none exists yet. A second Attach on the same
                // instance keeps the existing container and its registrations.
                ServiceContainer = CommonUtilities.CreateServiceContainer(m_WorkingContext);
            }

            // When OnAttach returns false the container built above stays in place; nothing here
            // disposes it.
            return OnAttach();
        }

        /// <summary>
        /// Performs necessary steps after attach.
        /// </summary>
        void IDlc.PostAttach()
        {
            // PostAttach assumes Attach has already succeeded: ServiceContainer is dereferenced
            // directly and is null if Attach never ran.
            CheckForDetach();

            // failsafe specific service container registrations
            ServiceContainer.Register<IFailsafeCoreObjectFactory>(Dlcs.FailsafeCoreObjectFactory);

            // common interface dlc service container registrations
            ServiceContainer.Register<IInterfaceCommonFactory, InterfaceCommonFactory>();

            // FailsafeObjectFactory must be registered before RegisterUniversalFomPackages runs,
            // because that step resolves it and casts it to IFomPackageInitialization.
            ServiceContainer.Register<IFailsafeObjectFactory, FailsafeObjectFactory>();
            ServiceContainer.Register<ISupplementCachingFailsafeObjectFactory, SupplementCachingFailsafeObjectFactory>();
            ServiceContainer.Register<IBlockInterfaceFactory, BlockInterfaceFactory>();

            // Overrides of OnPostAttach can already resolve every factory registered above. The
            // universal FOM packages are registered only after the override returns, so they are
            // not yet available inside it.
            OnPostAttach();
            // This step throws InvalidCastException if the registered IFailsafeObjectFactory does
            // not also implement IFomPackageInitialization.
            RegisterUniversalFomPackages();
        }

        /// <summary>
        /// Performs all procedures necessary before detaching.
        /// </summary>
        void IDlc.PreDetach()
        {
            // Unlike the other entry points this does not call CheckForDetach, so it still runs
            // after Detach.
            OnPreDetach();
        }

        /// <summary>
        /// Can the DLC unload.
        /// </summary>
        PreDetachResults IDlc.CanUnload
        {
            // Also reachable after Detach, because there is no CheckForDetach call here.
            get { return OnCanUnload(); }
        }

        /// <summary>
        /// Detaches the DLC from the environment.
        /// </summary>
        void IDlc.Detach()
        {
            // The container is released and the instance marked detached even if OnDetach throws;
            // the exception still propagates afterwards.
            try
            {
                OnDetach();
            }
            finally
            {
                // This throws NullReferenceException when Attach never created a container or when
                // Detach is called a second time, since the container was set to null the first
                // time.
                ServiceContainer.Dispose();
                ServiceContainer = null;

                // From here on, Attach, PostAttach, Clone, ClassName and WorkingContext throw
                // ObjectDisposedException.
                m_DetachCalled = true;
            }
        }

        /// <summary>
        /// Instantiates a new instance of the DLC with the same class name but another working context.
        /// </summary>
        /// <param name="workingContext">The working context</param>
        /// <exception cref="System.ArgumentNullException">if working context is null</exception>
        /// <returns>A new initialized DLC.</returns>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            CheckForDetach();

            // The clone is a fresh object of the concrete runtime type and shares no state with
            // this instance.
            IDlc dlcInstance = CreateInstance();

            // Only Attach is run on the clone; PostAttach is left to the caller. A clone whose
            // OnAttach returns false is discarded, and null is returned.
            if (dlcInstance.Attach(workingContext))
            {
                return dlcInstance;
            }

            return null;
        }

        /// <summary>
        /// Creates a new instance of a given type.
        /// </summary>
        /// <returns>A new object, derived from AbstractDlc</returns>
        private IDlc CreateInstance()
        {
            // Non-public constructors are accepted too, but the derived type still needs a
            // parameterless one. Otherwise Activator throws MissingMethodException.
            return (IDlc)Activator.CreateInstance(GetType(), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, null, null, null);
        }

        /// <summary>
        /// Gets the fully qualified type name
        /// </summary>
        /// <returns>Fully qualified type name</returns>
        string IDlc.ClassName
        {
            get
            {
                CheckForDetach();
                return GetType().FullName;
            }
        }

        /// <summary>
        /// Gets the working context for the DLC.
        /// </summary>
        IWorkingContext IDlc.WorkingContext
        {
            get
            {
                CheckForDetach();
                return m_WorkingContext;
            }
        }

        /// <summary>
        /// Checks for detach
        /// </summary>
        /// <exception cref="ObjectDisposedException"> if Detach() was called, but the object was still used.</exception>
        private void CheckForDetach([CallerMemberName] string callerMemberName = "")
        {
            if (m_DetachCalled)
            {
                // CallerMemberName puts the name of the guarded member into the message, e.g.
                // "SourceMethod: Clone detach already called".
                throw new ObjectDisposedException(GetType().FullName, "SourceMethod: " + callerMemberName + " detach already called");
            }
        }

        /// <summary>
        /// Gets the working context of this domain logic class.
        /// </summary>
        protected IWorkingContext WorkingContext { get { return m_WorkingContext; } }

        /// <summary>
        /// Called when attaching the DLC.
        /// </summary>
        /// <returns>True, if DLC was attached correctly, otherwise false.</returns>
        protected virtual bool OnAttach()
        {
            return true;
        }

        /// <summary>
        /// Called after attaching the DLC.
        /// </summary>
        protected virtual void OnPostAttach()
        {
        }

        /// <summary>
        /// Called before detaching the DLC.
        /// </summary>
        protected virtual void OnPreDetach()
        {
        }

        /// <summary>
        /// Called before detaching the DLC.
        /// </summary>
        protected virtual void OnDetach()
        {
        }

        /// <summary>
        /// Returns if the implementing Dlc can be unloaded
        /// </summary>
        /// <returns>Denote that the Dlc can be unloaded (<see cref="PreDetachResults"/>)</returns>
        protected virtual PreDetachResults OnCanUnload()
        {
            return PreDetachResults.Ok;
        }

        /// <summary>
        /// Gets the service container
        /// </summary>
        protected IServiceContainer ServiceContainer { get; private set; }

        /// <summary>
        /// Registers a service in the service container.
        /// </summary>
        /// <typeparam name="T">A service type.</typeparam>
        /// <remarks> For DLC(H). For DLC(NET) use <see cref="WorkingContext"/>.<see cref="ICommonServices.Resolve{T}"/></remarks>
        /// <param name="serviceId">The service id.</param>
        /// <returns>A fluent interface to register options of a dependency.</returns>
        protected IDlcRegistrationOptions Register<T>(string serviceId)
        {
            return ServiceContainer.Register<T>(serviceId);
        }

        /// <summary>
        /// Registers a service in the service container.
        /// </summary>
        /// <typeparam name="TI">An interface service type.</typeparam>
        /// <typeparam name="TF">A factory service type.</typeparam>
        /// <remarks> For DLC(H). For DLC(NET) use <see cref="WorkingContext"/>.<see cref="ICommonServices.Resolve{T}"/></remarks>
        protected void Register<TI, TF>()
            where TI : class
            where TF : AbstractFactory, TI
        {
            ServiceContainer.Register<TI, TF>();
        }

        /// <summary>
        /// Resolves all services, that are registered with the given service type.
        /// </summary>
        /// <typeparam name="TI">The service type.</typeparam>
        /// <returns>The registered services.</returns>
        /// <remarks> For DLC(H). For DLC(NET) use <see cref="WorkingContext"/>.<see cref="ICommonServices.Resolve{T}"/></remarks>
        protected IEnumerable<TI> ResolveMultiple<TI>() where TI : class
        {
            return ServiceContainer.ResolveMultiple<TI>();
        }

        /// <summary>
        /// Resolves all services, that are registered with the given service type.
        /// </summary>
        /// <typeparam name="TI">The service type.</typeparam>
        /// <param name="workingContext">The working context, from where to resolve the services, which were registered with.</param>
        /// <returns>The registered services.</returns>
        /// <remarks> For DLC(H). For DLC(NET) use <see cref="WorkingContext"/>.<see cref="ICommonServices.Resolve{T}"/></remarks>
        protected IEnumerable<TI> ResolveMultiple<TI>(IWorkingContext workingContext) where TI : class
        {
            return ServiceContainer.ResolveMultiple<TI>(workingContext);
        }

        /// <summary>
        /// Resolves all services, that are registered with the given service type in a given <see cref="ICoreObject"/>.
        /// </summary>
        /// <typeparam name="TI">The service type.</typeparam>
        /// <param name="coreObject">The core object, to resolve from.</param>
        /// <returns>The registered services.</returns>
        /// <remarks> For DLC(H). For DLC(NET) use <see cref="WorkingContext"/>.<see cref="ICommonServices.Resolve{T}"/></remarks>
        protected IEnumerable<TI> ResolveMultiple<TI>(ICoreObject coreObject) where TI : class
        {
            return ServiceContainer.ResolveMultiple<TI>(coreObject);
        }

        /// <summary>
        /// Resolves a service, that was registered with the given service type.
        /// </summary>
        /// <typeparam name="TI">The service type.</typeparam>
        /// <returns>The registered service.</returns>
        /// <remarks> For DLC(H). For DLC(NET) use <see cref="WorkingContext"/>.<see cref="ICommonServices.Resolve{T}"/></remarks>
        protected TI Resolve<TI>() where TI : class
        {
            return ServiceContainer.Resolve<TI>();
        }

        /// <summary>
        /// Resolves a service, that was registered with the given service type.
        /// </summary>
        /// <typeparam name="TI">The service type.</typeparam>
        /// <param name="workingContext">The working context, to resolve the object from.</param>
        /// <returns>The registered service.</returns>
        /// <remarks> For DLC(H). For DLC(NET) use <see cref="WorkingContext"/>.<see cref="ICommonServices.Resolve{T}"/></remarks>
        protected TI Resolve<TI>(IWorkingContext workingContext) where TI : class
        {
            return ServiceContainer.Resolve<TI>(workingContext);
        }

        /// <summary>
        /// Resolves a service, that was registered with the given service type in a given <see cref="ICoreObject"/>.
        /// </summary>
        /// <typeparam name="TI">The service type.</typeparam>
        /// <param name="coreObject">The core object, to resolve from.</param>
        /// <returns>The registered service.</returns>
        /// <remarks> For DLC(H). For DLC(NET) use <see cref="WorkingContext"/>.<see cref="ICommonServices.Resolve{T}"/></remarks>
        protected TI Resolve<TI>(ICoreObject coreObject) where TI : class
        {
            return ServiceContainer.Resolve<TI>(coreObject);
        }

        /// <summary>
        /// Registers a <see cref="IFomPackage"/>.
        /// </summary>
        /// <param name="fomPackage">A <see cref="IFomPackage"/>.</param>
        /// <remarks> For DLC(H). For DLC(NET) use <see cref="WorkingContext"/>.<see cref="ICommonServices.Resolve{T}"/></remarks>
        protected void RegisterFomPackage(IFomPackage fomPackage)
        {
            FomPackageRegistry.Register(fomPackage);
        }

        /// <summary>
        /// Gets the failsafe object factory.
        /// </summary>
        protected IFailsafeObjectFactory FailsafeObjectFactory
        {
            // This resolves again on every access instead of caching, so each use reflects the
            // container's current registration.
            get { return Resolve<IFailsafeObjectFactory>(); }
        }

        /// <summary>
        /// Gets a handle to the FOM package registry.
        /// </summary>
        private IFomPackageRegistry FomPackageRegistry
        {
            get
            {
                // Package registration depends on the registered factory implementing
                // IFomPackageRegistry as well. The cast is checked here so a mismatch fails with a
                // named message.
                var fomPackageRegistry = FailsafeObjectFactory as IFomPackageRegistry;
                if (fomPackageRegistry == null)
                {
                    throw new InvalidCastException("FailsafeObjectFactory is not of type " + nameof(IFomPackageRegistry));
                }

                return fomPackageRegistry;
            }
        }

        /// <summary>
        /// Registers the universal FOM packages.
        /// </summary>
        private void RegisterUniversalFomPackages()
        {
            ((IFomPackageInitialization)ServiceContainer.Resolve<IFailsafeObjectFactory>()).InitializationCommonPackages();
        }
    }
}
