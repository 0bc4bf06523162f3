using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Versioning;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Diagnostics;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
namespace Siemens.Welrator.Hmi.Utah.Framework
{
    [UtahSerializable]
    public abstract partial class ServiceContainer : IUtahServiceContainer
    {
        #region Fields

        protected IDictionary services;
        private IDictionary attachedServices;
        private IUtahServiceContainer parent;
        private IList manualStartupServices;
        private object serviceCreator;
        private ArrayList addedServices;
        private EventMultiCaster serviceAddedMultiCaster;
        private EventMultiCaster serviceRemovedMultiCaster;
        private EventMultiCaster serviceLoadedMultiCaster;
        private EventMultiCaster constructServicesMultiCaster;
        private Settings loadStateSettings;
        private IServiceStartupManager startupManager;
        protected bool detached;
        #endregion

        #region  Properties 

        public abstract IContext TheContext { get; }
        #endregion

        #region Constructors

        protected ServiceContainer(IUtahServiceContainer parent)
        {
            this.parent = parent;

            this.services = new Hashtable();
            this.attachedServices = new Hashtable();

            this.manualStartupServices = null;
            this.serviceCreator = null;
            this.addedServices = null;
            this.serviceAddedMultiCaster = null;
            this.serviceRemovedMultiCaster = null;
            this.serviceLoadedMultiCaster = null;
            this.constructServicesMultiCaster = null;
            this.loadStateSettings = null;
            this.detached = false;
        }

        public ServiceContainer() : this((IUtahServiceContainer)null) { }
        #endregion

        #region IServiceProvider, IUtahServiceProvider and IUtahServiceContainer

        public object GetService(Type serviceType)
        {
            return this.GetService(serviceType, true, LoadOptions.ForceLoad);
        }
        /// <summary>
        /// Adds a service to the service container.
        /// </summary>
        /// <param name="serviceType">The type of service.</param>
        /// <param name="serviceInstance">The service implementation.</param>
        /// <param name="promote">If the service should be added to a parent service container.</param>
        public virtual void AddService(Type serviceType, object serviceInstance, bool promote)
        {
            if (null == serviceType)
            {
                //
                // Cannot use this class as the service provider; This should never happen
                //
                return;
            }

            TypeResolver.RegisterType(serviceType);
            if (promote && (null != this.parent))
            {
                // A parent container can't redefine an already defined service.
                // Hence remove a potential service in the child container.
                if (this.services.Contains(serviceType.FullName))
                {
                    // The attached cache is dropped together with the entry, so GetService cannot
                    // return the stale instance.
                    lock (this.attachedServices.SyncRoot)
                    {
                        this.attachedServices.Remove(serviceType.FullName);
                    }
                    this.services.Remove(serviceType.FullName);
                }

                this.parent.AddService(serviceType, serviceInstance, true);
            }
            else
            {
                // A container that registers itself counts as fully attached at once, so the
                // attach and detach loops, which skip this, never process it.
                ServiceEntry entry = new ServiceEntry(serviceInstance);
                if (serviceInstance == this)
                {
                    this.SetServiceState(entry, ServiceStates.PostAttached);
                }

                bool notifyAdded = true;

                // Re-adding a key replaces the entry. A real instance is removed properly first,
                // which detaches it and raises ServiceRemoved.
                if (this.services.Contains(serviceType.FullName))
                {
                    ServiceEntry oldEntry = this.services[serviceType.FullName] as ServiceEntry;
                    // When the old entry is only an unloaded creator callback, the new instance is
                    // its materialisation, not a new service, so no ServiceAdded event is raised.
                    if (!(oldEntry.Service is ServiceCreatorCallback))
                    {
                        this.RemoveService(serviceType, false);
                    }
                    else
                    {
                        notifyAdded = false;
                    }
                    this.services[serviceType.FullName] = entry;
                }
                else
                {
                    this.services.Add(serviceType.FullName, entry);
                }

                // Records the entry while a DoAttachService is running, so it receives the
                // Attached state when the provider's Attach() succeeds.
                if (this.addedServices != null)
                {
                    this.addedServices.Add(entry);
                }

                if (notifyAdded)
                {
                    this.OnServiceAdded(serviceType,
                        (null == this.serviceCreator) ? null : this.serviceCreator.GetType(),
                        entry.Service);
                }
            }
        }

        public virtual void AddService(Type serviceType, object serviceInstance)
        {
            this.AddService(serviceType, serviceInstance, false);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            this.AddService(serviceType, (object)callback, false);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            this.AddService(serviceType, (object)callback, promote);
        }

        /// <summary>
        /// With promote, the parent is cleared as well as this container, because AddService with
        /// promote may have placed the service there.
        /// </summary>
        public virtual void RemoveService(Type serviceType, bool promote)
        {
            if (promote && (null != this.parent))
            {
                this.parent.RemoveService(serviceType, true);
            }

            ServiceEntry entry = this.services[serviceType.FullName] as ServiceEntry;
            if (null != entry)
            {
                ILoadable serviceLoadable = entry.Service as ILoadable;

                // Only a fully attached service runs PreDetach(false) and Detach(). Entries in any
                // other state are just dropped.
                if (ServiceStates.PostAttached == this.GetServiceState(entry))
                {
                    if ((null != serviceLoadable))
                    {
                        serviceLoadable.PreDetach(false);
                        // The state is set between the two calls so that Detach() sees the same
                        // sequence as a container-wide detach.
                        this.SetServiceState(entry, ServiceStates.PreDetachedFalse);
                        serviceLoadable.Detach();
                    }

                    this.SetServiceState(entry, ServiceStates.Detached);
                }
                lock (this.attachedServices.SyncRoot)
                {
                    this.attachedServices.Remove(serviceType.FullName);
                }
                this.services.Remove(serviceType.FullName);

                this.OnServiceRemoved(serviceType, entry.Service);
            }
        }

        public void RemoveService(Type serviceType)
        {
            this.RemoveService(serviceType, false);
        }
        /// <summary>
        /// Add a service to that list of delayed services only
        /// </summary>
        /// <param name="serviceInstanceType"></param>
        public void AddManualStartupService(Type serviceInstanceType)
        {
            if (this.manualStartupServices == null)
            {
                this.manualStartupServices = new ArrayList();
            }

            this.manualStartupServices.Add(serviceInstanceType);
        }

        /// <summary>
        /// Startup a service explicitly (usually this is a delayed service) with
        /// an immediate instantiation of the service. If the service is already started
        /// nothing happens.
        /// </summary>
        /// <param name="serviceInstanceType">The service type to startup.</param>
        /// <returns>Returns true if the service has been started up, false if not.</returns>
        public virtual bool StartupService(Type serviceInstanceType)
        {
            bool startupOk = false;
            if (this.manualStartupServices != null)
            {
                // Entries may be plain Types or ServiceStartupEntry objects, and both are matched
                // on the full type name.
                for (int i = 0; i < this.manualStartupServices.Count; i++)
                {
                    object entry = this.manualStartupServices[i];
                    string entryTypeName = string.Empty;
                    if (entry is Type)
                    {
                        entryTypeName = ((Type)entry).FullName;
                    }
                    else if (entry is ServiceStartupEntry)
                    {
                        entryTypeName = ((ServiceStartupEntry)entry).CreatorTypeName;
                    }

                    if (entryTypeName == serviceInstanceType.FullName)
                    {
                        object serviceObject = this.ConstructService(serviceInstanceType);
                        if (serviceObject != null)
                        {
                            startupOk = this.StartupServiceObject(serviceObject);
                        }
                        // Remove it from the list of delayed services
                        this.manualStartupServices.RemoveAt(i);
                        // Breaking right after RemoveAt keeps the loop index valid.
                        break;
                    }
                }
            }
            //
            // If no success serch in the parent
            //
            if (!startupOk)
            {
                IUtahServiceContainer utahParent = this.Parent as IUtahServiceContainer;
                if (utahParent != null)
                {
                    startupOk = utahParent.StartupService(serviceInstanceType);
                }
            }

            return startupOk;
        }
        /// <summary>
        /// Startup a service explicitly (usually this is a delayed service) with
        /// an immediate instantiation of the service. If the service is already started
        /// nothing happens.
        /// </summary>
        /// <param name="typeName">The type(full name) of this service to startup.</param>
        /// <returns>Returns true if the service has been started up, false if not.</returns>
        public bool StartupService(string typeName)
        {
            bool startupOk = false;
            Type serviceInstanceType = TypeResolver.Resolve(typeName);
            if (null != serviceInstanceType)
            {
                startupOk = this.StartupService(serviceInstanceType);
            }
            return startupOk;
        }

        /// <summary>
        /// Gets a service from the service container,
        /// with the option to start up unloaded services.
        /// </summary>
        /// <param name="serviceType">
        /// The type of service to retrieve.
        /// Service provider is found via this parameters full name.
        /// </param>
        /// <param name="promote">
        /// If the service cannot be found in this container, promote the request
        /// onto the container's parent to look up.
        /// </param>
        /// <returns>
        /// Null if the service could not be found, or the container could not
        /// start up the service. Otherwise a pointer to the service.
        /// </returns>
        public object GetService(Type serviceType, bool promote)
        {
            return this.GetService(null, serviceType, promote, LoadOptions.ForceLoad);
        }

