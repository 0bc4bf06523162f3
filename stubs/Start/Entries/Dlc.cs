// Stands in for the framework's DLC manager: creates the DlcServiceId classes of the parts the way the
// framework loads a DLC. One instance per service id; a constructor's parameters are served by the
// DLCs whose service id their type carries (a DLC of the parts or a framework stand-in in stubs/),
// loaded first where needed. A class that implements IDlc (or IAttachable, as the DLCs a part's
// configuration names by class, e.g. 002's security wizard page factories) is known by its full name too, and by the
// id a part's DlcIds class gives under the class's name (a string, or a typed id in a class nested in it); it is attached to the project's working
// context and post-attached when created (as the framework's manager, it counts as loaded once attached, so a DLC its
// post-attach loads may load it in turn; one that throws meanwhile stays unloaded, kept in Failed), and
// pre-detached and detached when unloaded. A structure notification forwarder, once attached, is subscribed the
// start's handler (StructureNotificationHandler.cs), as the framework's structure provider does for an opened project. The context's
// resolver finds the services the start hands in, and the DLCs loaded, by their type.
extern alias LangGroup;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics;

namespace Start.Entries
{
    public static partial class Dlc
    {
        static readonly Dictionary<string, object> s_Loaded = new Dictionary<string, object>(StringComparer.Ordinal);
        static readonly HashSet<string> s_Loading = new HashSet<string>(StringComparer.Ordinal);
        static readonly object s_Lock = new object();
        /// <summary>The framework's services handed in: those its resolver gives by type alone from the start on (the domain
        /// entity id factory; the project's document service factory by scope, 018's, over 017's factory of the project's
        /// document storage; 036's factory of the named value types' parser services; 001's conversion request collector, which
        /// the hardware configuration's converters ask of the project's context as the framework converts it; 001's link
        /// navigator, which its facade resolves for every caller; the software target resolver), and those a job hands in.</summary>
        static readonly List<object> s_Services = new List<object>
        {
            new Siemens.Automation.DomainObject.DomainEntityIdFactory(),
            new Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.SplDocumentServiceScopeFactory(new Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.SplDocumentServiceFactory()),
            new LangGroup::Siemens.Welrator.Lang.NamedValueTypes.DOL.Service.NamedValueTypesParserServiceFactory(),
            new Siemens.Welrator.HwConfiguration.Basics.Conversion.RequestCollector(),
            new Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.LinkNavigator(),
            new SWTargetResolver(),
        };
        static readonly Dictionary<Assembly, Type[]> s_DlcIds = new Dictionary<Assembly, Type[]>();
        static ILookup<string, Type> s_ById;

        /// <summary>The DLCs that failed to load, by id, with what they threw.</summary>
        public static IDictionary<string, Exception> Failed { get; } = new Dictionary<string, Exception>(StringComparer.Ordinal);

        /// <summary>The working context of the open project, whose DLC manager this is.</summary>
        public static IWorkingContext WorkingContext { get; } = new ProjectWorkingContext();

        /// <summary>The DLC loaded under <paramref name="serviceId"/>, created on first use; null when no class carries the id or its constructor can't be served.</summary>
        public static object Load(string serviceId)
        {
            Host.Load();
            if (serviceId == null)
            {
                return null;
            }
            lock (s_Lock)
            {
                if (s_Loaded.TryGetValue(serviceId, out object dlc))
                {
                    return dlc;
                }
                dlc = ById(serviceId).Select(t => Create(t, ServiceId(t) ?? t.FullName)).FirstOrDefault(d => d != null);
                if (dlc != null)
                {
                    s_Loaded[serviceId] = dlc;
                }
                return dlc;
            }
        }

        /// <summary>Unloads a DLC: it is pre-detached and detached, and a later load creates it anew; false where it was not loaded.</summary>
        public static bool Unload(object dlc)
        {
            string[] ids;
            lock (s_Lock)
            {
                ids = s_Loaded.Where(l => ReferenceEquals(l.Value, dlc)).Select(l => l.Key).ToArray();
                foreach (string id in ids)
                {
                    s_Loaded.Remove(id);
                }
            }
            if (ids.Length > 0)
            {
                ((ProjectWorkingContext)WorkingContext).OnServiceRemoved(dlc);
            }
            if (dlc is IDlc attached)
            {
                attached.PreDetach();
                attached.Detach();
            }
            return ids.Length > 0;
        }

