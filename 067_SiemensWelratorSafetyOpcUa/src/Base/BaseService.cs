/*
 * Registers the server, client, core-context and nodeset-access services when the object is
 * attached, and exposes them through properties that resolve them on each access. It also creates
 * the helpers behind provider data, and it looks up core objects from object id strings. The
 * registrations in OnPostAttach must run before any property or lookup resolves a service.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.OpcUa.Client.Compile;
using Siemens.Welrator.Safety.OpcUa.Server.Compile;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Server;
using System.Collections.Generic;
using INodesetAccess = global::Siemens.Welrator.OpcUa.Base.Types.INodesetAccess;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    public class BaseService : AbstractDlc, IBaseService
    {
        private BaseService()
        {
        }

        /// <summary>
        /// Services are registered by type name string, or by the core-context constant.
        /// NodesetAccess, ServerService, ClientService and CoreContext can resolve only what is
        /// registered here.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<Server.IServerService>("Siemens.Welrator.Safety.OpcUa.Server.ServerService");
            Register<Client.IClientService>("Siemens.Welrator.Safety.OpcUa.Client.ClientService");
            Register<ICoreContext>(Dlcs.CoreContext);
            Register<INodesetAccess>("Siemens.Welrator.Safety.OpcUa.Base.NodesetAccess");
        }

        public INodesetAccess NodesetAccess => Resolve<INodesetAccess>();

        public Server.IServerService ServerService => Resolve<Server.IServerService>();

        public Client.IClientService ClientService => Resolve<Client.IClientService>();

        private ICoreContext CoreContext => Resolve<ICoreContext>();


        public IFOpcUaProviderStructureSignatureCalculator CreateStructureSignatureCalculator()
        {
            return new FOpcUaProviderStructureSignatureCalculator();
        }

        /// <summary>
        /// Each call builds a new calculator, name generator and status object. It returns the
        /// provider data after it has been pulled and then generated, so callers get it ready to
        /// use.
        /// </summary>
        public IProviderData CreateProviderData(Welrator.OpcUa.Base.Types.UaObject providerNode, bool isCreatedOnServerSide)
        {
            var providerData = new ProviderData(providerNode, CreateStructureSignatureCalculator(), NodesetAccess, CreateProviderNameGenerator(), CreateProviderStatus(), BaseIdCalculatorV1.BaseIdCalculator, isCreatedOnServerSide);
            providerData.Pull(); // core info could be needed before everything is generated
            providerData.Generate();
            return providerData;
        }

        public Server.Compile.IProviderNameGenerator CreateProviderNameGenerator()
        {
            return new Server.Compile.ProviderNameGenerator();
        }

        public IProviderStatus CreateProviderStatus()
        {
            return new ProviderStatus();
        }

        /// <summary>
        /// Returns false, with coreObject null, when objectId is null, when it does not parse as an
        /// ObjectId, or when the core context finds no instance.
        /// </summary>
        public bool TryCoreLookup(string objectId, out ICoreObject coreObject)
        {
            coreObject = null;

            if (objectId != null && ObjectId.TryParse(objectId, out ObjectId parsedObjectId))
            {
                coreObject = CoreContext.LookupInstance(parsedObjectId);
            }

            return coreObject != null;
        }

        /// <summary>
        /// A failed id does not stop the loop. The list keeps only the hits, and the result is true
        /// only if every id resolved. For example, ["a", "bad", "c"] with "bad" unresolvable gives
        /// two objects and false. A null sequence gives an empty list and true.
        /// </summary>
        public bool TryCoreLookup(IEnumerable<string> objectIds, out List<ICoreObject> coreObjects)
        {
            coreObjects = new List<ICoreObject>();

            int failures = 0;
            if (objectIds != null)
            {
                foreach (var item in objectIds)
                {
                    if (TryCoreLookup(item, out ICoreObject coreObject))
                    {
                        coreObjects.Add(coreObject);
                    }
                    else
                    {
                        failures++;
                    }
                }
            }

            return failures == 0;
        }
    }
}
