// Jobs of the safety OPC UA part (067): the structure check service, as the OPC UA consistency checks
// load it, checks an OPC UA structured data type as safety or non-safety data; a provider's and a consumer's
// methods made on the F-CPU PLC_1 (067's ServerService, ClientService, ProviderCommandTarget) from a server's
// node set of safety providers, and 067's consistency checks run on them, a failing check's message printed.
extern alias SafetyGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SafetyGroup::OpcUa.Itf.Interfaces.PublicDomainObjects;
using SafetyGroup::Siemens.Welrator.OpcUa.Base.Types;
using SafetyGroup::Siemens.Welrator.OpcUa.Base.Types.UaDataTypeMapper;
using SafetyGroup::Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using SafetyGroup::Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions;
using SafetyGroup::Siemens.Welrator.Safety.Interface;
using SafetyGroup::Siemens.Welrator.Safety.Interface.FOM;
using SafetyGroup::Siemens.Welrator.Safety.Interface.KnowHow;
using SafetyGroup::Siemens.Welrator.Safety.OpcUa.Base;
using SafetyGroup::Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using SafetyGroup::Siemens.Welrator.Safety.OpcUa.Client;
using SafetyGroup::Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck;
using SafetyGroup::Siemens.Welrator.Safety.OpcUa.Server;
using SafetyGroup::Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Automation.Basics;
using Argument = SafetyGroup::Siemens.Welrator.OpcUa.Base.Types.Argument;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Start.Entries;

namespace Start.Jobs
{
    static class SafetyOpcUa
    {
        [Job("safety-opcua-check", "safety|nonsafety TYPE,TYPE... - checks an OPC UA structure of fields of the built-in types TYPE (Boolean, SByte, Byte, Int16, UInt16, Int32, UInt32, Int64, UInt64, Float, Double, String, DateTime, Enumeration; TYPE[N] an array of N) as safety or non-safety data with the structure check service")]
        static string Check(string[] args)
        {
            var structure = new OpcUaStructuredDataType();
            foreach (string type in args[1].Split(','))
            {
                Match match = Regex.Match(type, @"^(\w+)(?:\[(\d+)\])?$");
                var id = (OpcUaTypeId)Enum.Parse(typeof(OpcUaTypeId), match.Groups[1].Value);
                var field = new OpcUaStructuredDataType { ParameterName = "F" + (structure.Children.Count + 1), RuntimeTypeId = NodeId.StandardNumericId((uint)id) };
                if (match.Groups[2].Success)
                {
                    field.ArrayDimensions.Add(uint.Parse(match.Groups[2].Value));
                }
                structure.Children.Add(field);
            }
            // The OPC UA consistency checks load the service under this id (067's ServerCheckFactory).
            var service = (IStructureCheckService)Dlc.Load("Siemens.Simatic.Safety.OpcUa.Base.ConsistencyCheck.StructureCheckService");
            bool valid;
            switch (args[0])
            {
                case "safety":
                    valid = service.IsValidAsSafetyData(structure);
                    break;
                case "nonsafety":
                    valid = service.IsValidAsNonSafetyData(structure);
                    break;
                default:
                    throw new ArgumentException($"'{args[0]}' is neither safety nor nonsafety");
            }
            return string.Join(Environment.NewLine, structure.Children
                .Select(f => $"{f.ParameterName}: {(OpcUaTypeId)(uint)f.RuntimeTypeId.Value} {f.RuntimeTypeId}" + (f.IsArray ? $" array[{f.ArrayDimensions[0]}]" : ""))
                .Concat(new[] { $"valid as {args[0]} data: {valid}" }));
        }

        const string SafetyUri = "http://opcfoundation.org/UA/Safety";