        /// <summary>Hands a service of the framework (e.g. the project manager) to the project's working context.</summary>
        public static void AddService(object service)
        {
            lock (s_Lock)
            {
                s_Services.Add(service);
            }
        }

        /// <summary>The DLC that serves <typeparamref name="T"/>, an interface or class that carries a DlcServiceId.</summary>
        public static T Load<T>() where T : class
        {
            return Load(ServiceId(typeof(T))) as T;
        }

        [EntryKind]
        static object Create(Type type)
        {
            string id = ServiceId(type) ?? (typeof(IDlc).IsAssignableFrom(type) ? type.FullName : null);
            if (id == null || !type.IsClass || type.IsAbstract || type.ContainsGenericParameters)
            {
                return null;
            }
            if (InOtherContext(type, id, out object entry))
            {
                return entry;
            }
            lock (s_Lock)
            {
                return Create(type, id);
            }
        }

        static object Create(Type type, string id)
        {
            // A class registered for a context of another kind is not offered in the project's (EntryContexts.cs).
            if (s_EntryContexts.ContainsKey(type.FullName))
            {
                return null;
            }
            if (s_Loaded.TryGetValue(id, out object loaded))
            {
                return type.IsInstanceOfType(loaded) ? loaded : null;
            }
            if (!s_Loading.Add(id))
            {
                return null;
            }
            try
            {
                foreach (ConstructorInfo constructor in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .OrderByDescending(c => c.GetParameters().Length))
                {
                    ParameterInfo[] parameters = constructor.GetParameters();
                    object[] args = parameters.Select(p => Load(ServiceId(p.ParameterType))).ToArray();
                    if (args.Select((a, i) => parameters[i].ParameterType.IsInstanceOfType(a)).All(served => served))
                    {
                        object dlc;
                        try
                        {
                            dlc = constructor.Invoke(args);
                            if (dlc is IDlc attached)
                            {
                                if (!attached.Attach(WorkingContext))
                                {
                                    return null;
                                }
                                s_Loaded[id] = dlc;
                                attached.PostAttach();
                            }
                            else if (dlc is IAttachable attachable)
                            {
                                if (!attachable.Attach(WorkingContext))
                                {
                                    return null;
                                }
                                s_Loaded[id] = dlc;
                                attachable.PostAttach();
                            }
                            if (dlc is Siemens.Welrator.Lang.Common.BlockInterface.IStructureNotificationForwarder forwarder)
                            {
                                forwarder.SubscribeInternal(WorkingContext, new StructureNotificationHandler());
                            }
                        }
                        catch (Exception e)
                        {
                            // As the framework, the start keeps a DLC that fails to load out and goes on (a framework
                            // service it asks for may not stand in the start).
                            Failed[id] = (e as TargetInvocationException)?.InnerException ?? e;
                            s_Loaded.Remove(id);
                            return null;
                        }
                        s_Loaded[id] = dlc;
                        return dlc;
                    }
                }
                return null;
            }
            finally
            {
                s_Loading.Remove(id);
            }
        }

        static string ServiceId(Type type)
        {
            return type.GetCustomAttribute<DlcServiceIdAttribute>(false)?.ServiceId;
        }

        /// <summary>The classes loaded under an id, in the order of <see cref="Classes"/>; found once for all ids, as the parts are loaded once;
        /// an id that no class carries finds its class by the rules of <see cref="ByRule"/>.</summary>
        static IEnumerable<Type> ById(string serviceId)
        {
            lock (s_Lock)
            {
                s_ById = s_ById ?? Classes().SelectMany(t => Ids(t).Distinct().Select(id => new { Id = id, Type = t })).ToLookup(c => c.Id, c => c.Type);
                return s_ById[serviceId].Any() ? s_ById[serviceId] : ByRule(serviceId);
            }
        }

