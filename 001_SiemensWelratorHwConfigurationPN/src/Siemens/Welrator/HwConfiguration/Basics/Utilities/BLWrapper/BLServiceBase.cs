using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// The business logic of one object as BL properties and linked BL services. Both are registered on first
    /// use: a property through <see cref="OnBLPropertyRegistrationRequest"/>, the services of a key through
    /// <see cref="OnLinkedBLServiceRegistrationRequest"/>. The event handlers are registered with the first property.
    /// </summary>
    public abstract class BLServiceBase : IBLService
    {
        private const string BLServiceFactoryId = "Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory";

        private readonly Dictionary<string, IBLProperty> m_Properties = new Dictionary<string, IBLProperty>();

        /// <summary>The BL properties registered so far.</summary>
        internal IEnumerable<IBLProperty> RegisteredProperties => m_Properties.Values;
        private readonly Dictionary<string, List<IBLService>> m_LinkedServices = new Dictionary<string, List<IBLService>>();
        private readonly List<Action> m_DependencyUnsubscribers = new List<Action>();
        private readonly List<IBaseBehavior> m_Behaviors = new List<IBaseBehavior>();
        private bool m_EventHandlersRegistered;
        private bool m_IsDisposed;

        protected BLServiceBase(string blServiceName, IConfigBase configObject)
            : this(blServiceName, configObject?.CoreObject)
        {
            ConfigObject = configObject?.ConfigObject;
        }

        protected BLServiceBase(string blServiceName, ICoreObject coreObject)
        {
            BLServiceName = blServiceName;
            CoreObject = coreObject;
            BehaviorManager = new Manager(this);
        }

        public string BLServiceName { get; }

        public ICoreObject CoreObject { get; }

        /// <summary>The configuration object; null where the service was made for a core object only.</summary>
        public IConfigObject ConfigObject { get; }

        /// <summary>The object's name.</summary>
        public string Name => CoreObject != null ? AttributeUtilities.GetName(CoreObject) : null;

        public ObjectId CoreID => CoreObject.Id;

        public IHwcnBasicsFacade HwcnBasicsFacade => ConfigObject?.HwcnBasicsFacade;

        protected IBehaviorManager BehaviorManager { get; }

        /// <summary>The behavior interface the properties are registered for.</summary>
        protected Type BaseBehaviorInterfaceType { get; set; } = typeof(IBaseBehavior);

        public IBLProperty<T> GetBLProperty<T>(string name)
        {
            if (!m_EventHandlersRegistered)
            {
                m_EventHandlersRegistered = true;
                RegisterEventHandlers();
            }
            IBLProperty property;
            if (!m_Properties.TryGetValue(name, out property))
            {
                OnBLPropertyRegistrationRequest(name);
                if (!m_Properties.TryGetValue(name, out property))
                    throw new ArgumentException("The BL service " + BLServiceName + " has no BL property " + name + ".", nameof(name));
            }
            return (IBLProperty<T>)property;
        }

        /// <summary>The service as <typeparamref name="T"/>, else the first of its behaviors that is one; null if none is.</summary>
        public T GetService<T>() where T : class
        {
            if (this is T service)
                return service;
            foreach (IBaseBehavior behavior in m_Behaviors)
            {
                if (behavior is T typed)
                    return typed;
            }
            return null;
        }

        /// <summary>Keeps a behavior made for the service (see <see cref="GetService{T}"/>).</summary>
        internal void AddBehavior(IBaseBehavior behavior)
        {
            m_Behaviors.Add(behavior);
        }

        public IBLProperty<T, V> GetBLProperty<T, V>(string name)
        {
            return GetBLProperty<T>(name) as IBLProperty<T, V>;
        }

        public IList<T> GetLinkedBLServiceList<T>(string linkedBLServiceKey, string linkedBLServiceName = null, bool create = true) where T : class
        {
            List<IBLService> services;
            if (!m_LinkedServices.TryGetValue(linkedBLServiceKey, out services) && create)
            {
                OnLinkedBLServiceRegistrationRequest(linkedBLServiceKey, linkedBLServiceName);
                m_LinkedServices.TryGetValue(linkedBLServiceKey, out services);
            }
            List<T> result = new List<T>();
            if (services != null)
            {
                foreach (IBLService service in services)
                {
                    if (service is T typed)
                        result.Add(typed);
                }
            }
            return result;
        }

        /// <summary>The linked services of the key, of any kind.</summary>
        public IList<IBLService> GetLinkedBLServiceList(string linkedBLServiceKey, string linkedBLServiceName = null, bool create = true)
        {
            return GetLinkedBLServiceList<IBLService>(linkedBLServiceKey, linkedBLServiceName, create);
        }

        /// <summary>Whether linked services are kept under the key (registered before, e.g. when a handler was subscribed to them).</summary>
        protected bool IsLinkedBlServiceKeyRegistered(string linkedBLServiceKey)
        {
            return m_LinkedServices.ContainsKey(linkedBLServiceKey);
        }

        /// <summary>The first linked service of the key, or null.</summary>
        public T GetLinkedBLService<T>(string linkedBLServiceKey, string linkedBLServiceName = null) where T : class
        {
            IList<T> services = GetLinkedBLServiceList<T>(linkedBLServiceKey, linkedBLServiceName);
            return services.Count > 0 ? services[0] : null;
        }

        public virtual void AddAttributeChangedEventListener(string attributeName, ConfigObjectEventHandler callback)
        {
            ConfigObject?.Events.RegisterAttributeChanged(attributeName, callback);
        }

        public virtual void RemoveAttributeChangedEventListener(string attributeName, ConfigObjectEventHandler callback)
        {
            ConfigObject?.Events.UnregisterAttributeChanged(attributeName, callback);
        }

        /// <summary>Listens to the attribute of another object (e.g. one the attribute is stored on).</summary>
        public void AddAttributeChangedEventListener(string attributeName, ConfigObjectEventHandler callback, IConfigBase configObject)
        {
            configObject?.Events.RegisterAttributeChanged(attributeName, callback);
        }

        public void RemoveAttributeChangedEventListener(string attributeName, ConfigObjectEventHandler callback, IConfigBase configObject)
        {
            configObject?.Events.UnregisterAttributeChanged(attributeName, callback);
        }

        /// <summary>The BL service of the linked object kept under the key; with <paramref name="create"/> one is made for it where none is kept.</summary>
        public T GetLinkedBLService<T>(ICoreObject linkedObject, string linkedBLServiceKey, string linkedBLServiceName, bool create = true) where T : class
        {
            List<IBLService> services;
            if (m_LinkedServices.TryGetValue(linkedBLServiceKey, out services))
            {
                foreach (IBLService service in services)
                {
                    if (service.CoreObject == linkedObject && service is T typed)
                        return typed;
                }
            }
            return create ? RegisterLinkedBLService(linkedObject, linkedBLServiceKey, linkedBLServiceName) as T : null;
        }

        public IBLService GetLinkedBLService(ICoreObject linkedObject, string linkedBLServiceKey, string linkedBLServiceName, bool create = true)
        {
            return GetLinkedBLService<IBLService>(linkedObject, linkedBLServiceKey, linkedBLServiceName, create);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Creates the BL service of the linked object through the BL service factory and keeps it under the key;
        /// null where the object or the factory is missing.
        /// </summary>
        protected IBLService RegisterLinkedBLService(ICoreObject linkedObject, string linkedBLServiceKey, string linkedBLServiceName)
        {
            IHwcnBasicsFacade facade = HwcnBasicsFacade;
            if (linkedObject == null || facade == null)
                return null;
            IBLServiceFactory factory = facade.WorkingContext?.DlcManager.Load(BLServiceFactoryId) as IBLServiceFactory;
            if (factory == null)
                return null;
            string serviceName = GetSpecificLinkedBLServiceName(linkedObject, linkedBLServiceName);
            IBLService service = factory.GetBLService<IStatefulBehavior>(facade.GetConfigObject(linkedObject), serviceName);
            if (service == null)
                return null;
            List<IBLService> services;
            if (!m_LinkedServices.TryGetValue(linkedBLServiceKey, out services))
            {
                services = new List<IBLService>();
                m_LinkedServices.Add(linkedBLServiceKey, services);
            }
            services.Add(service);
            return service;
        }

        /// <summary>The dependent property tells its listeners of a change whenever the source property changes.</summary>
        protected void RegisterBLPropertyDependency<TDependent, TSource>(IBLProperty<TDependent> dependent, IBLProperty<TSource> source)
        {
            BLProperty<TDependent> target = dependent as BLProperty<TDependent>;
            if (target == null || source == null)
                return;
            BLPropertyChangedEventHandler<TSource> handler = (sender, e) => target.RaiseChanged(target.PropertyValue);
            source.PropertyChanged += handler;
            m_DependencyUnsubscribers.Add(() => source.PropertyChanged -= handler);
        }

        /// <summary>The name of the linked object's BL service; derived services pick one by the object's type.</summary>
        protected virtual string GetSpecificLinkedBLServiceName(ICoreObject linkedObject, string baseLinkedBLServiceName)
        {
            return baseLinkedBLServiceName;
        }

        /// <summary>Adds the names of the properties that any behavior offers.</summary>
        protected virtual void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
        {
        }

        /// <summary>Registers the property of the name with <see cref="BehaviorManager"/>, where the service has it.</summary>
        protected virtual void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
        }

        /// <summary>Registers the linked services of the key (see <see cref="RegisterLinkedBLService"/>).</summary>
        protected virtual void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
        {
        }

        protected virtual void RegisterEventHandlers()
        {
        }

        protected virtual void UnregisterEventHandlers()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_IsDisposed)
                return;
            m_IsDisposed = true;
            if (!disposing)
                return;
            if (m_EventHandlersRegistered)
                UnregisterEventHandlers();
            foreach (Action unsubscribe in m_DependencyUnsubscribers)
                unsubscribe();
            m_DependencyUnsubscribers.Clear();
            foreach (List<IBLService> services in m_LinkedServices.Values)
            {
                foreach (IBLService service in services)
                    service.Dispose();
            }
            m_LinkedServices.Clear();
            m_Properties.Clear();
        }

        private sealed class Manager : IBehaviorManager
        {
            private readonly BLServiceBase m_Service;

            internal Manager(BLServiceBase service)
            {
                m_Service = service;
            }

            public BLServiceBase BLService => m_Service;

            public IBLProperty RegisterBLProperty<T>(string name, GetBLPropertyCallback<T> getCallback)
            {
                return RegisterBLProperty(name, getCallback, null, false, false);
            }

            public IBLProperty RegisterBLProperty<T>(string name, GetBLPropertyCallback<T> getCallback, SetBLPropertyCallback<T> setCallback,
                bool activateFirstAction, bool isAccessCodeStored)
            {
                return RegisterBLProperty(name, getCallback, setCallback, activateFirstAction, isAccessCodeStored, m_Service.BaseBehaviorInterfaceType);
            }

            public IBLProperty RegisterBLProperty<T>(string name, GetBLPropertyCallback<T> getCallback, SetBLPropertyCallback<T> setCallback,
                bool activateFirstAction, bool isAccessCodeStored, Type behaviorInterfaceType)
            {
                return Add(new BLProperty<T>(name, getCallback, setCallback, null));
            }

            /// <summary>A value is taken only where the check gives its default result (the first, "valid" one).</summary>
            public IBLProperty RegisterBLProperty<T>(string name, GetBLPropertyCallback<T> getCallback, SetBLPropertyCallback<T> setCallback)
            {
                return RegisterBLProperty(name, getCallback, setCallback, false, false);
            }

            public IBLProperty RegisterBLProperty<T, V>(string name, ValidateBLPropertyCallback<T, V> validationCallback, GetBLPropertyCallback<T> getCallback,
                SetBLPropertyCallback<T> setCallback)
            {
                return RegisterBLProperty(name, validationCallback, getCallback, setCallback, false, false, m_Service.BaseBehaviorInterfaceType);
            }

            public IBLProperty RegisterBLProperty<T, V>(string name, ValidateBLPropertyCallback<T, V> validationCallback, GetBLPropertyCallback<T> getCallback,
                SetBLPropertyCallback<T> setCallback, bool activateFirstAction, bool isAccessCodeStored, Type behaviorInterfaceType)
            {
                return Add(new BLProperty<T, V>(name, getCallback, setCallback, validationCallback));
            }

            private IBLProperty Add(IBLProperty property)
            {
                m_Service.m_Properties[property.Name] = property;
                return property;
            }
        }

        /// <summary>The access code of an attribute read from a core object, as the hardware configuration's attribute access reports it.</summary>
        public static AttributeAccessCode.AccessCode ConvertCoreAccessCode(CoreAttributeAccess.AccessCode coreAccessCode)
        {
            switch (coreAccessCode)
            {
                case CoreAttributeAccess.AccessCode.Okay:
                    return AttributeAccessCode.AccessCode.Okay;
                case CoreAttributeAccess.AccessCode.ValueNotSet:
                    return AttributeAccessCode.AccessCode.ValueNotSet;
                case CoreAttributeAccess.AccessCode.TypeMismatch:
                    return AttributeAccessCode.AccessCode.DataTypeMismatch;
                default:
                    return AttributeAccessCode.AccessCode.NotExisting;
            }
        }

        /// <summary>
        /// The attribute of the object's attribute set of the type; <paramref name="defaultValue"/> when it can't be read. The
        /// outcome is set into <paramref name="accessCode"/> (when one is given).
        /// </summary>
        protected T GetCoreAttributeValue<T>(string attributeName, AttributeAccessCode accessCode, Type attributeSetType, T defaultValue)
        {
            T value = defaultValue;
            CoreAttributeAccess.AccessCode result = CoreObject == null
                ? CoreAttributeAccess.AccessCode.AttributeSetNotFound
                : CoreAttributeAccess.GetAttributeFast(CoreObject, attributeName, attributeSetType, out value, defaultValue, false);
            accessCode?.Set(ConvertCoreAccessCode(result));
            return result == CoreAttributeAccess.AccessCode.Okay ? value : defaultValue;
        }
    }
}
