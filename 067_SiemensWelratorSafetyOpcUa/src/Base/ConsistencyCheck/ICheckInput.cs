/*
 * Holds the inputs that a consistency check works from. These are the data member with its mapping
 * string and name, the F-CPU, the command processor, the core context, the base data, a data
 * member cache, provider and consumer data, the structure check service, the client service and
 * model, a failsafe flag and an OPC UA structure. Callers read them through getters. Every Set
 * method returns an ICheckInput, so settings can be chained in one expression.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Download;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;
using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.Safety.OpcUa.Base.Integration;
using Siemens.Welrator.Safety.OpcUa.Client;
using IBaseData = global::Siemens.Welrator.OpcUa.Base.Types.IBaseData;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    /// <summary>
    /// Prerequisites for performing checks.
    /// </summary>
    internal interface ICheckInput
    {
        IFDataMember DataMember { get; }
        string Mapping { get; }
        string Name { get; }
        IFCpu FCpu { get; }
        ICommandProcessor CommandProcessor { get; }
        ICoreContext CoreContext { get; }
        IBaseData BaseData { get; }
        IMappingDataMemberCache DataMemberCache { get; }
        /// <summary>
        /// ProviderData and ConsumerData have getters only, with no Set method on this interface.
        /// </summary>
        IProviderData ProviderData { get; }
        IConsumerData ConsumerData { get; }
        IStructureCheckService StructureCheckService { get; }
        IClientService ClientService { get; }
        IClientModel ClientModel { get; }
        bool IsFailsafe { get; }
        OpcUaStructuredDataType OpcUaStructure { get; }

        /// <summary>
        /// Returns an ICheckInput, so a caller can start a variant from an existing input and then
        /// chain Set calls on the result.
        /// </summary>
        ICheckInput Clone();

        /// <summary>
        /// Each setter covers one of the getters above and returns an ICheckInput for chaining.
        /// IsFailsafe takes a plain bool.
        /// </summary>
        ICheckInput SetDataMember(IFDataMember value);
        ICheckInput SetMapping(string value);
        ICheckInput SetName(string value);
        ICheckInput SetFCpu(IFCpu value);
        ICheckInput SetCommandProcessor(ICommandProcessor value);
        ICheckInput SetCoreContext(ICoreContext value);
        ICheckInput SetBaseData(IBaseData value);
        ICheckInput SetDataMemberCache(IMappingDataMemberCache value);
        ICheckInput SetStructureCheckService(IStructureCheckService value);
        ICheckInput SetClientService(IClientService value);
        ICheckInput SetClientModel(IClientModel value);
        ICheckInput SetIsFailsafe(bool value);
        ICheckInput SetOpcUaStructure(OpcUaStructuredDataType value);
        /// <summary>
        /// EndpointType is read-only here, with no matching Set method.
        /// </summary>
        string EndpointType { get; }
    }
}
