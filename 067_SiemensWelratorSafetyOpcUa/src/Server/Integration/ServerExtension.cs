/*
 * Sets up the server part of the safety extension. On attach it registers factories, a block
 * identity storage, the server model and three extension implementations. GetCompiler, GetDsl and
 * GetCore each resolve one of those extensions on every call. GetFomPackage instead builds the
 * domain-objects package once from eight resolved services and caches it, so every later call
 * returns the same instance. All getters rely on the registrations made in OnPostAttach.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.OpcUa.Base.Integration;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.OpcUa.Server.Integration
{
    /// <summary>
    /// Represents the server part of the safety extension.
    /// </summary>
    public class ServerExtension : AbstractDlc, IServerExtension, IFomPackageProvider
    {
        /// <summary>
        /// This field stays null until the first GetFomPackage call and then holds the package that
        /// every later call returns.
        /// </summary>
        private ServerDomainObjectsPackage m_DomainObjectsPackage;

        /// <summary>
        /// There is no public constructor, so other code cannot create instances with new.
        /// </summary>
        private ServerExtension()
        {
        }

        protected override void OnPostAttach()
        {
            // The base hook runs before the registrations below.
            base.OnPostAttach();
            Register<IFomFunctionalObjectsBlFactory, FomFunctionalObjectsBlFactory>();
            Register<IFomCoreObjectsBlFactory, FomCoreObjectsBlFactory>();
            // Unlike the interface-to-type pairs above, this registration takes a name from the
            // aliased Dlcs set instead of a concrete type.
            Register<IFailsafeBlockIdentityStorage>(Dlcs.FailsafeBlockIdentityStorage);
            Register<IAdditionalsFactory, AdditionalsFactory>();
            Register<IInterfaceCommonFactory, Interface.Common.Implementation.InterfaceCommonFactory>();
            Register<IFomTechnicalCoreObjectsBlFactory, FomTechnicalCoreObjectsBlFactory>();
            // The server model and the three extensions that follow are named by type-name
            // strings. GetFomPackage and the three getters resolve them.
            Register<IServerModel>("Siemens.Simatic.Safety.OpcUa.Server.ServerModel");
            Register<ISafetyCompilerExtension>("Siemens.Simatic.Safety.OpcUa.Server.Compile.ServerCompilerExtension");
            Register<IDslExtension>("Siemens.Simatic.Safety.OpcUa.Server.Compile.ServerDslExtension");
            Register<ISafetyCoreExtension>("Siemens.Simatic.Safety.OpcUa.Server.Compile.ServerCoreExtension");
        }

        public ISafetyExtension GetCompiler()
        {
            return Resolve<ISafetyCompilerExtension>();
        }

        public ISafetyExtension GetDsl()
        {
            return Resolve<IDslExtension>();
        }

        public ISafetyExtension GetCore()
        {
            return Resolve<ISafetyCoreExtension>();
        }

        /// <summary>
        /// Returns the server extension object model, which represents a replicate of
        /// the <see cref="IFOpcUaProviderRuntimeObjectMapping"/> model.
        /// </summary>
        /// <returns>Package containing sampac domain objects.</returns>
        public IFomPackage GetFomPackage()
        {
            // The null-coalescing assignment builds the package only while the field is null and
            // then stores it, so later calls skip all eight Resolve calls. The arguments are
            // positional and must stay in the package constructor's parameter order.
            return m_DomainObjectsPackage ?? (m_DomainObjectsPackage = new ServerDomainObjectsPackage(Resolve<IFomFunctionalObjectsBlFactory>(),
                                                                                                      Resolve<IFomCoreObjectsBlFactory>(),
                                                                                                      Resolve<IFailsafeBlockIdentityStorage>(),
                                                                                                      Resolve<IAdditionalsFactory>(),
                                                                                                      Resolve<IFailsafeObjectFactory>(),
                                                                                                      Resolve<IInterfaceCommonFactory>(),
                                                                                                      Resolve<IFomTechnicalCoreObjectsBlFactory>(),
                                                                                                      Resolve<IServerModel>()));
        }
    }
}
