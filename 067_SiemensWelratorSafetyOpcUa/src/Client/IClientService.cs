/*
 * Service entry point for the client side. It creates, finds and removes consumers, generates and
 * removes system objects for a failsafe CPU, and classifies OPC UA nodes as safety nodes. It also
 * exposes the factories and command processor used for this work, and offers list-level helpers
 * for communication blocks, data nodes and list handlers.
 */
using System.Collections.Generic;
using OpcUa.Itf.Interfaces.DataHandler;
using OpcUa.Itf.Interfaces.Nodes;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hwcn.Itf.Processor;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.Common.Processing;
using Siemens.Welrator.Safety.Common.Utilities;
using Siemens.Welrator.Safety.Core.Addressing;
using Siemens.Welrator.Safety.Core.SignatureService.Helper;
using Siemens.Welrator.Safety.Interface.Fob;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI;
using OpcUaList = OpcUa.Itf.Interfaces.Tree.IList;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Safety.Common;
// ReSharper disable InconsistentNaming

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    public interface IClientService
    {
        /// <summary>
        /// Takes the same base data, list node name and list as IFOpcUaConsumer.InitConsumer, plus
        /// the failsafe CPU that owns the consumer.
        /// </summary>
        IFOpcUaConsumer CreateConsumer(IFCpu fCpu, IBaseData baseData, string listDataNodeName, ICoreObject list);
        /// <summary>
        /// Looks up a consumer within a given list by its node id string.
        /// </summary>
        IFOpcUaConsumer GetConsumer(ICoreObject list, string nodeId);
        void RemoveSafety(IFCpu fCpu);
        void RemoveConsumers(IEnumerable<IFOpcUaConsumer> consumers);

        /// <summary>
        /// keepBlockEditable controls whether generated blocks stay editable. RemoveSystemObjects
        /// below takes the same CPU and base table.
        /// </summary>
        void GenerateSystemObjects(IFCpu fCpu, IBaseTable baseTable, bool keepBlockEditable);
        void RemoveSystemObjects(IFCpu fCpu, IBaseTable baseTable);

        /// <summary>
        /// IsSafetyNode classifies a node. GetSafetyProviderFromNode returns a UaObject for a node,
        /// so it is paired with that check.
        /// </summary>
        bool IsSafetyNode(UaNode node);
        UaObject GetSafetyProviderFromNode(UaNode node);

        IClientFactory ClientFactory { get; }
        ICommandProcessor CommandProcessor { get; }
        IFailsafeObjectFactory FailsafeObjectFactory { get; }
        IUiFactory UiFactory { get; }
        /// <summary>
        /// Works per list, refreshing the communication blocks of the consumers in that list.
        /// </summary>
        void UpdateComBlocksOfList(ICoreObject list);

        IEnumerable<IDataNode> GetListNodes(ICoreObject list);

        /// <summary>
        /// Returns the interface list handler for the given list object.
        /// </summary>
        IInterfaceListHandler GetListHandler(ICoreObject list);
    }
}