        /// <summary>
        /// Gets a service from the service container.
        /// </summary>
        /// <param name="serviceType">
        /// The type of service to retrieve.
        /// Service provider is found via this parameters full name.
        /// </param>
        /// <param name="promote">
        /// If the service cannot be found in this container, promote the request
        /// onto the container's parent to look up.
        /// </param>
        /// <param name="loadOptions">
        /// How to handle load requests for unloaded services.
        /// </param>
        /// <returns>
        /// Null if the service could not be found, or the container could not
        /// start up the service. Otherwise a pointer to the service.
        /// </returns>
        public object GetService(Type serviceType, bool promote, LoadOptions loadOptions)
        {
            return this.GetService(null, serviceType, promote, loadOptions);
        }

        /// <summary>
        /// Gets a service from the service container,
        /// with the option to start up unloaded services.
        /// </summary>
        /// <param name="serviceTypeName">
        /// The full name of the type of service to retrieve.
        /// Service provider is found via this parameters full name.
        /// </param>
        /// <returns>
        /// Null if the service could not be found, or the container could not
        /// start up the service. Otherwise a pointer to the service.
        /// </returns>
        public object GetService(string serviceTypeName)
        {
            return this.GetService(serviceTypeName, null, true, LoadOptions.ForceLoad);
        }

        /// <summary>
        /// Gets a service from the service container,
        /// with the option to start up unloaded services.
        /// </summary>
        /// <param name="serviceTypeName">
        /// The full name of the type of service to retrieve.
        /// Service provider is found via this parameters full name.
        /// </param>
        /// <param name="promote">
        /// If the service cannot be found in this container, promote the request
        /// onto the container's parent to look up.
        /// </param>
        /// <returns>
        /// Null if the service could not be found, or the container could not
        /// start up the service. Otherwise a pointer to the service.
        /// </returns>
        public object GetService(string serviceTypeName, bool promote)
        {
            return this.GetService(serviceTypeName, null, promote, LoadOptions.ForceLoad);
        }

        /// <summary>
        /// Gets a service from the service container,
        /// with the option to start up unloaded services.
        /// </summary>
        /// <param name="serviceTypeName">
        /// The full name of the type of service to retrieve.
        /// Service provider is found via this parameters full name.
        /// </param>
        /// <param name="promote">
        /// If the service cannot be found in this container, promote the request
        /// onto the container's parent to look up.
        /// </param>
        /// <param name="loadOptions">
        /// How to handle load requests for unloaded services.
        /// </param>
        /// <returns>
        /// Null if the service could not be found, or the container could not
        /// start up the service. Otherwise a pointer to the service.
        /// </returns>
        public object GetService(string serviceTypeName, bool promote, LoadOptions loadOptions)
        {
            return this.GetService(serviceTypeName, null, promote, loadOptions);
        }

        //
        // Additional methods to get services
        //
        /// <summary>
        /// Gets a service from the service container,
        /// with the option to start up unloaded services.
        /// </summary>
        /// <param name="serviceTypeName">
        /// The full name of the type of service to retrieve.
        /// </param>
        /// <param name="serviceType">
        /// The type of service to retrieve. If this is specified, the serviceTypeName is ignored.
        /// </param>
        /// <param name="promote">
        /// If the service cannot be found in this container, promote the request
        /// onto the container's parent to look up.
        /// </param>
        /// <param name="loadOptions">
        /// How to handle load requests for unloaded services.
        /// </param>
        /// <returns>
        /// Null if the service could not be found, or the container could not
        /// start up the service. Otherwise a pointer to the service.
        /// </returns>
        public virtual object GetService(string serviceTypeName, Type serviceType, bool promote, LoadOptions loadOptions)
        {
            //
            // We really don't care about the incoming serviceTypeName for internal purposes
            //
            if (null == serviceType)
            {
                if ((serviceTypeName == null) || (string.Empty == serviceTypeName))
                {
                    return null;
                }

                // Names given by the caller are normalised so they match the FullName keys under
                // which AddService stores entries.
                serviceTypeName = TypeResolver.FullName(serviceTypeName);
            }
            else
            {
                // When a type is given it wins, and any name passed alongside is ignored.
                serviceTypeName = serviceType.FullName;
            }

            object service;
            ServiceContainer pe;
            bool containsService;

            /***** First: Search in Already Attached Services) ********/
            lock (this.attachedServices.SyncRoot)
            {
                service = this.attachedServices[serviceTypeName];
            }
            if (null != service)
            {
                // We found the service in previously started services. Return it.
                return service;
            }
            // We did not find the entry in the attached services. But check out
            // if we have the service in our own list, if yes, then its service with a 
            // Service creator which has not been created.
            if (null == this.services[serviceTypeName])
            {
                if (promote)
                {
                    // Now look-up all parent services 
                    pe = this.parent as ServiceContainer;
                    while (null != pe)
                    {
                        lock (pe.attachedServices.SyncRoot)
                        {
                            service = pe.attachedServices[serviceTypeName];
                        }
                        if (null != service)
                        {
                            return service; // We got the service. Back to caller w. success 
                        }
                        // Look whether object in next parent container
                        pe = pe.parent as ServiceContainer;
                    }
                }
            }

            /***** Second: Search for (eventually) unloaded services) ******/
            // Find the service entry of the service.
            //
            // Note:
            //      below the services container is searched and a reference is copied
            //      and remaining in work in the method. Because of not blocking the p
            //      services container access two things are NOT allowed:
            //          - We must not MODIFY the reference returned (READONLY!)
            //          - Instead, a new instance has to be copied and assigned to the reference in order
            //              to do so.
            containsService = (null != this.services[serviceTypeName]);
            if (!containsService)
            {
                if (promote)
                {
                    pe = this.parent as ServiceContainer;
                    while (pe != null)
                    {
                        containsService = (null != pe.services[serviceTypeName]);

                        if (containsService)
                            break;

                        pe = pe.Parent as ServiceContainer;
                    }
                }
            }

            // We could not find any service entry, so we do not have the service.
            if (!containsService)
                return null;
            // Execute now all within the main Thread as we have work which relies
            // on eventually being executed within the UI-Main-Thread
            // because the Startup() Methods are CAD/CAE Tool related serice methods.
            if (MainThreadSynchronizer.InvokeRequired == true)
            {
                // The arguments are passed in the order of GetServiceProtoType: name, type,
                // promote, loadOptions. The call blocks until the main thread has finished.
                return MainThreadSynchronizer.Invoke(new GetServiceProtoType(this.GetServiceInMainThread),
                                                                                                            new object[] { serviceTypeName, serviceType, promote, loadOptions }, 0);
            }

            return this.GetServiceInMainThread(serviceTypeName, serviceType, promote, loadOptions);
        }

        private object GetServiceInMainThread(string serviceTypeName, Type serviceType, bool promote, LoadOptions loadOptions)
        {
            object service = null;
            // This method touches attach state that is not locked, so it must run on the main
            // thread. GetService marshals the call here when needed.
            if (MainThreadSynchronizer.InvokeRequired == true)
            {
                throw new Exception("GetServiceInMainThread((): MainThreadSynchronizer.InvokeRequired is true");
            }

