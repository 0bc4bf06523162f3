/*
 * Manages links between a consumer and its related objects, such as schemas, instances, UDTs, the
 * communication block, the list and the client interface. Most relations have an Is check, a Set
 * method and a Remove method. Lookups and resolution use the Try pattern: they return a bool and
 * give the result through an out parameter. Some methods take raw ICoreObject values instead of
 * the typed consumer.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.OpcUa.Base;
using System.Collections.Generic;
using Ufo = System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject>;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// Extends the BaseModel with relation handling methods for consumers
    /// </summary>
    public interface IClientModel
    {
        /// <summary>
        /// Gives callers access to the underlying base model for operations not covered here.
        /// </summary>
        IBaseModel BaseModel { get; }
        IFOpcUaConsumer CreateConsumer(IFCpu fCpu);
        /// <summary>
        /// The Is methods test one specific consumer-to-target link, and the matching Set methods
        /// create it.
        /// </summary>
        bool IsConsumerLinkedToResponseSchema(IFOpcUaConsumer consumer, IFOpcConsumerResponseSchema responseSchema);
        bool IsConsumerLinkedToRequestSchema(IFOpcUaConsumer consumer, IFOpcConsumerRequestSchema requestSchema);
        void SetLinkConsumerToResponseSchema(IFOpcUaConsumer consumer, IFOpcConsumerResponseSchema responseSchema);
        void SetLinkConsumerToRequestSchema(IFOpcUaConsumer consumer, IFOpcConsumerRequestSchema requestSchema);
        void SetLinkConsumerToSafetyUdt(IFOpcUaConsumer consumer, IUdt udt);
        /// <summary>
        /// Each of these Remove methods takes only the consumer, so there is no target to pass or
        /// match. The one link of that kind held by the consumer is removed.
        /// </summary>
        void RemoveLinkConsumerToSafetyUdt(IFOpcUaConsumer consumer);
        void RemoveLinkConsumerToNonSafetyUdt(IFOpcUaConsumer consumer);
        void RemoveLinkConsumerToSapiInputUdt(IFOpcUaConsumer consumer);
        void RemoveLinkConsumerToSapiOutputUdt(IFOpcUaConsumer consumer);
        void RemoveLinkConsumerToFailsafeInfo(IFOpcUaConsumer consumer);
        void RemoveLinkConsumerToList(IFOpcUaConsumer consumer);
        void RemoveLinkConsumerToClientInterface(IFOpcUaConsumer consumer);
        /// <summary>
        /// The communication block link is typed as a plain offline block, not as a schema
        /// interface.
        /// </summary>
        bool IsConsumerLinkedToComBlock(IFOpcUaConsumer consumer, IOfflineBlockBase comSchema);
        void SetLinkConsumerToComBlock(IFOpcUaConsumer consumer, IOfflineBlockBase comSchema);
        void RemoveLinkConsumerToComBlock(IFOpcUaConsumer consumer);
        bool IsConsumerLinkedToResponseInstance(IFOpcUaConsumer consumer, IFOpcConsumerResponseInstance responseInstance);
        bool IsConsumerLinkedToRequestInstance(IFOpcUaConsumer consumer, IFOpcConsumerRequestInstance requestInstance);
        void SetLinkConsumerToResponseInstance(IFOpcUaConsumer consumer, IFOpcConsumerResponseInstance responseInstance);
        void SetLinkConsumerToRequestInstance(IFOpcUaConsumer consumer, IFOpcConsumerRequestInstance requestInstance);
        /// <summary>
        /// Removes the link starting from the instance side, where the consumer-side Remove methods
        /// above start from the consumer.
        /// </summary>
        void RemoveLinkResponseInstanceToConsumer(IFOpcConsumerResponseInstance responseInstance);
        void RemoveLinkRequestInstanceToConsumer(IFOpcConsumerRequestInstance requestInstance);


        /// <summary>
        /// A schema can carry several consumers, as its Consumers property is a sequence, so this
        /// removes the links to all of them in one call.
        /// </summary>
        void RemoveLinkResponseSchemaToConsumers(IFOpcConsumerResponseSchema responseSchema);
        void RemoveLinkRequestSchemaToConsumers(IFOpcConsumerRequestSchema requestSchema);

        /// <summary>
        /// The out value should only be relied on when the call returns true, which applies to
        /// every Try method in this interface.
        /// </summary>
        bool TryGetListByConsumer(ICoreObject consumer, out ICoreObject list);
        /// <summary>
        /// Reverse lookup of TryGetListByConsumer: one list can yield several consumers.
        /// </summary>
        bool TryGetConsumersByList(ICoreObject list, out List<IFOpcUaConsumer> consumers);

        bool TryGetClientInterfaceByConsumer(ICoreObject consumer, out ICoreObject clientInterface);

        /// <summary>
        /// SetList is the counterpart to TryGetListByConsumer, and SetClientInterface is the
        /// counterpart to TryGetClientInterfaceByConsumer.
        /// </summary>
        void SetList(ICoreObject consumer, ICoreObject list);
        void SetClientInterface(ICoreObject consumer, ICoreObject list);

        /// <summary>
        /// Ufo is an alias for IEnumerable&lt;ICoreObject&gt;, so this yields a sequence of core
        /// objects for the given failsafe CPU.
        /// </summary>
        Ufo GetProviderListContainers(ICoreObject fCpu);

        /// <summary>
        /// These two methods resolve a client interface to its configuration data block or its
        /// storage data block. The two methods after them return only the names of those blocks.
        /// </summary>
        bool TryClientInterfaceToConfigurationDataBlock(ICoreObject clientInterface, out IOfflineBlockBase configurationDataBlock);

        bool TryClientInterfaceToStorageDataBlock(ICoreObject clientInterface, out IOfflineBlockBase storageDataBlock);

        bool TryGetClientInterfaceConfigDataBlockName(ICoreObject clientInterface, out string configurationDataBlockName);
        bool TryGetClientInterfaceStorageDataBlockName(ICoreObject clientInterface, out string storageDataBlockName);

        /// <summary>
        /// Two overloads: one works on a single consumer, the other on a controller target given as
        /// a core object.
        /// </summary>
        bool TryResolveObjectLinks(IFOpcUaConsumer consumer);
        bool TryResolveObjectLinks(ICoreObject controllerTarget);
    }
}
