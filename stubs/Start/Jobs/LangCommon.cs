// Jobs of the PLC languages' common part (part 013): its DLCs as the start creates and attaches them,
// its notification services delivering the changes made to objects of the open project's context
// (objects of the PLC languages' model, part 029), and its command target.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.Localization.TextsToolWindow;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.Common.Notification.CoreObject;
using Siemens.Welrator.Lang.Model.Blocks;
using Start.Entries;

namespace Start.Jobs
{
    static class LangCommon
    {
        static readonly Assembly s_Model = typeof(CodeBlockData).Assembly;

        [Job("lang-dlcs", "[unload] - the part's DLCs that the start created and attached, and what each serves; with unload each is then unloaded (detached) and asked again")]
        static string Dlcs(string[] args)
        {
            var lines = new List<string>();
            IDlc[] dlcs = Host.Entries.Keys.Where(t => t.Assembly == typeof(DlcIds).Assembly && typeof(IDlc).IsAssignableFrom(t))
                .OrderBy(t => t.Name).Select(t => (IDlc)Dlc.Load(t.FullName)).ToArray();
            foreach (IDlc dlc in dlcs)
            {
                lines.Add($"{dlc.GetType().Name}: working context {(dlc.WorkingContext == Dlc.WorkingContext ? "the project's" : "none")}, unload {dlc.CanUnload}, serves {Serve(dlc)}");
            }
            if (args.FirstOrDefault() == "unload")
            {
                foreach (IDlc dlc in dlcs)
                {
                    Dlc.Unload(dlc);
                    lines.Add($"{dlc.GetType().Name} unloaded, serves {Serve(dlc)}");
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>What a DLC of the part gives when asked for its service.</summary>
        static string Serve(IDlc dlc)
        {
            try
            {
                switch (dlc)
                {
                    case INotificationServiceFactory factory:
                        ICoreObjectLifetimeNotificationService service = factory.GetCoreObjectLifetimeNotificationService(new[] { CodeBlockData.TypeId, CompileUnitData.TypeId });
                        bool same = service == factory.GetCoreObjectLifetimeNotificationService(new[] { CompileUnitData.TypeId, CodeBlockData.TypeId });
                        return $"{service.GetType().Name} ({(same ? "one" : "another")} for the same types in another order)";
                    case IMetaNotificationBrokerFactory brokers:
                        return brokers.GetInstance().GetType().Name;
                    case ITextsToolWindowTextProvider texts:
                        return $"{texts.GetTextsForSelectedBrowsables(new GetTextsForSelectedBrowsablesParams()).Count} texts";
                    case ICommandTarget target:
                        return $"commands ({target.GetType().Name})";
                    default:
                        return "nothing";
                }
            }
            catch (Exception e)
            {
                return $"{e.GetType().Name}: {e.Message}";
            }
        }

        [Job("lang-notify", "STEP... - subscribes and changes objects of the project's context in the order given and prints, for each step, the notifications it gave. "
            + "Subscriptions (#1, #2 ... in order): lifetime:TYPE,... (creations and deletions, through the notification service factory) | "
            + "meta:TYPE,...[:created][:deleted][:attributes=SET|*][:links=CLASS.RELATION][:ids=NAME,...][:related=NAME.CLASS.RELATION] (through the meta notification broker; ids and related filter deletions) | "
            + "hold:TYPE,... (holds the write notifications of exactly these types until the end, then lets them go). "
            + "Changes: NAME=TYPE[<PARENT.CLASS.RELATION] creates (linked from PARENT) | NAME.SET.ATTRIBUTE=VALUE writes | -NAME deletes. "
            + "TYPE, CLASS are type classes of the model (e.g. CodeBlockData), SET its attribute sets (e.g. IGenericInterfaceData)")]
        static string Notify(string[] args)
        {
            return new NotifyRun().Run(args);
        }

        sealed class NotifyRun
        {
            readonly ICoreContext m_Context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            readonly IMetaNotificationBroker m_Broker = ((IMetaNotificationBrokerFactory)Dlc.Load(DlcIds.MetaNotificationBrokerFactory)).GetInstance();
            readonly Dictionary<string, ICoreObject> m_Objects = new Dictionary<string, ICoreObject>();
            readonly Dictionary<RelationId, string> m_Relations = new Dictionary<RelationId, string>();
            readonly List<string> m_Received = new List<string>();
            readonly List<System.Action> m_Ends = new List<System.Action>();
            int m_Subscriptions;
            // The object being created: its notifications come before it has its name.
            string m_Creating;

            internal string Run(string[] steps)
            {
                var lines = new List<string>();
                try
                {
                    foreach (string step in steps)
                    {
                        Step(step);
                        lines.Add($"{step}: {(m_Received.Count == 0 ? "no notification" : string.Join("; ", m_Received))}");
                        m_Received.Clear();
                    }
                }
                finally
                {
                    foreach (System.Action end in m_Ends.AsEnumerable().Reverse())
                    {
                        end();
                    }
                }
                if (m_Received.Count > 0)
                {
                    lines.Add($"held until the end: {string.Join("; ", m_Received)}");
                }
                return string.Join(Environment.NewLine, lines);
            }

            void Step(string step)
            {
                string[] parts = step.Split(':');
                switch (parts[0])
                {
                    case "lifetime":
                        var factory = (INotificationServiceFactory)Dlc.Load(DlcIds.NotificationServiceFactory);
                        ICoreObjectLifetimeSubscription lifetime = factory.GetCoreObjectLifetimeNotificationService(Types(parts[1]))
                            .CreateSubscription(NotificationType.Writes).NotifyCreation().NotifyDeletion();
                        lifetime.Subscribe(Callback(++m_Subscriptions));
                        m_Ends.Add(lifetime.Unsubscribe);
                        return;
                    case "meta":
                        Meta(parts);
                        return;
                    case "hold":
                        ISuspendedNotification held = m_Broker.SuspendWriteNotificationWorkaround(Types(parts[1]));
                        m_Ends.Add(() =>
                        {
                            held.AllowNotification();
                            held.Dispose();
                        });
                        return;
                }
                if (step.StartsWith("-"))
                {
                    Object(step.Substring(1)).Delete();
                    return;
                }
                int equals = step.IndexOf('=');
                string[] target = equals > 0 ? step.Substring(0, equals).Split('.') : new string[0];
                if (target.Length == 1)
                {
                    Create(target[0], step.Substring(equals + 1));
                }
                else if (target.Length == 3)
                {
                    Type set = Find(target[1], t => t.IsInterface && typeof(IAttributeSet).IsAssignableFrom(t));
                    PropertyInfo attribute = set.GetProperty(target[2]) ?? throw new ArgumentException($"{set.Name} has no attribute '{target[2]}'");
                    attribute.SetValue(Object(target[0]).GetAttributeSet(set), ModelValues.Parse(step.Substring(equals + 1), attribute.PropertyType));
                }
                else
                {
                    throw new ArgumentException($"no step '{step}'");
                }
            }

            void Create(string name, string what)
            {
                string[] linked = what.Split('<');
                if (m_Objects.ContainsKey(name))
                {
                    throw new ArgumentException($"'{name}' stands already");
                }
                var createParams = new CreateParams();
                ICoreObject parent = null;
                if (linked.Length > 1)
                {
                    int dot = linked[1].IndexOf('.');
                    parent = Object(linked[1].Substring(0, dot));
                    createParams.ChildRelationId = Relation(linked[1].Substring(dot + 1));
                }
                m_Creating = name;
                m_Objects.Add(name, m_Context.CreateObject(TypeOf(linked[0]), parent, createParams));
                m_Creating = null;
            }

            void Meta(string[] parts)
            {
                int number = ++m_Subscriptions;
                IInstanceFilter filter = ObjectIdFilter.AnyInstance;
                var options = parts.Skip(2).Select(p => p.Split(new[] { '=' }, 2)).ToArray();
                string[] ids = options.FirstOrDefault(o => o[0] == "ids")?[1].Split(',');
                string related = options.FirstOrDefault(o => o[0] == "related")?[1];
                ICoreObjectLookup lookup = CoreObjectLookup.Create(m_Context.LookupInstance, m_Context.LookupInstance);
                if (ids != null)
                {
                    filter = ObjectIdFilter.CreateValidByObjectId(ids.Select(id => Object(id).Id).ToArray());
                }
                else if (related != null)
                {
                    int dot = related.IndexOf('.');
                    ICoreObject parent = Object(related.Substring(0, dot));
                    filter = RelationFilter.Create(m_Broker, lookup, new ObjectDescriptor(parent.Id, new[] { parent.GetObjectType().Id }), Relation(related.Substring(dot + 1)));
                }
                filter.Init();
                Action<ICoreObjectNotifications> callback = Callback(number);
                var descriptor = new MetaDescriptor(() => new CoreObjectMetaNotification(() => CoreObjectNotifications.Create(lookup, NotificationType.Writes), callback),
                    NotificationType.Writes, Types(parts[1]), filter);
                foreach (string[] option in options)
                {
                    switch (option[0])
                    {
                        case "created": descriptor.AddCreated(); break;
                        case "deleted": descriptor.AddDeleted(); break;
                        case "links": descriptor.AddLink(Relation(option[1])); break;
                        case "attributes":
                            descriptor.AddAttributeDescription(option[1] == "*" ? AttributeDescriptor.AnyOfAny
                                : AttributeDescriptor.AnyOfAttributeSet(AttributeSetInfo.Of(Find(option[1], t => t.IsInterface && typeof(IAttributeSet).IsAssignableFrom(t)))));
                            break;
                        case "ids":
                        case "related":
                            break;
                        default: throw new ArgumentException($"no subscription option '{option[0]}'");
                    }
                }
                IMetaSubscription subscription = m_Broker.Subscribe(descriptor);
                m_Ends.Add(() =>
                {
                    m_Broker.Unsubscribe(subscription);
                    filter.Release();
                });
            }

            Action<ICoreObjectNotifications> Callback(int subscription)
            {
                return notifications =>
                {
                    foreach (ICoreObjectNotification change in notifications.ObjectChanges)
                    {
                        var what = new List<string>();
                        if (change.Changes.ObjectCreated)
                        {
                            what.Add("created");
                        }
                        if (change.Changes.ObjectDeleted)
                        {
                            what.Add("deleted");
                        }
                        what.AddRange(change.Changes.Attributes.Select(a => $"attribute {a.AttributeName}"));
                        what.AddRange(change.Changes.Relations.Select(l => $"link {(l.IsAdded ? "+" : "-")}{Name(l.Relation.Id)} {Name(l.LinkDestination)}"));
                        m_Received.Add($"#{subscription} {Name(change.ChangedObject)} {string.Join(", ", what)}");
                    }
                };
            }

            ICoreObject Object(string name)
            {
                return m_Objects.TryGetValue(name, out ICoreObject coreObject) ? coreObject : throw new ArgumentException($"no object '{name}'");
            }

            string Name(ICoreObject coreObject)
            {
                return m_Objects.FirstOrDefault(o => o.Value == coreObject).Key ?? m_Creating;
            }

            string Name(RelationId relation)
            {
                return m_Relations.TryGetValue(relation, out string name) ? name : relation.ToString();
            }

            IEnumerable<TypeId> Types(string names)
            {
                return names.Split(',').Select(TypeOf).ToArray();
            }

            static TypeId TypeOf(string name)
            {
                return (TypeId)Find(name, t => t.IsSealed && t.GetField("TypeId") != null).GetField("TypeId").GetValue(null);
            }

            /// <summary>A relation named CLASS.RELATION, a field of a type class of the model.</summary>
            RelationId Relation(string name)
            {
                int dot = name.LastIndexOf('.');
                FieldInfo field = dot > 0 ? Find(name.Substring(0, dot), t => t.IsSealed).GetField(name.Substring(dot + 1)) : null;
                if (field?.FieldType != typeof(RelationId))
                {
                    throw new ArgumentException($"no relation '{name}'");
                }
                var relation = (RelationId)field.GetValue(null);
                m_Relations[relation] = name;
                return relation;
            }
        }

        [Job("lang-command", "COMMANDID... - hands each command to the command targets of the loaded parts (the PLC-languages group's aside) as the framework's command processor does: each target it is routed to (the target its id names, else the others) updates the command's UI state, the first of those that claim it that is responsible executes it")]
        static string Command(string[] args)
        {
            // The PLC-languages group's targets (e.g. 006's instruction card's column header switch) claim every command they are
            // handed, as the framework routes them only the commands registered for them; this job routes none to them. So with the
            // RSE's target (048), which the framework hands only its Rse.* commands and which updates no command's UI (NotSupportedException),
            // and the safety group's (063's hardware target reads the selection of the one command the framework routes to it).
            ICommandTarget[] targets = Host.Entries.Keys.Where(t => typeof(ICommandTarget).IsAssignableFrom(t) && t.Assembly.GetName().Name != "LangGroup"
                && t.Assembly.GetName().Name != "SafetyGroup"
                && t.Assembly.GetName().Name != "048_SiemensWelratorRSELogic").OrderBy(t => t.FullName)
                .Select(t => Dlc.Load(t.FullName) as ICommandTarget ?? (ICommandTarget)Host.Entries[t]).ToArray();
            // The command processor resolves a command id that is a target's DLC id (its class name) to that target, as the parts
            // declare such ids (their ...CommandId constants, e.g. 002's security wizard command): that target gets no other command.
            var named = new HashSet<string>(targets.Select(t => t.GetType().Assembly).Distinct().SelectMany(Host.Types)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => f.IsLiteral && f.Name.EndsWith("CommandId", StringComparison.Ordinal)).Select(f => f.GetRawConstantValue() as string)
                .Intersect(targets.Select(t => t.GetType().FullName)));
            return string.Join(Environment.NewLine, args.Select(id =>
            {
                var command = new Command(id);
                var ui = new CommandUIUpdate();
                // As the framework routes a command only to the targets registered for it (the target its id names, else the
                // others), only a target that claims the command's UI is asked to execute it.
                ICommandTarget[] claiming = targets.Where(t => named.Contains(id) ? t.GetType().FullName == id : !named.Contains(t.GetType().FullName))
                    .Where(t => t.UpdateCommandUI(command, ui)).ToArray();
                int updated = claiming.Length;
                ICommandTarget target = claiming.FirstOrDefault(t => t.IsResponsible(command));
                string executed = target == null ? "no target responsible" : $"{target.GetType().Name} executed it: {target.Execute(command).ReturnCode}, undo {target.GetUndoBehavior(command)}";
                return $"{id}: UI updated by {updated} target(s), {(ui.Enabled ? "enabled" : "disabled")}; {executed}";
            }));
        }

        static Type Find(string name, Func<Type, bool> kind)
        {
            Type[] types = s_Model.GetTypes().Where(t => (t.Name == name || t.FullName == name) && kind(t)).ToArray();
            if (types.Length != 1)
            {
                throw new ArgumentException(types.Length == 0 ? $"no '{name}' in the model" : $"'{name}' stands more than once in the model; give its full name");
            }
            return types[0];
        }
    }
}
