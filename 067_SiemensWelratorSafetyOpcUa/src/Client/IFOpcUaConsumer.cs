/*
 * Models one failsafe OPC UA consumer. After creation it is set up by InitConsumer with base data,
 * a list node name and a list. It references its failsafe CPU, communication block, and response
 * and request schemas and instances, and a Has flag reports whether each optional reference is
 * present. It also exposes mapping strings, an IDB name and a global namespace node id string.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.ObjectNet;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.OpcUa.Base;
using System.Collections.Generic;
using IBaseData = global::Siemens.Welrator.OpcUa.Base.Types.IBaseData;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    public interface IFOpcUaConsumer : IFObject, IConsumerData, ISchemaSelector
    {
        /// <summary>
        /// Initializes the consumer, necessary if the object is newly created
        /// </summary>
        /// <param name="baseData">The standard data</param>
        /// <param name="listDataNodeName">The name of the OPC list containing the consumer</param>
        /// <param name="list">The list containing the consumer</param>
        void InitConsumer(IBaseData baseData, string listDataNodeName, ICoreObject list);

        /// <summary>
        /// Gathers the core objects of this consumer that relate to safety, as a sequence.
        /// </summary>
        IEnumerable<ICoreObject> GetAllSafetyRelatedCoreObjects();

        #region References

        IFCpu FCpu { get; }

        IOfflineBlockBase ComBlock { get; }
        IFOpcConsumerResponseSchema ResponseSchema { get; }
        IFOpcConsumerResponseInstance ResponseInstance { get; }
        IFOpcConsumerRequestSchema RequestSchema { get; }
        IFOpcConsumerRequestInstance RequestInstance { get; }

        /// <summary>
        /// Each flag tells whether the matching reference above, or the list or client interface,
        /// is present for this consumer.
        /// </summary>
        bool HasComBlock { get; }
        bool HasResponseSchema { get; }
        bool HasRequestSchema { get; }
        bool HasResponseInstance { get; }
        bool HasRequestInstance { get; }
        bool HasList { get; }
        bool HasClientInterface { get; }

        /// <summary>
        /// Sets the UDT links from the consumer side. IClientModel offers the matching removal
        /// methods, such as RemoveLinkConsumerToSafetyUdt.
        /// </summary>
        void SetSafetyDataUdt(IUdt udt);
        void SetNonSafetyDataUdt(IUdt udt);

        #endregion

        #region Data

        string SafetyDataMapping { get; }
        string NonSafetyMapping { get; }
        string BaseIdMapping { get; }
        string ProviderIdMapping { get; }
        string EnableMapping { get; }

        /// <summary>
        /// Refreshes the consumer's mapping data, which the mapping strings above expose.
        /// </summary>
        void UpdateMapping();


        #endregion

        /// <summary>
        /// Settable, unlike the other data members of this interface.
        /// </summary>
        string ConsumerIdbName { get; set; }

        /// <summary>
        /// Returns the consumer's node id in global namespace form as a string.
        /// </summary>
        string GetGlobalNamespaceNodeIdString();
    }
}
