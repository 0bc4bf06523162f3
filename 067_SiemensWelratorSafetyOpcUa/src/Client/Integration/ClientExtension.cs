/*
 * Entry point for the client extension. On attach it registers the factories behind the domain
 * object package, plus the client model and the compiler, DSL and core extensions, and later hands
 * these out on request. Each Get method only resolves services registered in OnPostAttach, so that
 * method must have run first. GetFomPackage builds its package from eight resolved services once
 * and caches it, while the other three Get methods resolve again on every call.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Implementation;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Integration;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.OpcUa.Client.Integration
{
    public class ClientExtension : AbstractDlc, IClientExtension, IFomPackageProvider
    {
        /// <summary>
        /// Null until the first GetFomPackage call, and the same package after that.
        /// </summary>
        private ClientDomainObjectsPackage m_DomainObjectsPackage;

        /// <summary>
        /// Private, so code outside this class cannot create instances with new.
        /// </summary>
        private ClientExtension()
        {
        }

        protected override void OnPostAttach()
        {
            // The base attach logic runs before any of the registrations below.
            base.OnPostAttach();
            Register<IFomFunctionalObjectsBlFactory, FomFunctionalObjectsBlFactory>();
            Register<IFomCoreObjectsBlFactory, FomCoreObjectsBlFactory>();
            // Registers an existing value from Dlcs instead of a type for the container to
            // construct.
            Register<IFailsafeBlockIdentityStorage>(Dlcs.FailsafeBlockIdentityStorage);
            Register<IAdditionalsFactory, AdditionalsFactory>();
            Register<IFailsafeObjectFactory, FailsafeObjectFactory>();
            Register<IInterfaceCommonFactory, InterfaceCommonFactory>();
            Register<IFomTechnicalCoreObjectsBlFactory, FomTechnicalCoreObjectsBlFactory>();

            // These four services are registered by a type name string instead of a generic
            // implementation type.
            Register<IClientModel>("Siemens.Welrator.Safety.OpcUa.Client.ClientModel");
            Register<ISafetyCompilerExtension>("Siemens.Welrator.Safety.OpcUa.Client.Compile.ClientCompilerExtension");
            Register<IDslExtension>("Siemens.Welrator.Safety.OpcUa.Client.Compile.ClientDslExtension");
            Register<ISafetyCoreExtension>("Siemens.Welrator.Safety.OpcUa.Client.Compile.ClientCoreExtension");
        }

        public IFomPackage GetFomPackage()
        {
            // Once the package is stored, later calls skip all eight Resolve calls, so the package
            // keeps the services resolved the first time.
            return m_DomainObjectsPackage
                ?? (m_DomainObjectsPackage =
                    new ClientDomainObjectsPackage(
                        Resolve<IFomFunctionalObjectsBlFactory>(), Resolve<IFomCoreObjectsBlFactory>(),
                        Resolve<IFailsafeBlockIdentityStorage>(), Resolve<IAdditionalsFactory>(),
                        Resolve<IFailsafeObjectFactory>(), Resolve<IInterfaceCommonFactory>(),
                        Resolve<IFomTechnicalCoreObjectsBlFactory>(), Resolve<IClientModel>()));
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
    }
}
