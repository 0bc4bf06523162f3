// Job of the technology objects' multi-instance support (part 038 of the group LangGroup): the TO proxies of a function
// block, through 038's MultiInstanceService (loaded as 036's create hook loads it, the project manager's open giving it
// its proxy creator), its proxy factory (TOProxyFactory, its DAC and DOL factories), its event handling and its checks
// (MultiInstanceChecks' MultiInstanceCheckBlock and MultiInstanceCheckTOProxy).
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.CheckRepair;
using Siemens.Automation.ObjectFrame.ConsistencyService;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.Lang.Model.Blocks;
using LangGroup::Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.Common.BlockInterface;
using AccessPath = LangGroup::Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;
using LangGroup::Siemens.Welrator.Lang.BlockInterface.Common;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic;
using LangGroup::Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using LangGroup::Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using LangGroup::Siemens.Welrator.Tech.MultiInstanceSupport;
using LangGroup::Siemens.Welrator.Tech.MultiInstanceSupport.DAC;
using LangGroup::Siemens.Welrator.Tech.MultiInstanceSupport.DACPrivate;
using LangGroup::Siemens.Welrator.Tech.MultiInstanceSupport.DOL;
using LangGroup::Siemens.Welrator.Tech.MultiInstanceSupport.DOLExternal;
using LangGroup::Siemens.Welrator.Tech.MultiInstanceSupport.DOLInternal;
using LangGroup::Siemens.Welrator.Tech.MultiInstanceSupport.UILPrivate;
using Start.Entries;

namespace Start.Jobs
{
    static class LangMultiInstance
    {
        /// <summary>The id 036's create hooks load the service by (InternalUtilities.ExecuteNotOfficiallyRegisteredCreateHooks).</summary>
        const string ServiceId = "Siemens.Welrator.Tech.MultiInstanceSupport.DOL.MultiInstanceService";

        const string BlockInterfaceService = "BlockInterface.Factory";

