namespace Siemens.Welrator.Safety.OpcUa.Client
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.OpcUa.Model;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Extensions;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.OpcUa.Base;
    using Siemens.Welrator.Safety.Model;

    /// <summary>
    ///     Implementation of the <see cref="IClientModel"/> interface.
    /// </summary>
    internal class ClientModel : AbstractDlc, IClientModel
    {
        #region Constructors

        /// <summary>
        ///     Creates a new instance of type <see cref="ClientModel"/>.
        /// </summary>
        private ClientModel()
        {
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        protected override void OnPostAttach()
        {
            this.Register<IBaseModel>("Siemens.Welrator.Safety.OpcUa.Base.BaseModel");
            this.Register<ICoreContext>(Dlcs.CoreContext);
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        public IBaseModel BaseModel => this.Resolve<IBaseModel>();

        /// <summary>
        /// Gets an object to work with the core context.
        /// </summary>
        private ICoreContext CoreContext => this.Resolve<ICoreContext>();

        #endregion

        #region IClientModel

        /// <inheritdoc />
        public IFOpcUaConsumer CreateConsumer(IFCpu fCpu)
        {
            // Checked before name lookup because FindUniqueConsumerName reads the CPU's consumers.
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            // Find a unique name
            string name = this.FindUniqueConsumerName(fCpu);

            // Create Failsafe Block
            ICoreObject controllerTargetData = fCpu.ExtractEncapsulatedCoreObject()?.GetLinkedObject(FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo);
            // The new instance is created in the context of the controller target data and
            // attached to it; if the CPU has no wrapped core object or no linked target data,
            // controllerTargetData is null and this line throws.
            ICoreObject safetyOverOpcUaConsumerData = SafetyOverOpcUaConsumer.CreateInstance(controllerTargetData.Context, controllerTargetData);

            // Set a new name
            safetyOverOpcUaConsumerData.SetName(name);

            // The consumer is named before it is wrapped, so the returned object already carries
            // its unique name.
            return this.FailsafeObjectFactory.Create<IFOpcUaConsumer>(safetyOverOpcUaConsumerData);
        }

        /// <summary>
        /// Finds a unique name not used yet.
        /// </summary>
        /// <param name="fCpu"></param>
        /// <returns></returns>
        private string FindUniqueConsumerName(IFCpu fCpu)
        {
            uint i = 0;
            // Names are taken once up front, so a consumer created between this snapshot and
            // SetName in CreateConsumer is not seen, and uniqueness holds only against consumers
            // present at this point.
            IList<string> usedNames = fCpu.FOpcUaConsumers().Select(x => x.Name).ToList();

            // The pre-increment makes the first candidate suffix 1, so the first name is
            // F_OPC_UA_CONSUMER_1; with consumers named _1 and _3 existing, the result is
            // F_OPC_UA_CONSUMER_2, filling the lowest gap.
            while (++i < uint.MaxValue)
            {
                string name = string.Format("{0}{1}", "F_OPC_UA_CONSUMER_", i);
                if (!usedNames.Contains(name))
                {
                    return name;
                }
            }

            // Reached only after every suffix from 1 to uint.MaxValue - 1 is taken.
            throw new InvalidOperationException("Can not find a unique consumer name.");
        }

        /// <inheritdoc />
        public bool IsConsumerLinkedToResponseSchema(IFOpcUaConsumer consumer, IFOpcConsumerResponseSchema responseSchema)
        {
            // The response schema is stored under the cover function block relation, so the
            // response side and the request side use different relations and cannot be swapped.
            return this.BaseModel.IsLinked(consumer, responseSchema, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToCoverFunctionBlock);
        }

        /// <inheritdoc />
        public bool IsConsumerLinkedToRequestSchema(IFOpcUaConsumer consumer, IFOpcConsumerRequestSchema requestSchema)
        {
            return this.BaseModel.IsLinked(consumer, requestSchema, SafetyOverOpcUaConsumer.ConsumerToRequestSchema);
        }

        /// <inheritdoc />
        public void SetLinkConsumerToResponseSchema(IFOpcUaConsumer consumer, IFOpcConsumerResponseSchema responseSchema)
        {
            this.BaseModel.SetLink(consumer, responseSchema, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToCoverFunctionBlock);
        }

        /// <inheritdoc />
        public void SetLinkConsumerToRequestSchema(IFOpcUaConsumer consumer, IFOpcConsumerRequestSchema requestSchema)
        {
            this.BaseModel.SetLink(consumer, requestSchema, SafetyOverOpcUaConsumer.ConsumerToRequestSchema);
        }

        /// <inheritdoc />
        public void SetLinkConsumerToSafetyUdt(IFOpcUaConsumer consumer, IUdt udt)
        {
            this.BaseModel.SetLink(consumer, udt, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToUserTypeData);
        }

        /// <inheritdoc />
        public bool IsConsumerLinkedToResponseInstance(IFOpcUaConsumer consumer, IFOpcConsumerResponseInstance responseInstance)
        {
            // The response instance is stored under the cover instance data block relation, unlike
            // the request instance which has its own relation.
            return this.BaseModel.IsLinked(consumer, responseInstance, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToCoverInstanceDataBlock);
        }

        /// <inheritdoc />
        public bool IsConsumerLinkedToRequestInstance(IFOpcUaConsumer consumer, IFOpcConsumerRequestInstance requestInstance)
        {
            return this.BaseModel.IsLinked(consumer, requestInstance, SafetyOverOpcUaConsumer.ConsumerToRequestInstance);
        }

        /// <inheritdoc />
        public void SetLinkConsumerToResponseInstance(IFOpcUaConsumer consumer, IFOpcConsumerResponseInstance responseInstance)
        {
            this.BaseModel.SetLink(consumer, responseInstance, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToCoverInstanceDataBlock);
        }

        /// <inheritdoc />
        public void SetLinkConsumerToRequestInstance(IFOpcUaConsumer consumer, IFOpcConsumerRequestInstance requestInstance)
        {
            this.BaseModel.SetLink(consumer, requestInstance, SafetyOverOpcUaConsumer.ConsumerToRequestInstance);
        }

        /// <inheritdoc />
        public void RemoveLinkConsumerToFailsafeInfo(IFOpcUaConsumer consumer)
        {
            this.BaseModel.RemoveLinks(consumer, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToFailsafeInfo);
        }

        /// <summary>
        ///     Helper method used to remove a link from a consumer to its <see cref="IFOpcConsumerResponseSchema" /> object.
        /// </summary>
        /// <param name="consumer">The consumer object used to unlink.</param>
        private void RemoveLinkConsumerToResponseSchema(IFOpcUaConsumer consumer)
        {
            this.BaseModel.RemoveLinks(consumer, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToCoverFunctionBlock);
        }

        /// <summary>
        ///     Helper method used to remove a link from a consumer to its <see cref="IFOpcConsumerRequestSchema" /> object.
        /// </summary>
        /// <param name="consumer">The consumer object used to unlink.</param>
        private void RemoveLinkConsumerToRequestSchema(IFOpcUaConsumer consumer)
        {
            this.BaseModel.RemoveLinks(consumer, SafetyOverOpcUaConsumer.ConsumerToRequestSchema);
        }

        /// <inheritdoc />
        public void RemoveLinkResponseSchemaToConsumers(IFOpcConsumerResponseSchema responseSchema)
        {
            // The whole collection is returned by the schema; each consumer loses every link of
            // this relation, not only the one to this schema.
            IEnumerable<IFOpcUaConsumer> consumers = responseSchema.Consumers;
            if (consumers != null)
            {
                foreach (IFOpcUaConsumer consumer in consumers)
                {
                    this.RemoveLinkConsumerToResponseSchema(consumer);
                }
            }
        }

        /// <inheritdoc />
        public void RemoveLinkRequestSchemaToConsumers(IFOpcConsumerRequestSchema requestSchema)
        {
            // Same as for the response schema: every request schema link of each consumer is
            // removed.
            IEnumerable<IFOpcUaConsumer> consumers = requestSchema.Consumers;
            if (consumers != null)
            {
                foreach (IFOpcUaConsumer consumer in consumers)
                {
                    this.RemoveLinkConsumerToRequestSchema(consumer);
                }
            }
        }

        /// <summary>
        ///     Helper method used to remove a link from a consumer to its <see cref="IFOpcConsumerResponseInstance" /> object.
        /// </summary>
        /// <param name="consumer">The consumer object used to unlink.</param>
        private void RemoveLinkConsumerToResponseInstance(IFOpcUaConsumer consumer)
        {
            this.BaseModel.RemoveLinks(consumer, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToCoverInstanceDataBlock);
        }

        /// <summary>
        ///     Helper method used to remove a link from a consumer to its <see cref="IFOpcConsumerRequestInstance" /> object.
        /// </summary>
        /// <param name="consumer">The consumer object used to unlink.</param>
        private void RemoveLinkConsumerToRequestInstance(IFOpcUaConsumer consumer)
        {
            this.BaseModel.RemoveLinks(consumer, SafetyOverOpcUaConsumer.ConsumerToRequestInstance);
        }

        /// <inheritdoc />
        public void RemoveLinkResponseInstanceToConsumer(IFOpcConsumerResponseInstance responseInstance)
        {
            // An instance has at most one consumer; when none is linked nothing is changed.
            IFOpcUaConsumer consumer = responseInstance.Consumer;
            if (consumer != null)
            {
                this.RemoveLinkConsumerToResponseInstance(consumer);
            }
        }

        /// <inheritdoc />
        public void RemoveLinkRequestInstanceToConsumer(IFOpcConsumerRequestInstance requestInstance)
        {
            IFOpcUaConsumer consumer = requestInstance.Consumer;
            if (consumer != null)
            {
                this.RemoveLinkConsumerToRequestInstance(consumer);
            }
        }

        /// <inheritdoc />
        public void RemoveLinkConsumerToSafetyUdt(IFOpcUaConsumer consumer)
        {
            if (consumer == null) throw new ArgumentNullException(nameof(consumer));

            this.BaseModel.RemoveLinks(consumer, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToUserTypeData);
        }

        /// <inheritdoc />
        public void RemoveLinkConsumerToNonSafetyUdt(IFOpcUaConsumer consumer)
        {
            if (consumer == null) throw new ArgumentNullException(nameof(consumer));

            this.BaseModel.RemoveLinks(consumer, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToNonSafetyUserTypeData);
        }

        /// <inheritdoc />
        public void RemoveLinkConsumerToSapiInputUdt(IFOpcUaConsumer consumer)
        {
            if (consumer == null) throw new ArgumentNullException(nameof(consumer));

            this.BaseModel.RemoveLinks(consumer, SafetyOverOpcUaConsumer.ConsumerToInputSignalsUdt);
        }

        /// <inheritdoc />
        public void RemoveLinkConsumerToSapiOutputUdt(IFOpcUaConsumer consumer)
        {
            if (consumer == null) throw new ArgumentNullException(nameof(consumer));

            this.BaseModel.RemoveLinks(consumer, SafetyOverOpcUaConsumer.ConsumerToOutputSignalsUdt);
        }

        /// <inheritdoc />
        public void RemoveLinkConsumerToList(IFOpcUaConsumer consumer)
        {
            if (consumer == null) throw new ArgumentNullException(nameof(consumer));

            this.BaseModel.RemoveLinks(consumer, SafetyOverOpcUaConsumer.ConsumerToInterfaceList);
        }

        /// <inheritdoc />
        public void RemoveLinkConsumerToClientInterface(IFOpcUaConsumer consumer)
        {
            if (consumer == null) throw new ArgumentNullException(nameof(consumer));

            this.BaseModel.RemoveLinks(consumer, SafetyOverOpcUaConsumer.ConsumerToClientInterface);
        }

        /// <inheritdoc />
        public bool IsConsumerLinkedToComBlock(IFOpcUaConsumer consumer, IOfflineBlockBase comSchema)
        {
            return this.BaseModel.IsLinked(consumer, comSchema, SafetyOverOpcUaConsumer.ConsumerToComSchema);
        }

        /// <inheritdoc />
        public void SetLinkConsumerToComBlock(IFOpcUaConsumer consumer, IOfflineBlockBase comSchema)
        {
            if (consumer == null) throw new ArgumentNullException(nameof(consumer));

            this.BaseModel.SetLink(consumer, comSchema, SafetyOverOpcUaConsumer.ConsumerToComSchema);
        }

        /// <inheritdoc />
        public void RemoveLinkConsumerToComBlock(IFOpcUaConsumer consumer)
        {
            if (consumer == null) throw new ArgumentNullException(nameof(consumer));

            this.BaseModel.RemoveLinks(consumer, SafetyOverOpcUaConsumer.ConsumerToComSchema);
        }

        /// <inheritdoc />
        public bool TryGetListByConsumer(ICoreObject consumer, out ICoreObject list)
        {
            list = consumer?.GetLinkedObject(SafetyOverOpcUaConsumer.ConsumerToInterfaceList);
            // A reference that resolves only to a TRef counts as not found, although the out value
            // still carries it.
            return list != null && !list.IsTRef;
        }

        /// <inheritdoc />
        public bool TryGetClientInterfaceByConsumer(ICoreObject consumer, out ICoreObject clientInterface)
        {
            clientInterface = consumer?.GetLinkedObject(SafetyOverOpcUaConsumer.ConsumerToClientInterface);
            // As with the list, a TRef client interface is handed out but reported as not found.
            return clientInterface != null && !clientInterface.IsTRef;
        }

        /// <inheritdoc />
        public bool TryGetConsumersByList(ICoreObject list, out List<IFOpcUaConsumer> consumers)
        {
            // The linked set is copied and disposed at once; a null list gives an empty collection
            // and a false result.
            var linkedConsumers = list?.GetLinkedObjects(SafetyOverOpcUaConsumer.InRelations.InterfaceListToConsumer)?.ToListAndDispose() ?? new List<ICoreObject>();

            consumers = new List<IFOpcUaConsumer>();
            foreach (ICoreObject consumerCoreObject in linkedConsumers)
            {
                // Linked objects that the factory cannot wrap as consumers are skipped, so the
                // result can hold fewer items than the raw links.
                if (this.FailsafeObjectFactory.TryCreate(consumerCoreObject, out IFOpcUaConsumer consumerObject))
                {
                    consumers.Add(consumerObject);
                }
            }

            return consumers.Count > 0;
        }

        /// <inheritdoc />
        public bool TryGetClientInterfaceByList(ICoreObject list, out ICoreObject clientInterface)
        {
            // The client interface is taken to be two levels above the list: list, then its
            // folder, then the interface. No type check is done, so any object with a grandparent
            // yields true.
            clientInterface = null;

            ICoreObject folderData = list?.GetParent();
            if (folderData != null)
            {
                ICoreObject clientInterfaceFolder = folderData?.GetParent();
                if (clientInterfaceFolder != null)
                {
                    clientInterface = clientInterfaceFolder;
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc />
        public void SetList(ICoreObject consumer, ICoreObject list)
        {
            // Any old list link is dropped first, so passing a null list clears the link and a
            // consumer never holds more than one list.
            consumer?.RemoveLinks(SafetyOverOpcUaConsumer.ConsumerToInterfaceList);

            if (list != null && consumer != null)
            {
                consumer.AddLink(SafetyOverOpcUaConsumer.ConsumerToInterfaceList, list);
            }
        }

        /// <inheritdoc />
        public void SetClientInterface(ICoreObject consumer, ICoreObject list)
        {
            // The client interface is derived from the list by the same two-parent step as
            // TryGetClientInterfaceByList, and the old link is removed even when no new interface
            // is found.
            consumer?.RemoveLinks(SafetyOverOpcUaConsumer.ConsumerToClientInterface);

            if (list != null)
            {
                var clientInterface = list?.GetParent()?.GetParent();
                if (clientInterface != null && consumer != null)
                {
                    consumer.AddLink(SafetyOverOpcUaConsumer.ConsumerToClientInterface, clientInterface);
                }
            }
        }

        /// <inheritdoc />
        public IEnumerable<ICoreObject> GetProviderListContainers(ICoreObject fCpu)
        {
            List<ICoreObject> containers = new List<ICoreObject>();

            ICoreObject opcFolder = null;
            // Folders are matched by their stored names rather than by type, so a renamed folder
            // makes the walk return an empty collection.
            if (this.BaseModel.TryGetLinkedbjects(fCpu, FolderParentData.Folders, out IList<ICoreObject> folders))
            {
                opcFolder = folders.FirstOrDefault(this.IsOpcFolder);
            }

            if (opcFolder == null)
            {
                return containers;
            }

            ICoreObject cliendFolder = null;
            if (this.BaseModel.TryGetLinkedbjects(opcFolder, FolderData.Children, out IList<ICoreObject> folderChildren))
            {
                cliendFolder = folderChildren.FirstOrDefault(this.IsClientFolder);
            }

            if (cliendFolder == null)
            {
                return containers;
            }

            if (!this.BaseModel.TryGetLinkedbjects(cliendFolder, FolderData.Children, out IList<ICoreObject> clientFolderChildren))
            {
                return containers;
            }

            // Only the direct children of each client folder child are searched; deeper containers
            // are not collected.
            foreach (ICoreObject clientFolderChild in clientFolderChildren)
            {
                if (this.BaseModel.TryGetLinkedbjects(clientFolderChild, CoreObject.Children, out IList<ICoreObject> listContainers))
                {
                    foreach (ICoreObject listContainer in listContainers)
                    {
                        if (this.IsProviderListContainer(listContainer))
                        {
                            containers.Add(listContainer);
                        }
                    }
                }
            }

            return containers;
        }

        /// <summary>
        /// Checks whether folder is a OPC folder or not.
        /// </summary>
        private bool IsOpcFolder(ICoreObject folder)
        {
            return folder?.GetName() == "OpcUaFolderData";
        }

        /// <summary>
        /// Checks whether folder is a OPC client folder or not.
        /// </summary>
        private bool IsClientFolder(ICoreObject folder)
        {
            return folder?.GetName() == "OpcUaClientFolderData";
        }

        /// <summary>
        /// Checks whether list container is a provider list container or not.
        /// </summary>
        private bool IsProviderListContainer(ICoreObject listContainer)
        {
            // The attribute set is requested unconditionally, so a null container here would throw
            // rather than be skipped.
            return listContainer.GetAttributeSet<ICoreAttributes>(true).Subtype == "OpcUa.ClientSafetyProviderListContainer";
        }

        /// <summary>
        ///     Tries to get the <see cref="ConfigurationDataBlock"/> affiliated to the client interface.
        /// </summary>
        /// <remarks>
        ///     The affiliated <see cref="ConfigurationDataBlock"/>  exists after a client interface has been 
        ///     parameterized.
        /// </remarks>
        /// <see cref="TryClientInterfaceToStorageDataBlock(ICoreObject,out Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase)"/>
        /// <param name="clientInterface">Client interface object</param>
        /// <param name="configurationDataBlock">Returns the <see cref="ConfigurationDataBlock"/>.</param>
        /// <returns>
        ///     Returns <see langword="true"/> if the <see cref="ConfigurationDataBlock"/> has been found. In case of 
        ///     non-existing <see cref="ConfigurationDataBlock"/> instance the method returns 
        ///     <see langword="false"/>.
        /// </returns>
        public bool TryClientInterfaceToConfigurationDataBlock(ICoreObject clientInterface, out IOfflineBlockBase configurationDataBlock)
        {
            // The block is found through a Guid stored as a string attribute, not by a link, so it
            // resolves only after the client interface has been parameterized and the attribute
            // written.
            return this.TryClientInterfaceToAssociatedDataBlock(clientInterface, "ConfigDbGuid", out configurationDataBlock);
        }

        /// <summary>
        ///     Tries to get the <see cref="StorageDataBlock"/> affiliated to the client interface.
        /// </summary>
        /// <remarks>
        ///     The affiliated <see cref="StorageDataBlock"/>  exists after a client interface has been 
        ///     parameterized.
        /// </remarks>
        /// <see cref="TryClientInterfaceToConfigurationDataBlock(ICoreObject,out Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase)"/>
        /// <param name="clientInterface">Client interface object</param>
        /// <param name="storageDataBlock">Returns the <see cref="StorageDataBlock"/>.</param>
        /// <returns>
        ///     Returns <see langword="true"/> if the <see cref="StorageDataBlock"/> has been found. In case of 
        ///     non-existing <see cref="StorageDataBlock"/> instance the method returns 
        ///     <see langword="false"/>.
        /// </returns>
        public bool TryClientInterfaceToStorageDataBlock(ICoreObject clientInterface, out IOfflineBlockBase storageDataBlock)
        {
            return this.TryClientInterfaceToAssociatedDataBlock(clientInterface, "StorageDbGuid", out storageDataBlock);
        }

        /// <summary>
        /// Try to get the affiliated data block based on a Guid attribute.
        /// </summary>
        private bool TryClientInterfaceToAssociatedDataBlock(ICoreObject clientInterface, string attributeName, out IOfflineBlockBase block)
        {
            block = null;
            IGenericAttributeSet attributeSet = clientInterface?.GetAttributeSet(typeof(IOpcUaExpandoData)) as IGenericAttributeSet;
            string guidString = attributeSet?.GetAttribute(attributeName) as string;

            // A missing, empty or unparsable Guid string gives false without a lookup.
            if (!string.IsNullOrEmpty(guidString) && Guid.TryParse(guidString, out Guid blockGuid))
            {
                // When several instances share the Guid, only the first one returned is used.
                ICoreObject directAccessDataBlockCoreObject = this.CoreContext.LookupInstanceByGuid(blockGuid).FirstOrDefault();
                if (directAccessDataBlockCoreObject != null)
                {
                    // The result of TryCreate is not checked directly; success is read from
                    // whether block was set.
                    this.FailsafeObjectFactory.TryCreate(directAccessDataBlockCoreObject, out block);
                }
            }

            return block != null;
        }

        /// <summary>
        ///     Tries to get the name of the <see cref="ConfigurationDataBlock"/> affiliated to the client interface.
        /// </summary>
        /// <remarks>
        ///     The affiliated <see cref="ConfigurationDataBlock"/>  exists after a client interface has been 
        ///     parameterized.
        /// </remarks>
        /// <see cref="TryGetClientInterfaceStorageDataBlockName(ICoreObject,out string)"/>
        /// <param name="clientInterface">Client interface object</param>
        /// <param name="configurationDataBlockName">Returns the <see cref="ConfigurationDataBlock"/>.</param>
        /// <returns>
        ///     Returns <see langword="true"/> if the <see cref="ConfigurationDataBlock"/> name has been found. In case of 
        ///     non-existing <see cref="ConfigurationDataBlock"/> name the method returns 
        ///     <see langword="false"/>.
        /// </returns>
        public bool TryGetClientInterfaceConfigDataBlockName(ICoreObject clientInterface, out string configurationDataBlockName)
        {
            return this.TryGetClientInterfaceDataBlockName(clientInterface, "ConfigDbName", out configurationDataBlockName);
        }

        /// <summary>
        ///     Tries to get the name of the <see cref="StorageDataBlock"/> affiliated to the client interface.
        /// </summary>
        /// <remarks>
        ///     The affiliated <see cref="StorageDataBlock"/>  exists after a client interface has been 
        ///     parameterized.
        /// </remarks>
        /// <see cref="TryGetClientInterfaceConfigDataBlockName(ICoreObject,out string)"/>
        /// <param name="clientInterface">Client interface object</param>
        /// <param name="storageDataBlockName">Returns the <see cref="StorageDataBlock"/>.</param>
        /// <returns>
        ///     Returns <see langword="true"/> if the <see cref="StorageDataBlock"/> name has been found. In case of 
        ///     non-existing <see cref="StorageDataBlock"/> name the method returns 
        ///     <see langword="false"/>.
        /// </returns>
        public bool TryGetClientInterfaceStorageDataBlockName(ICoreObject clientInterface, out string storageDataBlockName)
        {
            return this.TryGetClientInterfaceDataBlockName(clientInterface, "StorageDbName", out storageDataBlockName);
        }

        /// <summary>
        /// Tries to get the direct name of the data block defined by the attribute name from an client interface object.
        /// </summary>
        private bool TryGetClientInterfaceDataBlockName(ICoreObject clientInterface, string attributeName, out string persistedBlockName)
        {
            IGenericAttributeSet attributeSet = clientInterface?.GetAttributeSet(typeof(IOpcUaExpandoData)) as IGenericAttributeSet;
            persistedBlockName = attributeSet?.GetAttribute(attributeName) as string;
            // Only the persisted name string is read; the block itself is not looked up, so a name
            // can be returned for a block that no longer exists.
            return !string.IsNullOrEmpty(persistedBlockName);
        }

        #endregion

        #region IClientModel Validation 

        /// <inheritdoc />
        public bool TryResolveObjectLinks(IFOpcUaConsumer consumer)
        {
            ICoreObject consumerData = consumer?.ExtractEncapsulatedCoreObject();
            // A null or TRef consumer cannot be validated and is reported as unresolved.
            if ((consumerData == null) || (consumerData.IsTRef))
            {
                return false;
            }

            ICoreObject consumerControllerTarget = consumerData.GetTarget();
            if ((consumerControllerTarget == null) || (consumerControllerTarget.IsTRef))
            {
                return false;
            }

            // 1st
            if (!consumerData.TryGetLinkedObject(SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToFailsafeInfo, out ICoreObject failsafeInfo) || failsafeInfo.IsTRef)
            {
                return false;
            }

            if (!failsafeInfo.TryGetLinkedObject(FailsafeInfo.FailsafeInfoToControllerTarget, out ICoreObject controllerTarget) || controllerTarget.IsTRef)
            {
                return false;
            }

            // 2nd
            if (!consumerData.TryGetLinkedObject(SafetyOverOpcUaConsumer.ConsumerToInterfaceList, out ICoreObject consumerList) || consumerList.IsTRef)
            {
                return false;
            }

            if (!consumerList.TryGetLinkedObject(OpcUaListData.OpcUaNodeListToParent, out ICoreObject consumerListParent) || consumerListParent.IsTRef)
            {
                return false;
            }

            if (!consumerListParent.TryGetLinkedObject(OpcUaClientConfigurationData.InRelations.OpcUaNodeListContainerParent, out ICoreObject consumerUaClientConfig) || consumerUaClientConfig.IsTRef)
            {
                return false;
            }

            if (!consumerUaClientConfig.TryGetLinkedObject(OpcUaClientConfigurationData.OpcUaClientConfigToParent, out ICoreObject consumerAggregatingFolder) || consumerAggregatingFolder.IsTRef)
            {
                return false;
            }

            if (!consumerAggregatingFolder.TryGetLinkedObject(FolderElementData.AggregatingFolder, out ICoreObject consumerFolder) || consumerFolder.IsTRef)
            {
                return false;
            }

            if (!consumerFolder.TryGetLinkedObject(FolderData.FolderParent, out ICoreObject consumerFolderParent) || consumerFolderParent.IsTRef)
            {
                return false;
            }

            // The consumer counts as consistently linked only when its own target, the target
            // reached through its failsafe info, and the parent of the folder holding its
            // interface list are the same object, so a consumer whose list was moved under another
            // controller fails here even though every link resolves.
            return consumerControllerTarget == controllerTarget && consumerControllerTarget == consumerFolderParent;
        }

        /// <inheritdoc />
        public bool TryResolveObjectLinks(ICoreObject controllerTarget)
        {
            IList<ICoreObject> consumerLists = new List<ICoreObject>();
            IList<ICoreObject> failsafeInfoConsumers = new List<ICoreObject>();

            // 1st collect all consumer containers from controller targets where there refs getted by iterating list folders
            if (controllerTarget != null)
            {
                // Containers are copied with ToArray before iterating, and TRef containers, lists
                // and consumers are left out at every level.
                foreach (ICoreObject containerCoreObject in this.GetProviderListContainers(controllerTarget).Where(x => !x.IsTRef).ToArray())
                {
                    if (this.BaseModel.TryGetLinkedbjects(containerCoreObject, OpcUaListContainerData.OpcUaNodeListAggregation, out IList<ICoreObject> lists))
                    {
                        foreach (ICoreObject listCoreObject in lists.Where(x => !x.IsTRef))
                        {
                            IList<ICoreObject> listConsumers = null;

                            // 2nd collect the the consumers and add them to the collection
                            if (this.BaseModel.TryGetLinkedbjects(listCoreObject, SafetyOverOpcUaConsumer.InRelations.InterfaceListToConsumer, out listConsumers))
                            {
                                consumerLists.AddRange(listConsumers.Where(x => !x.IsTRef));
                            }
                        }
                    }
                }
            }

            // 3rd collect all consumer containers from controller targets where there refs getted by the failsafe infs
            if (controllerTarget != null && !controllerTarget.IsTRef)
            {
                if (this.BaseModel.TryGetLinkedbjects(controllerTarget, FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo, out IList<ICoreObject> fsInfos))
                {
                    foreach (ICoreObject fsInfoCoreObject in fsInfos.Where(x => !x.IsTRef).ToArray())
                    {
                        IList<ICoreObject> consumers = null;

                            // 2nd collect the the consumers and add them to the collection
                            if (this.BaseModel.TryGetLinkedbjects(fsInfoCoreObject, FailsafeInfo.FailsafeInfoToSafetyOverOpcUaConsumer, out consumers))
                        {
                            failsafeInfoConsumers.AddRange(consumers.Where(x => !x.IsTRef));
                        }
                    }
                }
            }

            // The two sets match only if they have equal counts and every list-reached consumer is
            // also reached through a failsafe info; the count check catches extra failsafe-info
            // consumers that Except alone would miss. Duplicates can make the counts differ even
            // when both sides hold the same distinct consumers, for example the same consumer
            // reached through two lists gives 2 against 1.
            return consumerLists.Count == failsafeInfoConsumers.Count && !consumerLists.Except(failsafeInfoConsumers).Any();
        }

        #endregion
    }
}
