namespace Siemens.Welrator.Safety.OpcUa.Base
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.OpcUa.Client;
    using Siemens.Welrator.Safety.OpcUa.Server;
    using Siemens.Welrator.Safety.OpcUa.Server.Compile;
    using Siemens.Welrator.OpcUa.Base.Types;
    using System.Collections.Generic;

    /// <summary>
    /// Entry point to server and client services and factories for provider data and helpers.
    /// </summary>
    public interface IBaseService
    {
        IServerService ServerService { get; }

        IClientService ClientService { get; }

        IFOpcUaProviderStructureSignatureCalculator CreateStructureSignatureCalculator();

        /// <summary>
        /// isCreatedOnServerSide tells whether the provider is created from the server interface or
        /// from a client view of it.
        /// </summary>
        IProviderData CreateProviderData(UaObject providerNode, bool isCreatedOnServerSide);

        IProviderNameGenerator CreateProviderNameGenerator();

        IProviderStatus CreateProviderStatus();

        bool TryCoreLookup(string objectId, out ICoreObject coreObject);

        /// <summary>
        /// Bulk lookup of several object IDs in one call.
        /// </summary>
        bool TryCoreLookup(IEnumerable<string> objectIds, out List<ICoreObject> coreObjects);

    }
}
