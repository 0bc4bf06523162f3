/*
 * Validates and applies list changes for OPC UA client interfaces on a fail-safe CPU. InsertNodes
 * creates consumers for the looked-up provider lists, and DeleteNodes removes consumers for
 * provider lists of the client safety subtype. EvaluateInsertNodes checks candidate nodes in two
 * phases and stops at the first error. The first phase runs transient consistency checks per node.
 * The second phase walks each node's Parameters, ReadSafetyData and ReadSafetyDiagnostics children
 * down to the argument containers and their leaf types. The services used by every path are
 * resolved by name after OnPostAttach registers them. Errors come back through outputData, not
 * through the return value, which is always true.
 */
using IClientInterfaceListType = global::Siemens.Welrator.OpcUa.BusinessLogic.Utilities.IClientInterfaceListType;
namespace Siemens.Welrator.Safety.OpcUa.Client.List
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Automation.CommonServices;
    using Automation.ObjectFrame;
    using Interface;
    using Interface.FOM;
    using Interface.FOM.Internal;
    using global::OpcUa.Itf.Interfaces.DataHandler;
    using global::OpcUa.Itf.Interfaces.ListTypes;
    using global::OpcUa.Itf.Interfaces.Services;
    using global::OpcUa.Itf.Interfaces.Nodes;
    using global::OpcUa.Itf.Interfaces.ProductExtension.Client;
    using global::OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
    using OpcUa.Base.Feedback;
    using Siemens.Welrator.OpcUa.Base.Types;
    using Server.ConsistencyCheck;
    using Siemens.Welrator.OpcUa.BusinessLogic;
    using Siemens.Welrator.OpcUa.BusinessLogic.Nodes;
    using Siemens.Welrator.OpcUa.Base.Types.UaDataTypeMapper;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Opc = OpcUa.Base.ConsistencyCheck;

    /// <summary>
    /// Every public method reads its inputs from a string-keyed dictionary. A missing key throws
    /// KeyNotFoundException, and a value of the wrong type throws InvalidCastException.
    /// </summary>
    internal class ClientListExtension : AbstractDlc, IClientListExtension
    {
        /// <summary>
        /// The constructor is private, so no code outside this class can create an instance with
        /// new.
        /// </summary>
        private ClientListExtension()
        {
        }

        /// <summary>
        /// Each access calls Resolve, so this property depends on the registration made in
        /// OnPostAttach.
        /// </summary>
        private ICommandProcessor CommandProcessor
        {
            get { return Resolve<ICommandProcessor>(); }
        }

        private Base.IBaseService BaseService
        {
            get
            {
                return Resolve<Base.IBaseService>(); }
        }

        /// <summary>
        /// The cast uses as, so the property yields null whenever the resolved IClientService is
        /// not a ClientService.
        /// </summary>
        private ClientService ClientService => Resolve<IClientService>() as ClientService;

        /// <summary>
        /// These registrations bind the three service interfaces to named implementations. They
        /// must be in place before any of the public methods touch the resolving properties.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<ICommandProcessor>(Dlcs.CommandProcessor);
            Register<Base.IBaseService>("Siemens.Simatic.Safety.OpcUa.Base.BaseService");
            Register<IClientService>("Siemens.Simatic.Safety.OpcUa.Client.ClientService");
        }

        /// <summary>
        /// Reads ControllerTarget, ClientInterfaceId, ListIds and ListHandlers. If a lookup or the
        /// fail-safe CPU creation fails, nothing is created and no error is reported. The method
        /// still returns true with outputData set to null.
        /// </summary>
        public bool InsertNodes(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            if (inputData == null)
            {
                throw new ArgumentNullException("inputData");
            }

            outputData = null;

            var target = (ICoreObject) inputData["ControllerTarget"];
            var clientId = (string) inputData["ClientInterfaceId"];
            var ids = (List<string>) inputData["ListIds"];
            var handlers = (List<IInterfaceListHandler>) inputData["ListHandlers"];

            ICoreObject client;

            // The conditions short-circuit in order: client lookup, then provider lookup, then
            // fail-safe CPU creation. A failed client lookup therefore skips the other two. The
            // client object found is only used as a gate here.
            if (BaseService.TryCoreLookup(clientId, out client) && BaseService.TryCoreLookup(ids, out var providers)
                && (FailsafeObjectFactory as IAbstractFailsafeObjectFactory<ICoreObject>).TryCreate<IFCpu>(target, out var fcpu))
            {
                ClientCommander.CreateConsumer(CommandProcessor, fcpu, providers, handlers);
            }

            return true;
        }

        /// <summary>
        /// Removes one consumer per data node, with outputData always null and a result that is
        /// always true. The fail-safe CPU and the provider lookup must both succeed, otherwise
        /// nothing is removed.
        /// </summary>
        public bool DeleteNodes(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            if (inputData == null)
            {
                throw new ArgumentNullException(nameof(inputData));
            }

            outputData = null;

            // OfType silently drops entries that are not ListDataNode. The later OfType call on
            // this sequence therefore changes nothing.
            var dataNodes = ((IReadOnlyCollection<object>)inputData["DataNodes"]).OfType<ListDataNode>();
            var target = (ICoreObject)inputData["ControllerTarget"];
            var ids = (List<string>)inputData["ListIds"];

            if ((FailsafeObjectFactory as IAbstractFailsafeObjectFactory<ICoreObject>)
                .TryCreate<IFCpu>(target, out var fcpu))
            {
                var nodeIds = dataNodes.OfType<ListDataNode>().Select(x => x.NodeId).ToList();

                if (BaseService.TryCoreLookup(ids, out var providers))
                {
                    // Node ids and providers are paired by position, and the loop runs over the
                    // count of node ids. The order of ListIds must therefore match the order of
                    // DataNodes. For example, with DataNodes [A, B] and ListIds [p1, p2], A's node
                    // id is removed against p1 and B's against p2.
                    for (var i = 0; i < nodeIds.Count; i++)
                    {
                        // Providers of any other subtype are skipped, and their paired node ids
                        // stay in place.
                        if (providers[i].GetSubtype() == "OpcUa.ClientSafetyProviderList")
                        {
                            ClientCommander.RemoveConsumer(CommandProcessor, fcpu, providers[i], nodeIds[i]);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Evaluates only safety provider lists. For any other list subtype, outputData stays null.
        /// For a safety provider list, outputData always holds the detection flag and the first
        /// error, or null when none was found.
        /// </summary>
        public bool EvaluateInsertNodes(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            if (inputData == null)
            {
                throw new ArgumentNullException(nameof(inputData));
            }

            outputData = null;

            // This is a direct cast to List<ListDataNode>, unlike the OfType filtering in
            // DeleteNodes. Any other collection type throws here.
            var dataNodes = (List<ListDataNode>)inputData["DataNodes"];
            var clientInerfaceListType = (IClientInterfaceListType)inputData["ClientInerfaceListType"];
            var controllerTarget = (ICoreObject)inputData["ControllerTarget"];

            if (clientInerfaceListType.Subtype == SafetyProviderListType.Instance.Subtype)
            {
                Dictionary<string, object> firstError = null;

                // A null or empty node list skips both phases, so the output reports no error.
                if (dataNodes != null && dataNodes.Any())
                {
                    // If the fail-safe CPU cannot be created, the transient checks are skipped,
                    // but the structural checks below still run.
                    if ((FailsafeObjectFactory as IAbstractFailsafeObjectFactory<ICoreObject>).TryCreate<IFCpu>(controllerTarget, out var fcpu))
                    {
                        // One consistency check object is created and reused for every node in the
                        // loop.
                        var safetyCon = BaseService.ServerService.CreateConsistencyCheck(fcpu);

                        foreach (var node in dataNodes)
                        {
                            if (node != null)
                            {
                                // Nodes whose UaInstance is not a UaObject are skipped in this
                                // phase, but they still reach the structural checks.
                                var uaObject = node.UaInstance as UaObject;

                                if (uaObject != null)
                                {
                                    var providerData = BaseService.CreateProviderData(uaObject, false);
                                    var checkResult = safetyCon.RunTransientSingleChecks(fcpu, providerData);

                                    // Any state at or above Error counts as a failure. Only the
                                    // first feedback meta of that result is turned into the
                                    // reported error, and the loop stops at that node.
                                    if (checkResult.State >= global::OpcUa.Itf.Interfaces.ProductExtension.OpcUaCheckState.Error)
                                    {
                                        firstError = CreateErrorFeedback(checkResult.FeedbackMetas.First());
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // The structural phase runs only when the transient phase found nothing. Its
                    // first failing node also ends the loop.
                    if (firstError == null)
                    {
                        // A null entry reaches RunUnifiedChecks, where the as cast yields null.
                        // That entry gets a general error whose only parameter is null.
                        foreach (var dataNode in dataNodes)
                        {
                            if (!RunInsertionCheck(dataNode, out firstError))
                            {
                                break;
                            }
                        }
                    }
                }

                // Both keys are always present. The flag is simply whether a first error was
                // recorded by either phase.
                outputData = new Dictionary<string, object>
                    { { "HasDetectedErros", firstError != null }, { "FirstErrorFeedback", firstError } };
            }

            return true;
        }

        /// <summary>
        /// Delegates to RunUnifiedChecks and passes its result and error straight through.
        /// </summary>
        private bool RunInsertionCheck(IDataNode dataNode, out Dictionary<string, object> firstError)
        {
            firstError = null;

            if (!RunUnifiedChecks(dataNode, out firstError))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only nodes with IsObject are checked structurally, and any other ListDataNode passes
        /// unchanged. An object must have NodeType "Object", a Parameters child that is an object
        /// and a ReadSafetyData child that is a method. It may have a ReadSafetyDiagnostics child,
        /// which must then be a valid method.
        /// </summary>
        private bool RunUnifiedChecks(IDataNode dataNode, out Dictionary<string, object> firstError)
        {
            firstError = null;

            var safetyNode = dataNode as ListDataNode;

            if (safetyNode == null)
            {
                firstError = CreateGeneralErrorFeedback();
                return false;
            }

            if (safetyNode.IsObject)
            {
                // Top-level provider structure checks
                string providerName = GetSafetyProviderName(safetyNode);

                if (safetyNode.NodeType != "Object")
                {
                    firstError = CreateGeneralErrorFeedback(providerName);
                    return false;
                }

                // Children are matched by exact name, and FirstOrDefault takes the first match.
                // Later duplicates with the same name are never examined.
                var parameters = safetyNode.Children.FirstOrDefault(c => c.NodeName == "Parameters");

                if (parameters == null || !parameters.IsObject)
                {
                    firstError = CreateGeneralErrorFeedback(providerName);
                    return false;
                }

                var readSafetyData = safetyNode.Children.FirstOrDefault(c => c.NodeName == "ReadSafetyData");

                if (readSafetyData == null || !readSafetyData.IsMethod)
                {
                    firstError = CreateGeneralErrorFeedback(providerName);
                    return false;
                }
                else if (!CheckReadSafetyDataMethod(providerName, readSafetyData, out firstError))
                {
                    return false;
                }

                var readSafetyDiagnostics = safetyNode.Children.FirstOrDefault(c => c.NodeName == "ReadSafetyDiagnostics");

                // An absent diagnostics method is allowed. Only a present one is validated.
                if (readSafetyDiagnostics != null)
                {
                    if (!readSafetyDiagnostics.IsMethod)
                    {
                        firstError = CreateGeneralErrorFeedback(providerName);
                        return false;
                    }
                    else if (!CheckReadSafetyDiagMethod(providerName, readSafetyDiagnostics, out firstError))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The method node must have exactly two children: the input argument first and the output
        /// argument second. Swapping them fails even if both are otherwise valid.
        /// </summary>
        private bool CheckReadSafetyDataMethod(string providerName, ListDataNode dataNode, out Dictionary<string, object> firstError)
        {
            firstError = null;

            var arguments = dataNode.Children.ToList();

            if (arguments.Count != 2)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            var readDataInArgument = arguments[0];
            if (readDataInArgument == null || !readDataInArgument.IsInputArgument)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            var readDataOutArgument = arguments[1];
            if (readDataOutArgument == null || !readDataOutArgument.IsOutputArgument)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            if (!CheckDataInputContainer(providerName, readDataInArgument, out firstError))
            {
                return false;
            }

            if (!CheckDataOutputContainer(providerName, readDataOutArgument, out firstError))
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// The diagnostics method takes no input argument here. Its single child must be an output
        /// argument, which carries both the input-style and the output-style fields.
        /// </summary>
        private bool CheckReadSafetyDiagMethod(string providerName, ListDataNode dataNode, out Dictionary<string, object> firstError)
        {
            firstError = null;

            var arguments = dataNode.Children.ToList();

            if (arguments.Count != 1)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            var readDiagOutArgument = arguments[0];
            if (readDiagOutArgument == null || !readDiagOutArgument.IsOutputArgument)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            if (!CheckDiagOutputContainer(providerName, readDiagOutArgument, out firstError))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The input container must hold exactly three children with these names and types in this
        /// order. Any extra, missing or reordered entry fails.
        /// </summary>
        private bool CheckDataInputContainer(string providerName, ListDataNode argumentContainer, out Dictionary<string, object> firstError)
        {
            firstError = null;

            if (!argumentContainer.HasChildren)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            var subArguments = argumentContainer.Children.ToList();

            if (subArguments.Count != 3)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[0], "InSafetyConsumerID", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[1], "InMonitoringNumber", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[2], "InFlags", "USINT", out firstError))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Nine fixed positions: a safety structure first, seven primitives in between, and a
        /// non-safety structure last. The count is checked before any position is read, so the
        /// indexing below cannot go out of range.
        /// </summary>
        private bool CheckDataOutputContainer(string providerName, ListDataNode argumentContainer, out Dictionary<string, object> firstError)
        {
            firstError = null;

            if (!argumentContainer.HasChildren)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            var subArguments = argumentContainer.Children.ToList();

            if (subArguments.Count != 9)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            if (!CheckSafetyStructureArgument(providerName, subArguments[0], "OutSafetyData", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[1], "OutFlags", "USINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[2], "OutSPDU_ID_1", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[3], "OutSPDU_ID_2", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[4], "OutSPDU_ID_3", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[5], "OutSafetyConsumerID", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[6], "OutMonitoringNumber", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[7], "OutCRC", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckNonSafetyStructureArgument(providerName, subArguments[8], "OutNonSafetyData", out firstError))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Twelve entries are the three input fields of the data method followed by the nine fields
        /// of its output container, in the same order and with the same rules.
        /// </summary>
        private bool CheckDiagOutputContainer(string providerName, ListDataNode argumentContainer, out Dictionary<string, object> firstError)
        {
            firstError = null;

            if (!argumentContainer.HasChildren)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            var subArguments = argumentContainer.Children.ToList();

            if (subArguments.Count != 12)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            // Same check like pure DataMethod additional to input data
            if (!CheckPrimitiveArgument(providerName, subArguments[0], "InSafetyConsumerID", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[1], "InMonitoringNumber", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[2], "InFlags", "USINT", out firstError))
            {
                return false;
            }

            if (!CheckSafetyStructureArgument(providerName, subArguments[3], "OutSafetyData", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[4], "OutFlags", "USINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[5], "OutSPDU_ID_1", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[6], "OutSPDU_ID_2", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[7], "OutSPDU_ID_3", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[8], "OutSafetyConsumerID", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[9], "OutMonitoringNumber", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckPrimitiveArgument(providerName, subArguments[10], "OutCRC", "UDINT", out firstError))
            {
                return false;
            }

            if (!CheckNonSafetyStructureArgument(providerName, subArguments[11], "OutNonSafetyData", out firstError))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Name and type must match exactly with case-sensitive string comparison, and ValueRank
        /// must be -1, which in OPC UA marks a scalar. A null argument makes the first condition
        /// false, so the || short-circuits before ValueRank is dereferenced.
        /// </summary>
        private bool CheckPrimitiveArgument(string providerName, ListDataNode argument, string nodeName, string dataType, out Dictionary<string, object> firstError)
        {
            firstError = null;

            if (!(argument?.NodeName == nodeName &&
                  argument?.NodeType == dataType) ||
                  argument.ValueRank != -1)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The structure must have the expected name, a non-empty type and ValueRank -1, and it
        /// must have at least one child. Each child must be a flat scalar with no children of its
        /// own and a type found in the safety child table. Nested structures are rejected here.
        /// </summary>
        private bool CheckSafetyStructureArgument(string providerName, ListDataNode argument, string nodeName, out Dictionary<string, object> firstError)
        {
            firstError = null;

            // For a null argument, NodeName evaluates to null, which differs from a non-null
            // expected name. The || short-circuits before ValueRank is read.
            if (argument?.NodeName != nodeName ||
                  string.IsNullOrEmpty(argument?.NodeType) ||
                  argument.ValueRank != -1)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            var subArguments = argument.Children.ToList();

            if (subArguments.Count == 0)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            for (int i = 0; i < subArguments.Count; i++)
            {
                var subArg = subArguments[i];
                if (subArg.IsArray == true)
                {
                    firstError = CreateGeneralErrorFeedback(providerName);
                    return false;
                }
                else if (subArg.HasChildren)
                {
                    firstError = CreateGeneralErrorFeedback(providerName);
                    return false;
                }

                if (!IsTypeSupported(subArg, Opc.StructureCheckService.WelratorValidSafetyDataChildTable))
                {
                    firstError = CreateGeneralErrorFeedback(providerName);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Unlike the safety structure, nesting is allowed here. A child with children is checked
        /// recursively under its own name, so the name check always passes for it. It must still
        /// have a non-empty type, be scalar and have at least one child. Leaf children must have a
        /// type found in the non-safety table.
        /// </summary>
        private bool CheckNonSafetyStructureArgument(string providerName, ListDataNode argument, string nodeName, out Dictionary<string, object> firstError)
        {
            firstError = null;

            if (argument?.NodeName != nodeName ||
                  string.IsNullOrEmpty(argument?.NodeType) ||
                  argument.ValueRank != -1)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            var subArguments = argument.Children.ToList();

            if (subArguments.Count == 0)
            {
                firstError = CreateGeneralErrorFeedback(providerName);
                return false;
            }

            for (int i = 0; i < subArguments.Count; i++)
            {
                var subArg = subArguments[i];
                if (subArg.IsArray)
                {
                    firstError = CreateGeneralErrorFeedback(providerName);
                    return false;
                }
                else if (subArg.HasChildren)
                {
                    if (!CheckNonSafetyStructureArgument(providerName, subArg, subArg.NodeName, out firstError))
                    {
                        return false;
                    }

                    // A nested structure is judged only by the recursive call, never against the
                    // type table itself.
                    continue;
                }

                if (!IsTypeSupported(subArg, Opc.StructureCheckService.WelratorValidNonSafetyDataChildTable))
                {
                    firstError = CreateGeneralErrorFeedback(providerName);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// NodeType is parsed case-insensitively into TypeClass, so a name that differs only in
        /// letter case from an enum member still matches. Enum.TryParse also accepts numeric
        /// strings, which then succeed only if that value is a key of the table.
        /// </summary>
        private bool IsTypeSupported(ListDataNode node, Dictionary<TypeClass, OpcUaTypeId> supportedTypes)
        {
            if (Enum.TryParse(node.NodeType, true, out TypeClass typeClass) && supportedTypes.ContainsKey(typeClass))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Falls back to "Unknown" when the node or its name is null, so error messages always
        /// carry some provider name.
        /// </summary>
        private string GetSafetyProviderName(ListDataNode listDataNode)
        {
            return listDataNode?.NodeName ?? "Unknown";
        }

        /// <summary>
        /// Produces the same three keys as the general error, so callers can read both kinds alike.
        /// MessageId is turned into its string form, and the parameters are copied into an array.
        /// </summary>
        private static Dictionary<string, object> CreateErrorFeedback(OpcUaFeedbackMeta feedback)
        {
            return new Dictionary<string, object>
            {
                ["ServiceId"] = feedback.ServiceId,
                ["MessageId"] = feedback.MessageId.ToString(),
                ["MessageParameters"] = feedback.Parameters.ToArray()
            };
        }

        /// <summary>
        /// Every structural failure yields this same message, whichever check failed. When called
        /// without a name, the parameters are an array holding one null element.
        /// </summary>
        private static Dictionary<string, object> CreateGeneralErrorFeedback(string providerName = null)
        {
            return new Dictionary<string, object>
            {
                {"ServiceId" , "OpcFeedback" },
                {"MessageId" , OpcFeedbackMessage.S7FOPC_SafetyProviderStructuralInvalid.ToString() },
                {"MessageParameters",  new object[] { providerName } }
            };
        }
    }
}
