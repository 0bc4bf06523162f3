using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// The hardware configuration's facade of one working context (a DLC, loaded by its class name): one
    /// configuration object per core object, with the ACFs its type is given; method and action data and the
    /// managers that run the actions; the services of the context the objects share (found by the context's
    /// resolver; the cache is the facade's own where the context has none).
    /// </summary>
    public class HwcnBasicsFacade : DlcBase, IHwcnBasicsFacade
    {
        /// <summary>The id the facade is loaded by (its class name), as the model's loader too.</summary>
        public const string ModelLoaderId = "Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade";

        /// <summary>The flags of an object's operational mode, by the names the ACFs test them under.</summary>
        public static class OperationalModeFlags
        {
            /// <summary>A check that only adds messages of its own: the ACFs' own checks are left out.</summary>
            public const OperationalModes AdditionalMessages = OperationalModes.AdditionalMessages;
        }

        private readonly Dictionary<ICoreObject, ConfigObject> m_ConfigObjects = new Dictionary<ICoreObject, ConfigObject>();
        private readonly Dictionary<string, List<string>> m_AcfsByType = new Dictionary<string, List<string>>(StringComparer.Ordinal);
        private readonly object m_Lock = new object();
        private ICacheService m_CacheService;

        public bool IsTemporaryContext => WorkingContext != null && WorkingContext.IsViewContext;

        /// <summary>What the engineering system is doing (importing, compiling ...); the host sets it.</summary>
        public EngineeringSystemStates EngineeringSystemState { get; set; }

        public IHwcnMetaService HwcnMetaService => Service<IHwcnMetaService>();

        public ICacheService CacheService => Service<ICacheService>() ?? (m_CacheService ?? (m_CacheService = new CacheService()));

        public IFeedbackService FeedbackService => Service<IFeedbackService>();

        public ILinkNavigator LinkNavigator => Service<ILinkNavigator>();

        public IReleaseManagementService ReleaseManagementService => Service<IReleaseManagementService>();

        /// <summary>The context of the configuration the facade works on: the one the host set, else that of the first object it handed out.</summary>
        public ConfigCoreContext CurrentConfigCoreContext { get; set; }

        /// <summary>The context the core object belongs to.</summary>
        public ConfigCoreContext GetConfigCoreContext(ICoreObject coreObject)
        {
            ICoreContext context = coreObject?.Context;
            if (context == null)
            {
                return null;
            }
            return CurrentConfigCoreContext != null && ReferenceEquals(CurrentConfigCoreContext.CoreContext, context)
                ? CurrentConfigCoreContext
                : new ConfigCoreContext(context, LogicalNetContext.Project);
        }

        public object SettingsServiceV11 => WorkingContext?.DlcManager.Load("Siemens.Automation.CommonServices.SettingsServiceV11");

        public override void Detach()
        {
            lock (m_Lock)
            {
                m_ConfigObjects.Clear();
            }
            base.Detach();
        }

        /// <summary>
        /// The ACFs (by the names their <see cref="AcfAttribute"/> gives) the objects of the configuration type get
        /// when their configuration object is made, as the type's meta data names them.
        /// </summary>
        public void RegisterAcfs(string configObjectTypeName, params string[] acfNames)
        {
            lock (m_Lock)
            {
                if (!m_AcfsByType.TryGetValue(configObjectTypeName, out List<string> names))
                {
                    m_AcfsByType[configObjectTypeName] = names = new List<string>();
                }
                names.AddRange(acfNames.Where(n => !names.Contains(n)));
            }
        }

        /// <summary>The configuration object of the core object (made with its type's ACFs on first use); null for no object.</summary>
        /// <summary>The configuration object of the core object where the facade has made one already; else null (none is made).</summary>
        public IConfigObject GetExistingConfigObject(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return null;
            }
            lock (m_Lock)
            {
                return m_ConfigObjects.TryGetValue(coreObject, out ConfigObject configObject) ? configObject : null;
            }
        }

        public IHwcnCoreObjectCollection GetNodes(ICoreObject coreObject, int nodeType)
        {
            return Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetNodes(this, coreObject, nodeType);
        }

        public IConfigObject GetConfigObject(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return null;
            }
            ConfigObject configObject;
            lock (m_Lock)
            {
                if (m_ConfigObjects.TryGetValue(coreObject, out configObject))
                {
                    return configObject;
                }
                configObject = new ConfigObject(this, coreObject);
                m_ConfigObjects.Add(coreObject, configObject);
                if (CurrentConfigCoreContext == null && coreObject.Context != null)
                {
                    CurrentConfigCoreContext = new ConfigCoreContext(coreObject.Context, LogicalNetContext.Project);
                }
            }
            LoadAcfs(configObject);
            return configObject;
        }

        /// <summary>Gives the object the ACFs of its type it does not have yet.</summary>
        internal void LoadAcfs(ConfigObject configObject)
        {
            foreach (string acfName in AcfNamesOf(configObject.ConfigObjectType.Name).Where(n => configObject.GetAcfByName(n) == null))
            {
                IAcf acf = CreateAcf(acfName);
                if (acf != null)
                {
                    configObject.AddAcf(acfName, acf);
                }
            }
        }

        public ILeanConfigObject GetLeanConfigObject(ICoreObject coreObject)
        {
            return (ILeanConfigObject)GetConfigObject(coreObject);
        }

        public object GetSmartConfigObject(ICoreObject coreObject, Type smartConfigType)
        {
            return GetSmartConfigObject(GetConfigObject(coreObject), smartConfigType);
        }

        /// <summary>The object as the smart-config interface: the object itself where it offers it, else the first of its ACFs that does.</summary>
        public object GetSmartConfigObject(IConfigBase configObject, Type smartConfigType)
        {
            if (configObject == null || smartConfigType == null)
            {
                return null;
            }
            if (smartConfigType.IsInstanceOfType(configObject))
            {
                return configObject;
            }
            return configObject.AcfManager?.GetSingleAcfByInterface(smartConfigType);
        }

        /// <summary>The type of the name from the meta service in the version the project works with; a type of the name alone without one.</summary>
        public IConfigObjectTypeInfo GetCompatibleConfigObjectType(string typeName)
        {
            return HwcnMetaService?.GetConfigObjectTypeInfo(typeName, new DlcVersion()) ?? new ConfigObjectTypeInfo(typeName, null, null);
        }

        public IMethodData CreateMethodData()
        {
            return new MethodData();
        }

        public bool CallMethod(string methodName, object target, NameObjectCollection arguments, out object returnValue)
        {
            returnValue = null;
            // A method of one of the configuration's interfaces (its name the target, e.g. IECPL) is the controller's that
            // the arguments name.
            IConfigObject configObject = target is IConfigBase configBase
                ? configBase.ConfigObject
                : target is ICoreObject coreObject ? GetConfigObject(coreObject)
                : target is string && arguments?["Controller"] is ICoreObject controller ? GetConfigObject(controller) : null;
            if (configObject == null)
            {
                // No object handles a method without a target.
                return false;
            }
            IMethodData methodData = CreateMethodData();
            methodData.Name = methodName;
            if (arguments != null)
            {
                foreach (string name in arguments.AllKeys)
                {
                    methodData.Arguments[name] = arguments[name];
                }
            }
            bool handled = configObject.BaseActions.CallMethod(methodData);
            returnValue = methodData.ReturnValue;
            // The values the method gives back stand in the arguments, where the caller reads them.
            if (arguments != null)
            {
                methodData.Arguments.MergeTo(arguments);
            }
            return handled;
        }

        public IConfigObjectCollection CreateConfigObjectCollection()
        {
            return new ConfigObjectCollection(this, null, false);
        }

        public IConfigObjectCollection CreateConfigObjectCollection(IEnumerable<ICoreObject> coreObjects, bool isReadOnly)
        {
            return new ConfigObjectCollection(this, coreObjects, isReadOnly);
        }

        /// <summary>A navigator to the location (an object of the configuration) in the section of the view.</summary>
        public ILocationNavigator CreateLocationNavigator(object location, string section, string view)
        {
            return new LocationNavigator(location, section, view);
        }

        public IActionData CreateActionData()
        {
            return new ActionData(this);
        }

        public IEditActionData CreateEditActionData()
        {
            return new ItemizedActionData(this);
        }

        public IExchangeActionData CreateExchangeActionData()
        {
            return new ItemizedActionData(this);
        }

        public ICreateActionData CreateCreateActionData()
        {
            return new ItemizedActionData(this);
        }

        /// <summary>
        /// Creates an object of the type below the parent (linked to it through the relation the aggregation names,
        /// else its child): it keeps its type's name, takes the parameters as its attributes and its name, and gets
        /// the ACFs of its type.
        /// </summary>
        public IConfigObject CreateObject(IConfigObjectTypeInfo objectType, IConfigBase parent, string aggregation, NameObjectCollection parameters, IFeedbackContext feedbackContext)
        {
            return CreateObject(objectType, parent, aggregation, parameters, feedbackContext, false);
        }

        /// <summary>
        /// Whether the object can be created: its type names a model class the parent's context knows, and the context
        /// can be written.
        /// </summary>
        public bool CanCreateObject(IConfigObjectTypeInfo objectType, IConfigBase parent, string aggregation, NameObjectCollection parameters, IFeedbackContext feedbackContext)
        {
            ICoreContext context = parent?.CoreObject?.Context;
            return objectType?.ObjectType != null && context != null && !context.IsReadOnly && context.Meta.GetObjectType(objectType.ObjectType) != null;
        }

        /// <summary>Creates the object; a <paramref name="transient"/> one lives only in memory.</summary>
        internal IConfigObject CreateObject(IConfigObjectTypeInfo objectType, IConfigBase parent, string aggregation, NameObjectCollection parameters, IFeedbackContext feedbackContext, bool transient)
        {
            if (objectType == null)
            {
                throw new ArgumentNullException(nameof(objectType));
            }
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }
            ICoreContext context = parent.CoreObject.Context;
            Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo modelType = objectType.ObjectType == null ? null : context.Meta.GetObjectType(objectType.ObjectType);
            if (modelType == null)
            {
                throw new ConfigException("No model class " + (objectType.ObjectType ?? "(none)") + " for objects of the type " + objectType.Name + ".");
            }
            var createParams = new CreateParams { Transient = transient };
            if (aggregation != null)
            {
                // The aggregation is a relation of the parent's type (several types name one "Domains").
                createParams.ChildRelationId = (parent.CoreObject.GetObjectType()?.Relations.FirstOrDefault(r => r.Name == aggregation) ?? context.Meta.GetRelation(aggregation))?.Id;
            }
            ICoreObject coreObject = context.CreateObject(modelType.Id, parent.CoreObject, createParams);
            CoreAttributeAccess.SetAttribute(coreObject, "ConfigObjectTypeName", null, objectType.Name);
            foreach (string name in parameters?.AllKeys ?? new string[0])
            {
                CoreAttributeAccess.SetAttribute(coreObject, name, null, parameters[name]);
            }
            return GetConfigObject(coreObject);
        }

        public IActionManager CreateCreateActionManager()
        {
            return new ActionManager(this, ActionKind.Create);
        }

        public IActionManager CreateEditActionManager()
        {
            return new ActionManager(this, ActionKind.Edit);
        }

        public IActionManager CreateDeleteActionManager()
        {
            return new ActionManager(this, ActionKind.Delete);
        }

        public IActionManager CreateExchangeActionManager()
        {
            return new ActionManager(this, ActionKind.Exchange);
        }

        public IActionManager CreateCopyActionManager()
        {
            return new ActionManager(this, ActionKind.Copy);
        }

        public IActionManager CreateMoveActionManager()
        {
            return new ActionManager(this, ActionKind.Move);
        }

        /// <summary>
        /// Subscribes the handler to the changes of the hardware object at the notification service of its context;
        /// null where the context has none.
        /// </summary>
        public IHwcnNotification SubscribeHwcnNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, ICoreObject hardwareObject, HwcnNotificationHandler handler)
        {
            var service = (hardwareObject?.Context as IServiceProvider)?.GetService(typeof(INotificationService)) as INotificationService;
            return service == null || handler == null ? null : new HwcnNotification(service, notificationType, changesOfInterest, hardwareObject, handler);
        }

        /// <summary>
        /// Subscribes the handler to every change of the hardware object, converted to the hardware configuration's
        /// form; the flag (whether the changes below the object count as well) changes nothing here, where the
        /// changes of the object itself are reported.
        /// </summary>
        public IHwcnNotification SubscribeHwcnNotification(NotificationType notificationType, NotificationFilterType filterType, ObjectNotificationHandler handler, bool includeChildren, ICoreObject hardwareObject)
        {
            return handler == null ? null : SubscribeHwcnNotification(notificationType, ModelChangeTypes.All, hardwareObject, (type, changes) => handler(type, changes));
        }

        public void RemoveDisposedObjects()
        {
            lock (m_Lock)
            {
                foreach (ICoreObject coreObject in m_ConfigObjects.Keys.Where(o => o.IsDeleted).ToList())
                {
                    m_ConfigObjects.Remove(coreObject);
                }
            }
        }

        /// <summary>Forgets the configuration object of a deleted core object.</summary>
        internal void Forget(ICoreObject coreObject)
        {
            lock (m_Lock)
            {
                m_ConfigObjects.Remove(coreObject);
            }
        }

        private IEnumerable<string> AcfNamesOf(string configObjectTypeName)
        {
            lock (m_Lock)
            {
                return configObjectTypeName != null && m_AcfsByType.TryGetValue(configObjectTypeName, out List<string> names) ? names.ToList() : new List<string>();
            }
        }

        /// <summary>The ACF of the name: an instance of the loaded class whose <see cref="AcfAttribute"/> gives the name, made with its info; null where no class does.</summary>
        internal static IAcf CreateAcf(string acfName)
        {
            foreach (Type type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes))
            {
                if (!type.IsAbstract && typeof(IAcf).IsAssignableFrom(type)
                    && type.GetCustomAttributes<AcfAttribute>(false).Any(a => a.Name == acfName))
                {
                    var info = new AcfInfo(acfName, type);
                    ConstructorInfo withInfo = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IAcfInfo) }, null);
                    if (withInfo != null)
                    {
                        return (IAcf)withInfo.Invoke(new object[] { info });
                    }
                    return (IAcf)Activator.CreateInstance(type, true);
                }
            }
            return null;
        }

        /// <summary>The info of the ACF of the name (its loaded class); null where no class has the name.</summary>
        internal static IAcfInfo GetAcfInfo(string acfName)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes).FirstOrDefault(t => !t.IsAbstract && typeof(IAcf).IsAssignableFrom(t)
                && t.GetCustomAttributes<AcfAttribute>(false).Any(a => a.Name == acfName));
            return type == null ? null : new AcfInfo(acfName, type);
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private T Service<T>() where T : class
        {
            return WorkingContext?.DlcResolver?.Get<T>();
        }

        /// <summary>The metadata an ACF is made with: its name and class.</summary>
        private sealed class AcfInfo : IAcfInfo
        {
            internal AcfInfo(string name, Type acfType)
            {
                Name = name;
                AcfType = acfType;
            }

            public string Name { get; }

            public Type AcfType { get; }
        }

        /// <summary>A place in the configuration (an object, its section in a view) a message leads to.</summary>
        private sealed class LocationNavigator : ILocationNavigator
        {
            private readonly object m_Location;
            private readonly string m_Section;
            private readonly string m_View;

            internal LocationNavigator(object location, string section, string view)
            {
                m_Location = location;
                m_Section = section;
                m_View = view;
            }

            public event EventHandler Changed;

            public MultiLanguageString LocationText
            {
                get
                {
                    string name = (m_Location as IConfigBase)?.CoreObject.GetName() ?? (m_Location as ICoreObject)?.GetName() ?? m_Location?.ToString();
                    return new MultiLanguageString(string.Join(" / ", new[] { name, m_Section }.Where(s => !string.IsNullOrEmpty(s))));
                }
            }

            /// <summary>The location lies in the configuration of the working context the host shows; there is no view to open here.</summary>
            public void Goto(IWorkingContext wc, IMessageCell info)
            {
                Changed?.Invoke(this, EventArgs.Empty);
            }

            public bool CanGoto(IWorkingContext wc)
            {
                return wc != null && m_Location != null && !string.IsNullOrEmpty(m_View);
            }
        }
    }
}
