/*
 * Collects the builders the OPC UA server part offers to the failsafe object model. The
 * constructor registers one core object builder for providers, then three supplement builders for
 * the cover schema, cover instance and diagnostic cover schema blocks. The three supplement
 * builders share a single builder data object. Supplement builders pass through AddBuilder, which
 * refuses a builder whose interface type is already taken. A separate static class attaches OPC UA
 * supplements to CPUs and plain trees.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.CoreObjects;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    internal partial class ServerDomainObjectsPackage : IFomPackage
    {
        private readonly List<IFSupplementBuilder> m_SupplementBuilders = new List<IFSupplementBuilder>();
        /// <summary>
        /// AsReadOnly stops callers from adding or removing builders. The wrapper still reflects
        /// the underlying list.
        /// </summary>
        public IEnumerable<IFSupplementBuilder> SupplementBuilders => m_SupplementBuilders.AsReadOnly();

        private readonly List<IFObjectBuilder<object>> m_FObjectBuilders = new List<IFObjectBuilder<object>>();
        public IEnumerable<IFObjectBuilder<object>> FObjectBuilders => m_FObjectBuilders.AsReadOnly();

        internal ServerDomainObjectsPackage(
            IFomFunctionalObjectsBlFactory fomFunctionalObjectsBlFactory,
            IFomCoreObjectsBlFactory fomCoreObjectsBlFactory,
            IFailsafeBlockIdentityStorage failsafeBlockIdentityStorage,
            IAdditionalsFactory additionalsFactory,
            IFailsafeObjectFactory failsafeObjectFactory,
            IInterfaceCommonFactory interfaceCommonFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
            IServerModel serverModel)
        {
            // This is the only core object builder. It gets the server model directly and does not
            // use the shared builder data.
            m_FObjectBuilders.Add(
                new FOpcUaProviderBuilder(
                    failsafeObjectFactory,
                    fomTechnicalCoreObjectsBlFactory,
                    serverModel));

            // Built once and handed to all three supplement builders. It carries a new
            // BlockCandidateFinder and a plain-coded link logic made by the common factory.
            var builderData = new FBlockExtensionBuilderData(
                    failsafeObjectFactory,
                    fomFunctionalObjectsBlFactory,
                    fomCoreObjectsBlFactory,
                    failsafeBlockIdentityStorage,
                    additionalsFactory,
                    new BlockCandidateFinder(),
                    interfaceCommonFactory.CreatePlainCodedLinkLogic());

            // Registration follows the yield order. The three builders advertise
            // IFOpcUaProviderSchema, IFOpcUaProviderInstance and IFOpcUaDiagnosticProviderSchema,
            // all different types, so none of these calls throws.
            foreach (IFConcreteSupplementBuilder supplementBuilder in GetSupplementBuilders(builderData))
            {
                AddBuilder(m_SupplementBuilders, supplementBuilder);
            }
        }

        /// <summary>
        /// This is an iterator, so each enumeration makes new builder objects. The constructor
        /// enumerates it only once.
        /// </summary>
        private IEnumerable<IFConcreteSupplementBuilder> GetSupplementBuilders(FBlockExtensionBuilderData builderData)
        {
            yield return new FOpcUaProviderCoverSchemaBuilder(builderData);
            yield return new FOpcUaProviderCoverInstanceBuilder(builderData);
            yield return new FOpcUaProviderDiagnosticCoverSchemaBuilder(builderData);
        }

        /// <summary>
        /// Adds a builder unless one already registered serves one of its interface types (as the driver concept
        /// package's AddBuilder): that throws ArgumentException naming the type and the offending builder.
        /// </summary>
        private static void AddBuilder(List<IFSupplementBuilder> builders, IFSupplementBuilder builder)
        {
            // The code finds the first registered interface type that the new builder also lists.
            // For example, with only the schema builder registered, the instance builder finds no
            // match. A second schema builder would find IFOpcUaProviderSchema.
            var alreadyRegisteredBuilderInterfaceType = System.Linq.Enumerable.FirstOrDefault(
                System.Linq.Enumerable.SelectMany(builders, x => x.InterfaceTypes),
                type => System.Linq.Enumerable.Contains(builder.InterfaceTypes, type));
            if (alreadyRegisteredBuilderInterfaceType != null)
            {
                throw new System.ArgumentException(string.Format(
                    "Supplement Package: Builder with the given type {0} already registered. The offending builder is {1}.",
                    alreadyRegisteredBuilderInterfaceType, builder.GetType().Name));
            }
            // A builder is added only after the overlap check finds nothing, so a builder that
            // throws is never added.
            builders.Add(builder);
        }
    }

    /// <summary>
    /// Extension methods that fetch OPC UA supplements through WeakSupplement. Each receiver type
    /// has its own supplement class and factory lambda.
    /// </summary>
    internal static class SupplementExtensions
    {
        /// <summary>
        /// Gets or creates the OPC UA supplement
        /// </summary>
        public static FCpuOpcSupplement GetServerSupplement(this IFCpu fCpu)
        {
            return WeakSupplement<IFCpu, FCpuOpcSupplement>.Get(fCpu, x => new FCpuOpcSupplement(x));
        }

        /// <summary>
        /// Gets or creates the OPC UA supplement.
        /// </summary>
        public static PlainTreeOpcSupplement GetServerSupplement(this Interface.TreeBuilder.IPlainTreeBase plainTree)
        {
            // Same pattern as for CPUs, keyed on the plain tree base interface.
            return WeakSupplement<Interface.TreeBuilder.IPlainTreeBase, PlainTreeOpcSupplement>.Get(plainTree, x => new PlainTreeOpcSupplement(x));
        }
    }
}
