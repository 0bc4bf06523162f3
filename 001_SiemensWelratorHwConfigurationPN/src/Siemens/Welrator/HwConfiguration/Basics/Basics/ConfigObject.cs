using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// The configuration object of one core object, as the facade hands it out: its attributes (those the ACFs
    /// add or serve through callbacks, else the core object's own), its links, the events of its changes, the
    /// methods and actions its ACFs registered, and the ACFs themselves. The object is its own attribute and link
    /// access, events, base actions and ACF manager, as callers cast one to the other.
    /// </summary>
    public sealed partial class ConfigObject : IConfigObject, ILeanConfigObject, IAcfManager, IAttributeAccess, ILinkAccess, IConfigObjectEvents,
        IBaseActions, IInternalAttributeAccess
    {
        private readonly HwcnBasicsFacade m_Facade;
        private readonly Dictionary<string, AttributeEntry> m_Attributes = new Dictionary<string, AttributeEntry>(StringComparer.Ordinal);
        private readonly Dictionary<string, List<ConfigObjectEventHandler>> m_AttributeChanged = new Dictionary<string, List<ConfigObjectEventHandler>>(StringComparer.Ordinal);
        private readonly Dictionary<string, List<Delegate>> m_SystemEvents = new Dictionary<string, List<Delegate>>(StringComparer.Ordinal);
        private readonly Dictionary<string, Notification.IHwcnNotification> m_AcfNotifications = new Dictionary<string, Notification.IHwcnNotification>(StringComparer.Ordinal);
        private readonly Dictionary<string, MethodCallback> m_Methods = new Dictionary<string, MethodCallback>(StringComparer.Ordinal);
        private readonly List<Tuple<string, int, MethodCallback>> m_MulticastMethods = new List<Tuple<string, int, MethodCallback>>();
        private readonly List<Tuple<string, ActionInitEventHandler>> m_EditHandlers = new List<Tuple<string, ActionInitEventHandler>>();
        private readonly List<Tuple<string, ActionInitEventHandler>> m_PrintHandlers = new List<Tuple<string, ActionInitEventHandler>>();
        private readonly List<KeyValuePair<string, IAcf>> m_Acfs = new List<KeyValuePair<string, IAcf>>();

        internal ConfigObject(HwcnBasicsFacade facade, ICoreObject coreObject)
        {
            m_Facade = facade;
            CoreObject = coreObject;
            ConfigObjectType = ConfigObjectTypeInfo.Of(coreObject);
        }

        #region IConfigBase

        public ICoreObject CoreObject { get; }

        IConfigObject IConfigBase.ConfigObject => this;

        IConfigObject IAttributeAccess.ConfigObject => this;

        IConfigObject IInternalAttributeAccess.ConfigObject => this;

        IAttributeAccess IInternalAttributeAccess.AttributeAccess => this;

        public IAttributeAccess AttributeAccess => this;

        public ILinkAccess LinkAccess => this;

        public IConfigObjectEvents Events => this;

        public IBaseActions BaseActions => this;

        public IAcfManager AcfManager => this;

        public IHwcnBasicsFacade HwcnBasicsFacade => m_Facade;

        public IConfigObjectTypeInfo ConfigObjectType { get; }

        public OperationalModes OperationalMode { get; set; }

        public override string ToString() => CoreObject.GetName();

        #endregion

        #region ILeanConfigObject

        public T GetAttributeLean<T>(string name, AttributeAccessCode accessCode) => GetAttributeLean(name, accessCode, default(T));

        public T GetAttributeLean<T>(string name, AttributeAccessCode accessCode, T defaultValue)
        {
            return GetAnyAttribute(name, accessCode, defaultValue);
        }

        public bool CallMethodLean(IMethodData methodData)
        {
            return CallMethod(methodData);
        }

        #endregion

        #region IAcfManager

        public event AcfsLoadedEventHandler AcfsLoaded;

        /// <summary>Adds the ACF under its name and initializes it; the ACF's listeners hear the object's ACFs are loaded.</summary>
        public void AddAcf(string name, IAcf acf)
        {
            if (acf == null)
            {
                throw new ArgumentNullException(nameof(acf));
            }
            m_Acfs.Add(new KeyValuePair<string, IAcf>(name ?? acf.GetType().Name, acf));
            acf.InitAcf(this);
            acf.PostInitAcf(this, OperationalMode);
            AcfsLoaded?.Invoke(this, new AcfsLoadedEventArgs(this, null, null));
        }

        /// <summary>Removes the ACF of the name: it takes back what it registered; false when the object has none of the name.</summary>
        public bool RemoveAcf(string name)
        {
            int index = m_Acfs.FindIndex(a => a.Key == name);
            if (index < 0)
            {
                return false;
            }
            IAcf acf = m_Acfs[index].Value;
            m_Acfs.RemoveAt(index);
            acf.PrepareRemove(this);
            return true;
        }

        public System.Collections.IEnumerable Acfs => m_Acfs.Select(a => a.Value).ToList();

        public void LoadAcfs()
        {
            m_Facade.LoadAcfs(this);
        }

        public IAcf GetAcfByName(string name)
        {
            return m_Acfs.FirstOrDefault(a => a.Key == name).Value;
        }

        public IAcf GetSingleAcfByInterface(Type acfInterface)
        {
            return m_Acfs.Select(a => a.Value).FirstOrDefault(acfInterface.IsInstanceOfType);
        }

        public IList<IAcf> GetAcfsByInterface(Type acfInterface)
        {
            return m_Acfs.Select(a => a.Value).Where(acfInterface.IsInstanceOfType).ToList();
        }

        #endregion

        #region IAttributeAccess

        /// <summary>The names of the attributes the ACFs added or serve.</summary>
        public ICollection<string> Attributes => m_Attributes.Keys.ToList();

        public HwcnNameService NameService { get; } = new HwcnNameService();

        public ITypeAttributeInfo GetTypeAttribute(string name)
        {
            return ConfigObjectType.TypeAttributeInfos.OfType<ITypeAttributeInfo>().FirstOrDefault(a => a.Name == name);
        }

        public string GetTypeAttributeString(string name)
        {
            string value = null;
            GetTypeAttribute(name)?.GetValueAsString(out value);
            return value;
        }

        public T GetAnyAttribute<T>(string name, AttributeAccessCode accessCode, T defaultValue)
        {
            accessCode = accessCode ?? new AttributeAccessCode();
            accessCode.Reset();
            if (CoreObject.IsDeleted)
            {
                accessCode.Set(AttributeAccessCode.AccessCode.DeletedObject);
                return defaultValue;
            }
            if (m_Attributes.TryGetValue(name, out AttributeEntry entry))
            {
                object raw = entry.Get(this, accessCode, defaultValue);
                if (!accessCode.IsOkay)
                {
                    return defaultValue;
                }
                if (TryConvert(raw, out T value))
                {
                    return value;
                }
                accessCode.Set(AttributeAccessCode.AccessCode.DataTypeMismatch);
                return defaultValue;
            }
            return GetCoreAttribute(name, accessCode, defaultValue);
        }

        public T GetAnyAttribute<T>(string name)
        {
            return GetAnyAttribute(name, new AttributeAccessCode(), default(T));
        }

        public T GetAnyAttribute<T>(string name, AttributeAccessCode accessCode)
        {
            return GetAnyAttribute(name, accessCode, default(T));
        }

        public AttributeAccessCode SetAnyAttribute<T>(string name, T value)
        {
            return SetAttribute(name, value, typeof(T));
        }

        public object GetGenericAttribute(string name, AttributeAccessCode accessCode)
        {
            return GetGenericAttribute(name, accessCode, null);
        }

        public object GetGenericAttribute(string name, AttributeAccessCode accessCode, object defaultValue)
        {
            return GetAnyAttribute<object>(name, accessCode, defaultValue);
        }

        public AttributeAccessCode SetGenericAttribute(string name, object value)
        {
            return SetAttribute(name, value, value?.GetType() ?? typeof(object));
        }

        /// <summary>
        /// Adds an attribute of the ACF: a persistent one is kept with the core object (under its persistent name),
        /// another with this object only; it starts with its default value where it holds none yet.
        /// </summary>
        public AddAttributeReturnCode AddAnyAttribute<T>(string name, string persistentName, T defaultValue, bool isPersistent, bool isWritable)
        {
            var entry = new AttributeEntry(name, typeof(T), !isWritable) { PersistentName = isPersistent ? persistentName ?? name : null, Value = defaultValue, DefaultValue = defaultValue };
            if (entry.PersistentName != null)
            {
                CoreAttributeAccess.AddAttribute(CoreObject, entry.PersistentName, null, defaultValue, false);
            }
            m_Attributes[name] = entry;
            return AddAttributeReturnCode.Okay;
        }

        /// <summary>Adds an attribute whose value the callbacks read and write.</summary>
        public AddAttributeReturnCode AddAnyAttribute<T>(string name, GetAnyAttributeCallback<T> getCallback, SetAnyAttributeCallback<T> setCallback)
        {
            m_Attributes[name] = new AttributeEntry(name, typeof(T), setCallback == null) { Getter = getCallback, Setter = setCallback };
            return AddAttributeReturnCode.Okay;
        }

        public void AddAnyAttribute<T>(string name, string persistentName)
        {
            AddAnyAttribute(name, persistentName, GetCoreAttribute(persistentName ?? name, new AttributeAccessCode(), default(T)), true, true);
        }

        public void AddAnyAttribute<T>(string name, string persistentName, T defaultValue, bool isPersistent)
        {
            AddAnyAttribute(name, persistentName, defaultValue, isPersistent, true);
        }

        /// <summary>As an attribute of the ACF with its default; a persistent one is kept with the core object.</summary>
        public void AddAnyAttribute<T>(string name, string persistentName, T defaultValue, bool isPersistent, string attributeSet)
        {
            AddAnyAttribute(name, persistentName, defaultValue, isPersistent, true);
        }

        /// <summary>Adds a persistent attribute of the name where the object holds none yet (the type name tells no more than T).</summary>
        public AddAttributeReturnCode AddAnyAttribute<T>(string name, string typeName, T defaultValue)
        {
            if (m_Attributes.ContainsKey(name))
            {
                return AddAttributeReturnCode.AlreadyExists;
            }
            AddAnyAttribute(name, name, defaultValue, true, true);
            return AddAttributeReturnCode.Okay;
        }

        /// <summary>The attribute is read through the callback from now on.</summary>
        public void RegisterForGetAnyAttribute<T>(string name, GetAnyAttributeCallback<T> getCallback)
        {
            EntryOf<T>(name).Getter = getCallback;
        }

        /// <summary>A write of the attribute goes to the callback (first as a check where <paramref name="checkOnly"/>).</summary>
        public void RegisterForSetAnyAttribute<T>(string name, SetAnyAttributeCallback<T> setCallback, bool checkOnly)
        {
            AttributeEntry entry = EntryOf<T>(name);
            entry.Setter = setCallback;
            entry.SetterChecksFirst = checkOnly;
        }

        public IAttributeProperties GetAttributeProperties(string name)
        {
            if (m_Attributes.TryGetValue(name, out AttributeEntry entry))
            {
                return entry;
            }
            var code = new AttributeAccessCode();
            object value = GetCoreAttribute<object>(name, code, null);
            return code.IsOkay ? new AttributeEntry(name, value?.GetType() ?? typeof(object), false) : null;
        }

        public void RemoveAttribute(string name)
        {
            m_Attributes.Remove(name);
        }

        public IArrayAccess<T> GetArrayAttribute<T>(string name, AttributeAccessCode accessCode, IArrayAccess<T> defaultValue)
        {
            return GetAnyAttribute(name, accessCode, defaultValue);
        }

        public IArrayAccess<T> CreateEmptyArray<T>()
        {
            return new ArrayAccess<T>();
        }

        public IArrayAccess<T> CreateEmptyArray<T>(int size)
        {
            return new ArrayAccess<T>();
        }

        public void AddArrayAttribute<T>(string name, GetArrayAttributeCallback<T> getCallback, SetArrayAttributeCallback<T> setCallback)
        {
            m_Attributes[name] = new AttributeEntry(name, typeof(IArrayAccess<T>), setCallback == null) { Getter = getCallback, Setter = setCallback };
        }

        public void AddArrayAttribute<T>(string name, IArrayAccess<T> defaultValue, bool isPersistent, string attributeSet)
        {
            m_Attributes[name] = new AttributeEntry(name, typeof(IArrayAccess<T>), false) { Value = defaultValue ?? new ArrayAccess<T>(), DefaultValue = defaultValue };
        }

        public void AddArrayAttribute<T>(string name, IArrayAccess<T> defaultValue, bool isPersistent, bool isWritable)
        {
            m_Attributes[name] = new AttributeEntry(name, typeof(IArrayAccess<T>), !isWritable) { Value = defaultValue ?? new ArrayAccess<T>(), DefaultValue = defaultValue };
        }

        public AttributeAccessCode SetArrayAttribute<T>(string name, IArrayAccess<T> value)
        {
            return SetAnyAttribute(name, value);
        }

        private AttributeEntry EntryOf<T>(string name)
        {
            if (!m_Attributes.TryGetValue(name, out AttributeEntry entry))
            {
                var code = new AttributeAccessCode();
                T current = GetCoreAttribute(name, code, default(T));
                entry = new AttributeEntry(name, typeof(T), false) { PersistentName = name, DefaultValue = current };
                m_Attributes[name] = entry;
            }
            return entry;
        }

        private T GetCoreAttribute<T>(string name, AttributeAccessCode accessCode, T defaultValue)
        {
            CoreAttributeAccess.AccessCode code = CoreAttributeAccess.GetAttribute(CoreObject, name, null, out T value, defaultValue, false);
            if (code == CoreAttributeAccess.AccessCode.Okay)
            {
                return value;
            }
            if (name == "Name" && TryConvert(CoreObject.GetName(), out T coreName))
            {
                return coreName;
            }
            accessCode.Set(code == CoreAttributeAccess.AccessCode.TypeMismatch ? AttributeAccessCode.AccessCode.DataTypeMismatch : AttributeAccessCode.AccessCode.NotExisting);
            return defaultValue;
        }

        private AttributeAccessCode SetAttribute(string name, object value, Type type)
        {
            var accessCode = new AttributeAccessCode();
            if (CoreObject.IsDeleted)
            {
                accessCode.Set(AttributeAccessCode.AccessCode.DeletedObject);
                return accessCode;
            }
            object oldValue = GetGenericAttribute(name, new AttributeAccessCode());
            if (m_Attributes.TryGetValue(name, out AttributeEntry entry))
            {
                entry.Set(this, accessCode, value);
            }
            else
            {
                CoreAttributeAccess.SetAttribute(CoreObject, name, null, value);
            }
            if (accessCode.IsOkay && !Equals(oldValue, value))
            {
                RaiseObjectChanged(name, oldValue);
            }
            return accessCode;
        }

        private static bool TryConvert<T>(object raw, out T value)
        {
            if (raw is T typed)
            {
                value = typed;
                return true;
            }
            if (raw == null)
            {
                value = default(T);
                return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
            }
            try
            {
                Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                value = (T)(target.IsEnum ? Enum.ToObject(target, raw) : Convert.ChangeType(raw, target, System.Globalization.CultureInfo.InvariantCulture));
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
                value = default(T);
                return false;
            }
        }

        #endregion

        #region ILinkAccess

        /// <summary>The object this one was created under.</summary>
        public IConfigObject ParentObject => ToConfig(CoreObject.GetParent());

        public IConfigObject GetLinkedObject(int relation)
        {
            return ToConfig(CoreObject.GetLinkedObject((RelationId)relation));
        }

        /// <summary>The objects linked through the relation; of the given type only where one is given.</summary>
        public IConfigObjectCollection GetLinkedObjects(int relation, IConfigObjectTypeInfo objectType)
        {
            IEnumerable<ICoreObject> linked = Linked(relation);
            if (objectType != null)
            {
                linked = linked.Where(o => ConfigObjectTypeInfo.Of(o).Name == objectType.Name);
            }
            return new ConfigObjectCollection(m_Facade, linked, true);
        }

        public IConfigObjectCollection GetObjectCollection(int relation)
        {
            return new ConfigObjectCollection(m_Facade, Linked(relation), true);
        }

        public IConfigLinkCollection GetLinkCollection(int relation)
        {
            return new ConfigObjectCollection(m_Facade, CoreObject, (RelationId)relation, Linked(relation));
        }

        /// <summary>The link collection of the relation the meta model knows by the name.</summary>
        public IConfigLinkCollection GetLinkCollection(string relationName, Type objectType)
        {
            return GetLinkCollection(RelationNamed(relationName));
        }

        public IConfigObjectCollection GetObjectCollection(string relationName, Type objectType)
        {
            return GetObjectCollection(RelationNamed(relationName));
        }

        /// <summary>The first object linked through the relation the meta model knows by the name, or null.</summary>
        public IConfigObject GetLinkedObject(string relationName)
        {
            return GetLinkedObject((int)RelationNamed(relationName));
        }

        private RelationId RelationNamed(string relationName)
        {
            IRelationInfo relation = CoreObject.Context.Meta.GetRelation(relationName)
                ?? throw new ArgumentException("The meta model knows no relation " + relationName + ".", nameof(relationName));
            return relation.Id;
        }

        public IObjectLink GetObjectLink(int relation)
        {
            return new ObjectLink(this, relation);
        }

        public IConfigObjectCollection GetLinkedObjects(int relation)
        {
            return GetLinkedObjects(relation, null);
        }

        public IConfigObject GetLinkedObject(RelationId relation) => GetLinkedObject((int)relation);

        public IConfigObjectCollection GetLinkedObjects(RelationId relation) => GetLinkedObjects((int)relation, null);

        public IConfigObjectCollection GetLinkedObjects(RelationId relation, IConfigObjectTypeInfo objectType) => GetLinkedObjects((int)relation, objectType);

        public IConfigObjectCollection GetObjectCollection(RelationId relation) => GetObjectCollection((int)relation);

        public IConfigLinkCollection GetLinkCollection(RelationId relation) => GetLinkCollection((int)relation);

        public IObjectLink GetObjectLink(RelationId relation) => GetObjectLink((int)relation);

        /// <summary>The objects the link navigator of the working context finds from this one; none without a navigator.</summary>
        public IConfigObjectCollection GetObjects(string navigator, string method)
        {
            IHwcnCoreObjectCollection found = m_Facade.LinkNavigator?.GetObjects(CoreObject, navigator, method);
            return new ConfigObjectCollection(m_Facade, found ?? Enumerable.Empty<ICoreObject>(), true);
        }

        private IEnumerable<ICoreObject> Linked(int relation)
        {
            using (ICoreObjectCollection linked = CoreObject.GetLinkedObjects((RelationId)relation))
            {
                return linked == null ? new List<ICoreObject>() : linked.Where(o => o != null).ToList();
            }
        }

        private IConfigObject ToConfig(ICoreObject coreObject)
        {
            return coreObject == null ? null : m_Facade.GetConfigObject(coreObject);
        }

        #endregion

        #region IConfigObjectEvents

        public event ConfigObjectEventHandler LinkCreated;

        public event ConfigObjectEventHandler LinkDeleted;

        public event ConfigObjectEventHandler ObjectChanged;

        public event ConfigObjectEventHandler ObjectDeleted;

        /// <summary>The type of a config object is the one it was created with (<see cref="ConfigObjectType"/> is fixed), so this is not raised.</summary>
        public event ConfigObjectEventHandler ConfigObjectTypeChanged
        {
            add { }
            remove { }
        }

        public event ConfigObjectEventHandler UndoEnd;

        public void RegisterAttributeChanged(string attribute, ConfigObjectEventHandler handler)
        {
            if (!m_AttributeChanged.TryGetValue(attribute, out List<ConfigObjectEventHandler> handlers))
            {
                m_AttributeChanged[attribute] = handlers = new List<ConfigObjectEventHandler>();
            }
            handlers.Add(handler);
        }

        public void UnregisterAttributeChanged(string attribute, ConfigObjectEventHandler handler)
        {
            if (m_AttributeChanged.TryGetValue(attribute, out List<ConfigObjectEventHandler> handlers))
            {
                handlers.Remove(handler);
            }
        }

        /// <summary>Tells the listeners of the attribute, and of any change, that it changed (to <paramref name="newValue"/>).</summary>
        public void OnObjectChanged(string attribute, string attributeSet, object newValue)
        {
            RaiseObjectChanged(attribute, null);
        }

        public void RegisterForSystemEvent<T>(string systemEvent, EventHandler<T> handler) where T : EventArgs
        {
            if (!m_SystemEvents.TryGetValue(systemEvent, out List<Delegate> handlers))
            {
                m_SystemEvents[systemEvent] = handlers = new List<Delegate>();
            }
            handlers.Add(handler);
        }

        public void UnregisterForSystemEvent<T>(string systemEvent, EventHandler<T> handler) where T : EventArgs
        {
            if (m_SystemEvents.TryGetValue(systemEvent, out List<Delegate> handlers))
            {
                handlers.Remove(handler);
            }
        }

        /// <summary>
        /// Subscribes the ACF of the name to the object's changes at the notification service of its context (once per
        /// ACF); nothing happens where the object has no such ACF or its context no notification service.
        /// </summary>
        public void RegisterAcfNotification(Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType,
            Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes changesOfInterest, string acfName)
        {
            if (acfName == null || m_AcfNotifications.ContainsKey(acfName)
                || !(GetAcfByName(acfName) is Siemens.Welrator.HwConfiguration.BusinessLogic.XddBusinessLogic.INotificationAcf acf))
            {
                return;
            }
            Notification.IHwcnNotification subscription = HwcnBasicsFacade.SubscribeHwcnNotification(notificationType, changesOfInterest, CoreObject, acf.OnNotification);
            if (subscription != null)
            {
                m_AcfNotifications[acfName] = subscription;
            }
        }

        public void UnregisterAcfNotification(Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType,
            Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes changesOfInterest, string acfName)
        {
            if (acfName != null && m_AcfNotifications.TryGetValue(acfName, out Notification.IHwcnNotification subscription))
            {
                subscription.Unsubscribe();
                m_AcfNotifications.Remove(acfName);
            }
        }

        /// <summary>Raises the system event of the name to the handlers of its arguments' type.</summary>
        public void RaiseSystemEvent<T>(string systemEvent, T eventArgs) where T : EventArgs
        {
            if (m_SystemEvents.TryGetValue(systemEvent, out List<Delegate> handlers))
            {
                foreach (EventHandler<T> handler in handlers.OfType<EventHandler<T>>().ToList())
                {
                    handler(this, eventArgs);
                }
            }
        }

        /// <summary>Links <paramref name="target"/> to the object through the relation and tells the listeners.</summary>
        public void AddLink(int relation, IConfigObject target)
        {
            CoreObject.AddLink((RelationId)relation, target.CoreObject);
            LinkCreated?.Invoke(this, new LinkCreatedEventArgs(this, CoreObject.Context?.Meta?.GetRelation((RelationId)relation), target, false));
        }

        /// <summary>Deletes the core object and tells the listeners; the ACFs are removed first.</summary>
        public void Delete()
        {
            foreach (string name in m_Acfs.Select(a => a.Key).Reverse().ToList())
            {
                RemoveAcf(name);
            }
            CoreObject.Delete();
            ObjectDeleted?.Invoke(this, new ObjectDeletedEventArgs(this, false));
            m_Facade.Forget(CoreObject);
        }

        /// <summary>Tells the listeners that an undo ended.</summary>
        public void RaiseUndoEnd()
        {
            UndoEnd?.Invoke(this, new UndoEventArgs(this));
        }

        private void RaiseObjectChanged(string attribute, object oldValue)
        {
            var args = new ObjectChangedEventArgs(this, attribute, oldValue, false);
            if (attribute != null && m_AttributeChanged.TryGetValue(attribute, out List<ConfigObjectEventHandler> handlers))
            {
                foreach (ConfigObjectEventHandler handler in handlers.ToList())
                {
                    handler(this, args);
                }
            }
            ObjectChanged?.Invoke(this, args);
        }

        #endregion

        #region IBaseActions

        public event ActionInitEventHandler CreateInit;

        public event ActionInitEventHandler CopyInit;

        public event ActionInitEventHandler MoveInit;

        public event ActionInitEventHandler ExchangeInit;

        public event ActionInitEventHandler DeleteInit;

        public event ActionInitEventHandler FinalizeInit;

        public void RegisterMethod(string name, MethodCallback method)
        {
            m_Methods[name] = method;
        }

        public void UnregisterMethod(string name, MethodCallback method)
        {
            if (m_Methods.TryGetValue(name, out MethodCallback registered) && (method == null || registered == method))
            {
                m_Methods.Remove(name);
            }
        }

        public void UnregisterMethod(string name)
        {
            m_Methods.Remove(name);
        }

        public void RegisterMulticastMethod(string name, int priority, MethodCallback method)
        {
            m_MulticastMethods.Add(Tuple.Create(name, priority, method));
        }

        public void UnregisterMulticastMethod(string name, int priority, MethodCallback method)
        {
            m_MulticastMethods.RemoveAll(m => m.Item1 == name && m.Item2 == priority && m.Item3 == method);
        }

        /// <summary>
        /// Calls the method of the method data's name on the object: the one registered under the name, then the
        /// multicast ones by priority; false when none is registered.
        /// </summary>
        public bool CallMethod(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException(nameof(methodData));
            }
            if (methodData.ConfigObject == null)
            {
                methodData.ConfigObject = this;
            }
            bool called = false;
            if (m_Methods.TryGetValue(methodData.Name ?? string.Empty, out MethodCallback method))
            {
                method(methodData);
                called = true;
            }
            foreach (Tuple<string, int, MethodCallback> multicast in m_MulticastMethods.Where(m => m.Item1 == methodData.Name).OrderBy(m => m.Item2).ToList())
            {
                multicast.Item3(methodData);
                called = true;
            }
            return called;
        }

        public void RegisterForEditAction(string[] editModes, ActionInitEventHandler handler)
        {
            foreach (string mode in editModes)
            {
                m_EditHandlers.Add(Tuple.Create(mode, handler));
            }
        }

        public void UnregisterForEditAction(string[] editModes, ActionInitEventHandler handler)
        {
            m_EditHandlers.RemoveAll(h => editModes.Contains(h.Item1) && h.Item2 == handler);
        }

        public void RegisterForPrintAction(string[] printModes, ActionInitEventHandler handler)
        {
            foreach (string mode in printModes)
            {
                m_PrintHandlers.Add(Tuple.Create(mode, handler));
            }
        }

        public void UnregisterForPrintAction(string[] printModes, ActionInitEventHandler handler)
        {
            m_PrintHandlers.RemoveAll(h => printModes.Contains(h.Item1) && h.Item2 == handler);
        }

        public IEnumerable<string> GetMethods()
        {
            return m_Methods.Keys.Concat(m_MulticastMethods.Select(m => m.Item1)).Distinct().ToList();
        }

        /// <summary>Has the object's ACFs register their steps of the action with its manager.</summary>
        internal void InitAction(ActionKind kind, IActionManager actionManager, IActionData actionData)
        {
            var args = new ActionInitEventArgs(actionManager, actionData);
            switch (kind)
            {
                case ActionKind.Create:
                    CreateInit?.Invoke(this, args);
                    break;
                case ActionKind.Copy:
                    CopyInit?.Invoke(this, args);
                    break;
                case ActionKind.Move:
                    MoveInit?.Invoke(this, args);
                    break;
                case ActionKind.Exchange:
                    ExchangeInit?.Invoke(this, args);
                    break;
                case ActionKind.Delete:
                    DeleteInit?.Invoke(this, args);
                    break;
                case ActionKind.Finalize:
                    FinalizeInit?.Invoke(this, args);
                    break;
                case ActionKind.Edit:
                    string mode = (actionData as IEditActionData)?.EditMode;
                    foreach (ActionInitEventHandler handler in m_EditHandlers.Where(h => h.Item1 == mode).Select(h => h.Item2).ToList())
                    {
                        handler(this, args);
                    }
                    break;
            }
        }

        #endregion
    }
}