            ServiceEntry entry = this.services[serviceTypeName] as ServiceEntry;
            // We could not find any service entry, so we do not have the service.
            if (null == entry)
            {
                //
                // Get a reference to the parent's entry
                //
                if (promote && (null != this.parent))
                {
                    // The parent is asked with its default overload, which forces a load and
                    // promotes further, whatever loadOptions this call carries.
                    service = parent.GetService(serviceTypeName);
                }
            }
            else
            {
                bool fetchedFromCreator = false;
                //
                // Check whether we just get the service provider instance or a 
                // creator callback (which is our unloaded service).
                //
                object s = entry.Service;
                if (entry.Service is ServiceCreatorCallback)
                {
                    // A name-only request has to resolve its Type, because the creator callback
                    // and the load-state check both need it. An unknown name returns null.
                    if (null == serviceType)
                    {
                        serviceType = TypeResolver.Resolve(serviceTypeName);
                        if (null == serviceType)
                        {
                            return null;
                        }
                    }

                    // For DoNotForceLoad, or for ForceLoadOnceLoaded on a service never started
                    // before, the unloaded service stays unloaded and null is returned.
                    if (!this.DetermineForceLoad(serviceType, loadOptions))
                    {
                        // We have an unloaded service and we may not load it. 
                        return null;
                    }
                    // We have an unloaded service and may load it.
                    fetchedFromCreator = true;
                    service = this.ConstructService(entry.Service as ServiceCreatorCallback, serviceType);
                    if (null == service)
                    {
                        return null;
                    }

                    // Now we have created the service, the entry must also be fetch anew
                    entry = new ServiceEntry(service);
                    s = entry.Service;
                    //
                    // Because of not copying the Settings.hmi file for Load State when
                    // copying a project, we must mark a load state setting also for services
                    // for which we do not know about report and manage load. So we mark
                    // in the settings file that we were there before but did not implement
                    // certain manage options.
                    //
                    this.UpdateLoadStateSettings(serviceType, s);
                }

                //
                // The service is in the process of attaching; we don't do anything.
                // GetServiceInMainThread for the service is called before SetServiceState(entry, ServiceStates.PostAttached)
                // to avoid more complex handling in this case 
                //
                if (ServiceStates.PostAttaching == this.GetServiceState(entry))
                {
                    return null;
                }

                //
                // Make sure that we've called the attach behavior on the service
                //
                bool isServiceAvailable = true;
                ILoadable serviceLoadable = entry.Service as ILoadable;
                if (ServiceStates.None == this.GetServiceState(entry))
                {
                    isServiceAvailable = this.DoAttachService(entry);
                    // DoAttachService may have replaced the dictionary entry through AddService
                    // calls made during Attach(), so the entry is fetched again by key instead of
                    // reusing the local reference.
                    entry = this.services[serviceTypeName] as ServiceEntry;

                    // If the stored entry is still the creator callback, it is overwritten with
                    // the instance constructed above. Otherwise later lookups would construct the
                    // service a second time.
                    if (entry.Service is ServiceCreatorCallback)
                    {
                        // The entry reference is shared through the services table, so this
                        // assignment changes what other lookups of this key see.
                        entry.Service = s;
                    }
                }

                if (isServiceAvailable == true)
                {
                    if (ServiceStates.Attached == this.GetServiceState(entry))
                    {
                        //
                        // Raise already here event, because otherwise we get an exception
                        // trap with the EventHandler missing for the ActivePresentationService
                        // and subsequent Attach() and PostAttach() functions; these Functions
                        // do access the service with a GetService() call.
                        //
                        if (null != serviceLoadable)
                        {
                            try
                            {
                                // The state is set before PostAttach() runs so that a reentrant
                                // GetService for this service hits the PostAttaching check above.
                                this.SetServiceState(entry, ServiceStates.PostAttaching);
                                serviceLoadable.PostAttach();
                            }
                            catch (OutOfMemoryException) { throw; }
                            catch (StackOverflowException) { throw; }
                            catch (Exception e)
                            {
                                //
                                // We are a low level container, hence do not EVER throw any exceptions
                                //
                                ErrorService.AddMessageToLogFile(this, e);
                                isServiceAvailable = false;
                            }
                        }

                        if (isServiceAvailable == true)
                        {
                            this.SetServiceState(entry, ServiceStates.PostAttached);
                        }
                    }


                    if (true == isServiceAvailable)
                    {
                        service = entry.Service;
                        lock (this.attachedServices.SyncRoot)
                        {
                            // The type is added only if missing. A reentrant call during attach
                            // may already have cached the instance, and a duplicate Add on a
                            // Hashtable would throw.
                            if (!this.attachedServices.Contains(serviceTypeName))
                            {
                                this.attachedServices.Add(serviceTypeName, service);
                            }
                        }

                        // ServiceLoaded fires only for services built from a creator callback in
                        // this call, not for ones that were already instances.
                        if (fetchedFromCreator == true)
                        {
                            this.OnServiceLoaded(serviceType, entry.Service);
                        }
                    }
                }
                // If we could not attach the service return a null reference
                //
                if (isServiceAvailable != true)
                {
                    // A service whose Attach or PostAttach failed is dropped from both tables, so
                    // later lookups return null instead of retrying the failed attach.
                    lock (this.attachedServices.SyncRoot)
                    {
                        this.attachedServices.Remove(serviceTypeName);
                    }

                    this.services.Remove(serviceTypeName);
                    service = null;
                }
            }

            return service;
        }


        public virtual ServiceLoadStates GetServiceLoadState(string providerTypeName, bool promote)
        {
            ServiceLoadStates serviceLoadState = ServiceLoadStates.NotAvailable;
            //
            // Parse all services
            //
            if (null != providerTypeName)
            {
                // Provider names are compared in three ways: the runtime type of a loaded
                // instance, the creator type of an unloaded ServiceCreator entry, or through a
                // nested container held as a service.
                foreach (DictionaryEntry serviceEntry in this.services)
                {
                    ServiceEntry entry = serviceEntry.Value as ServiceEntry;
                    if (entry.Service.GetType().FullName == providerTypeName)
                    {
                        serviceLoadState = ServiceLoadStates.SynchronousReady;
                        break;
                    }
                    else if (entry.Service is ServiceCreatorCallback)
                    {
                        ServiceCreator creator = (entry.Service as ServiceCreatorCallback).Target as ServiceCreator;
                        if ((null != creator) && (creator.Entry.CreatorTypeName == providerTypeName))
                        {
                            serviceLoadState = ServiceLoadStates.DelayedReady;
                            break;
                        }
                    }
                    else if ((entry.Service is IUtahServiceContainer) && (entry.Service != this))
                    {
                        serviceLoadState = (entry.Service as IUtahServiceContainer).GetServiceLoadState(providerTypeName, promote);
                        if (serviceLoadState != ServiceLoadStates.NotAvailable)
                        {
                            break;
                        }
                    }
                }
            }
            //
            // Recursively go on in parent containers
            if ((promote == true) && (serviceLoadState == ServiceLoadStates.NotAvailable) &&
                 (null != this.Parent) && (this.Parent is IUtahServiceContainer))
            {
                serviceLoadState = (this.Parent as IUtahServiceContainer).GetServiceLoadState(providerTypeName, promote);
            }
            //
            return serviceLoadState;
        }

        /// <summary>
        /// Maps a provider class name to the key it is registered under. The rule for searching
        /// children and then parents matches GetServiceLoadState. The result is null when no
        /// container knows the provider.
        /// </summary>
        public virtual string GetServiceTypeName(string providerTypeName)
        {
            string serviceTypeName = null;
            //
            // Parse all services
            //
            if (null != providerTypeName)
            {
                foreach (DictionaryEntry serviceEntry in this.services)
                {
                    ServiceEntry entry = serviceEntry.Value as ServiceEntry;
                    if (entry.Service.GetType().FullName == providerTypeName)
                    {
                        serviceTypeName = serviceEntry.Key as string;
                        break;
                    }
                    else if (entry.Service is ServiceCreatorCallback)
                    {
                        ServiceCreator creator = (entry.Service as ServiceCreatorCallback).Target as ServiceCreator;
                        if ((null != creator) && (creator.Entry.CreatorTypeName == providerTypeName))
                        {
                            serviceTypeName = serviceEntry.Key as string;
                            break;
                        }
                    }
                    else if ((entry.Service is IUtahServiceContainer) && (entry.Service != this))
                    {
                        serviceTypeName = (entry.Service as IUtahServiceContainer).GetServiceTypeName(providerTypeName);
                        if (null != serviceTypeName)
                        {
                            break;
                        }
                    }
                }
            }
            //
            // Recursively go on in parent containers
            if (null == serviceTypeName &&
                 null != this.Parent && this.Parent is IUtahServiceContainer)
            {
                serviceTypeName = (this.Parent as IUtahServiceContainer).GetServiceTypeName(providerTypeName);
            }
            //
            return serviceTypeName;
        }

