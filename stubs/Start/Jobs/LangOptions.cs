// Jobs of the project options of part 024 (the options the PLC languages keep on the project, stored as
// expando attributes of the project's environment root object): read and set through the part's option
// access factory and its ProjectOption wrapper, on the working context of the part's ProjectOptionProvider DLC
// as the start attached it. And the OPC UA side of 025: the elementary data types of the PLC mapped to OPC UA data
// types by its mapping service DLC, and the argument nodes of a server method as its method exporter makes them.
extern alias LangGroup;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using LangGroup::Siemens.Welrator.Lang.Infrastructure.DACPrivate.ProjectOptions;
using LangGroup::Siemens.Welrator.Lang.Infrastructure.DOL.ProjectOptions;
using System.IO;
using System.Xml;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.OpcUa;
using LangGroup::Siemens.Welrator.OPC;
using LangGroup::Siemens.Welrator.OPC.DataTypeMapping;
using LangGroup::Siemens.Welrator.OPC.ServerMethodHandling;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Start.Entries;
using OptionId = LangGroup::Siemens.Welrator.Lang.Infrastructure.DACPrivate.ProjectOptions.ProjectOptions;

namespace Start.Jobs
{
    static class LangOptions
    {
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>(StringComparer.Ordinal)
        {
            ["bool"] = typeof(bool), ["int"] = typeof(int), ["string"] = typeof(string),
        };

        [Job("project-options", "OPTION[:TYPE][=VALUE]... - for each OPTION (SimulationEnabled, VirtualPlcEnabled, or a number) asks the project option access of 024 for it as TYPE (bool, the default, int or string), sets VALUE where given, and prints the value read back; then the values the ProjectOptionProvider DLC gives")]
        static string ProjectOptions(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: project-options OPTION[:TYPE][=VALUE]...");
            }
            var provider = (ProjectOptionProvider)Dlc.Load(typeof(ProjectOptionProvider).FullName);
            // The project is open: its root object, which holds the options, stands.
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            if (context.EnvironmentRootObject == null)
            {
                context.CreateObject(ProjectData.TypeId, null, null);
            }
            var lines = new List<string>();
            foreach (string arg in args)
            {
                string[] nameValue = arg.Split(new[] { '=' }, 2);
                string[] nameType = nameValue[0].Split(':');
                if (!Enum.TryParse(nameType[0], out OptionId option) || !s_Types.TryGetValue(nameType.Length > 1 ? nameType[1] : "bool", out Type type))
                {
                    throw new ArgumentException($"usage: project-options OPTION[:TYPE][=VALUE]... ('{arg}')");
                }
                MethodInfo run = typeof(LangOptions).GetMethod(nameof(Run), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(type);
                try
                {
                    lines.Add((string)run.Invoke(null, new object[] { provider, option, nameValue.Length > 1 ? nameValue[1] : null }));
                }
                catch (TargetInvocationException e) when (e.InnerException is InvalidOperationException || e.InnerException is ArgumentOutOfRangeException)
                {
                    lines.Add($"{arg} refused: {string.Join("; ", e.InnerException.Message.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))}");
                }
            }
            lines.Add($"provider: SimulationSupported={provider.SimulationSupported.GetValue()} VirtualPlcSupported={provider.VirtualPlcSupported.GetValue()}");
            return string.Join(Environment.NewLine, lines);
        }

        static string Run<T>(ProjectOptionProvider provider, OptionId option, string value)
        {
            var projectOption = new ProjectOption<T>(new ExpandoProjectOptionAccessFactory().GetProjectOptionAccess<T>(provider.WorkingContext, option));
            if (value != null)
            {
                projectOption.SetValue((T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture));
            }
            return $"{projectOption.Name} ({projectOption.Type.Name}) = {projectOption.GetValue()}" + (projectOption.IsReadOnly() ? " (read-only)" : "");
        }

        [Job("opcua-types", "TYPE... - asks the OPC UA data type mapping service DLC of 025 for each PLC data type TYPE (e.g. Int, Date_And_Time) and prints its OPC UA built-in data type node and, where the PLC has one, its own data type node with its description")]
        static string OpcUaTypes(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: opcua-types TYPE...");
            }
            var mapping = (IOpcUaElementaryDataTypeMappingService)Dlc.Load(typeof(OpcUaElementaryDataTypeMappingService).FullName);
            return string.Join(Environment.NewLine, args.Select(type => mapping.GetMappingInfo(type) is IOpcUaDataTypeMappingInfo info
                ? $"{type}: i={info.BuiltInDataType}" + (info.HasMappedWelratorDataType ? $", PLC type i={info.WelratorDataType} '{info.Description}'" : "")
                : $"{type}: no OPC UA data type"));
        }

        [Job("opcua-method-args", "BLOCK Pre|Post|InParameter|OutParameter... - defines the server method of BLOCK on the PLC's node as 025's method exporter does (the method and its declaration node), makes the argument property node of each kind given as the exporter does for a parameter variable (read-write), and prints each as exported")]
        static string OpcUaMethodArguments(string[] args)
        {
            var types = args.Skip(1).Select(arg => Enum.TryParse(arg, out ServerMethodVariableType type) ? type : (ServerMethodVariableType?)null).ToList();
            if (args.Length < 2 || types.Contains(null))
            {
                throw new ArgumentException("usage: opcua-method-args BLOCK Pre|Post|InParameter|OutParameter...");
            }
            // The mapping service DLC sets up the known nodes (the PLC's and the standard ones) the nodes refer to.
            Dlc.Load(typeof(OpcUaElementaryDataTypeMappingService).FullName);
            string plc = OpcConstants.SiemensStandard.Nodes.PLC.ToString();
            string declarationId = (args[0] + "." + OpcConstants.OpcMethods.Method).WithMethodDeclarationPrefix();
            var lines = new List<string>();
            foreach (ServerMethodVariableType type in types.Select(t => t.Value))
            {
                // Each kind is exported on its own: the known nodes (and their export states) start afresh.
                OpcUAKnownNodes.Initialize(new OPCSettings(OpcUAKnownNodes.PlcName));
                var declaration = new OpcUAMethodDeclarationNode(declarationId, plc, null);
                OpcUAKnownNodes.AddUserNode(declaration);
                var method = new OpcUAMethodNode(plc, declaration, null);
                OpcUAKnownNodes.AddUserNode(method);
                if (lines.Count == 0)
                {
                    lines.Add($"method {method.NodeIdLocal}, declaration {declaration.NodeIdLocal}");
                }
                try
                {
                    OpcUAVariableNode node = new UAVariableForMethodArgument().GetNode(plc, type, null, OpcConstants.VariableAccessLevel.ReadWrite);
                    var text = new StringWriter(CultureInfo.InvariantCulture);
                    using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
                    {
                        node.Export(writer);
                    }
                    lines.Add(text.ToString());
                }
                catch (OpcException e)
                {
                    lines.Add($"{type} refused: {e.MessageId}");
                }
            }
            return string.Join(Environment.NewLine, lines);
        }
    }
}
