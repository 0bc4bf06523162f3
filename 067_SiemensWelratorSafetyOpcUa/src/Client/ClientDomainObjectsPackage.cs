/*
 * Assembles the client-side FOM package once, in its constructor: one consumer object builder,
 * then four supplement builders that all share one FBlockExtensionBuilderData.
 * GetSupplementBuilders produces the builders lazily, and AddBuilder checks each one against those
 * already registered before keeping it. The two read-only properties then expose the finished
 * lists.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.CoreObjects;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// The client side's FOM package, as ServerDomainObjectsPackage is the server side's: the builder of
    /// safety-over-OPC-UA consumer objects, and one supplement builder per consumer block kind (request schema and
    /// instance, response schema and instance), created once.
    /// </summary>
    internal class ClientDomainObjectsPackage : IFomPackage
    {
        private readonly List<IFSupplementBuilder> m_SupplementBuilders = new List<IFSupplementBuilder>();
        /// <summary>
        /// AsReadOnly wraps the list, so callers see its contents but cannot add or remove through
        /// it.
        /// </summary>
        public IEnumerable<IFSupplementBuilder> SupplementBuilders => m_SupplementBuilders.AsReadOnly();

        private readonly List<IFObjectBuilder<object>> m_FObjectBuilders = new List<IFObjectBuilder<object>>();
        public IEnumerable<IFObjectBuilder<object>> FObjectBuilders => m_FObjectBuilders.AsReadOnly();

        internal ClientDomainObjectsPackage(
            IFomFunctionalObjectsBlFactory fomFunctionalObjectsBlFactory,
            IFomCoreObjectsBlFactory fomCoreObjectsBlFactory,
            IFailsafeBlockIdentityStorage failsafeBlockIdentityStorage,
            IAdditionalsFactory additionalsFactory,
            IFailsafeObjectFactory failsafeObjectFactory,
            IInterfaceCommonFactory interfaceCommonFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
            IClientModel clientModel)
        {
            m_FObjectBuilders.Add(new FOpcUaConsumerBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, clientModel));

            // One data object is built and shared by all four supplement builders. The interface
            // factory is used only for the plain coded link logic it creates here.
            var builderData = new FBlockExtensionBuilderData(
                    failsafeObjectFactory,
                    fomFunctionalObjectsBlFactory,
                    fomCoreObjectsBlFactory,
                    failsafeBlockIdentityStorage,
                    additionalsFactory,
                    new BlockCandidateFinder(),
                    interfaceCommonFactory.CreatePlainCodedLinkLogic());

            // The iterator builds each builder as the loop pulls it. If AddBuilder throws, the
            // builders before it are already in the list, but the constructor fails and leaves no
            // package.
            foreach (IFConcreteSupplementBuilder supplementBuilder in GetSupplementBuilders(builderData))
            {
                AddBuilder(m_SupplementBuilders, supplementBuilder);
            }
        }

        private IEnumerable<IFConcreteSupplementBuilder> GetSupplementBuilders(FBlockExtensionBuilderData builderData)
        {
            // Registration follows this yield order, and SupplementBuilders lists the builders in
            // it.
            yield return new FOpcRequestSchemaBuilder(builderData);
            yield return new FOpcRequestInstanceBuilder(builderData);
            yield return new FOpcResponseSchemaBuilder(builderData);
            yield return new FOpcResponseInstanceBuilder(builderData);
        }

        /// <summary>
        /// Adds a builder unless one already registered serves one of its interface types (as the server package's
        /// AddBuilder): that throws ArgumentException naming the type and the offending builder.
        /// </summary>
        private static void AddBuilder(List<IFSupplementBuilder> builders, IFSupplementBuilder builder)
        {
            // Takes every interface type of the builders already kept and finds the first one that
            // the new builder also names. Types repeated within the new builder itself are not
            // compared with each other.
            var alreadyRegisteredBuilderInterfaceType = System.Linq.Enumerable.FirstOrDefault(
                System.Linq.Enumerable.SelectMany(builders, x => x.InterfaceTypes),
                type => System.Linq.Enumerable.Contains(builder.InterfaceTypes, type));
            if (alreadyRegisteredBuilderInterfaceType != null)
            {
                // For example, if the request schema builder were already kept with a type that
                // the request instance builder also named, the message would name that type and
                // FOpcRequestInstanceBuilder.
                throw new System.ArgumentException(string.Format(
                    "Supplement Package: Builder with the given type {0} already registered. The offending builder is {1}.",
                    alreadyRegisteredBuilderInterfaceType, builder.GetType().Name));
            }
            builders.Add(builder);
        }
    }
}
