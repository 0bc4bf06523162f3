/*
 * Handles client compile for a standard CPU, which must not carry safety OPC UA configuration.
 * ValidateClientConfiguration gets the list handlers from the client configuration data handler
 * and scans their list data nodes for safety nodes. On the first safety node it returns error
 * feedback that names the CPU and navigates to it. The other three phases only reject null input
 * and return Ok. The CPU can be exchanged through Reset between compiles, while the client service
 * and command processor stay fixed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.OpcUa.BusinessLogic.DataHandler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.Services;
using OpcUa.Itf.Interfaces.DataHandler;
using OpcUa.Itf.Interfaces.ProductExtension.Client;


namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{

    internal class StandardCpuCompileExtension : IOpcUaClientCompileExtension
    {
        private static readonly Dictionary<string, object> EmptyCompileData = new Dictionary<string, object>();

        private IUnspecificCpu Cpu { get; set; }
        private ICommandProcessor CommandProcessor { get; set; }
        private ClientService ClientService { get; set; }

        public StandardCpuCompileExtension(IUnspecificCpu cpu, IClientService clientService, ICommandProcessor commandProcessor)
        {
            Cpu = cpu ?? throw new ArgumentNullException(nameof(cpu));
            // Requires the concrete ClientService type: a non-null service of another type also
            // fails the as cast and raises ArgumentNullException.
            ClientService = (clientService as ClientService) ?? throw new ArgumentNullException(nameof(clientService));
            CommandProcessor = commandProcessor ?? throw new ArgumentNullException(nameof(commandProcessor));
        }

        private OpcUaFeedbackResult Ok => OpcUaFeedbackResult.From(OpcUaCheckState.Ok);

        public OpcUaFeedbackResult ClientCompileStarted(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            // Assigned after the null check; on the throw path the out value is never observed.
            output = EmptyCompileData;
            return Ok;
        }

        public void Reset(IUnspecificCpu cpu)
        {
            Cpu = cpu;
        }

        public OpcUaFeedbackResult ValidateClientConfiguration(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }
            output = EmptyCompileData;

            // The cast throws if the stored object is not an IClientConfigurationDataHandler.
            IClientConfigurationDataHandler handler = (IClientConfigurationDataHandler)input["ClientConfigurationDataHandler"];
            List<IInterfaceListHandler> listHandlers = ClientService.GetListHandlers(handler);

            // A single safety node anywhere makes the whole configuration an error for this CPU;
            // with none, Ok is returned.
            if (IsSafetyConfiguration(listHandlers))
            {
                // The editor definition, path object and navigator let the feedback lead the user
                // to this CPU's entry.
                var editorDefinition = FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(Cpu);
                var pathObject = PathObject.CreatePathObjectForEntry(Cpu);
                var navigator = editorDefinition.GetLocationNavigator(CommandProcessor, pathObject);
                // The feedback carries Error state, the StandardCpuIsNotSupported message key, the
                // navigator and the CPU name.
                return OpcUaFeedbackResult.From(
                    OpcUaCheckState.Error,
                    OpcUaFeedbackMeta.From(
                        "OpcFeedback",
                        OpcFeedbackMessage.S7FOPC_StandardCpuIsNotSupported.ToString(),
                        navigator,
                        Cpu.Name)
                        );
            }
            return Ok;
        }

        public OpcUaFeedbackResult CompileClientConfiguration(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            output = EmptyCompileData;
            return Ok;
        }

        public OpcUaFeedbackResult ClientCompileFinished(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            output = EmptyCompileData;
            return Ok;
        }

        private bool IsSafetyConfiguration(List<IInterfaceListHandler> listHandlers)
        {
            // A null or empty handler list counts as no safety configuration.
            if (listHandlers != null && listHandlers.Any())
            {
                foreach (var handler in listHandlers)
                {
                    foreach (var listDataNode in ClientService.GetListDataNodes(handler))
                    {
                        // Null list data nodes, and instances that are not a UaNode, are skipped;
                        // only UaNode instances reach IsSafetyNode.
                        if (listDataNode?.UaInstance is Siemens.Welrator.OpcUa.Base.Types.UaNode uaNode && ClientService.IsSafetyNode(uaNode))
                        {
                            // Stops scanning at the first safety node found.
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