        [Job("to-proxies", "NAME[:SUBTYPE] [[-]MEMBER=TOSUBTYPE[@MAJOR.MINOR]]... [delete:MEMBER]... - loads 038's multi-instance service as 036's create hook "
            + "does and opens a project in the project manager (the service makes its TO proxy creator then); makes the function block FB1 NAME (of the block "
            + "SUBTYPE, default FB) under PLC_1 with its block logic and block interface and runs its create hooks (036's ExecuteCreateHook: the one the compiler "
            + "description registers, then the multi-instance service's); gives the block the TO proxies a project stores, each of a multi-instance MEMBER (a name path, e.g. Axes.Axis_1) "
            + "of the TO TOSUBTYPE (e.g. FB.TO.SpeedAxis), its data written by 038's DAC, in the older version MAJOR.MINOR (0.1) where given, with a leading - "
            + "no longer linked to its block; lists them as 038's proxy factory's business logic reads them (name, subtype, version state, access path, member), "
            + "runs the checks 038's MultiInstanceChecks registers on the block and each proxy, and has the block interface's event broker report the deletion "
            + "of each MEMBER given (the deleted-member events the service raises, the proxies left); a step the program refuses prints its refusal")]
        static string Proxies(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: to-proxies NAME[:SUBTYPE] [[-]MEMBER=TOSUBTYPE[@MAJOR.MINOR]]... [delete:MEMBER]...");
            }
            var lines = new List<string>();
            var persistence = (ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence");
            ICoreContext context = persistence.ProjectContext;
            var made = new List<ICoreObject>();
            ITiaProject project = null;
            try
            {
                // The framework's project manager, which the service subscribes to in its post-attach.
                var projects = (TiaProjectManager)Dlc.Load("Siemens.Automation.ProjectManager.TiaProjectManager");
                var service = Dlc.Load(ServiceId) as IInterfaceEditorChanges;
                lines.Add(service == null ? $"service: not loaded: {Failed(ServiceId)}" : $"service: {service.GetType().Name} attached");
                lines.Add($"  under ConstantStrings.MultiInstanceServiceId: DLC manager {Dlc.Load(ConstantStrings.MultiInstanceServiceId)?.GetType().Name ?? "none"}, resolver "
                    + $"{Dlc.WorkingContext.DlcResolver.Get<IInterfaceEditorChanges>(ConstantStrings.MultiInstanceServiceId)?.GetType().Name ?? "none"}");
                try
                {
                    project = projects.Open("Project1", System.IO.Path.GetTempPath());
                    lines.Add("project opened: the service made its proxy creator");
                }
                catch (Exception e)
                {
                    project = projects.OpenedProjects.Last();
                    lines.Add($"project opened: the service's proxy creator refused: {Describe(e)}");
                }

                ICoreObject plc = LangEditors.NewTarget(context);
                made.Add(plc);
                string[] name = args[0].Split(new[] { ':' }, 2);
                ICoreObject fb = LangBlocks.Blocks(context, plc, "FB1=" + name[0]).GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>().Single();
                // A function block the program makes has its block's subtype, FB where no other is given.
                ((ICoreAttributes)fb.GetAttributeSet(typeof(ICoreAttributes))).Subtype = name.Length > 1 ? name[1] : "FB";
                var interfaces = (IBusinessLogicObjectFactory)Dlc.Load(BlockInterfaceService);
                int interfaceCookie = CoreContext.BusinessLogicCookie(BlockInterfaceService);
                ((IBusinessLogicConnector)fb).SetBusinessLogic(interfaceCookie, interfaces.CreateBusinessLogicObject(fb, interfaceCookie));
                var block = (IBlock)fb.GetIECPLObject();
                lines.Add(Step($"create hooks of {block.Name}", () => $"registered hook applied {block.ExecuteCreateHook(HookingContext.New)}, TO proxies {fb.GetTOProxies().Count}"));

                // The proxies as the project's store holds them: their business logic is the one 038's proxy factory makes.
                // The factory's constructor takes the DAC, DOL and UIL factories, which the framework hands in by their DLC ids.
                var dacs = (ITOProxyDACFactory)Dlc.Load(IdOf(typeof(TOProxyDACFactory)));
                var factory = (IBusinessLogicObjectFactory)new TOProxyFactory(persistence, dacs, (ITOProxyDOLFactory)Dlc.Load(IdOf(typeof(TOProxyDOLFactory))),
                    (ITOProxyUILFactory)Dlc.Load(IdOf(typeof(LangGroup::Siemens.Welrator.Tech.MultiInstanceSupport.UIL.TOProxyUILFactory))));
                int proxyCookie = CoreContext.BusinessLogicCookie(IdOf(typeof(TOProxyFactory)));
                var deletes = new List<string>();
                foreach (string arg in args.Skip(1))
                {
                    if (arg.StartsWith("delete:", StringComparison.Ordinal))
                    {
                        deletes.Add(arg.Substring("delete:".Length));
                        continue;
                    }
                    string[] fields = arg.TrimStart('-').Split('=', '@');
                    if (fields.Length < 2 || fields.Length > 3)
                    {
                        throw new ArgumentException($"a proxy is [-]MEMBER=TOSUBTYPE[@MAJOR.MINOR]: {arg}");
                    }
                    ICoreObject proxy = TechnologicalDataBlockProxyData.CreateInstance(context, fb);
                    ((IBusinessLogicConnector)proxy).SetBusinessLogic(proxyCookie, factory.CreateBusinessLogicObject(proxy, proxyCookie));
                    ((ICoreAttributes)proxy.GetAttributeSet(typeof(ICoreAttributes))).Name = fields[0];
                    ITOProxyDAC dac = dacs.Create(proxy);
                    dac.SubType = fields[1];
                    dac.AccessPath = new AccessPath(fields[0].Split('.').Select(name => new AccessPathPart(name, null)).ToList());
                    if (fields.Length == 3)
                    {
                        // The data of the version given: two bytes of version, then the path, its parts separated by '"' in the older version 0.1.
                        byte[] data = ((ITOProxyData)proxy.GetAttributeSet(typeof(ITOProxyData))).Data.ReadToArray();
                        string[] version = fields[2].Split('.');
                        data[0] = byte.Parse(version[0]);
                        data[1] = byte.Parse(version[1]);
                        for (int i = 2; data[0] == 0 && data[1] == 1 && i < data.Length; i += 2)
                        {
                            data[i] = data[i] == (byte)'\r' && data[i + 1] == 0 ? (byte)'"' : data[i];
                        }
                        ((ITOProxyData)proxy.GetAttributeSet(typeof(ITOProxyData))).Data = new CoreBlob(data);
                    }
                    if (!arg.StartsWith("-", StringComparison.Ordinal))
                    {
                        fb.AddLink(TechnologicalDataBlockProxyData.InRelations.TOProxy, proxy);
                        proxy.AddLink(TechnologicalDataBlockProxyData.TOProxySource, fb);
                    }
                    made.Add(proxy);
                }
                List(fb, made.Skip(1), lines);

                // 038's checks as the consistency service runs them: each registered check on the objects of its types.
                var checks = ((ICheckRegistration)Dlc.Load("Siemens.Welrator.Tech.MultiInstanceSupport.DOL.MultiInstanceChecks")).GetChecks().Cast<ICoreObjectCheck>().ToList();
                foreach (ICoreObject checkedObject in new[] { fb }.Concat(made.Skip(1)))
                {
                    foreach (ICoreObjectCheck check in checks.Where(c => c.ConsideredObjectTypes.Contains(checkedObject.GetObjectType().Id)))
                    {
                        var result = new Result();
                        lines.Add(Step($"check {check.GetType().Name} of {checkedObject.GetName()}", () =>
                        {
                            check.Check(checkedObject, result);
                            return result.Findings.Count == 0 ? "no findings" : string.Join(Environment.NewLine + "    ", new[] { $"{result.Findings.Count} findings" }.Concat(result.Findings));
                        }));
                    }
                }

                if (deletes.Count > 0 && service != null)
                {
                    TOProxyMemberDeletedEventHandler deleted = (sender, e) => lines.Add($"  deleted-member event: {e.IecplObject.Name}, member {e.MemberID}");
                    service.TOProxyMemberDeleted += deleted;
                    try
                    {
                        // As the interface reports a top-level member's line deleted (010's XmlPartLine): the member's id, its name.
                        var declaration = (IDeclaration)block.BlockInterface;
                        uint id = 0;
                        foreach (string member in deletes)
                        {
                            lines.Add(Step($"delete {member}", () =>
                            {
                                declaration.EventBroker.RaiseDeletedEvent(new DeletedEventArgsEx(declaration, MemberID.Root, new MemberID(++id), member));
                                return "reported";
                            }));
                        }
                    }
                    finally
                    {
                        service.TOProxyMemberDeleted -= deleted;
                    }
                    List(fb, made.Skip(1).Where(p => !p.IsDeleted), lines);
                }
            }
            finally
            {
                try
                {
                    project?.Close(null);
                }
                catch (Exception e)
                {
                    lines.Add($"project closed: refused: {Describe(e)}");
                }
                context.DeleteObjects(made.Where(o => !o.IsDeleted).Reverse().ToList());
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>The block's TO proxies (TOProxy.GetTOProxies) and those not linked to it, as their business logic gives them.</summary>
        static void List(ICoreObject block, IEnumerable<ICoreObject> proxies, List<string> lines)
        {
            ICoreObjectCollection linked = block.GetTOProxies();
            lines.Add($"TO proxies of {block.GetName()}: {linked.Count}");
            foreach (ICoreObject proxy in proxies)
            {
                var dol = (ITOProxyDOL)proxy.GetService(typeof(ITOProxy));
                byte major = 0, minor = 0;
                string version = Step("version", () => $"{dol.GetTOProxyVersion(ref major, ref minor)} ({major}.{minor})");
                lines.Add($"  {proxy.GetName()}{(linked.Cast<ICoreObject>().Contains(proxy) ? "" : " (not linked)")}: subtype {dol.SubType}, {version}, "
                    + Step("access path", () => ((ITOProxy)dol).AccessPath.ToString()) + ", " + Step("member", () => ((ITOProxy)dol).Member?.Name ?? "none"));
            }
        }

        static string Step(string what, Func<string> step)
        {
            try
            {
                return $"{what}: {step()}";
            }
            catch (Exception e)
            {
                return $"{what}: refused: {Describe(e)}";
            }
        }

        static string Describe(Exception e)
        {
            while ((e is System.Reflection.TargetInvocationException || e is TypeInitializationException) && e.InnerException != null)
            {
                e = e.InnerException;
            }
            System.Reflection.MethodBase where = new System.Diagnostics.StackTrace(e).GetFrames()?.FirstOrDefault()?.GetMethod();
            return $"{e.GetType().Name}: {e.Message}{(where == null ? "" : $" (in {where.DeclaringType?.Name}.{where.Name})")}";
        }

        /// <summary>The service id a DLC class carries.</summary>
        static string IdOf(Type dlc) => ((DlcServiceIdAttribute)Attribute.GetCustomAttribute(dlc, typeof(DlcServiceIdAttribute))).ServiceId;

        static string Failed(string id) => Dlc.Failed.TryGetValue(id, out Exception e) ? Describe(e) : "no such DLC";

        /// <summary>The consistency service's result of a check: its errors and warnings as the check reports them.</summary>
        sealed class Result : IResult
        {
            public List<string> Findings { get; } = new List<string>();

            public void AddError(string id, string text) => Findings.Add($"error {id} {text}");

            public void AddWarning(string id, string text) => Findings.Add($"warning {id} {text}");
        }
    }
}
