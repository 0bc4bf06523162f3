/*
 * Handles the configuration host's callbacks for OPC UA client interfaces on failsafe CPUs.
 * Deleting a client interface or a list removes the matching safety consumer entries. Copying is
 * allowed or refused by a gate check, and after a copy the consumer links are rebuilt. UDTs
 * created for a safety provider list are marked failsafe compliant. Services are registered by id
 * in OnPostAttach and resolved again on every property read, so OnPostAttach must run before any
 * handler. Each handler reads fixed keys from a string-keyed input dictionary, sets output to null
 * and returns true wherever it returns a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.OpcUa.BusinessLogic.DataHandler;
using Siemens.Welrator.OpcUa.BusinessLogic.Nodes;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.Compile;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Welrator.Safety.OpcUa.Client.List;
using OpcUa.Itf.Interfaces.DataHandler;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Base;
using OpcUa.Itf.Interfaces.ProductExtension.Client;
using Access = System.Linq.Expressions.Expression<System.Func<string>>;
using ListDataNode = global::Siemens.Welrator.OpcUa.Base.Types.ListDataNode;

namespace Siemens.Welrator.Safety.OpcUa.Client.Integration
{
    internal class OpcClientExtension : AbstractDlc, IOpcClientExtension, IClientBusinessLogicExtension
    {

        /// <summary>
        /// Casts the resolved service to the concrete ClientService, because the handlers call
        /// RemoveConsumers and the data-handler helpers on it; a different registered
        /// implementation would throw InvalidCastException here.
        /// </summary>
        private ClientService ClientService => (ClientService)Resolve<IClientService>();

        private IClientFactory ClientFactory => Resolve<IClientFactory>();

        /// <summary>
        /// Holds the list-type extension created on the first GetListTypeExtension call; it stays
        /// null until then.
        /// </summary>
        IOpcUaClientListTypeExtension ListTypeExtension { get; set; }
        private IStructureCheckService StructureCheckService => Resolve<IStructureCheckService>();
        private ISafetyCompileTracker SafetyCompileTracker => Resolve<ISafetyCompileTracker>();
        private IIECPLSystemfolderService SystemFolderServer => Resolve<IIECPLSystemfolderService>();

        private IBaseService BaseService => Resolve<IBaseService>();

        private OpcClientExtension()
        {
        }

        /// <summary>
        /// The ids registered here are what the Resolve-based properties above look up on each
        /// access.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IClientService>("Siemens.Simatic.Safety.OpcUa.Client.ClientService");
            Register<IClientFactory>("Siemens.Simatic.Safety.OpcUa.Client.ClientFactory");
            Register<IStructureCheckService>("Siemens.Simatic.Safety.OpcUa.Base.ConsistencyCheck.StructureCheckService");
            Register<ISafetyCompileTracker>("Siemens.Simatic.Safety.OpcUa.Base.Compile.SafetyCompileTracker");
            Register<IIECPLSystemfolderService>("PlcLanguages.Blocklogic.SystemfolderService");
            Register<IBaseService>("Siemens.Simatic.Safety.OpcUa.Base.BaseService");

        }
        public T GetCompileExtension<T>(string controllerId)
        {
            // Passes the tracker's ActiveCompileIds as they are at call time, so each created
            // extension sees the compiles running when it was requested.
            return ClientFactory.CreateCompileExtension<T>(controllerId, SafetyCompileTracker.ActiveCompileIds);
        }

        public T GetListTypeExtension<T>()
        {
            // Only the first call asks the factory for an instance, which must implement
            // IOpcUaClientListTypeExtension. Every later call returns that same cached object cast
            // to whatever T is requested.
            return (T)(ListTypeExtension ?? (ListTypeExtension =  (IOpcUaClientListTypeExtension)ClientFactory.CreateListTypeExtension<T>()));
        }

        /// <summary>
        /// Expects the keys "DeletedObject" and "ControllerTarget"; the dictionary indexer throws
        /// KeyNotFoundException when either is absent. Nothing is removed unless the deleted object
        /// is an ICoreObject and the target resolves to a failsafe CPU.
        /// </summary>
        public bool HandleDelete(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            output = null;
            ICoreObject deletedClientInterface = input["DeletedObject"] as ICoreObject;
            ICoreObject controllerTarget = input["ControllerTarget"] as ICoreObject;
            if (deletedClientInterface != null && FailsafeObjectFactory.TryCreate<IFCpu>(controllerTarget, out IFCpu cpu))
            {
                // delete all communication table entries of this client interface
                var consumers = cpu.FOpcUaConsumers().Where(c => !c.HasClientInterface || c.ClientInterface == deletedClientInterface).ToList();
                // The filter also picks up consumers that have no client interface at all, so
                // those are removed together with the ones bound to the deleted interface.
                ClientService.RemoveConsumers(consumers);
            }
            return true;
        }

        /// <summary>
        /// Expects the keys "ControllerTarget", "ClientInterface" and "List". A consumer is removed
        /// only when both its client interface and its list are the deleted objects.
        /// </summary>
        public bool DeleteClientList(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }
            output = null;

            ICoreObject controllerTarget = input["ControllerTarget"] as ICoreObject;
            ICoreObject deletedClientInterface = input["ClientInterface"] as ICoreObject;
            ICoreObject deletedClientList = input["List"] as ICoreObject;

            List<IFOpcUaConsumer> consumers = new List<IFOpcUaConsumer>();
            if (FailsafeObjectFactory.TryCreate<IFCpu>(controllerTarget, out IFCpu cpu))
            {
                // delete all communication table entries of this list
                foreach (var consumer in cpu.FOpcUaConsumers().ToList())
                {
                    if (consumer.ClientInterface == deletedClientInterface && consumer.List == deletedClientList)
                    {
                        consumers.Add(consumer);
                    }
                }

                // Called even when no consumer matched, which passes an empty list.
                ClientService.RemoveConsumers(consumers);
            }
            return true;
        }

        /// <summary>
        /// Accepts every copy request without inspecting the input.
        /// </summary>
        public bool CopyClientInterface(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> output)
        {
            output = null;

            return true;
        }

        /// <summary>
        /// Runs after a copy. The "ClientInterface" value must be an ICoreObject, or the cast
        /// throws. Relinking happens only when its target is a failsafe CPU whose OPC UA feature
        /// status is Compatible.
        /// </summary>
        public void PostCopyClientInterface(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> output)
        {
            output = null;
            var srcClientInterface = (ICoreObject) inputData["ClientInterface"];
            if (FailsafeObjectFactory.TryCreate(srcClientInterface.GetTarget(), out IFCpu cpu) && cpu.FOpcUaFeatureStatus() == FeatureStatus.Compatible)
            {
                // Looks up the data handler by the interface's Id string, gathers base items from
                // all of its list handlers, and hands them to UpdateConsumerLinks for that CPU.
                IClientConfigurationDataHandler clientDataHandler =
                    ClientService.GetClientDataHandler(srcClientInterface.Id.ToString());
                var baseItems = ClientService.GetBaseItems(ClientService.GetListHandlers(clientDataHandler), true);
                ClientService.UpdateConsumerLinks(cpu,baseItems.ToList());
            }
        }

        /// <summary>
        /// Decides in this order: no source objects, a target inside a library, no source with a
        /// consumer link, or a library-scope operation each allow the copy. Otherwise the target
        /// must belong to a failsafe CPU with Compatible feature status.
        /// </summary>
        public bool CanCopyClientInterface(IReadOnlyDictionary<string, object> input,
            out IReadOnlyDictionary<string, object> output)
        {
            output = null;
            var sourceObjects = input["SourceObjects"] as ICoreObject[];
            var targetObject = input["TargetObject"] as ICoreObject;
            var copyContext = (ICopyContext)input["CopyContext"];
            if (!sourceObjects.Any())
            {
                return true;
            }

            // Stops at the first source object linked to a consumer through
            // ClientInterfaceToConsumer, since one link is enough to require the CPU check.
            bool hasConsumerLinks = false;
            foreach (var srcObject in sourceObjects)
            {
                if (srcObject.GetFirstLinkedObject(SafetyOverOpcUaConsumer.InRelations.ClientInterfaceToConsumer) != null)
                {
                    hasConsumerLinks = true;
                    break;
                }
            }

            if (targetObject.IsInsideLibaryEnvironment())
            {
                return true;
            }

            if (hasConsumerLinks)
            {
                if (copyContext.OperationScope == Scope.Library)
                {
                    return true;
                }
                // Example: copying an interface with consumer links into a project CPU that is not
                // failsafe makes TryCreate fail, so the copy is refused.
                return FailsafeObjectFactory.TryCreate(targetObject.GetTarget(), out IFCpu cpu) && cpu.FOpcUaFeatureStatus() == FeatureStatus.Compatible;
            }
            return true;
        }

        /// <summary>
        /// Expects the keys "ListHandler", "Node", "Udts" and "Created"; the direct casts throw if
        /// a value is missing or of another type.
        /// </summary>
        public bool ProcessClientInterfaceUdt(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            output = null;

            IInterfaceListHandler interfaceListHandler = (IInterfaceListHandler)input["ListHandler"];
            ListDataNode node = (ListDataNode)input["Node"];
            List<ICoreObject> udts = (List<ICoreObject>)input["Udts"];
            // Acts only on newly created UDTs for a node named "OutSafetyData". A null node fails
            // the name check through the null-conditional operator.
            if ((bool)input["Created"] && node?.NodeName == "OutSafetyData")
            {
                ICoreObject coreObject = udts.FirstOrDefault();
                // Only the first UDT is considered. The checks run in order and short-circuit, so
                // the list object is looked up only for a failsafe UDT. The flag is set only when
                // the list's subtype is the safety provider list subtype.
                if (coreObject != null &&
                    FailsafeObjectFactory.TryCreate(coreObject, out IUdt udt) &&
                    BaseService.TryCoreLookup(interfaceListHandler.CoreObjectId, out ICoreObject listObject) &&
                    listObject != null &&
                    listObject?.GetSubtype() == SafetyProviderListType.Instance.Subtype &&
                    !udt.IsFailsafeCompliant)
                {
                    udt.IsFailsafeCompliant = true;
                }
            }
            return true;
        }
    }
}
