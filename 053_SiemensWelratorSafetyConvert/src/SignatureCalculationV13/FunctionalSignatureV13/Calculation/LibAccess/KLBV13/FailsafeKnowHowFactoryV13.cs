/*
 * Service-container factory that supports only LibraryKnowHowPlus; every other know-how property
 * and each GetAddressModuleKnowHow overload throws NotSupportedException. RegisterServices
 * registers the ILibraryVersionService instance taken from Dlcs. The first read of
 * LibraryKnowHowPlus builds one LibraryKnowHowPlusV13 and keeps it for later reads.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess.KLBV13 {
    internal class FailsafeKnowHowFactoryV13 : AbstractFactory, IFailsafeKnowHowFactory {
        private ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        public FailsafeKnowHowFactoryV13(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Throwing members let this type satisfy IFailsafeKnowHowFactory for callers that need
        /// only library know-how.
        /// </summary>
        public IDebugKnowHow DebugKnowHow {
            get { throw new NotSupportedException(); }
        }

        public IFailsafeKnowHow FailsafeKnowHow {
            get { throw new NotSupportedException(); }
        }

        public ILibraryKnowHow LibraryKnowHow {
            get { throw new NotSupportedException(); }
        }

        public ILibraryKnowHowPlus LibraryKnowHowPlus {
            // Resolve<ILibraryVersionService> is passed as a method group, so the service is
            // resolved only when LibraryKnowHowPlusV13 invokes the delegate. The lazy creation
            // uses no lock.
            get { return m_LibraryKnowHowPlus ?? (m_LibraryKnowHowPlus = new LibraryKnowHowPlusV13(Resolve<ILibraryVersionService>)); }
        }

        public IAddressModuleKnowHow GetAddressModuleKnowHow( ICoreObject cpu ) {
            throw new NotSupportedException();
        }

        public IAddressModuleKnowHow GetAddressModuleKnowHow( IFCpu cpu ) {
            throw new NotSupportedException();
        }

        public IAddressModuleKnowHow GetAddressModuleKnowHow( ICoreObject cpu, IFailsafeOnlineService failsafeOnlineService ) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Registers the service that the delegate given to LibraryKnowHowPlusV13 resolves.
        /// </summary>
        protected override void RegisterServices() {
            Register<ILibraryVersionService>(Dlcs.LibraryVersionService);
        }
    }
}
