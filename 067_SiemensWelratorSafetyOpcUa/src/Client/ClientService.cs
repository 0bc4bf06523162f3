using System;
using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.DataHandler;
using OpcUa.Itf.Interfaces.Nodes;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.OpcUa.BusinessLogic.Base;
using Siemens.Welrator.OpcUa.BusinessLogic.DataHandler;
using Siemens.Welrator.OpcUa.BusinessLogic.Services;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.UI;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// Per-controller service for safety OPC UA consumers (the client counterpart of the ServerService): creates and
    /// removes consumers, matches them to the safety provider nodes of the client interface lists, runs the client
    /// checks of a compile and generates or removes the consumers' system blocks.
    /// </summary>
    public class ClientService : AbstractDlc, IClientService
    {
        #region Registry

        private ClientService()
        {
        }

        protected override void OnPostAttach()
        {
            base.Register<IClientFactory>("Siemens.Welrator.Safety.OpcUa.Client.ClientFactory");
            base.Register<IClientModel>("Siemens.Welrator.Safety.OpcUa.Client.ClientModel");
            base.Register<ICommandProcessor>(Dlcs.CommandProcessor);
            base.Register<IBaseService>("Siemens.Welrator.Safety.OpcUa.Base.BaseService");
            base.Register<IOpcUaService>("Siemens.Welrator.OpcUa.BusinessLogic.Base.OpcUaServiceDlc");
            base.Register<IUiFactory, UiFactory>();
        }

        public IClientFactory ClientFactory
        {
            get { return base.Resolve<IClientFactory>(); }
        }

        public ICommandProcessor CommandProcessor
        {
            get { return base.Resolve<ICommandProcessor>(); }
        }

        public IFailsafeObjectFactory FailsafeObjectFactory
        {
            get { return base.FailsafeObjectFactory; }
        }

        public IUiFactory UiFactory
        {
            get { return base.Resolve<IUiFactory>(); }
        }

        private IClientModel ClientModel
        {
            get { return base.Resolve<IClientModel>(); }
        }

        private IBaseService BaseService
        {
            get { return base.Resolve<IBaseService>(); }
        }

        private IOpcUaService OpcUaService
        {
            get { return base.Resolve<IOpcUaService>(); }
        }

        #endregion

        #region Consumers

        public IFOpcUaConsumer CreateConsumer(IFCpu fCpu, IBaseData baseData, string listDataNodeName, ICoreObject list)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }
            if (baseData == null)
            {
                throw new ArgumentNullException(nameof(baseData));
            }

            // A list node has at most one consumer: the one of the same list and node name is reused and takes on the
            // new data.
            var consumer = fCpu.FOpcUaConsumers().FirstOrDefault(c => c.List == list && c.ListDataNodeName == listDataNodeName)
                           ?? ClientModel.CreateConsumer(fCpu);
            consumer.InitConsumer(baseData, listDataNodeName, list);
            return consumer;
        }

        /// <summary>
        /// The consumer of the list whose origin node is the node of that id; the id of a list node carries the
        /// namespace URI where the consumer's origin node id carries the global namespace index (as the com block
        /// generator compares them). Null when there is none.
        /// </summary>
        public IFOpcUaConsumer GetConsumer(ICoreObject list, string nodeId)
        {
            if (list == null || nodeId == null || !ClientModel.TryGetConsumersByList(list, out List<IFOpcUaConsumer> consumers))
            {
                return null;
            }

            return consumers.FirstOrDefault(c => c.OriginNodeId != null
                && (c.OriginNodeId.ToString() == nodeId
                    || (!string.IsNullOrEmpty(c.OriginNamespaceUri)
                        && nodeId.Replace(c.OriginNamespaceUri, $"ns={c.OriginNodeId.GlobalNSIndex}") == c.OriginNodeId.ToString())));
        }

        public void RemoveSafety(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            // Copied first, because the consumers are deleted while the list is in use.
            RemoveConsumers(fCpu.FOpcUaConsumers().ToList());
            RemoveSystemObjects(fCpu, new BaseTable());
        }

        public void RemoveConsumers(IEnumerable<IFOpcUaConsumer> consumers)
        {
            foreach (var consumer in consumers.ToList())
            {
                RemoveSystemObjectsOfConsumer(consumer);

                if (consumer.HasSafetyDataUdt)
                {
                    ClientModel.RemoveLinkConsumerToSafetyUdt(consumer);
                }
                if (consumer.HasNonSafetyDataUdt)
                {
                    ClientModel.RemoveLinkConsumerToNonSafetyUdt(consumer);
                }
                if (consumer.HasList)
                {
                    ClientModel.RemoveLinkConsumerToList(consumer);
                }
                if (consumer.HasClientInterface)
                {
                    ClientModel.RemoveLinkConsumerToClientInterface(consumer);
                }

                // The consumer is deleted last, after every link it held has been released.
                consumer.Delete();
            }
        }

        /// <summary>
        /// Gives a consumer that lost its list (a client interface was copied with its consumer links) the list of
        /// the item that names its node; items that have a consumer are left as they are.
        /// </summary>
        public void UpdateConsumerLinks(IFCpu fCpu, List<BaseItem> baseItems)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            var consumersWithoutList = fCpu.FOpcUaConsumers().Where(c => !c.HasList).ToList();
            foreach (var item in baseItems.Where(i => i.Consumer == null && i.List != null && i.Node != null))
            {
                var consumer = consumersWithoutList.FirstOrDefault(c => c.ListDataNodeName == item.Node.NodeName);
                if (consumer != null)
                {
                    // The list's setter links the client interface of the list too.
                    consumer.List = item.List;
                    item.Consumer = consumer;
                    consumersWithoutList.Remove(consumer);
                }
            }
        }

        #endregion

        #region Lists

        public IClientConfigurationDataHandler GetClientDataHandler(string clientInterfaceId)
        {
            return OpcUaService?.GetDataHandler(clientInterfaceId) as IClientConfigurationDataHandler;
        }

        /// <summary>
        /// The list handlers of a client interface; none without a data handler.
        /// </summary>
        public List<IInterfaceListHandler> GetListHandlers(IClientConfigurationDataHandler clientDataHandler)
        {
            return clientDataHandler?.GetInterfaceListHandlers()?.Where(h => h != null).ToList() ?? new List<IInterfaceListHandler>();
        }

        public IInterfaceListHandler GetListHandler(ICoreObject list)
        {
            if (list == null)
            {
                return null;
            }
            return OpcUaService?.ServiceFactory?.GetService<IClientInterfaceListHandlerService>()
                ?.GetClientInterfaceListHandler(list.Id.ToString());
        }

        public IEnumerable<IDataNode> GetListNodes(ICoreObject list)
        {
            return GetListHandler(list)?.GetListNodes() ?? Enumerable.Empty<IDataNode>();
        }

        public IEnumerable<ListDataNode> GetListDataNodes(IInterfaceListHandler listHandler)
        {
            return listHandler?.GetListNodes()?.OfType<ListDataNode>() ?? Enumerable.Empty<ListDataNode>();
        }

        public bool IsSafetyNode(UaNode node)
        {
            return SafetyObjectDetector.IsSafetyProvider(node);
        }

        public UaObject GetSafetyProviderFromNode(UaNode node)
        {
            return IsSafetyNode(node) ? node as UaObject : null;
        }

        /// <summary>
        /// One item per node of the lists, with the consumer of its list and node name. With onlySafetyNodes only the
        /// safety provider nodes are taken, which are the ones a consumer can stand for.
        /// </summary>
        public IEnumerable<BaseItem> GetBaseItems(IEnumerable<IInterfaceListHandler> listHandlers, bool onlySafetyNodes)
        {
            var items = new List<BaseItem>();
            foreach (var listHandler in listHandlers ?? Enumerable.Empty<IInterfaceListHandler>())
            {
                if (listHandler == null || !BaseService.TryCoreLookup(listHandler.CoreObjectId, out ICoreObject list) || list == null)
                {
                    continue;
                }

                ClientModel.TryGetConsumersByList(list, out List<IFOpcUaConsumer> consumers);
                foreach (var node in GetListDataNodes(listHandler))
                {
                    if (onlySafetyNodes && !SafetyObjectDetector.IsSafetyProvider(node))
                    {
                        continue;
                    }

                    items.Add(new BaseItem
                    {
                        List = list,
                        Node = node,
                        Consumer = consumers?.FirstOrDefault(c => c.ListDataNodeName == node.NodeName)
                    });
                }
            }
            return items;
        }

        public void UpdateComBlocksOfList(ICoreObject list)
        {
            if (list != null && ClientModel.TryGetConsumersByList(list, out List<IFOpcUaConsumer> consumers))
            {
                foreach (var consumer in consumers.Where(c => c.HasComBlock))
                {
                    ClientFactory.CreateConsumerComGenerator(consumer).UpdateCodeBlock();
                }
            }
        }

        #endregion

        #region Compile

        /// <summary>
        /// Runs the frame check over the consumers of the items and the single check over each consumer that passed
        /// it, and marks the items; returns the feedback of both.
        /// </summary>
        public OpcUaFeedbackResult UpdateSystemInterface(IFCpu fCpu, List<BaseItem> baseItems)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            var consistencyCheck = ClientFactory.CreateConsistencyCheck(fCpu);
            var itemsWithConsumer = baseItems.Where(i => i.Consumer != null).ToList();

            OpcUaFeedbackResult result = consistencyCheck.RunFrameCheck(itemsWithConsumer.Select(i => (IBaseData)i.Consumer),
                out IEnumerable<IBaseData> validConsumers);
            var passed = new HashSet<IBaseData>(validConsumers);

            foreach (var item in itemsWithConsumer)
            {
                item.PassedFrameCheck = passed.Contains(item.Consumer);
                if (item.PassedFrameCheck)
                {
                    item.PassedSingleCheck = consistencyCheck.RunSingleConsumerCheck(item.Consumer, out OpcUaFeedbackResult feedback);
                    result.Add(feedback);
                }
            }
            return result;
        }

        public void GenerateSystemObjects(IFCpu fCpu, IBaseTable baseTable, bool keepBlockEditable)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            var consumers = baseTable.ConsumersThatPassedSingleCheck.Distinct().ToList();
            if (consumers.Any())
            {
                ClientFactory.CreateBlockGenerator(fCpu, keepBlockEditable).GenerateBlocksForConsumers(consumers, true);
            }
        }

        /// <summary>
        /// Removes the blocks of every consumer of the CPU that did not pass the single check, and the schemas that no
        /// consumer uses any more.
        /// </summary>
        public void RemoveSystemObjects(IFCpu fCpu, IBaseTable baseTable)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            var validConsumers = new HashSet<IFOpcUaConsumer>(baseTable.ConsumersThatPassedSingleCheck);
            foreach (var consumer in fCpu.FOpcUaConsumers().Where(c => !validConsumers.Contains(c)).ToList())
            {
                RemoveSystemObjectsOfConsumer(consumer);
            }

            var blocks = fCpu.FailsafeProgram?.GetAllFExtensionBlocks().ToList();
            if (blocks != null)
            {
                var unusedResponseSchemas = blocks.OfType<IFOpcConsumerResponseSchema>().Where(s => !s.Consumers.Any()).ToList();
                if (unusedResponseSchemas.Any())
                {
                    FailsafeObjectFactory.Delete(unusedResponseSchemas);
                }
                var unusedRequestSchemas = blocks.OfType<IFOpcConsumerRequestSchema>().Where(s => !s.Consumers.Any()).ToList();
                if (unusedRequestSchemas.Any())
                {
                    FailsafeObjectFactory.Delete(unusedRequestSchemas);
                }
            }
        }

        /// <summary>
        /// Unlinks and deletes the consumer's instances and com block, and its schemas when no other consumer uses them.
        /// </summary>
        private void RemoveSystemObjectsOfConsumer(IFOpcUaConsumer consumer)
        {
            if (consumer.HasResponseInstance)
            {
                // Read before unlinking, because it is deleted through this reference.
                var instance = consumer.ResponseInstance;
                ClientModel.RemoveLinkResponseInstanceToConsumer(instance);
                instance.Delete();
            }
            if (consumer.HasRequestInstance)
            {
                var instance = consumer.RequestInstance;
                ClientModel.RemoveLinkRequestInstanceToConsumer(instance);
                instance.Delete();
            }
            if (consumer.HasComBlock)
            {
                var comBlock = consumer.ComBlock;
                ClientModel.RemoveLinkConsumerToComBlock(consumer);
                comBlock.Delete();
            }
            if (consumer.HasResponseSchema)
            {
                // A schema can be shared: it goes only when this consumer is the last one that uses it.
                var schema = consumer.ResponseSchema;
                if (schema.Consumers.All(c => Equals(c, consumer)))
                {
                    ClientModel.RemoveLinkResponseSchemaToConsumers(schema);
                    schema.Delete();
                }
            }
            if (consumer.HasRequestSchema)
            {
                var schema = consumer.RequestSchema;
                if (schema.Consumers.All(c => Equals(c, consumer)))
                {
                    ClientModel.RemoveLinkRequestSchemaToConsumers(schema);
                    schema.Delete();
                }
            }
        }

        #endregion
    }
}
