/*
 * Turns core objects of the SafetyOverOpcUaProvider type into failsafe provider objects.
 * CanHandleCoreObject accepts only non-null cores of that type. CreateFailsafeCoreObject then
 * builds an FOpcUaProvider from the core, the failsafe object factory, a new mapping over the same
 * core, a new serializer and the server model given at construction.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    class FOpcUaProviderBuilder : FailsafeCoreObjectBuilder
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so every provider this builder creates
        /// gets the same server model.
        /// </summary>
        private IServerModel ServerModel { get; }

        public FOpcUaProviderBuilder(
            IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
            IServerModel serverModel)
            : base(
                  failsafeObjectFactory,
                  fomTechnicalCoreObjectsBlFactory)
        {
            ServerModel = serverModel;
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            return coreObject != null && coreObject.IsTypeOf(typeof(SafetyOverOpcUaProvider));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // Each call makes a new mapping and a new serializer. Providers built from different
            // cores share only the factory and the server model.
            return new FOpcUaProvider(coreObject, FailsafeObjectFactory, CreateProviderObjectMappingCore(coreObject), CreateFOpcSerializer(), ServerModel);
        }

        /// <summary>
        /// The mapping wraps the same core object that the provider wraps. The null check throws
        /// here too, even though the caller has already checked.
        /// </summary>
        private IProviderObjectMapping CreateProviderObjectMappingCore(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            return new ProviderObjectMappingCore(coreObject);
        }

        private IFOpcSerializer CreateFOpcSerializer()
        {
            return new FOpcSerializer();
        }
    }
}