        /// <summary>
        /// Services whose startup entry no longer permits running in this context are detached and
        /// turned back into unloaded creator callbacks. Nested containers repeat the check. Without
        /// a startup manager nothing changes.
        /// </summary>
        public virtual void CheckRunPermissionOfAttachedServices()
        {
            if (null == this.startupManager)
            {
                return;
            }
            IDictionary startupEntries = this.startupManager.GetStartupEntriesOfAttachedServices();
            foreach (string serviceTypeName in this.services.Keys)
            {
                ServiceEntry entry = this.services[serviceTypeName] as ServiceEntry;
                if ((entry != null) && !(entry.Service is ServiceCreatorCallback))
                {
                    ServiceContainer serviceContainer = entry.Service as ServiceContainer;
                    if (serviceContainer != null)
                    {
                        if (serviceContainer != this)
                        {
                            serviceContainer.CheckRunPermissionOfAttachedServices();
                        }
                    }
                    else
                    {
                        ServiceStartupEntry startupEntry = startupEntries[serviceTypeName] as ServiceStartupEntry;
                        if ((startupEntry != null) && !ServiceCreator.AllowStartup(startupEntry, this.TheContext))
                        {
                            ILoadable serviceLoadable = entry.Service as ILoadable;
                            if (serviceLoadable != null)
                            {
                                serviceLoadable.PreDetach(false);
                                serviceLoadable.Detach();
                            }
                            lock (this.attachedServices.SyncRoot)
                            {
                                this.attachedServices.Remove(serviceTypeName);
                            }
                            // The key stays in services, so a later GetService could construct the
                            // service again if the startup rule then allows it.
                            entry.Service = startupEntry.GetServiceCreatorCallback(this.TheContext);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the provider to its service key, loads it, and on failure tries nested
        /// containers and then the parent. It returns true when any of them has the provider
        /// loaded.
        /// </summary>
        public bool EnsureServiceStarted(string providerTypeName)
        {
            bool providerLoaded = false;
            string typeName = this.GetServiceTypeName(providerTypeName);
            if (typeName != null)
            {
                object service = this.GetService(typeName);
                providerLoaded = (null != service);
                if (!providerLoaded)
                {
                    IDictionary cloned;
                    // A copy of the attached cache is taken under the lock because the nested
                    // calls below may add to it while it is enumerated.
                    lock (this.attachedServices.SyncRoot)
                    {
                        Hashtable ht = this.attachedServices as Hashtable;
                        if (ht != null)
                        {
                            cloned = ht.Clone() as IDictionary;
                        }
                        else
                        {
                            // Other dictionary types cannot be cloned, so the live table is
                            // enumerated.
                            cloned = this.attachedServices;
                        }
                    }
                    foreach (DictionaryEntry entryKeyValue in cloned)
                    {
                        IUtahServiceContainer serviceContainer = entryKeyValue.Value as IUtahServiceContainer;
                        if ((serviceContainer != null) && (serviceContainer != this))
                        {
                            providerLoaded = serviceContainer.EnsureServiceStarted(providerTypeName);
                            if (providerLoaded)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            if (!providerLoaded)
            {
                if (parent != null)
                {
                    providerLoaded = parent.EnsureServiceStarted(providerTypeName);
                }
            }
            return providerLoaded;
        }
        #endregion
        #region IUtahLoadable

        /// <summary>
        /// Indicates whether the Service Container of a HOST (VS, HmiStudio) instance, already
        /// has been let loose of services, because they have been detached.
        /// </summary>
        public bool IsDetached
        {
            get
            {
                return this.detached;
            }
        }
        /// <summary>
        /// Eventhandler invokation for ServiceAdded 
        /// </summary>
        public event ServiceChangedEventHandler ServiceAddedEvent
        {
            add
            {
                if (null == this.serviceAddedMultiCaster)
                {
                    this.serviceAddedMultiCaster = new EventMultiCaster("ServiceAddedEvent");
                }

                this.serviceAddedMultiCaster.AddListener(value);
            }
            remove
            {
                if (null != this.serviceAddedMultiCaster)
                {
                    this.serviceAddedMultiCaster.RemoveListener(value);
                }
            }
        }

        public event ServiceChangedEventHandler ServiceRemovedEvent
        {
            add
            {
                if (null == this.serviceRemovedMultiCaster)
                {
                    this.serviceRemovedMultiCaster = new EventMultiCaster("ServiceRemovedEvent");
                }

                this.serviceRemovedMultiCaster.AddListener(value);
            }
            remove
            {
                if (null != this.serviceRemovedMultiCaster)
                {
                    this.serviceRemovedMultiCaster.RemoveListener(value);
                }
            }
        }
        /// <summary>
        /// Eventhandler invokation for Service Construction.
        /// </summary>
        public event ConstructServiceEventHandler ConstructServiceEvent
        {
            add
            {
                if (null == this.constructServicesMultiCaster)
                {
                    this.constructServicesMultiCaster = new EventMultiCaster("ConstructServiceEvent");
                }

                this.constructServicesMultiCaster.AddListener(value);
            }
            remove
            {
                if (null != this.constructServicesMultiCaster)
                {
                    this.constructServicesMultiCaster.RemoveListener(value);
                }
            }
        }

        public event ServiceChangedEventHandler ServiceLoadedEvent
        {
            add
            {
                if (null == this.serviceLoadedMultiCaster)
                {
                    this.serviceLoadedMultiCaster = new EventMultiCaster("ServiceLoadedEvent");
                }

                this.serviceLoadedMultiCaster.AddListener(value);
            }
            remove
            {
                if (null != this.serviceLoadedMultiCaster)
                {
                    this.serviceLoadedMultiCaster.RemoveListener(value);
                }
            }
        }

        public virtual bool Attach(IContext context)
        {
            return true;
        }

        /// <summary>
        /// Brings every registered, already constructed service to PostAttached. Unloaded creators
        /// are skipped and load later on first GetService.
        /// </summary>
        public virtual void PostAttach()
        {
            // We work on a copy of the service keys in order to avoid a situation when
            // services are added or removed while the ongoing thread starts up
            // loadable services.
            //
            foreach (string serviceKey in new ArrayList(this.services.Keys))
            {
                ServiceEntry entry = this.services[serviceKey] as ServiceEntry;
                if ((null != entry) && (this != entry.Service))
                {
                    // We assume that the service provider is already attached and PostAttach()
                    // was executed if service state is PostAttached.
                    // We do re-execute it if the service derives from an IServiceContainer.
                    if ((ServiceStates.PostAttached > this.GetServiceState(entry)) || (entry.Service is IServiceContainer))
                    {
                        if (!(entry.Service is ServiceCreatorCallback))
                        {
                            bool isServiceAvailable = true;
                            ILoadable serviceLoadable = entry.Service as ILoadable;
                            if (ServiceStates.None == this.GetServiceState(entry))
                            {
                                isServiceAvailable = this.DoAttachService(entry);
                                entry = this.services[serviceKey] as ServiceEntry;
                            }

                            if (isServiceAvailable == true)
                            {
                                // A service already in PostAttaching is inside its own
                                // PostAttach() further up the stack and must not be entered again.
                                if (ServiceStates.PostAttaching != this.GetServiceState(entry))
                                {
                                    if (null != serviceLoadable)
                                    {
                                        try
                                        {
                                            this.SetServiceState(entry, ServiceStates.PostAttaching);
                                            serviceLoadable.PostAttach();
                                        }
                                        catch (OutOfMemoryException) { throw; }
                                        catch (StackOverflowException) { throw; }
                                        catch (Exception e)
                                        {
                                            //
                                            // We are a low level container, hence do not EVER throw any exceptions
                                            //
                                            ErrorService.AddMessageToLogFile(this, e);
                                            isServiceAvailable = false;
                                        }
                                    }

                                    if (isServiceAvailable == true)
                                    {
                                        this.SetServiceState(entry, ServiceStates.PostAttached);
                                    }
                                }

                                if (isServiceAvailable == true)
                                {
                                    lock (this.attachedServices.SyncRoot)
                                    {
                                        if (!this.attachedServices.Contains(serviceKey))
                                        {
                                            // This caches the ILoadable reference, which is null
                                            // for non-loadable services, unlike
                                            // GetServiceInMainThread, which caches the instance.
                                            this.attachedServices.Add(serviceKey, serviceLoadable);
                                        }
                                    }
                                }
                            }
                            if (isServiceAvailable != true)
                            {
                                // A failed service is removed from services only. No removed event
                                // is raised.
                                this.services.Remove(serviceKey);
                            }
                        }
                    }
                }
            }
        }

        private bool DoAttachService(ServiceEntry entry)
        {
            bool initAttach = true;
            if (null != this.addedServices)
            {
                // Attachment is not reentrant on one container. AddService appends to
                // addedServices while it is non-null, so a nested attach would mix the entries of
                // two services. This guard throws rather than mixing them.
                throw new Exception("this.addedServices is NOT <null>");
            }

            try
            {
                // While this list exists, every AddService call made from inside Attach() is
                // recorded here. That way all services an attaching provider registers can be
                // marked Attached together once Attach succeeds.
                this.addedServices = new ArrayList();
                //
                // ServiceCreator Calls are Delayed ServiceCreator Calbacks. 
                // We must rewrite now the call of the creator callback, in order to
                // call the attach behavior of the specific service.
                //
                ILoadable serviceLoadable = entry.Service as ILoadable;
                if (null != serviceLoadable)
                {
                    try
                    {
                        // AddService reads serviceCreator to report the creator type in the
                        // ServiceAdded event, so it must point at the attaching object for exactly
                        // the duration of Attach().
                        this.serviceCreator = serviceLoadable;
                        initAttach = serviceLoadable.Attach(this.TheContext);
                    }
                    catch (OutOfMemoryException) { throw; }
                    catch (StackOverflowException) { throw; }
                    catch (Exception e)
                    {
                        //
                        // We are a low level container, hence do not EVER throw any exceptions
                        //
                        ErrorService.AddMessageToLogFile(this, e);
                        initAttach = false;
                    }
                    finally
                    {
                        this.serviceCreator = null;
                    }
                }
                else
                {
                    //
                    // Here we handle services which  do NOT implement the ILoadable interface.
                    // Which means that they do not require an initialize or iitialize like startup.
                    // However we create their service entry here.
                    //
                    this.addedServices.Add(entry);
                }

                if (initAttach == true)
                {
                    // Go thro all added services and setup new state object
                    if (null == this.addedServices)
                    {
                        initAttach = false;
                        throw new Exception("this.addedServices is <null>");
                    }
                    foreach (object o in this.addedServices)
                    {
                        ServiceEntry serviceEntry = o as ServiceEntry;
                        if (serviceEntry != null)
                        {
                            // Every entry added during this Attach() gets the Attached state.
                            // Services added by a provider therefore become Attached even though
                            // they never ran Attach() themselves.
                            this.SetServiceState(serviceEntry, ServiceStates.Attached);
                        }
                        else
                        {
                            initAttach = false;
                            throw new Exception(string.Format("Object of unexpected type '{0}'",
                                                                                (null == o) ? "<null>" : o.GetType().FullName));
                        }
                    }
                }
            }
            catch (OutOfMemoryException) { throw; }
            catch (StackOverflowException) { throw; }
            catch (Exception)
            {
                initAttach = false;
                throw;
            }
            finally
            {
                // Clearing and nulling in finally re-arms the reentrancy guard above even when
                // Attach() or the state loop throws. Without it, every later attach on this
                // container would fail.
                this.addedServices.Clear();
                this.addedServices = null;
            }
            //
            return initAttach;
        }
        //
        // Pre-detach call, is part of the two-stage detach routine. The objects
        // involved may say that it is not possible to close the program because they
        // do have certain states which should be saved before the objects are deleted.
        //
        public virtual PreDetachResult PreDetach(bool canCloseQuery)
        {
            bool closeQueryAllowed = false;
            PreDetachResult detachReturn = PreDetachResult.goAheadToPostDetach;

            try
            {
                // The services table itself is locked, so the clone and state changes do not
                // interleave with another PreDetach on this container.
                lock (this.services)
                {
                    Hashtable srvClone = new Hashtable();
                    srvClone = (Hashtable)(this.services as Hashtable).Clone();
                    foreach (DictionaryEntry serviceKeyValue in srvClone)
                    {
                        ServiceEntry entry = serviceKeyValue.Value as ServiceEntry;
                        lock (entry)
                        {
                            if (null != entry)
                            {
                                if (entry.Service != this)
                                {
                                    ILoadable serviceLoadable = entry.Service as ILoadable;
                                    if (serviceLoadable != null)
                                    {
                                        if ((ServiceStates.PostAttached == this.GetServiceState(entry)) ||
                                             ((ServiceStates.PreDetachedTrue == this.GetServiceState(entry)) && !canCloseQuery))
                                        {
                                            try
                                            {
                                                detachReturn = serviceLoadable.PreDetach(canCloseQuery);
                                                if ((canCloseQuery == true) && (detachReturn != PreDetachResult.goAheadToPostDetach))
                                                {
                                                    // The first veto ends the query. The remaining
                                                    // services are not asked.
                                                    closeQueryAllowed = true;
                                                    break;
                                                }
                                            }
                                            catch (OutOfMemoryException) { throw; }
                                            catch (StackOverflowException) { throw; }
                                            catch (Exception e)
                                            {
                                                // We are the service container; so do not continue if some error was thrown
                                                // somewhere in the specific service
                                                ErrorService.AddMessageToLogFile(this, e);
                                                // In a query, an exception from a service counts as
                                                // a veto. In a real detach it is logged and the loop
                                                // continues.
                                                if (canCloseQuery == true) { closeQueryAllowed = true; break; }
                                            }
                                        }
                                    }
                                    // Mark the entry based on the return value prompted by the service;
                                    // if we have done a close query before break(see above) loop
                                    this.SetServiceState(entry, (true == canCloseQuery) ? ServiceStates.PreDetachedTrue :
                                                                                                    ServiceStates.PreDetachedFalse);
                                }
                            }


                        }
                    }
                    // If we NOT allowed to exit do backtracking for the detach states
                    if (true == closeQueryAllowed)
                    {
                        foreach (DictionaryEntry serviceKeyValue in srvClone)
                        {
                            ServiceEntry entry = serviceKeyValue.Value as ServiceEntry;

                            if (null != entry)
                            {
                                if ((ServiceStates.PreDetachedTrue == this.GetServiceState(entry)) ||
                                     (ServiceStates.PreDetachedFalse == this.GetServiceState(entry)))
                                {
                                    this.SetServiceState(entry, ServiceStates.PostAttached);
                                }
                            }
                        }
                    }
                }
            }
            catch (OutOfMemoryException) { throw; }
            catch (StackOverflowException) { throw; }
            catch (SystemException e)
            {
                //
                // We are the service container; so do not continue if some error was thrown
                // somewhere in the specific service
                //
                ErrorService.AddMessageToLogFile(this, e);
            }
            // This returns the result of the last service asked, not a combination of all results.
            return detachReturn;
        }

        /// <summary>
        /// Detach Call, also is a part of the pre and post detach routine which is
        /// used to detach Utah Services from a Utah service container.
        /// </summary>
        public virtual void Detach()
        {
            // Entries are collected first because Detach() of a service may change the services
            // table.
            ArrayList tmpArray = new ArrayList(this.services.Count);
            foreach (DictionaryEntry serviceEntry in this.services)
            {
                ServiceEntry entry = serviceEntry.Value as ServiceEntry;
                if ((null != entry) && (entry.Service != this)
                      && !(entry.Service is ServiceCreatorCallback))
                {
                    tmpArray.Add(entry);
                }
            }
            foreach (ServiceEntry entry in tmpArray)
            {
                ILoadable serviceLoadable = entry.Service as ILoadable;
                if ((null != serviceLoadable) &&
                     (ServiceStates.PreDetachedFalse == this.GetServiceState(entry)))
                {
                    try
                    {
                        serviceLoadable.Detach();
                    }
                    catch (OutOfMemoryException) { throw; }
                    catch (StackOverflowException) { throw; }
                    catch (Exception e)
                    {
                        //
                        // We are the service container; so do not continue if some error was thrown
                        // somewhere in the specific service
                        //
                        ErrorService.AddMessageToLogFile(this, e);
                    }                    // Ignore errors
                }

                this.SetServiceState(entry, ServiceStates.Detached);
            }
            //
            // Clear all service containers
            this.services.Clear();
            this.attachedServices.Clear();
            // Register that detach has been done
            this.detached = true;
        }
        #endregion
        #region Others
        /// <summary>
        /// Steps:
        /// #1: first, create all instances of services specified and add them
        /// to the service container.
        /// #2: Let SetSite be called on all and the add them to the service container.
        /// #3: invoke ISite method if applicable
        /// (sometimes hard to do if services are loaded up on 2 separate calls to)
        /// late loaded services.
        /// </summary>
        public void AttachServices(IServiceStartupManager startupManager, bool delayStartup)
        {
            this.startupManager = startupManager;
            startupManager.AttachingServices(this);
            IList allServiceTypes = null;

            if (delayStartup == true)
            {
                // The startup manager may return a different dictionary, which replaces the
                // current table.
                this.services = startupManager.AddServices(this.TheContext, this.services);
                this.manualStartupServices = startupManager.AddManualStartupServices(TheContext.ProjectTarget, this.manualStartupServices);

                // Before starting all services which should be created immediately, handle
                // service types which should be delayed and also be started immediately depending
                // on certain conditions
                allServiceTypes = startupManager.GetServiceTypes(this.TheContext.ProjectTarget,
                                                                                        StartupAttribute.StartupOptions.Immediate);
                if ((allServiceTypes != null) && (0 < allServiceTypes.Count))
                {
                    this.AttachServices(allServiceTypes, true);
                }

                // Now after handling all immediate startup services before handle the delayed
                // immediate startup services (which pertain to the condtional delayed services)
                IList delayedConditionalServiceTypes = startupManager.GetServiceTypes(this.TheContext.ProjectTarget,
                                                                                                StartupAttribute.StartupOptions.ImmediateDependingOnConditions);
                // NOTE: In some cases we get DelayedImmediate service types which have already been added by
                //          derived containers far below. Hence we remove all services from the DelayedImmediate
                //          services list which pertain to those immediate services.

                this.RemoveAlreadyAttachedServices(delayedConditionalServiceTypes, this.services);
                if ((delayedConditionalServiceTypes != null) && (0 < delayedConditionalServiceTypes.Count))
                {
                    // Conditional entries whose conditions fail come back here and are registered
                    // as creator callbacks, so they can load on demand.
                    IList delayed = this.AttachServices(delayedConditionalServiceTypes, false);

                    // We should extend here the services lit with the delayed starters in order to support conditional starters
                    this.ExtendDelayedServices(delayed);

                    // Finally extend the immediate starter list with those delayed starters (if any) which are starting because
                    // of spwecified conditions
                    allServiceTypes = this.ExtendServiceTypes(allServiceTypes, delayed, delayedConditionalServiceTypes);
                }
            }
            else
            {
                allServiceTypes = startupManager.GetAllServiceTypes(TheContext.ProjectTarget);
                this.manualStartupServices = startupManager.AddManualStartupServices(TheContext.ProjectTarget, this.manualStartupServices);

                if ((allServiceTypes != null) && (0 < allServiceTypes.Count))
                {
                    this.AttachServices(allServiceTypes, true);
                }
            }

            // Fire the OnServicesAttached event
            startupManager.ServicesAttached(this, allServiceTypes);

            // let service container do any processing after all services are created
            this.DoServicesAttached();
        }

        private void RemoveAlreadyAttachedServices(IList serviceTypes2Attach, IDictionary alreadyAttachedServices)
        {
            if ((serviceTypes2Attach == null) || (0 >= serviceTypes2Attach.Count))
            {
                return;
            }

            if ((alreadyAttachedServices == null) || (0 >= alreadyAttachedServices.Count))
            {
                return;
            }

            // The list is walked backwards so that RemoveAt does not shift entries still to be
            // visited.
            for (int idx = serviceTypes2Attach.Count - 1; idx >= 0; idx--)
            {
                ServiceStartupEntry types2Attach = serviceTypes2Attach[idx] as ServiceStartupEntry;
                if (types2Attach != null)
                {
                    if (types2Attach.ServiceTypeName != null)
                    {
                        ServiceEntry alreadyLoadedEntry = alreadyAttachedServices[types2Attach.ServiceTypeName] as ServiceEntry;

                        if ((alreadyLoadedEntry != null) && (ServiceStates.Attached == this.GetServiceState(alreadyLoadedEntry)))
                        {
                            // The return value is not used, so this runs only for whatever
                            // AllowImmediateStartup does as a side effect.
                            ServiceCreator.AllowImmediateStartup(types2Attach, this.TheContext);
                            serviceTypes2Attach.RemoveAt(idx);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns serviceTypes, unchanged, when there are no conditional types. Otherwise a new
        /// list with the conditional types that were not postponed appended. The input lists are
        /// never modified.
        /// </summary>
        protected IList ExtendServiceTypes(IList serviceTypes, IList delayedServices, IList immediateConditionalServiceTypes)
        {
            IList extendedServiceTypes = serviceTypes;
            if (immediateConditionalServiceTypes != null)
            {
                ArrayList temp = null;
                if (serviceTypes == null)
                {
                    temp = new ArrayList();
                }
                else
                {
                    temp = new ArrayList(serviceTypes);
                }

                // Append services which have not already been startd delayed
                if (delayedServices == null)
                {
                    temp.AddRange(immediateConditionalServiceTypes);
                }
                else
                {
                    foreach (ServiceStartupEntry immediateService in immediateConditionalServiceTypes)
                    {
                        if (!delayedServices.Contains(immediateService))
                        {
                            temp.Add(immediateService);
                        }
                    }
                }

                extendedServiceTypes = temp;
            }
            return extendedServiceTypes;
        }

        protected void ExtendDelayedServices(IList delayedServices)
        {
            // Add just service creator callbacks
            if (delayedServices != null)
            {
                foreach (ServiceStartupEntry delayed in delayedServices)
                {
                    if (this.services == null)
                    {
                        this.services = new Hashtable();
                    }

                    // An indexer assignment replaces any entry with the same key, so
                    // re-registering a postponed type is harmless.
                    this.services[delayed.ServiceTypeName] = new ServiceEntry(delayed.GetServiceCreatorCallback(this.TheContext));
                }
            }
        }


        //
        // Attach all services of the given startup entries.
        //
        /// <summary>
        /// 
        /// </summary>
        /// <param name="types"></param>
        /// <param name="force"></param>
        /// <returns>
        /// Returns delayed list of services types. If the force flag is set then null should be returned.
        /// </returns>
        public IList AttachServices(IList types, bool force)
        {
            ArrayList serviceList = new ArrayList();
            ArrayList delayedList = null;

            for (int i = 0; i < types.Count; i++)
            {
                ServiceStartupEntry immediateEntry = types[i] as ServiceStartupEntry;

                if (immediateEntry.CreatorTypeName != null && !string.Empty.Equals(immediateEntry.CreatorTypeName) &&
                     !ServiceCreator.IsServiceExcluded(this.TheContext, immediateEntry.CreatorTypeName))
                {
                    if (force || ServiceCreator.AllowImmediateStartup(immediateEntry, this.TheContext))
                    {
                        try
                        {
                            Type creatorType = immediateEntry.CreatorType;
                            if (null != creatorType)
                            {
                                object serviceObject = this.ConstructService(creatorType);
                                if (serviceObject != null)
                                {
                                    serviceList.Add(serviceObject); // Caution: Start up will solve dependencies
                                }
                            }
                        }
                        catch (TargetInvocationException e)
                        {
                            ErrorService.AddMessageToLogFile(this, e);
                        }
                    }
                    else
                    {
                        if (delayedList == null)
                        {
                            delayedList = new ArrayList();
                        }

                        delayedList.Add(immediateEntry);
                    }
                }
            }

            // Got now all objects, start them up
            if (0 < serviceList.Count)
            {
                // The whole batch is attached only after all objects exist, as StartupServices
                // explains.
                this.StartupServices(serviceList);
                serviceList.Clear();
            }

            // The child container can setup a background loader
            // to load certain services when its convenient
            this.SetupBackgroundLoader();
            return delayedList;
        }

        private object ConstructService(Type type)
        {
            object serviceObject = null;
            bool defaultCreation = true;

            if (null != this.constructServicesMultiCaster)
            {
                ConstructServiceEventArgs args = new ConstructServiceEventArgs(type);
                this.constructServicesMultiCaster.Invoke(this, args);
                serviceObject = args.ServiceInstance;
                defaultCreation = args.DefaultCreation;
            }

            if (defaultCreation == true)
            {
                // Default creation needs a public parameterless constructor. An event handler can
                // supply the instance and switch default creation off.
                serviceObject = Activator.CreateInstance(type);
            }
            return serviceObject;

        }

        private object ConstructService(ServiceCreatorCallback creatorCallback, Type serviceType)
        {
            object serviceObject = null;
            bool defaultCreation = true;

            ServiceCreator creator = creatorCallback.Target as ServiceCreator;
            if (creator != null)
            {
                Type type = creator.Entry.CreatorType;

                // Send out event for creating service:
                if (null != this.constructServicesMultiCaster)
                {
                    ConstructServiceEventArgs args = new ConstructServiceEventArgs(type);
                    this.constructServicesMultiCaster.Invoke(this, args);
                    serviceObject = args.ServiceInstance;
                    defaultCreation = args.DefaultCreation;
                }
            }

            // Create service if it's not created by the ConstructServiceEvent
            if (defaultCreation)
            {
                // A handler that sets DefaultCreation false but supplies no instance leaves the
                // result null, which callers treat as a failed load.
                serviceObject = creatorCallback(this, serviceType);
            }

            return serviceObject;
        }

        protected virtual void SetupBackgroundLoader()
        {
        }

        public bool DetachServices()
        {
            this.PreDetach(false);
            this.Detach();
            return true;
        }

        /// <summary>
        /// Gets the parent service container.
        /// </summary>
        public IServiceContainer Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>
        /// Gets the enumerator for this class.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator GetEnumerator(bool flat, bool skipUnloadedServices)
        {
            return new ServiceContainerEnumerator(this, flat, skipUnloadedServices);
        }


        /// <summary>
        /// Gets the key enumerator
        /// </summary>
        /// <returns></returns>

        public IEnumerator GetServiceTypeNameEnumerator()
        {
            return (this.services == null) ? null : this.services.Keys.GetEnumerator();
        }


        /// <summary>
        /// Gets the enumerator for the container including children.
        /// </summary>
        /// <param name="flat">True to retreive the flat list, false to include parent containers.</param>
        /// <returns>The enumerator.</returns>
        public IEnumerator GetEnumerator(bool flat)
        {
            return this.GetEnumerator(flat, true);
        }

        /// <summary>
        /// Gets the non-default enumerator for the entire container.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator GetEnumerator()
        {
            return this.GetEnumerator(false, true);
        }

        /// <summary>
        /// Gets the list of service object types in the container.
        /// </summary>
        public ICollection GetTypes()
        {
            return this.services.Keys;
        }

        /// <summary>
        /// Gets the total count of all services in the container.
        /// </summary>
        public int Count
        {
            get
            {
                return this.GetCount(false);
            }
        }

        /// <summary>
        /// Non-flat counts add up the whole parent chain, so a key registered at several levels is
        /// counted more than once.
        /// </summary>
        public int GetCount(bool flat)
        {
            int count = (this.services != null) ? this.services.Count : 0;
            if (!flat && (null != this.parent) && (this.parent is ServiceContainer))
            {
                count += (this.parent as ServiceContainer).GetCount(flat);
            }

            return count;
        }

        public IList GetUnloadedServiceTypes()
        {
            IList typeNames = new ArrayList();
            foreach (DictionaryEntry serviceKeyValue in this.services)
            {
                string serviceTypeName = serviceKeyValue.Key as string;
                ServiceEntry entry = (serviceKeyValue.Value as ServiceEntry);
                if ((entry != null) && (entry.Service is ServiceCreatorCallback))
                {
                    typeNames.Add(serviceTypeName);
                }
            }

            return typeNames;
        }

        #region Process Load State Setting
        private void InitLoadStateSettings()
        {
            if (this.loadStateSettings == null)
            {
                string groupName = this.GetLoadStateSettingsName();
                // Settings are opened only for a context with a parent and a group name. The base
                // class returns no name, so load state stays off unless a derived container
                // supplies one.
                if ((null != this.TheContext.Parent) && (groupName != null))
                {
                    if (this.TheContext.IsProjectNewCreated)
                    {
                        this.loadStateSettings = Settings.Create(groupName, this.TheContext);
                    }
                    else
                    {
                        this.loadStateSettings = Settings.Open(groupName, this.TheContext);
                    }
                }
            }
        }

        /// <summary>
        /// Marks a started service in the settings. The default-objects flag is kept. Callbacks,
        /// HMI blobs and containers without settings are skipped.
        /// </summary>
        private void UpdateLoadStateSettings(Type serviceType, object serviceInstance)
        {
            // We don't check ServiceReportAttribute or ServiceManageAttribute of HMI Blobs
            if (!(serviceInstance is ServiceCreatorCallback) && !TypeResolver.IsHmiBlob(serviceType) &&
                 this.LoadStateSettings != null)
            {
                object lssObj = this.LoadStateSettings[serviceType.FullName];
                LSSFlags oldFlags = LSSFlags.None;
                LSSFlags newFlags = LSSFlags.None;

                // Old way to save the load state
                if (lssObj != null)
                {
                    if (lssObj is LSSFlags)
                    {
                        oldFlags = (LSSFlags)lssObj;
                    }

                    // An existing record becomes HasBeenStartedBefore plus any
                    // HasCreatedDefaultObjects bit. For example, old value None becomes
                    // HasBeenStartedBefore.
                    newFlags = LSSFlags.HasBeenStartedBefore;
                    newFlags |= (oldFlags & LSSFlags.HasCreatedDefaultObjects);
                }

                // The setting is written only when it is new or changed, so repeated loads do not
                // rewrite it.
                if ((lssObj == null) || (oldFlags != newFlags))
                {
                    this.LoadStateSettings[serviceType.FullName] = newFlags;

                }
            }
        }

        /// <summary>
        /// Gets a name for the Settings element holding information about load state of
        /// services. Cut implementation always returns null. This disables the load state
        /// information.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetLoadStateSettingsName()
        {
            // Return null, so that the functionality for Load State is disabled
            return null;
        }

        /// <summary>
        /// Determines whether the service has been started before in the same editor instance. It is
        /// a prerequisite that a service has Report or Manage option.
        /// AlwaysStart services always return true.
        /// </summary>
        /// <param name="serviceType">The type to start.</param>
        /// <returns>True, if the service has been started before. False otherwise.</returns>
        public bool HasBeenStartedBefore(Type serviceType)
        {
            bool hasBeenStartedBefore = false;
            if (TypeResolver.IsHmiBlob(serviceType))
            {
                return true;
            }

            if (this.LoadStateSettings != null)
            {
                object lssObj = this.LoadStateSettings[serviceType.FullName];
                // Both the old bool format and LSSFlags are read. Any other stored value counts as
                // not started.
                if ((lssObj is bool) || (lssObj is LSSFlags))
                {   // directly read value
                    bool wasStartedBefore = false;
                    if (lssObj is bool)
                    {
                        wasStartedBefore = (bool)lssObj;
                    }
                    else if (lssObj is LSSFlags)
                    {
                        LSSFlags lssFlags = (LSSFlags)lssObj;
                        wasStartedBefore = ((lssFlags & LSSFlags.HasBeenStartedBefore) != 0);
                    }

                    // A type with a stored record that is not loaded in this chain counts as
                    // started before. The stored flag is used only while it is loaded.
                    if (this.IsServiceLoaded(serviceType))
                    {
                        hasBeenStartedBefore = wasStartedBefore;
                    }
                    else
                    {
                        hasBeenStartedBefore = true;
                    }
                }
            }
            return hasBeenStartedBefore;
        }
        /// <summary>
        /// Returns the settings element which hold information about report and manage state.
        /// </summary>
        protected Settings LoadStateSettings
        {
            get
            {
                // Init just in time
                this.InitLoadStateSettings();
                return this.loadStateSettings;
            }
        }
        #endregion

        protected virtual void DoServicesAttached() { }

        public bool IsServiceLoaded(Type serviceType)
        {
            bool isServiceLoaded = false;
            if (null != serviceType)
            {
                ServiceEntry entry = this.services[serviceType.FullName] as ServiceEntry;
                if (entry != null)
                {
                    isServiceLoaded = !(entry.Service is ServiceCreatorCallback);
                }
                else if ((null != this.parent) && (this.parent is ServiceContainer))
                {
                    isServiceLoaded = (this.parent as ServiceContainer).IsServiceLoaded(serviceType);
                }
            }
            return isServiceLoaded;
        }
        #region Events

        protected virtual void OnServiceAdded(Type serviceType, Type serviceCreatorType, object serviceInstance)
        {
            // Update Load State Setting - it should be first because of HasBeenStartedBefore
            this.UpdateLoadStateSettings(serviceType, serviceInstance);
            if ((null != serviceAddedMultiCaster) && (0 < serviceAddedMultiCaster.Count))
            {
                ServiceChangedEventArgs args = new ServiceChangedEventArgs(serviceType, serviceCreatorType, serviceInstance);
                serviceAddedMultiCaster.Invoke(this, args);
            }
        }

        protected virtual void OnServiceRemoved(Type serviceType, object serviceInstance)
        {
            if ((null != this.serviceRemovedMultiCaster) && (0 < this.serviceRemovedMultiCaster.Count))
            {
                ServiceChangedEventArgs args = new ServiceChangedEventArgs(serviceType, null, serviceInstance);
                this.serviceRemovedMultiCaster.Invoke(this, args);
            }
        }

        protected virtual void OnServiceLoaded(Type serviceType, object serviceInstance)
        {
            if ((null != this.serviceLoadedMultiCaster) && (0 < this.serviceLoadedMultiCaster.Count))
            {
                ServiceChangedEventArgs args = new ServiceChangedEventArgs(serviceType, null, serviceInstance);
                this.serviceLoadedMultiCaster.Invoke(this, args);
            }
        }

        /// <summary>
        /// States are read from the context when the context itself is a ServiceContainer.
        /// Otherwise there is no state table, and every state reads as None.
        /// </summary>
        public virtual IDictionary ServiceCreatorStates
        {
            get
            {
                if ((this.TheContext == null) || !(this.TheContext is ServiceContainer))
                {
                    return null;
                }
                return (this.TheContext as ServiceContainer).ServiceCreatorStates;
            }
        }

        protected virtual bool IsService(Type type, Type[] attrTypes)
        {
            if (!type.IsClass)
            {
                return false;
            }

            if (attrTypes == null)
            {
                return true;
            }

            foreach (Type attrType in attrTypes)
            {
                if (type.GetCustomAttributes(attrType, true).Length == 0)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion



        internal class BackgroundLoader
        {
            internal delegate void RequestServiceDelegate(ServiceContainer container, string key);
            private IList serviceKeys;
            private ServiceContainer container;
            private ISynchronizeInvoke synchronizeInvoke;
            private RequestServiceDelegate requestServiceDelegate;

            internal BackgroundLoader(IList serviceKeys, ServiceContainer container, ISynchronizeInvoke synchronizeInvoke)
            {
                this.serviceKeys = serviceKeys;
                this.container = container;
                this.synchronizeInvoke = synchronizeInvoke;
                this.requestServiceDelegate = new RequestServiceDelegate(RequestService);
            }

            /// <summary>
            /// Returns false and loads nothing when there is no synchronizer to marshal the
            /// requests.
            /// </summary>
            internal bool Run()
            {
                bool result = false;

                if (this.synchronizeInvoke != null)
                {
                    // Spin up a thread at lowest priority to load services
                    Thread thread = new Thread(new ThreadStart(this.LoadInBackground));
                    thread.Priority = ThreadPriority.Lowest;
                    thread.IsBackground = true;
                    thread.Name = "ServiceContainer Background Loader";
                    thread.Start();
                    result = true;
                }

                return result;
            }

            private void LoadInBackground()
            {
                while (0 < this.serviceKeys.Count)
                {
                    // Each key waits one second, so background loading stays lazy. Each GetService
                    // runs on the synchronizer's thread.
                    Thread.Sleep(1000);
                    string serviceKey = this.serviceKeys[0] as string;
                    if (serviceKey != null)
                    {
                        try
                        {
                            this.synchronizeInvoke.Invoke(this.requestServiceDelegate, new object[] { this.container, serviceKey });
                        }
                        catch (Exception e)
                        {
                            ErrorService.AddMessageToLogFile(this, e);
                        }
                    }
                    // The key is removed even when the load threw, so one failing service cannot
                    // stall the loop.
                    this.serviceKeys.RemoveAt(0);
                }
            }

            private void RequestService(ServiceContainer container, string key)
            {
                container.GetService(key);
            }

        }
        #endregion
        #region Class members

        protected void SetParent(IUtahServiceContainer parent)
        {
            this.parent = parent;
        }

        protected IDictionary Services
        {
            get
            {
                return this.services;
            }
        }

        /// <summary>
        /// Compiled only into DEBUG builds. Calls are removed otherwise.
        /// </summary>
        [Conditional("DEBUG")]
        private void AssertAllowed(System.Type serviceType)
        {
            if (null == serviceType)
            {
                return;
            }

            object[] evtaLinttributes = serviceType.GetCustomAttributes(
               typeof(UtahRestrictedAttribute),
               true);
            if ((null != evtaLinttributes) && (0 < evtaLinttributes.Length))
            {
                UtahRestrictedAttribute restrictedAttribute = evtaLinttributes[0] as UtahRestrictedAttribute;
                if (null != restrictedAttribute)
                {
                    StackTrace stackTrace = new StackTrace();

                    Type callerType = null;

                    int i = 0;

                    // Find it's GetService or GetService[T]
                    for (; i < stackTrace.FrameCount; ++i)
                    {
                        StackFrame stackFrame = stackTrace.GetFrame(i);
                        if (null != stackFrame)
                        {
                            MethodBase methodBase = stackFrame.GetMethod();
                            if (((null != methodBase) && ("GetService" == methodBase.Name))
                                )
                            {
                                break;
                            }
                        }
                    }

                    // Skips the GetService frame found above, so the next search starts at its
                    // callers.
                    ++i;

                    // Find it's caller
                    for (; i < stackTrace.FrameCount; ++i)
                    {
                        var stackFrame = stackTrace.GetFrame(i);
                        if (null != stackFrame)
                        {
                            var methodBase = stackFrame.GetMethod();
                            if ((null != methodBase) && ("GetService" != methodBase.Name))
                            {
                                callerType = methodBase.DeclaringType;
                                break;
                            }
                        }
                    }

                    if ((null != callerType) && !restrictedAttribute.Allowed(callerType))
                    {
                        // Special check for integration test framework DLL
                        Type testCaseType =
                            TypeResolver.Resolve(".Common.Utils.UnitTesting.TestCase");
                        if (null != testCaseType)
                        {
                            // Access is accepted when a test case type is anywhere further up the
                            // stack.
                            for (; i < stackTrace.FrameCount; ++i)
                            {
                                var stackFrame = stackTrace.GetFrame(i);
                                if (null != stackFrame)
                                {
                                    var methodBase = stackFrame.GetMethod();
                                    if ((null != methodBase) && (testCaseType.IsAssignableFrom(methodBase.DeclaringType)))
                                    {
                                        return;
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the service type names available in the container.
        /// </summary>
        /// <returns>list of service type name strings</returns>
        public IList GetTypesFullName()
        {
            return new ArrayList(this.services.Keys);
        }
        //
        // internal accessor for services collection; do not touch
        //
        internal object InternalGetService(string key)
        {
            if (this.services != null)
            {
                ServiceEntry entry = this.services[key] as ServiceEntry;
                if (entry != null)
                {
                    return entry.Service;
                }
            }

            return null; // no service found
        }

        /// <summary>
        /// The two phases of a batch startup.
        /// </summary>
        private void StartupServices(ArrayList serviceList)
        {
            //
            //***** FIRST PHASE OF THE TWO PHASE STARTUP: GO THRU ALL SERVICES AND HAVE THEM CREATED OR INSTANZIATED*****
            //       This is necessary because some service initializations are calling GetService() , and hence,
            //       potentially calling also dependent services which are being initialized according to the serviceList
            //
            foreach (object serviceObject in serviceList)
            {
                // All objects are attached first, so that a service whose Attach() calls
                // GetService for another member of the batch finds it already registered.
                this.StartupServiceObject(serviceObject);
            }
            // NOTE: At this point EVERY element in the list exists (even if not yet attched().
            // Task: Now before continuing we have to touch all entries
            //            in the serfices table with missing STATE setting and assign a Atttach state to them.
            //            If we don't do this GetService() attach will try a second time to attach setting dependendency
            //            check errors.
            foreach (DictionaryEntry entryKeyValue in this.services)
            {
                ServiceEntry entry = entryKeyValue.Value as ServiceEntry;
                if (entry != null)
                {
                    // Entries still in None after the batch are marked Attached. Otherwise a later
                    // GetService would run DoAttachService on them a second time.
                    if (ServiceStates.None == this.GetServiceState(entry))
                    {
                        this.SetServiceState(entry, ServiceStates.Attached);
                    }
                }
            }
        }

        /// <summary>
        /// Attaches one constructed provider. A loadable one registers its own services inside
        /// Attach(), and any other object is registered directly.
        /// </summary>
        private bool StartupServiceObject(object o)
        {
            bool isStartupOk = true;
            //
            // Provider classes may be ILoadable objects
            //
            ILoadable loadable = o as ILoadable;
            if (null != loadable)
            {
                try
                {
                    // AddService calls made during Attach() report this object as the creator.
                    this.serviceCreator = loadable;   // save for AddService callback
                    isStartupOk = loadable.Attach(this.TheContext);
                }
                catch (Exception e)
                {
                    //
                    // We are a low level container, hence do not EVER throw any exceptions
                    //
                    ErrorService.AddMessageToLogFile(this, e);
                    isStartupOk = false;
                }
                finally
                {
                    this.serviceCreator = null;
                }
            }
            else
            {
                isStartupOk = this.StartupNoLoadableServiceObject(o);
            }
            //
            return isStartupOk;
        }

        private bool StartupNoLoadableServiceObject(object o)
        {
            bool startupIsOk = true;
            //
            // If we did not find any of these ifaces, assume the interface has the same as
            // the service, but dopped an 'I' at the beginning
            //
            string serviceTypeName = "I" + o.GetType().Name;
            // A class named Foo is registered under its interface IFoo when it implements one.
            // Otherwise it is registered under its own type.
            Type serviceType = o.GetType().GetInterface(serviceTypeName);
            if (null == serviceType)
            {
                serviceType = o.GetType();
            }

            this.AddService(serviceType, o);
            return startupIsOk;
        }

        /// <summary>
        /// States live in ServiceCreatorStates keyed by creator type name, not in the entry itself.
        /// Entries for the same creator type therefore share one state. Without a state table,
        /// every entry reads as None.
        /// </summary>
        private ServiceStates GetServiceState(ServiceEntry entry)
        {
            IDictionary states = this.ServiceCreatorStates;
            if (null != states)
            {
                string key = this.GetCreatorTypeName(entry);
                object value = key != null ? states[key] : null;
                // A missing key or a value of another type counts as None, meaning never attached.
                return (null == value || !(value is ServiceStates)) ? ServiceStates.None : (ServiceStates)value;
            }

            return ServiceStates.None;
        }

        /// <summary>
        /// This does nothing when there is no state table or the entry has no key. Callers must not
        /// rely on the state being stored in that case.
        /// </summary>
        private void SetServiceState(ServiceEntry entry, ServiceStates state)
        {
            IDictionary states = this.ServiceCreatorStates;
            if (null != states)
            {
                string key = this.GetCreatorTypeName(entry);
                if (key != null)
                {
                    states[key] = state;
                }
            }
        }

        /// <summary>
        /// Yields null for callbacks whose target is a ServiceCreator. Such unloaded entries
        /// therefore have no state and always read as None.
        /// </summary>
        private string GetCreatorTypeName(ServiceEntry entry)
        {
            string creatorTypeName = null;

            // Unloaded entries report state through their creator, loaded ones through their
            // concrete type.
            if (entry.Service is ServiceCreatorCallback)
            {
                Delegate del = entry.Service as Delegate;

                // Old way (without ServiceEntry) to get the creator type name
                // The build in container always register a ServiceCreator, so this is for other containers
                if (del != null)
                {
                    ServiceCreator creator = del.Target as ServiceCreator;
                    if (creator == null)
                    {
                        // For callbacks from other creators, the type of the delegate target
                        // stands in as the key.
                        creatorTypeName = del.Target.GetType().FullName;
                    }
                }
            }
            else
            {
                // A constructed service is keyed by its concrete runtime type. Two service types
                // implemented by one class share a state.
                creatorTypeName = entry.Service.GetType().FullName;
            }

            return creatorTypeName;
        }

        /// <summary>
        /// Decides whether an unloaded service may be constructed on request. Unknown option values
        /// behave like ForceLoad.
        /// </summary>
        private bool DetermineForceLoad(Type serviceType, LoadOptions loadOptions)
        {
            switch (loadOptions)
            {
                case LoadOptions.ForceLoad:
                    return true;
                case LoadOptions.DoNotForceLoad:
                    return false;
                case LoadOptions.ForceLoadOnceLoaded:
                    //
                    // The project check is necessary because the only way to escape the  already loaded
                    // condition is to determine whether those objects to be loaded have already
                    // been loaded and if they do have the project is reopened or such a rebuild condition,
                    // so either by reload or by paramter eg. EditorMode;OpenAndLoadAll;NoLoaded we do
                    // not have to touch the behavior. However if the project is still opened and we try to
                    // now do an implicit load within code we must verify that we actually do not have NEVER
                    // load a specific service.
                    //
                    return (this.TheContext.IsProjectContext && this.TheContext.IsProjectOpened &&
                             this.HasBeenStartedBefore(serviceType));
                default:
                    return true;
            }
        }

        private delegate object GetServiceProtoType(string serviceTypeName, Type serviceType, bool promote, LoadOptions loadOptions);
        #endregion
    }
}