        /// <summary>
        /// A server's node set with a safety provider (an object of the safety provider type, ns=1;i=1003) for each NAME=ID: its
        /// Parameters (SafetyProviderIDConfigured ID, SafetyBaseIDConfigured, SafetyStructureIdentifier NAME) and the methods ReadSafetyData
        /// and ReadSafetyDiagnostics with the structures OutSafetyData (Boolean, Int16) and OutNonSafetyData (Int32) as output arguments.
        /// </summary>
        static List<UaObject> ServerNodes(string[] args)
        {
            var nodes = new UaNodeSet();
            nodes.GlobalNamespaces.Add("http://opcfoundation.org/UA/");
            nodes.GlobalNamespaces.Add(SafetyUri);
            nodes.GlobalNamespaces.Add("urn:PLC_1:OPCUA");
            int next = 1;
            NodeId Id() => new NodeId(NodeId.IdentifierType.Numeric, 2, 2, (uint)next++);
            new UaNode(nodes, new NodeId(NodeId.IdentifierType.Numeric, 1, 1, 1003u), new QualifiedName(1, "SafetyProviderType"));
            foreach (uint builtIn in new uint[] { 1, 4, 6, 22 })
            {
                new UaDataType(nodes, NodeId.StandardNumericId(builtIn), new QualifiedName(0, ((OpcUaTypeId)builtIn).ToString()));
            }
            UaDataType Structure(string name, params (string Name, uint Type)[] fields)
            {
                var type = new UaDataType(nodes, Id(), new QualifiedName(2, name)) { SuperNodeId = NodeId.StandardNumericId(22), Definition = new UaDataTypeDefinition() };
                foreach (var field in fields)
                {
                    type.Definition.Fields.Add(new UaStructField(nodes, field.Name, NodeId.StandardNumericId(field.Type)));
                }
                return type;
            }
            UaDataType safetyData = Structure("SafetyData", ("Stop", 1), ("Speed", 4));
            UaDataType nonSafetyData = Structure("NonSafetyData", ("Count", 6));
            T Child<T>(UaNode parent, NodeId reference, T child) where T : UaInstance
            {
                parent.References.Add(new UaReference(reference, child.NodeId));
                child.UaParentId = parent.NodeId;
                return child;
            }
            var providers = new List<UaObject>();
            foreach (string arg in args)
            {
                string[] f = arg.Split('=');
                uint providerId = f.Length == 2 && uint.TryParse(f[1], out uint id) ? id : throw new ArgumentException($"'{arg}' is no NAME=ID");
                var provider = new UaObject(nodes, Id(), new QualifiedName(2, f[0])) { FilterId = "PLC_1" };
                provider.References.Add(new UaReference(UaReference.HasTypeDefinition, new NodeId(NodeId.IdentifierType.Numeric, 1, 1, 1003u)));
                UaObject parameters = Child(provider, UaReference.HasComponent, new UaObject(nodes, Id(), new QualifiedName(1, "Parameters")));
                foreach (var (name, value) in new (string, Variant)[]
                {
                    ("SafetyProviderIDConfigured", new Variant(Variant.BuiltInType.UInt32, false, providerId)),
                    ("SafetyBaseIDConfigured", new Variant(Variant.BuiltInType.Guid, false, Guid.Empty)),
                    ("SafetyStructureIdentifier", new Variant(Variant.BuiltInType.String, false, f[0] + "Data")),
                })
                {
                    Child(parameters, UaReference.HasProperty, new UaVariable(nodes, Id(), new QualifiedName(1, name))).AddValue(value);
                }
                foreach (string method in new[] { "ReadSafetyData", "ReadSafetyDiagnostics" })
                {
                    UaMethod read = Child(provider, UaReference.HasComponent, new UaMethod(nodes, Id(), new QualifiedName(1, method)));
                    UaVariable outputs = Child(read, UaReference.HasProperty, new UaVariable(nodes, Id(), new QualifiedName(0, "OutputArguments")));
                    outputs.AddValue(new Variant(Variant.BuiltInType.String, false, new Argument(nodes, "OutSafetyData", safetyData.NodeId)));
                    outputs.AddValue(new Variant(Variant.BuiltInType.String, false, new Argument(nodes, "OutNonSafetyData", nonSafetyData.NodeId)));
                }
                providers.Add(provider);
            }
            return providers;
        }

        /// <summary>
        /// The F-program's safety system version, set as the F-activation sets it (049's FCpuModelEnvironment): the highest the library
        /// know-how gives for the F-CPU; the frame checks read it.
        /// </summary>
        static string SafetySystemVersion(ICoreObject controller)
        {
            IFCpu fCpu = SafetyFCpu.FCpu(controller);
            var knowHow = (IFailsafeKnowHowFactory)Dlc.Load(Dlcs.FailsafeKnowHowFactory);
            return fCpu.FProgramSettings.SafetySystemVersion = knowHow.LibraryKnowHowPlus.GetHighestAvailableSafetySystemVersion(fCpu);
        }

        /// <summary>The frame checks' result, or that they don't run: they read the F-program's safety system version, which it doesn't hold.</summary>
        static string FrameChecks(ICoreObject controller, Func<OpcUaFeedbackResult> run)
        {
            if (SafetyFCpu.FCpu(controller).FProgramSettings.SafetySystemVersion == null)
            {
                return "not run, the F-program holds no safety system version";
            }
            OpcUaFeedbackResult frame = run();
            return frame.State + Feedback(frame.FeedbackMetas);
        }

        static string Feedback(IEnumerable<OpcUaFeedbackMeta> metas) =>
            string.Concat(metas.Select(m => Environment.NewLine + "  " + OpcFeedback.GetMessage(m.MessageId, m.Parameters.ToArray())));

