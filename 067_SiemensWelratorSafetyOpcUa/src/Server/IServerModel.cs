/*
 * Creates providers for an IFCpu and manages each provider's links to schemas, diagnostic schemas,
 * instances and UDTs. Only the schema, diagnostic schema and instance links have Is, Set and
 * Remove methods. The safety UDT link has Set and Remove. The non-safety, input, output and server
 * interface links can only be removed here.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
  internal interface IServerModel
  {
    IFOpcUaProvider CreateProvider(IFCpu fCpu);

    IBaseModel BaseModel { get; }

    bool IsProviderLinkedToSchema(IFOpcUaProvider provider, IFOpcUaProviderSchema providerSchema);

    bool IsProviderLinkedToDiagnosticSchema(IFOpcUaProvider provider, IFOpcUaDiagnosticProviderSchema diagnosticSchema);

    bool IsProviderLinkedToInstance(IFOpcUaProvider provider, IFOpcUaProviderInstance providerInstance);

    void SetLinkProviderToSchema(IFOpcUaProvider provider, IFOpcUaProviderSchema providerSchema);

    void SetLinkProviderToDiagnosticSchema(IFOpcUaProvider provider, IFOpcUaDiagnosticProviderSchema diagnosticSchema);

    void SetLinkProviderToInstance(IFOpcUaProvider provider, IFOpcUaProviderInstance providerInstance);

    /// <summary>
    /// This is the only UDT link with a setter here. IFOpcUaProvider also declares setters for all
    /// four of its UDT properties.
    /// </summary>
    void SetLinkProviderToSafetyUdt(IFOpcUaProvider provider, IUdt udt);

    /// <summary>
    /// Removal takes only the provider, because IFOpcUaProvider holds one target per relation and
    /// no target has to be named.
    /// </summary>
    void RemoveLinkProviderToSchema(IFOpcUaProvider provider);

    void RemoveLinkProviderToDiagnosticSchema(IFOpcUaProvider provider);

    void RemoveLinkProviderToInstance(IFOpcUaProvider provider);

    void RemoveLinkProviderToSafetyUdt(IFOpcUaProvider provider);

    void RemoveLinkProviderToNonSafetyDataUdt(IFOpcUaProvider provider);

    void RemoveLinkProviderToInputSignals(IFOpcUaProvider provider);

    void RemoveLinkProviderToOutputSignalsUdt(IFOpcUaProvider provider);

    void RemoveLinkProviderToServerInterface(IFOpcUaProvider provider);
  }
}