        /// <summary>The ids a class is loaded under.</summary>
        static IEnumerable<string> Ids(Type type)
        {
            string serviceId = ServiceId(type);
            if (serviceId != null)
            {
                yield return serviceId;
            }
            if (!typeof(IDlc).IsAssignableFrom(type) && !typeof(IAttachable).IsAssignableFrom(type))
            {
                yield break;
            }
            foreach (KeyValuePair<string, string> registered in s_Registered.Where(r => r.Value == type.FullName))
            {
                yield return registered.Key;
            }
            yield return type.FullName;
            // A DLC class XDlc is registered as X in a namespace that encloses its own (040's HwcnMetaCacheDlc of
            // BlockLogic.MddPersistentCache as BlockLogic.HwcnMetaCache, 004's PortalVersionInfoProviderDlc of
            // BlockLogic.Compiler.AssemblyVersion as BlockLogic.PortalVersionInfoProvider: the ids their callers load).
            if (type.Name.EndsWith("Dlc", StringComparison.Ordinal) && type.Name.Length > 3 && type.Namespace != null)
            {
                for (string space = type.Namespace; space.Contains('.'); space = space.Substring(0, space.LastIndexOf('.')))
                {
                    yield return space.Substring(0, space.LastIndexOf('.') + 1) + type.Name.Substring(0, type.Name.Length - 3);
                }
            }
            if (!s_DlcIds.TryGetValue(type.Assembly, out Type[] dlcIds))
            {
                s_DlcIds[type.Assembly] = dlcIds = Host.Types(type.Assembly).Where(t => t.Name == "DlcIds" && t.IsAbstract && t.IsSealed).ToArray();
            }
            foreach (Type ids in dlcIds)
            {
                if (ids.GetField(type.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) is string id)
                {
                    yield return id;
                }
                // The group's DlcIds keep typed ids (DlcId<T>) in nested classes, under the class's name or its name without
                // "Dlc", in any case (MddPersistentCache for MddPersistentCacheDlc, MddServiceFactory for MDDServiceFactory).
                string shortName = type.Name.EndsWith("Dlc", StringComparison.Ordinal) ? type.Name.Substring(0, type.Name.Length - 3) : type.Name;
                foreach (FieldInfo field in ids.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic).SelectMany(Nested).SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)))
                {
                    if (field.FieldType.IsGenericType && field.FieldType.Name == "DlcId`1" && field.FieldType.GetGenericArguments()[0].IsAssignableFrom(type)
                        && (string.Equals(field.Name, type.Name, StringComparison.OrdinalIgnoreCase) || string.Equals(field.Name, shortName, StringComparison.OrdinalIgnoreCase))
                        && field.FieldType.GetMethod("op_Implicit", new[] { field.FieldType })?.Invoke(null, new[] { field.GetValue(null) }) is string typedId)
                    {
                        yield return typedId;
                    }
                }
            }
        }

        static IEnumerable<Type> Nested(Type type)
        {
            return new[] { type }.Concat(type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic).SelectMany(Nested));
        }

        sealed class ProjectWorkingContext : IWorkingContext, IDlcManager, IDlcResolver
        {
            public IDlcManager DlcManager => this;

            public IDlcResolver DlcResolver => this;

            public bool IsDetached => false;

            public bool IsDetaching => false;

            public bool IsViewContext => false;

            public IWorkingContext SiblingInBusinessLogicContext => this;

            public string Scope => "Project";

            public WorkingContextEnvironment WorkingContextEnvironment => WorkingContextEnvironment.Project;

            public IWorkingContext ParentWorkingContext => null;

            /// <summary>The start runs as an application of its own, no test or library build.</summary>
            public object ApplicationId => "Start";

            /// <summary>The project's context stays open while the start runs.</summary>
            public event EventHandler WorkingContextClosingEvent;

            public event EventHandler WorkingContextClosedEvent;

            /// <summary>Raised for a service removed and for a DLC unloaded, before it is detached.</summary>
            public event ServiceChangedEventHandler ServiceRemovedEvent;

            internal void OnServiceRemoved(object service) => ServiceRemovedEvent?.Invoke(this, new ServiceChangedEventArgs(service));

            object IDlcManager.Load(string dlcId) => Dlc.Load(dlcId);

            /// <summary>The start serves a DLC's constructor itself; the callers pass no arguments.</summary>
            object IDlcManager.Load(string dlcId, object[] arguments) => Dlc.Load(dlcId);

            IDlc IDlcManager.Load(string serviceId, bool throwOnError)
            {
                object loaded = Dlc.Load(serviceId);
                return loaded as IDlc ?? OfPlainClass(loaded) ?? (throwOnError ? throw new InvalidOperationException($"no DLC '{serviceId}' in the {Scope} context") : (IDlc)null);
            }

            IDlc IDlcManager.Load(string serviceId, string dlcVersion, bool throwOnError) => ((IDlcManager)this).Load(serviceId, throwOnError);

            /// <summary>The classes that implement an interface of the filter, but for those whose code asks: a class is not its own client.</summary>
            ICollection<IDlcMetaInfo> IDlcManager.FindDlcMetaInfos(IInterfaceFilter filter)
            {
                Host.Load();
                var interfaceIds = new HashSet<string>(filter?.InterfaceIds ?? Enumerable.Empty<string>(), StringComparer.Ordinal);
                HashSet<Type> asking = Asking();
                return Classes().Where(t => t.GetInterfaces().Any(i => interfaceIds.Contains(i.FullName)) && !asking.Contains(t))
                    .Select(t => new MetaInfo(ServiceId(t) ?? t.FullName, t.FullName)).ToArray();
            }

            /// <summary>The start loads each DLC whole, also where only its meta data is asked for.</summary>
            IDlc[] IDlcManager.Load(IInterfaceFilter filter, bool loadOnlyMetaData)
            {
                return ((IDlcManager)this).FindDlcMetaInfos(filter).Select(info => Dlc.Load(info.ServiceId)).OfType<IDlc>().ToArray();
            }

            IDlcMetaInfo IDlcManager.GetMetaInfo(string serviceId)
            {
                Host.Load();
                Type type = serviceId == null ? null : ById(serviceId).FirstOrDefault();
                return type == null ? null : new MetaInfo(serviceId, type.FullName);
            }

            /// <summary>The framework counts a DLC's loads and detaches it when the last is unloaded: an entry class the start created
            /// is held by the project's context (as an autoloaded DLC), so a load and unload of the program's (a temporary load)
            /// leaves it attached; a DLC loaded on demand alone is unloaded.</summary>
            bool IDlcManager.Unload(object dlc) => Host.Entries.Values.Any(entry => ReferenceEquals(entry, dlc)) || Dlc.Unload(dlc);

            /// <summary>A service the start handed in or a DLC loaded of the type; else, as the framework's resolver loads the DLC
            /// registered for an interface, the one DLC class of the parts that implements it (026's hash validator).</summary>
            public T Get<T>() where T : class
            {
                lock (s_Lock)
                {
                    return s_Services.OfType<T>().FirstOrDefault() ?? s_Loaded.Values.OfType<T>().FirstOrDefault()
                        ?? (typeof(T).IsInterface && Host.Parts.Count > 0 && ById(typeof(T).FullName).Any(t => typeof(IDlc).IsAssignableFrom(t)) ? Dlc.Load(typeof(T).FullName) as T : null);
                }
            }

            public T Get<T>(string serviceId) where T : class => Dlc.Load(serviceId) as T ?? Get<T>();

            public bool TryGet<T>(out T dlc) where T : class
            {
                dlc = Get<T>();
                return dlc != null;
            }

            /// <summary>A service added to the context under its type, else one the start handed in or a DLC loaded
            /// that is of that type.</summary>
            public object GetService(Type serviceType)
            {
                lock (s_Lock)
                {
                    if (m_AddedServices.TryGetValue(serviceType, out object service))
                    {
                        if (service is System.ComponentModel.Design.ServiceCreatorCallback create)
                        {
                            m_AddedServices[serviceType] = service = create(this, serviceType);
                        }
                        return service;
                    }
                    return s_Services.FirstOrDefault(serviceType.IsInstanceOfType) ?? s_Loaded.Values.FirstOrDefault(serviceType.IsInstanceOfType);
                }
            }

            readonly Dictionary<Type, object> m_AddedServices = new Dictionary<Type, object>();

            public void AddService(Type serviceType, object serviceInstance)
            {
                lock (s_Lock)
                {
                    m_AddedServices.Add(serviceType, serviceInstance);
                }
            }

            public void AddService(Type serviceType, object serviceInstance, bool promote) => AddService(serviceType, serviceInstance);

            public void AddService(Type serviceType, System.ComponentModel.Design.ServiceCreatorCallback callback) => AddService(serviceType, (object)callback);

            public void AddService(Type serviceType, System.ComponentModel.Design.ServiceCreatorCallback callback, bool promote) => AddService(serviceType, (object)callback);

            public void RemoveService(Type serviceType)
            {
                object service;
                lock (s_Lock)
                {
                    if (!m_AddedServices.TryGetValue(serviceType, out service) || !m_AddedServices.Remove(serviceType))
                    {
                        return;
                    }
                }
                OnServiceRemoved(service);
            }

            public void RemoveService(Type serviceType, bool promote) => RemoveService(serviceType);

            public bool TryGet<T>(string serviceId, out T dlc) where T : class
            {
                dlc = Get<T>(serviceId);
                return dlc != null;
            }
        }

        /// <summary>The service ids the framework's registrations give DLC classes where neither a DlcServiceId nor a DlcIds
        /// entry names them (the start reads no registration files): the services of 021's ident manager (and 014's location
        /// manager factory it asks for) under the ids its code loads them by; 019's fingerprint data sink factory under the id of
        /// 035's StringDefs.DlcServiceId.FingerprintDataSinkFactory, the sink the fingerprint service takes where its
        /// configuration names none; 034's icon manager (its proxy DLC) under the id its views load it by; 010's block interface
        /// factory under the id of 036's DlcId.BlockInterface (the business logic of blocks' interfaces, the
        /// IBlockInterfaceCompileSupport 036's service container serves), and its symbol declaration provider under the id 010's
        /// Declaration loads it by; 040's core-to-domain-object support of software targets (CoreToSplDomainObjectSupport_Dlc, of
        /// the SwTarget...Legacy namespace the ids name) under both ids its callers load it by; 021's ident depository, 006's
        /// online connection factory (its proxy DLC) and 034's cross-reference information under the ids 011's DebugDevice,
        /// 006's FrameDlcIds.Online and 036's DlcIds.Iecpl.CrossRef load them by; 034's make service also under the id 011's
        /// source generation and 034's consistency info load it by; 009's block declaration change broker under the id
        /// a block's create hook (IecplObjectBase) loads it by; 004's block logic extraction under 035's
        /// StringDefs.DlcServiceId.BlockLogicExtraction, by which 036's ServiceContainer serves IBlockCompilerExtractionInterface; 033's restricted symbols provider
        /// factory and display string provider factory under 036's DlcId.RestrictedSymbolsProviderFactory and
        /// DlcId.DisplayStringProviderFactory, by which 021's ident manager and 006 load them; 026's instruction profile service
        /// under the id 026's library content service and 006's profile editor load it by; 027's online tag table service and
        /// 030's adapter of the online block service under 035's StringDefs.DlcServiceId.OnlineTagTableService and
        /// .OnlineBlockService, by which the block logic loads them; 010's compare session under 036's
        /// DlcId.ConfiguredTypesComparer, by which 027's check before download loads it; 030's online notification service under
        /// the id Notifications.INotificationService, by which 027's target caches and 030's legacy publisher load it, and its
        /// object provider DLC under OfferedServices.IOnlineObjectProvider (its decorators implement the interface too). (Ids that no class carries find it by
        /// the rules of <see cref="ByRule"/>.) 036's semantic tree factory and symbol factory under 036's DlcId.SemanticTreeFactory
        /// and DlcId.SymbolFactory, by which 011, 021 and the others load them, and 009's declaration data provider for blocks under
        /// the id a block's create hook and the tree factory load it by; 040's software target provider (SplSwTargetProvider_Dlc)
        /// under the id its callers load it by (036's DomainEntityAccess, 040's core-to-domain-object support, 009's provider); 033's
        /// name constraint factory under 036's DlcId.NamespaceNameConstraintFactory, by which 009 and 011 load it; the provider also under the older Siemens.Simatic form of its id. 036's IecplUtilitiesFacadeDlc (the target and info
        /// facades of the PLC languages) under 064's Dlcs.IecplUtilities, by which 048 and the safety parts load it. 014's
        /// cross-reference data source under 036's DlcIds.Iecpl.CrossRef.XRefDataSource, by which 021's ident manager and 014's
        /// analyzers load it; 034's cross-reference lookup under the id 006's open-block dispatcher loads it by; 027's rid service
        /// factory DLC under 064's Dlcs.SplOnlineRidService, by which 073's online service factory loads it; 004's STL unit compiler factory under 035's
        /// StringDefs' IECPL_STL_UnitCompiler, by which the compiler description names it. 006's searchable factory of the
        /// instruction task card under 036's DlcIds...TaskcardSearchFactory, by which SearchDown and SearchUp load it; 006's
        /// printing of PLC blocks under the base printing DLC's id, by which 048's PrintingPLBlock loads it; 006's undo state
        /// and top command services (their DLCs) under FrameDlcIds.UndoState and .TopCommand, by which the editor controllers and
        /// its editor starters load them; 006's instruction browser DLC (InstructionBrowserControl)
        /// under the id 038's add-new-object control (NewTOControl) loads it by; 036's keyword provider under the id 036's
        /// restricted-symbols sessions and 009's document directors load it by; 011's know-how protection service (its DLC)
        /// under 035's StringDefs id KnowHowProtectionService, by which 009's blocks and protection service and 036 load it.</summary>
        static readonly Dictionary<string, string> s_Registered = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["PlcLanguages.IdentManager.IdentSymbolProvider"] = "Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider.IdentSymbolProvider",
            ["PlcLanguages.IdentManager.GlobalNotificationManager"] = "Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.GlobalNotificationManager",
            ["PlcLanguages.IdentManager.GlobalNotificationService"] = "Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.GlobalIdentManagerEvents",
            ["PlcLanguages.IdentManager.IMCheckConsistencyLogicFactory"] = "Siemens.Welrator.Lang.IdentManager.DOL.Consistency.IMCheckConsistencyLogicFactory",
            ["Siemens.Simatic.Lang.CrossReference.IdentCompatibilityApi.IdentCompatibleXRefLocationManagerFactory"] = "Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.IdentCompatibilityApi.IdentCompatibleXRefLocationManagerFactory",
            ["BlockLogic.FingerprintDataSinkFactory"] = "Siemens.Welrator.PlcLanguages.FingerprintService.DataSink.FingerprintDataSinkFactory",
            ["Siemens.Welrator.PlcLanguages.PLCrossRef.IconManager"] = "Siemens.Welrator.PlcLanguages.PLCrossRef.IconManager+Dlc",
            ["BlockInterface.Factory"] = "Siemens.Welrator.Lang.BlockInterface.Core.BL.BlockInterfaceFactory",
            ["BlockInterface.DeclarationDataProviderForBlockInterface"] = "Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider.DeclarationDataProviderForBlockInterface",
            ["Siemens.Welrator.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport"] = "Siemens.Welrator.Lang.SwTarget.PeDomainObject.Legacy.CoreToSplDomainObjectSupport_Dlc",
            ["Siemens.Simatic.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport"] = "Siemens.Welrator.Lang.SwTarget.PeDomainObject.Legacy.CoreToSplDomainObjectSupport_Dlc",
            ["PlcLanguages.IdentManager.IdentDepository"] = "Siemens.Welrator.Lang.IdentManager.DOL.IdentDepository.IdentDepository",
            ["Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.Online.OnlineConnectionFactory"] = "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.OnlineConnectionFactory+Dlc",
            ["Siemens.Simatic.PlcLanguages.PLCrossRef.XRefInformation"] = "Siemens.Welrator.PlcLanguages.PLCrossRef.XRefInformationImplementation",
            ["Siemens.Welrator.PlcLanguages.PLCrossRef.MakeService"] = "Siemens.Welrator.PlcLanguages.PLCrossRef.Make.MakeService",
            ["Siemens.Simatic.Lang.BlockHandling.DOL.SemanticModel.DataProvider.BlockDeclarationRelevantChangeBroker"] = "Siemens.Welrator.Lang.BlockHandling.DOL.SemanticModel.DataProvider.BlockDeclarationRelevantChangeBroker",
            ["BlockLogic.BlockLogicExtraction"] = "Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicExtraction",
            ["Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory"] = "Siemens.Welrator.Lang.Platform.DOL.LanguageSupport.RestrictedSymbolsProviderFactoryDlc",
            ["Lang.Symbols.DOL.LanguageSupport.KeywordProviderDlc"] = "Siemens.Welrator.Lang.Symbols.DOL.LanguageSupport.KeywordProviderDlc",
            ["Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory"] = "Siemens.Welrator.Lang.Platform.DOL.DisplayStringProvider.DisplayStringProviderFactoryDlc",
            ["Siemens.Welrator.PlcLanguages.BlockLogic.InstructionProfileService"] = "Siemens.Welrator.Lang.Library.SystemLibrary.DOL.InstructionProfileService",
            ["Siemens.Simatic.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.InstructionBrowser"] = "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.InstructionBrowserControl",
            ["PlcLanguages.BlockLogic.OnlineTagTableService"] = "Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineTagTableServiceDlc",
            ["PlcLanguages.BlockLogic.OnlineBlockService"] = "Siemens.Welrator.Lang.Online.Adapters.OfferedServices.OnlineBlockServiceDlc",
            ["BlockInterface.ConfiguredTypesComparer"] = "Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.Comparer.CompareSession",
            ["Lang.Symbols.SemanticModel.SemanticTreeFactory"] = "Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.SemanticTreeFactory",
            ["Lang.Symbols.SemanticModel.SymbolFactory"] = "Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking.SymbolFactory",
            ["Siemens.Simatic.Lang.Blocks.DOL.SemanticModel.DataProvider.DeclarationDataProviderForBlocks"] = "Siemens.Welrator.Lang.Blocks.DOL.SemanticModel.DataProvider.DeclarationDataProviderForBlocks",
            ["Siemens.Welrator.Lang.Online.Notifications.INotificationService"] = "Siemens.Welrator.Lang.Online.Notifications.OnlineNotificationService",
            ["Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider"] = "Siemens.Welrator.Lang.Online.ObjectProviders.OnlineObjectProviderDlc",
            ["Siemens.Welrator.Lang.SwTarget.SplSwTargetProvider"] = "Siemens.Welrator.Lang.SwTarget.PeDomainObject.DI.SplSwTargetProvider_Dlc",
            ["Lang.Platform.Namespaces.NameConstraintFactory"] = "Siemens.Welrator.Lang.Platform.DOL.Namespaces.NameConstraint.NameConstraintFactoryDlc",
            ["Siemens.Simatic.Lang.SwTarget.SplSwTargetProvider"] = "Siemens.Welrator.Lang.SwTarget.PeDomainObject.DI.SplSwTargetProvider_Dlc",
            ["Siemens.Welrator.Lang.Utilities.IecplUtilities"] = "Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacadeDlc",
            ["Simatic.Lang.CrossReference.IECPL_XRefDataSource"] = "Siemens.Welrator.Lang.CrossReference.Services.IECPL_XRefDataSource",
            ["Siemens.Welrator.PlcLanguages.XRef.PLCrossRef.XRefLookup"] = "Siemens.Welrator.PlcLanguages.PLCrossRef.GoToRWAccess.XRefLookup+Dlc",
            ["SPL.Online.RidServiceFactory"] = "Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService.RidServiceFactoryDlc",
            ["IECPL.STL.UnitCompiler"] = "Siemens.Welrator.PlcLanguages.BlockLogic.STLUnitCompiler",
            ["Siemens.Simatic.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching.Factory"] = "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching.SearchableFactoryDlc",
            ["Siemens.Welrator.PlcLanguages.Printing.PrintingPLBlock"] = "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Printing.PrintingPLBlock",
            ["Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.UndoState"] = "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.UndoState.UndoStateService+Dlc",
            ["Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.TopCommand"] = "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.TopCommand.TopCommandService+Dlc",
            ["Siemens.Simatic.Lang.Blocks.DOLInternal.KnowHowProtectionService"] = "Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection.SPLKnowHowProtectionService+Dlc",
        };

        /// <summary>The keywords the framework's registrations give DLCs, by class: the ident manager's context providers
        /// under the context provider GUID whose contexts they give (021's ClientContextHandling finds a provider by it; the
        /// GUIDs of 035's StringDefs.IdentManagerContextProviderGuids, each the one the provider's context carries); the compiler
        /// factories (ICompilerPlugIn) under the entity type they compile, by which 012's compilation service factory picks
        /// the one for a compile entity (EntityType of 012's DummyCompileEntity, SystemElementCompileEntity).</summary>
        static readonly Dictionary<string, string[]> s_Keywords = new Dictionary<string, string[]>(StringComparer.Ordinal)
        {
            ["Siemens.Welrator.PlcLanguages.BlockLogic.IdentManagerContextProvider"] = new[] { "IdentManagerContextProviderGUID:256E1960-4E24-4683-B45C-42199F207B31" },
            ["Siemens.Welrator.PlcLanguages.VatService.VatIdentManagerContextProvider"] = new[] { "IdentManagerContextProviderGUID:5A17885B-96B9-4BED-89AA-0F1C3A209109" },
            ["Siemens.TechTrace.Device.Plc.Common.TraceIdentManagerContextProvider"] = new[] { "IdentManagerContextProviderGUID:FCC8DA9F-6DF9-4C7B-9CC2-842F8BE29B07" },
            ["Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile.DummyEntityCompilerFactoryDlc"] = new[] { "DummyEntity" },
            ["Siemens.Welrator.Lang.BlockHandling.DOL.Compile.SystemElementCompilerFactory"] = new[] { "SystemElement" },
        };

        sealed class MetaInfo : IDlcMetaInfo
        {
            public MetaInfo(string serviceId, string className)
            {
                ServiceId = serviceId;
                ClassName = className;
            }

            public string ServiceId { get; }

            public string ClassName { get; }

            /// <summary>The start reads no registrations: a DLC may run in any environment.</summary>
            public DlcAllowedEnvironmentInfo AllowedEnvironmentInfo { get; } = new DlcAllowedEnvironmentInfo(null);

            /// <summary>The start has the project's scope alone.</summary>
            public bool IsValidForAutoloadByScope(IWorkingContext context) => context != null;

            public string DlcVersion => null;

            /// <summary>The start reads no registrations: it knows the keywords of <see cref="s_Keywords"/> alone.</summary>
            public IEnumerable<string> KeywordsEnumerable => s_Keywords.TryGetValue(ClassName, out string[] keywords) ? keywords : Enumerable.Empty<string>();

            /// <summary>The start keeps one instance per service id.</summary>
            public DlcMode Mode => DlcMode.Singleton;
        }

        /// <summary>The classes that can be loaded: those of the parts and of the framework stand-ins (those that implement a
        /// part's interface stand in the start).</summary>
        static IEnumerable<Type> Classes()
        {
            return Host.Parts.Concat(new[] { typeof(DlcServiceIdAttribute).Assembly, typeof(Dlc).Assembly }).SelectMany(a =>
            {
                try
                {
                    return a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    return e.Types.Where(t => t != null);
                }
            }).Where(t => Host.Loads(t) && t.IsClass && !t.IsAbstract);
        }
    }
}