        [Job("safety-opcua-provider", "NAME=ID... - a safety provider NAME with the provider id ID on the OPC UA server of the F-CPU PLC_1, from its node set: "
            + "067's base service takes its data, the server service creates it on the F-CPU, the provider command target generates its base id "
            + "(S7FP.OpcUa.Provider.CreateBaseId, as the command processor runs it), and the server's consistency check checks each; a failing check prints its message")]
        static string Provider(string[] args)
        {
            var context = new CoreContext { WorkingContext = Dlc.WorkingContext };
            ICoreObject controller = SafetyFCpu.Controller(context, "PLC_1", true);
            SafetyFCpu.ProgramSettings(context, controller);
            var baseService = (IBaseService)Dlc.Load("Siemens.Welrator.Safety.OpcUa.Base.BaseService");
            var lines = new List<string>();
            List<UaObject> nodes = null;
            lines.Add(SafetyFCpu.Step("node set", () => string.Join(", ", (nodes = ServerNodes(args)).Select(n => $"{n.BrowseName.Name} {n.NodeId}"))));
            foreach (UaObject node in nodes ?? new List<UaObject>())
            {
                lines.Add(SafetyFCpu.Step($"{node.BrowseName.Name} created", () =>
                {
                    IFCpu fCpu = SafetyFCpu.FCpu(controller);
                    IFOpcUaProvider provider = baseService.ServerService.CreateProvider(fCpu, baseService.CreateProviderData(node, true));
                    return $"provider id {provider.ProviderId}, base id {provider.BaseId}; "
                        + SafetyFCpu.Run("Siemens.Welrator.Safety.OpcUa.Server.ProviderCommandTarget", "S7FP.OpcUa.Provider.CreateBaseId", controller,
                            new NameObjectCollection { ["ControllerTarget"] = fCpu, ["ProviderNodeId"] = node.NodeId })
                        + $", base id generated: {provider.BaseIdIsGenerated}; providers on PLC_1: {string.Join(" ", fCpu.FOpcUaProviders().Select(p => p.UaNodeId))}";
                }));
            }
            if (nodes?.Count > 0)
            {
                // The server service's check of the F-CPU: its frame checks (the F-CPU's family, firmware and safety system version),
                // then, as 067's core consistency check of the compile runs them, each provider's core checks.
                ISafetyServerConsistencyCheck check = null;
                lines.Add(SafetyFCpu.Step("safety system version", () => SafetySystemVersion(controller)));
                lines.Add(SafetyFCpu.Step("frame checks", () =>
                {
                    check = baseService.ServerService.CreateConsistencyCheck(SafetyFCpu.FCpu(controller));
                    return FrameChecks(controller, () => check.RunFrameCheck(SafetyFCpu.FCpu(controller).FOpcUaProviders(), out _));
                }));
                foreach (IFOpcUaProvider provider in check == null ? Enumerable.Empty<IFOpcUaProvider>() : SafetyFCpu.FCpu(controller).FOpcUaProviders())
                {
                    lines.Add(SafetyFCpu.Step($"{provider.BrowseName} core checks", () =>
                    {
                        OpcUaFeedbackResult result = check.RunSingleCoreChecks(SafetyFCpu.FCpu(controller), provider);
                        return result.State + Feedback(result.FeedbackMetas);
                    }));
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("safety-opcua-consumer", "NAME=ID... - a safety consumer on the F-CPU PLC_1 of each safety provider NAME with the provider id ID of a server's node set: "
            + "067's base service takes the provider's data, the client service creates the consumer, and the client's consistency check runs its frame and single checks; "
            + "a failing check prints its message")]
        static string Consumer(string[] args)
        {
            var context = new CoreContext { WorkingContext = Dlc.WorkingContext };
            ICoreObject controller = SafetyFCpu.Controller(context, "PLC_1", true);
            SafetyFCpu.ProgramSettings(context, controller);
            // Its program blocks with the main OB, as a new controller has them.
            LangBlocks.Blocks(context, controller, "OB1=Main");
            var baseService = (IBaseService)Dlc.Load("Siemens.Welrator.Safety.OpcUa.Base.BaseService");
            var lines = new List<string>();
            List<UaObject> nodes = null;
            lines.Add(SafetyFCpu.Step("server node set", () => string.Join(", ", (nodes = ServerNodes(args)).Select(n => $"{n.BrowseName.Name} {n.NodeId}"))));
            var consumers = new List<IFOpcUaConsumer>();
            foreach (UaObject node in nodes ?? new List<UaObject>())
            {
                lines.Add(SafetyFCpu.Step($"{node.BrowseName.Name} consumer", () =>
                {
                    IFOpcUaConsumer consumer = baseService.ClientService.CreateConsumer(SafetyFCpu.FCpu(controller), baseService.CreateProviderData(node, false), node.BrowseName.Name, null);
                    consumers.Add(consumer);
                    return $"of {consumer.OriginNodeId}, provider id {consumer.ProviderId}";
                }));
            }
            if (consumers.Count > 0)
            {
                // The client factory's check of the F-CPU, as the client service's update of the system interface runs it: its frame
                // checks, then each consumer's single checks.
                ISafetyClientConsistencyCheck check = baseService.ClientService.ClientFactory.CreateConsistencyCheck(SafetyFCpu.FCpu(controller));
                lines.Add(SafetyFCpu.Step("safety system version", () => SafetySystemVersion(controller)));
                lines.Add(SafetyFCpu.Step("frame checks", () => FrameChecks(controller, () => check.RunFrameCheck(consumers, out _))));
                foreach (IFOpcUaConsumer consumer in consumers)
                {
                    lines.Add(SafetyFCpu.Step($"{consumer.ListDataNodeName} single checks", () =>
                        $"passed {check.RunSingleConsumerCheck(consumer, out OpcUaFeedbackResult feedback)}" + Feedback(feedback.FeedbackMetas)));
                }
            }
            return string.Join(Environment.NewLine, lines);
        }
    }
}
